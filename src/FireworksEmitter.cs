/*
 * Simulates one firework: a shell flies along a random upward direction for 90 updates, then
 * bursts into twenty particles scattered in random directions from where it stopped. Update must
 * be called each frame; it moves the shell, triggers the single burst, and advances live
 * particles. After the burst it switches off once every particle is spent, parking the shell and
 * zeroing particle lifetimes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Infected
{
    class FireworksEmitter
    {
        Game game;
        public bool active;
        public Texture2D texture;
        bool exploded;
        public int lifetime;
        static Random random = new Random();
        Partic p;
        int type;
        public List<Partic> pList = new List<Partic>(20);
        public Vector3 position3D;
        public Vector3 direction;
        public Vector3 speed;
        public Rectangle rect;

        public FireworksEmitter(Game game, Texture2D texture, int type)
        {
            this.game = game;
            this.texture = texture;
            this.type = type;
            rect = new Rectangle(-1000, -1000, 20, 20);
            for (int i = 0; i < 20; i++)
            {
                p = new Partic(game, texture, type);
                p.color = Color.White;
                pList.Add(p);
            }
        }

        public void Activate(Vector3 position)
        {
            active = true;
            position3D = position;
            lifetime = 90;
            exploded = false;
            // y is 5..10, so the direction always points upward and never has zero length, which
            // Normalize needs.
            direction = Vector3.Normalize(new Vector3(random.Next(-5, 6), random.Next(5, 11), 0));
            // All three components get the same value, 1.0 to 2.0, so multiplying the direction by
            // this vector scales it like a plain float.
            speed = new Vector3(0.1f * random.Next(10, 21));
        }

        public void Update(GameTime gameTime)
        {
            if (active)
            {
                position3D += direction * speed;
                lifetime--;

                // exploded limits the burst to one; lifetime keeps falling below zero afterwards
                // without further effect.
                if (lifetime < 1 && !exploded)
                {
                    exploded = true;
                    CreateFireworks(position3D);
                }

                bool deactivate = true;
                for (int i = 0; i < pList.Count; i++)
                {
                    if (pList[i].lifetime > 0)
                    {
                        pList[i].Update();
                        deactivate = false;
                    }
                }
                // After construction or a previous shutdown every particle sits at lifetime 0, so
                // deactivate is true before the burst; requiring exploded keeps the shell flying
                // until it bursts.
                if(deactivate && exploded)
                {
                    active = false;
                    position3D = new Vector3(-1000, -1000, -1000);
                    for (int i = 0; i < pList.Count; i++)
                    {
                        pList[i].lifetime = 0;
                        position3D = new Vector3(-1000, -1000, -1000);
                    }
                }
            }
        }

        void CreateFireworks(Vector3 startPosition)
        {
            for (int i = 0; i < pList.Count; i++)
            {
                float speed = 0.1f * random.Next(10, 21);
                float scale = 1f;
                int lifetime = random.Next(60, 121);
                Vector3 dir = new Vector3(random.Next(-5, 6), random.Next(-5, 6), 0);
                pList[i].position3D = startPosition;
                pList[i].speed = speed;
                pList[i].scale = scale;
                pList[i].lifetime = lifetime;
                // Both offsets can be 0 at once, and normalizing a zero vector divides by zero, so
                // that particle keeps a zero direction instead.
                pList[i].direction = dir == Vector3.Zero ? dir : Vector3.Normalize(dir);
            }
        }
    }
}
