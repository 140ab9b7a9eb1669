/*
 * Represents one pooled projectile. Activate loads its launch state, Update moves it in a straight
 * line and counts down lifetime on each call, getBoundingSphere gives a collision sphere at its
 * current point, and Draw projects that point to the screen and draws a texture-sized sprite
 * centered there.
 */
namespace Infected
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    public class Bullet
    {
        public bool active;
        float speed = 5;
        Vector3 direction;
        Vector3 position;
        Vector3 rotation = new Vector3(0, 0, 0);
        Rectangle rectangle = new Rectangle();
        public int damage;
        public int heal;
        public int playerNumber;
        public int weapon;
        public int bulletType;
        Vector3 position3D;
        public float lifetime;
        float worldScale = 1;
        /// <summary>
        /// Radius 3 stays fixed; only the center is moved, in getBoundingSphere.
        /// </summary>
        BoundingSphere bulletsphere = new BoundingSphere(new Vector3(0, 0, 0), 3);


        public Bullet(float worldScale)
        {
            this.worldScale = worldScale;
        }

        /// <summary>
        /// Sets active and overwrites the launch fields, so one instance can be reused for each new
        /// shot.
        /// </summary>
        public void Activate(Vector3 position, Vector3 direction, float speed, int playerNumber, float lifetime, int damage, int weapon, int bulletType)
        {
            active = true;
            this.position = position;
            this.direction = direction;
            this.playerNumber = playerNumber;
            this.lifetime = lifetime;
            this.damage = damage;
            this.weapon = weapon;
            this.speed = speed;
            this.bulletType = bulletType;
        }

        public void Update(GameTime gameTime)
        {
            // Movement is per call and is not scaled by elapsed time: with speed 5 and a unit
            // direction the bullet moves 5 units on each Update. lifetime also drops by one per
            // call, so it counts updates.
            position += direction * speed;
            lifetime--;
        }

        public BoundingSphere getBoundingSphere()
        {
            // Center is refreshed from position on each call, so callers get the sphere at the
            // bullet's current spot.
            this.bulletsphere.Center = position;
            return this.bulletsphere;
        }

        public void Draw(GameTime gameTime, Camera camera, Viewport viewport, SpriteBatch spriteBatch, Texture2D texture, float scale)
        {
            position3D = viewport.Project(position, camera.projection, camera.view, Matrix.Identity);
            // Size is half the texture size times scale, then times worldScale, truncated to int
            // at each step: a 32-pixel texture with scale 1 and worldScale 1.5 gives 16, then 24,
            // and X becomes the projected X minus 12 to center the sprite.
            int newWidth = (int)(texture.Width * scale*.5f);
            int newHeight = (int)(texture.Height * scale*.5f);
            rectangle.Width = (int)(newWidth*worldScale);
            rectangle.Height = (int)(newHeight*worldScale);
            rectangle.X = (int)position3D.X - (rectangle.Width / 2);
            rectangle.Y = (int)position3D.Y - (rectangle.Height / 2);
            spriteBatch.Draw(texture, rectangle, Color.White);
        }
    }
}
