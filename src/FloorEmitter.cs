/*
 * Fills a horizontal strip with rising, swaying floor particles, drawn from a pool of 100 type-10
 * particles that alternate between two textures. Activate sets the strip's X range and height and
 * switches the emitter on. Each Update advances live particles, spawns one particle on the first
 * active update and then one whenever more than 20 ms have built up, for the first 10000 ms, and
 * switches off once the pool is spent. Successive spawns walk left to right across the strip in
 * 10-unit steps and wrap back to the start.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Infected
{
    public class FloorEmitter
    {
        Game game;
        public bool active;
        public Texture2D texture1;
        public Texture2D texture2;

        float x;
        float y;

        public List<Partic> pList = new List<Partic>(100);
        float createTimer;
        float lifeTimer;
        Random random = new Random();
        Partic p;
        int type;
        /// <summary>
        /// Flips after each particle in the constructor, so even indices get texture1 and odd ones
        /// texture2.
        /// </summary>
        bool useTex1 = true;
        int minX;
        int maxX;
        int minY;
        /// <summary>
        /// Start of the range, kept so minX can wrap back to it after passing maxX.
        /// </summary>
        int origMinX;
        int particNum = 100;

        public FloorEmitter(Game game, Texture2D texture1, Texture2D texture2, int type)
        {
            this.game = game;
            this.texture1 = texture1;
            this.texture2 = texture2;
            this.type = type;
            for (int i = 0; i < particNum; i++)
            {
                if (useTex1)
                {
                    p = new Partic(game, texture1, 10);
                    p.color = Color.White;

                    pList.Add(p);
                    useTex1 = false;
                }
                else
                {
                    p = new Partic(game, texture2, 10);
                    p.color = Color.White;

                    pList.Add(p);
                    useTex1 = true;
                }
            }
        }

        public void Activate(int minX, int maxX, int minY)
        {
            active = true;
            this.minX = minX;
            this.maxX = maxX;
            this.minY = minY;
            // Timers are not reset here; they return to 0 only when the emitter deactivates, so
            // calling Activate while still running keeps the current 10000 ms window.
            origMinX = minX;
        }

        public void Update(GameTime gameTime)
        {
            // update particles in list
            for (int i = 0; i < pList.Count; i++)
            {
                if (pList[i].lifetime > 0)
                {
                    pList[i].Update();
                }
            }

            // update emitter if active
            if (active)
            {
                // create first particle when activated
                if (lifeTimer == 0)
                {
                    CreateFloorEmit();
                }

                // increment by elapsed milliseconds each update
                createTimer += gameTime.ElapsedGameTime.Milliseconds;
                // At most one spawn happens per Update, so at 16 ms per update the timer passes 20
                // every second update and spawns come every 32 ms rather than every 20 ms.
                lifeTimer += gameTime.ElapsedGameTime.Milliseconds;
                // create additional particles after 20ms
                if (createTimer > 20 && lifeTimer < 10000)
                {
                    createTimer = 0;
                    CreateFloorEmit();
                }

                //check if all particles in pList are at or below 0 lifetime
                //if so, reset counter variables and deactivate emitter
                bool deactivate = true;
                for (int i = 0; i < pList.Count; i++)
                {
                    if (pList[i].lifetime > 0)
                    {
                        deactivate = false;
                    }
                }
                if (deactivate)
                {
                    lifeTimer = 0;
                    createTimer = 0;
                    active = false;
                }
            }
        }

        private void CreateFloorEmit()
        {
            for (int i = 0; i < pList.Count; i++)
            {
                // If all 100 particles are still alive the call spawns nothing; with 240-update
                // lifetimes and one spawn every other update, about 120 would be wanted at once,
                // so some spawns are skipped.
                if (pList[i].lifetime < 1)
                {
                    x = random.Next(-5, 6);
                    y = random.Next(10, 20);
                    int lifetime = 240;
                    float speed = 0.2f;
                    float scale = 1f;

                    Vector3 modelPosition = new Vector3(0, 0, 0);

                    modelPosition = new Vector3(minX, minY, 0);

                    // Example with minX 0 and maxX 25: spawns land at 0, 10 and 20, then minX
                    // becomes 30, exceeds 25 and wraps back to 0.
                    minX += 10;
                    if (minX > maxX)
                    {
                        minX = origMinX;
                    }

                    Vector3 goal = new Vector3(x, y, 0) + modelPosition;

                    pList[i].position3D = modelPosition;
                    pList[i].goal3D = goal;
                    pList[i].originalPos = modelPosition;
                    pList[i].lifetime = lifetime;
                    pList[i].initialLifetime = lifetime;
                    pList[i].speed = speed;
                    pList[i].scale = scale;


                    return;
                }
            }
        }
    }
}
