/*
 * Spawns a slow stream of rising, swaying bubble particles above either a player or an enemy
 * bacterium, reusing a fixed pool of ten type-8 particles. Activate picks the target and switches
 * the emitter on. Update advances every live particle, spawns one bubble on the first active
 * update and then another each time more than 1000 ms have built up, and switches itself off once
 * no particle has lifetime left. CreateBubble reads the target's position at spawn time, so each
 * bubble starts wherever the target is at that moment.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Infected
{
    class BubbleEmitter
    {
        Game game;
        public bool active;
        public Texture2D textureHeart;
        public Texture2D textureAttract;

        float x;
        float y;

        /// <summary>
        /// Pool built in the constructor with textureHeart and type 8 for every entry; a particle
        /// counts as free for reuse when its lifetime is below 1.
        /// </summary>
        public List<Partic> pList = new List<Partic>(30);
        float createTimer;
        float lifeTimer;
        Random random = new Random();
        public bool isHeart = true;
        Partic p;
        Player player;
        EnemyBacteria bacteria;
        int type;

        public BubbleEmitter(Game game, Texture2D textureHeart, Texture2D textureAttract, int type)
        {
            this.game = game;
            this.textureHeart = textureHeart;
            this.textureAttract = textureAttract;
            this.type = type;
            for (int i = 0; i < 10; i++)
            {

                p = new Partic(game, textureHeart, 8);
                p.color = Color.Pink;

                pList.Add(p);
            }
        }

        public void Activate(Player player)
        {
            active = true;
            this.player = player;
            // Clearing the other target matters because CreateBubble checks bacteria before
            // player, so a leftover bacteria reference would win over the new player.
            bacteria = null;
            isHeart = false;
        }

        public void Activate(EnemyBacteria bacteria)
        {
            active = true;
            this.bacteria = bacteria;
            player = null;
            isHeart = true;
        }

        public void Update(GameTime gameTime)
        {
            // update particles in list
            for (int i = 0; i < pList.Count; i++)
            {
                // Particles keep moving even after the emitter is switched off, so bubbles already
                // out finish their course.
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
                    CreateBubble();
                }

                // increment by elapsed milliseconds each update
                createTimer += gameTime.ElapsedGameTime.Milliseconds;
                // Particle lifetimes count Updates, not milliseconds: at 16 ms per update a
                // 240-update bubble lasts about 3840 ms, well past the 1000 ms gap, so new bubbles
                // arrive before old ones die and the emitter keeps running until lifeTimer reaches
                // 1,000,000 ms.
                lifeTimer += gameTime.ElapsedGameTime.Milliseconds;
                // create additional particles after 1000ms
                if (createTimer > 1000 && lifeTimer < 1000000)
                {
                    createTimer = 0;
                    CreateBubble();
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

        private void CreateBubble()
        {
            for (int i = 0; i < pList.Count; i++)
            {
                // Takes the first spent particle; if all ten are in use the call returns without
                // spawning anything.
                if (pList[i].lifetime < 1)
                {
                    x = random.Next(-5, 6);
                    y = random.Next(10, 20);
                    int lifetime = 240;
                    float speed = 0.2f;
                    float scale = 1f;

                    Vector3 modelPosition = new Vector3(0, 0, 0);

                    if (bacteria != null)
                    {
                        // The start point sits above the target, raised by its sizeBonus: 5 units
                        // per point for a bacterium, 10 for a player; with no target it stays at
                        // the origin.
                        modelPosition = bacteria.position + new Vector3(0, 5 * bacteria.sizeBonus, 0);
                    }
                    else if (player != null)
                    {
                        modelPosition = player.position + new Vector3(0, 10 * player.sizeBonus, 0);
                    }

                    Vector3 goal = new Vector3(x, y, 0) + modelPosition;

                    pList[i].position3D = modelPosition;
                    pList[i].goal3D = goal;
                    pList[i].originalPos = modelPosition;
                    pList[i].lifetime = lifetime;
                    // initialLifetime sets the shrink rate for type 8, so scale 1 falls by 1/240
                    // per update and reaches 0 as the lifetime runs out.
                    pList[i].initialLifetime = lifetime;
                    pList[i].speed = speed;
                    pList[i].scale = scale;


                    return;
                }
            }
        }
    }
}
