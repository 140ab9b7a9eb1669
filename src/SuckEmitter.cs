/*
 * Draws particles inward toward a point: from a pool of ten alternating between two textures, it
 * places particles up to 200 units to either side of a goal 30 units above the activation position
 * and aims each straight at that goal. Activate sets the position and a 300-update spawn window.
 * Each Update counts the window down, advances live particles, and while the window is open makes
 * a batch of up to four every time more than 200 ms have gathered. After the window closes it
 * waits until no particle is alive, then switches off.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Infected
{
    class SuckEmitter
    {
        Game game;
        public bool active;
        Texture2D texture1;
        Texture2D texture2;

        int x;
        int y;
        /// <summary>
        /// Counts Updates, not milliseconds; spawning stops once it reaches 0.
        /// </summary>
        int lifetime;

        public List<Partic> pList = new List<Partic>(20);
        float createTimer;
        Random random = new Random();
        bool useTexOne = true;
        Partic p;
        int type;
        Vector3 position3D;

        /// <summary>
        /// Together these two flags step spawn positions through four quadrants around the goal:
        /// upper left, upper right, lower right, lower left, then repeat. They are not reset on
        /// Activate, so a new run continues the cycle where the last one stopped.
        /// </summary>
        bool fromLeft = true;
        bool fromUp = true;

        public SuckEmitter(Game game, Texture2D texture1, Texture2D texture2, int type)
        {
            this.game = game;
            this.texture1 = texture1;
            this.texture2 = texture2;
            this.type = type;
            lifetime = 300;
            for (int i = 0; i < 10; i++)
            {
                if (useTexOne)
                {
                    p = new Partic(game, texture1, type);

                    useTexOne = false;
                }
                else
                {
                    p = new Partic(game, texture2, type);
                    useTexOne = true;
                }

                p.color = Color.White;

                pList.Add(p);
            }
        }

        public void Activate(Vector3 position)
        {
            active = true;
            position3D = position;
            lifetime = 300;
        }

        public void Update(GameTime gameTime)
        {
            if (active)
            {
                lifetime--;
                // increment by elapsed milliseconds each update
                createTimer += gameTime.ElapsedGameTime.Milliseconds;

                // update particles in list
                bool done = true;
                for (int i = 0; i < pList.Count; i++)
                {
                    if (pList[i].lifetime > 0)
                    {
                        pList[i].Update();
                    }
                }

                if (lifetime > 0)
                {
                    // Each CreateSuck call claims at most one free slot, so a batch adds between
                    // zero and four particles.
                    if (createTimer > 200)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            CreateSuck(position3D);
                            createTimer = 0;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < pList.Count; i++)
                    {
                        if (pList[i].lifetime > 0)
                        {
                            done = false;
                            break;
                        }
                    }
                }
                // done stays true while the window is open because the liveness scan runs only
                // after it closes; the lifetime < 1 test keeps that from ending the emitter early.
                if (done && lifetime < 1)
                {
                    active = false;

                    for (int i = 0; i < pList.Count; i++)
                    {
                        pList[i].lifetime = 0;
                    }
                }
            }
        }

        private void CreateSuck(Vector3 modelPosition)
        {
            for (int i = 0; i < pList.Count; i++)
            {
                if (pList[i].lifetime < 1)
                {
                    float speed = 4f;
                    float scale = 1f;
                    // Example: activated at (0,0,0), the goal is (0,30,0) and a first particle
                    // starts somewhere from (-200,50,0) to (-21,79,0).
                    Vector3 goal = modelPosition + new Vector3(0, 30, 0);

                    if (fromLeft && fromUp)
                    {
                        // Next excludes its upper bound, so x is -200..-21 and y is 20..49; every
                        // start is at least 20 units from the goal on both axes, so goal - pos is
                        // never zero for Normalize.
                        x = random.Next(-200, -20);
                        y = random.Next(20, 50);
                        fromLeft = false;
                    }
                    else if (!fromLeft && fromUp)
                    {
                        x = random.Next(20, 200);
                        y = random.Next(20, 50);
                        fromUp = false;
                    }
                    else if (!fromLeft && !fromUp)
                    {
                        x = random.Next(20, 200);
                        y = random.Next(-50, -20);
                        fromLeft = true;
                    }
                    else if (fromLeft && !fromUp)
                    {
                        x = random.Next(-200, -20);
                        y = random.Next(-50, -20);
                        fromUp = true;
                    }

                    Vector3 pos = goal + new Vector3(x, y, 0);


                    pList[i].position3D = pos;
                    pList[i].goal3D = goal;
                    pList[i].speed = speed;
                    pList[i].scale = scale;
                    // Lifetime 1 just marks the slot as taken; Partic counts it down each Update
                    // unless the type is 9, which instead ends at the goal.
                    pList[i].lifetime = 1;
                    pList[i].direction = Vector3.Normalize(goal - pos);

                    return;
                }
            }
        }
    }
}
