/*
 * Represents one fading droplet sprite. Activate sets its launch state and Update moves it along
 * its direction. Draw shrinks it and marks it inactive once it is nearly gone, so its life is
 * counted in Draw calls rather than updates. Its screen size also gets smaller as the camera's Z
 * rises.
 */
namespace Infected
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class Goo
    {
        public float speed = 3;
        Vector3 rotation = new Vector3(0, 0, 0);
        Rectangle rectangle = new Rectangle();
        public Vector3 direction;
        public Vector3 position;
        Vector3 position3D;
        public float lifetime;
        public float scale;
        float worldScale;
        public bool active;
        Texture2D texture;
        public int bossType;

        Color spitColor = new Color(1f, 1f, 1f);
        Color normal = new Color(1f, 1f, 1f);

        public Goo(float worldScale)
        {
            this.worldScale = worldScale;
        }

        public void Activate(Vector3 position, Vector3 direction, float speed, float lifetime, Texture2D texture, float scale, int bossType)
        {
            active = true;
            this.position = position;
            this.direction = direction;
            this.lifetime = lifetime;
            // Speed is stored 0.8 lower than the value passed in, so a spitter moving at 5
            // releases goo at 4.2.
            this.speed = speed - 0.8f;
            this.texture = texture;
            this.scale = scale;
            this.bossType = bossType;
            this.spitColor = normal;
        }

        public void Update(GameTime gameTime)
        {
            position += direction * speed;
        }

        public void Draw(GameTime gameTime, Camera camera, Viewport viewport, SpriteBatch spriteBatch)
        {
            // Each Draw takes 0.1 / lifetime from scale. With lifetime 10 it removes 0.01 a call,
            // so a goo starting at 0.7 falls below 0.01 after about 70 draws and is deactivated;
            // it is still drawn on that call, at zero size.
            this.scale -= 0.1f / this.lifetime;
            if (this.scale < .01f)
            {
                this.scale = 0;
                this.active = false;
            } 
            position3D = viewport.Project(position, camera.projection, camera.view, Matrix.Identity);
            // Camera Z of 100 gives a factor of 1, and each maxZ units beyond that lowers it by 1.
            // The clamp below keeps it at least 0.3, so past Z = 100 + 0.7 × maxZ the size stops
            // shrinking.
            float scaling = (1-((camera.cameraPosition.Z - 100) / camera.maxZ));
            if (scaling < .3f)
            {
                scaling = .3f;
            }
            int newWidth = (int)(texture.Width * this.scale * scaling * this.worldScale);
            int newHeight = (int)(texture.Height * this.scale * scaling * this.worldScale);
            rectangle = new Rectangle((int)position3D.X - (newWidth / 2), (int)position3D.Y - (newHeight / 2), newWidth, newHeight);
            spriteBatch.Draw(texture, rectangle, this.spitColor);
        }
    }
}
