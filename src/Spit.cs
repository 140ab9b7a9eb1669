/*
 * Represents one pooled projectile that leaves a trail of shrinking goo droplets. It owns 20 Goo
 * instances, and Update moves the spit and every active droplet. Draw draws the spit, spawns a
 * droplet about every 100 ms of elapsed time with one of three textures chosen at random, and then
 * draws the active droplets. Because spawning and droplet shrinking both happen in Draw, the trail
 * depends on Draw being called regularly.
 */
namespace Infected
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    public class Spit
    {
        float speed = 5;
        Vector3 rotation = new Vector3(0, 0, 0);
        Rectangle rectangle = new Rectangle();
        public Vector3 direction;
        public Vector3 position;
        Vector3 position3D;
        public int damage;
        public int heal;
        public int bossType;
        public float lifetime;
        BoundingSphere spitsphere = new BoundingSphere(new Vector3(0, 0, 0), 5);
        public List<Goo> goo = new List<Goo>(20);
        public float bulletspherescale;
        Random rand = new Random();
        public float gooupdate;
        float worldScale;
        Texture2D gooTexture;
        public bool active;
        public bool exploding;

        Color spitColor = new Color(1f, 1f, 1f);
        Color normal = new Color(1f, 1f, 1f);

        public Spit(float worldScale)
        {
            // The spit sprite uses 1.5 times the world scale, while its droplets get the unscaled
            // value: with worldScale 2 the spit draws at 3 and the goo at 2.
            this.worldScale = worldScale * 1.5f;
            for (int i = 0; i < 20; i++)
            {
                // The pool is fixed at 20; when every droplet is active, no new one is spawned.
                goo.Add(new Goo(worldScale));
            }
        }

        public void Activate(Vector3 position, Vector3 direction, float speed, float lifetime, int damage, bool exploding, int bossType)
        {
            active = true;
            this.position = position;
            this.direction = direction;
            this.lifetime = lifetime;
            this.damage = damage;
            this.speed = speed;
            // Resetting the spawn timer makes the first droplet of each shot appear about 100 ms
            // after its first Draw.
            this.gooupdate = 0f;
            this.exploding = exploding;
            this.bossType = bossType;
            this.spitColor = normal;
        }

        public void Update(GameTime gameTime)
        {
            // Like the droplets, the spit moves direction × speed per call, regardless of elapsed
            // time.
            position += direction * speed;
            for (int i = 0; i < goo.Count; i++)
            {
                if (goo[i].active)
                {
                    goo[i].Update(gameTime);
                }
            }
        }

        void createGoo(Texture2D texture)
        {
            // Random.Next(-3, 3) excludes 3, so each droplet starts offset by a whole number from
            // -3 to 2 on X and Y, with Z unchanged.
            Vector3 tempVect = new Vector3(((float)rand.Next(-3, 3)), ((float)rand.Next(-3, 3)), 0);
            Vector3 pos = position + tempVect;
            for (int i = 0; i < goo.Count; i++)
            {
                if (!goo[i].active)
                {
                    // Droplets follow the spit's direction at its speed less 0.8, with lifetime 10
                    // and scale 0.7, so each one shrinks out after about 70 draws.
                    goo[i].Activate(pos, direction, speed, 10, texture, .7f, bossType);
                    break;
                }
            }
        }

        public BoundingSphere getBoundingSphere()
        {
            // Radius 5 is fixed; only the center follows the spit.
            this.spitsphere.Center = position;
            return this.spitsphere;
        }

        public void Draw(GameTime gameTime, Camera camera, Viewport viewport, SpriteBatch spriteBatch, Texture2D texture, Texture2D goo1, Texture2D goo2, Texture2D goo3, float scale)
        {
            position3D = viewport.Project(position, camera.projection, camera.view, Matrix.Identity);
            // Width is texture width × scale × 0.5 × the 1.5-boosted world scale: a 64-pixel
            // texture at scale 1 and worldScale 1 gives 48, centered on the projected point.
            int newWidth = (int)(texture.Width * scale * .5f * worldScale);
            int newHeight = (int)(texture.Height * scale * .5f * worldScale);
            rectangle = new Rectangle((int)position3D.X - (newWidth / 2), (int)position3D.Y - (newHeight / 2), newWidth, newHeight);
            spriteBatch.Draw(texture, rectangle, this.spitColor);
            gooupdate += gameTime.ElapsedGameTime.Milliseconds;
			int temprand;
            if (gooupdate > 100)
            {
				// Next(1, 4) returns 1, 2 or 3, each picking one goo texture with equal chance.
				temprand=(rand.Next(1,4));
				if(temprand==1)
					gooTexture = goo1;
				else if(temprand==2)
					gooTexture = goo2;
				else
					gooTexture = goo3;
                createGoo(gooTexture);
                // Any time beyond 100 ms is discarded, so the spawn interval is at least 100 ms
                // and grows with the frame time.
                gooupdate = 0f;
            }
			int i;
            for (i = 0; i < goo.Count; i++)
            {
                if (goo[i].active)
                {
                    goo[i].Draw(gameTime, camera, viewport, spriteBatch);
                }
            }
        }

    }
}
