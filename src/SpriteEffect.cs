/*
 * Pools and runs 2D sprite particle effects for a 3D scene. SpriteEffect, a game component, builds
 * fixed pools of emitters once at construction, and its Activate methods hand a world position (or
 * a player or bacteria) to the first idle emitter in the matching pool; when every emitter in that
 * pool is busy the request is dropped. Each frame, unless gamePaused is set, Update advances only
 * the active emitters and Draw renders their live particles in a single additive SpriteBatch pass,
 * then resets the device's depth and blend states. SmokeEmitter, HitStarEmitter and InfectEmitter
 * load start position, lifetime, speed and scale into reused Partic objects and clear their own
 * active flag when their particles run out, which frees the slot for the next activation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;

//SpriteInterface and SpriteEffect handle all partic effect, such as smoke, explosion, debris, poison effect and so on

namespace Infected
{
    /// <summary>
    /// Owns one emitter pool per effect kind and is the single entry point for starting effects.
    /// The constructor looks up the CameraInterface service once, so that service must already be
    /// registered when this component is created; Get2Dfrom3D reads its camera every time a
    /// firework is drawn.
    /// </summary>
    public class SpriteEffect : DrawableGameComponent
    {
        private Game game;
        private CameraInterface cameraInterface;
        /// <summary>
        /// Shared batch supplied by the caller. Draw calls Begin and End on it itself, so it must
        /// not already be inside a Begin when this component draws.
        /// </summary>
        private SpriteBatch spriteBatch;
        /// <summary>
        /// Viewport is a struct, so this is a copy taken in the constructor; Get2Dfrom3D projects
        /// through this copy, so it keeps the size it had then unless outside code assigns a new
        /// one.
        /// </summary>
        public Viewport viewport;
        /// <summary>
        /// Set from outside; while true, Update and Draw both return at once, so particles neither
        /// advance nor appear on screen.
        /// </summary>
        public bool gamePaused = false;
        /// <summary>
        /// Textures come in pairs so emitters can alternate between two images for variety; some
        /// pairs load the same asset twice.
        /// </summary>
        Texture2D textureSmoke1;
        Texture2D textureSmoke2;
        Texture2D textureGas1;
        Texture2D textureGas2;
        Texture2D textureGetHit1;
        Texture2D textureGetHit2;
        Texture2D textureBacteriaLightning1;
        Texture2D textureBacteriaLightning2;
        Texture2D textureExplosion1;
        Texture2D textureExplosion2;
        Texture2D lightningEffectEndAndStart1;
        Texture2D lightningEffectEndAndStart2;
        Texture2D textureScent1;
        Texture2D textureScent2;
        /// <summary>
        /// Pool sizes: each caps how many effects of that kind can run at the same time, since
        /// Activate only picks from emitters built here.
        /// </summary>
        int maxHitStars = 20;
        int maxSmokePuffs = 10;
        int maxPoisonPuffs = 20;
        int maxElectricPuffs = 10;
        int maxBoostPuffs = 8;
        int maxExplosions = 10;
        int maxNukes = 4;
        int maxElectricEffectStartAndEnd = 20;
        int maxScents = 20;
        int maxFireworks = 10;
        /// <summary>
        /// Three InfectEmitter pools, one per cloud kind; the emitter's own type (1, 2 or 3)
        /// selects its height offset and size.
        /// </summary>
        List<InfectEmitter> infectCloudList = new List<InfectEmitter>();
        List<InfectEmitter> infectCloudBossList = new List<InfectEmitter>();
        List<InfectEmitter> infectCloudPlayerList = new List<InfectEmitter>();
        List<HitStarEmitter> hitStarList = new List<HitStarEmitter>();
        List<SmokeEmitter> smokepuffList = new List<SmokeEmitter>();
        List<SmokeEmitter> poisonpuffList = new List<SmokeEmitter>();
        List<SmokeEmitter> electricpuffList = new List<SmokeEmitter>();
        List<SmokeEmitter> boostpuffList = new List<SmokeEmitter>();
        /// <summary>
        /// The 10 is only the list's starting capacity; the constructor loops below decide how many
        /// emitters go in, for example 4 for nukes.
        /// </summary>
        List<SmokeEmitter> explosionList = new List<SmokeEmitter>(10);
        List<SmokeEmitter> nukeList = new List<SmokeEmitter>(10);
        List<SmokeEmitter> electricStartAndEndList = new List<SmokeEmitter>();
        List<SmokeEmitter> electricEffectList = new List<SmokeEmitter>();
        List<BubbleEmitter> scentList = new List<BubbleEmitter>();
        List<SuckEmitter> suckList = new List<SuckEmitter>();
        List<FloorEmitter> floorEmitList = new List<FloorEmitter>();
        List<FireworksEmitter> fireworksList = new List<FireworksEmitter>();
        /// <summary>
        /// Toggled once per hit star built, so consecutive pooled emitters alternate images: with
        /// 20 stars, even slots get gethit and odd slots gethit2.
        /// </summary>
        bool useTexOne = true; //alternate texture for better partic variation

        /// <summary>
        /// Loads every texture and preallocates every emitter up front, so starting an effect
        /// during play creates no new objects. The trailing int handed to each emitter is a type
        /// code that is passed on to Partic and also tested inside SmokeEmitter to pick spread and
        /// tint.
        /// </summary>
        public SpriteEffect(Game game, SpriteBatch spriteBatch)
            : base(game)
        {
            this.game = game;
            // GetService returns null for an unregistered service and the cast lets null through,
            // so a missing camera service only shows up later as a failure in Get2Dfrom3D.
            cameraInterface = (CameraInterface)game.Services.GetService(typeof(CameraInterface));
            this.spriteBatch = spriteBatch;
            viewport = game.GraphicsDevice.Viewport;

            textureSmoke1 = game.Content.Load<Texture2D>("Textures/smoke1");
            textureSmoke2 = game.Content.Load<Texture2D>("Textures/smoke2");
            textureGas1 = game.Content.Load<Texture2D>("Textures/poison_gas1");
            textureGas2 = game.Content.Load<Texture2D>("Textures/poison_gas2");
            textureGetHit1 = game.Content.Load<Texture2D>("Textures/gethit");
            textureGetHit2 = game.Content.Load<Texture2D>("Textures/gethit2");
            textureBacteriaLightning1 = game.Content.Load<Texture2D>("Textures/bacteria_lightning");
            // ContentManager caches assets by name, so loading the same asset a second time gives
            // back the same texture object.
            textureBacteriaLightning2 = game.Content.Load<Texture2D>("Textures/bacteria_lightning");
            lightningEffectEndAndStart1 = game.Content.Load<Texture2D>("Textures/lightning_new2");
            lightningEffectEndAndStart2 = game.Content.Load<Texture2D>("Textures/lightning_new2");
            textureExplosion1 = game.Content.Load<Texture2D>("Textures/explosion1");
            textureExplosion2 = game.Content.Load<Texture2D>("Textures/explosion2");
            textureScent1 = game.Content.Load<Texture2D>("Textures/heart");
            textureScent2 = game.Content.Load<Texture2D>("Textures/attraction");

            //
            // smokepuff
            //
            for (int i = 0; i < maxSmokePuffs; i++)
            {
                // Type 2 takes the floor branch of CreateSmoke: puffs spread sideways and upward
                // but never below their start.
                smokepuffList.Add(new SmokeEmitter(game, textureSmoke1, textureSmoke2, 2));
            }
            //
            // poisonpuff
            //
            for (int i = 0; i < maxPoisonPuffs; i++)
            {
                // Poison puffs share smoke's type code 2 and differ only by texture.
                poisonpuffList.Add(new SmokeEmitter(game, textureGas1, textureGas2, 2));
            }
            //
            // electricpuff
            //
            for (int i = 0; i < maxElectricPuffs; i++)
            {
                // Type 6 spreads particles in both x and y, so the burst goes in all directions of
                // the screen plane.
                electricpuffList.Add(new SmokeEmitter(game, textureBacteriaLightning1, textureBacteriaLightning2, 6));
            }
            //
            // boostpuff
            //
            for (int i = 0; i < maxBoostPuffs; i++)
            {
                // Type 7 spreads like type 6 and is the only code for which SmokeEmitter tints its
                // particles LightGreen.
                boostpuffList.Add(new SmokeEmitter(game, textureBacteriaLightning1, textureBacteriaLightning2, 7));
            }
            //
            // ElectricEffectStartAndEnd
            //
            for (int i = 0; i < maxElectricEffectStartAndEnd; i++)
            {
                // Also type 2, so these use the same floor-bound spread as smoke.
                electricStartAndEndList.Add(new SmokeEmitter(game, lightningEffectEndAndStart1, lightningEffectEndAndStart2, 2));
            }
            //
            // gethit
            //
            for (int i = 0; i < maxHitStars; i++)
            {
                // Alternates the two hit textures from one pooled emitter to the next.
                if (useTexOne)
                {
                    hitStarList.Add(new HitStarEmitter(game, textureGetHit1));
                    useTexOne = false;
                }
                else
                {
                    hitStarList.Add(new HitStarEmitter(game, textureGetHit2));
                    useTexOne = true;
                }
            }
            //
            // explosion
            //
            for (int i = 0; i < maxExplosions; i++)
            {
                // Type 3 has no branch of its own in CreateSmoke and falls into the floor-bound
                // spread.
                explosionList.Add(new SmokeEmitter(game, textureExplosion1, textureExplosion2, 3));
            }
            //
            // nuke
            //
            for (int i = 0; i < maxNukes; i++)
            {
                // Type 4 widens the spread to roughly ten times the other smoke types in both
                // axes.
                nukeList.Add(new SmokeEmitter(game, textureExplosion1, textureExplosion2, 4));
            }
            //
            // scent
            //
            for (int i = 0; i < maxScents; i++)
            {
                // Each bubble emitter holds both images; Draw chooses per emitter through isHeart.
                scentList.Add(new BubbleEmitter(game, textureScent1, textureScent2, 8));
            }
            //
            // suck
            //
            suckList.Add(new SuckEmitter(game, textureSmoke1, textureSmoke2, 9));
            //
            // floor
            //
            floorEmitList.Add(new FloorEmitter(game, textureGas1, textureGas2, 10));
            //
            // Firework
            //
            for (int i = 0; i < maxFireworks; i++)
            {
                // Fireworks take a single texture, the heart image, with type code 11.
                fireworksList.Add(new FireworksEmitter(game, textureScent1, 11));
            }
        }

        /// <summary>
        /// Walks every pool in a fixed order and updates only emitters flagged active. Smoke, hit
        /// and infect emitters take no time argument and step once per call, while bubble, suck,
        /// floor and firework emitters receive gameTime. Emitters clear their own flag inside their
        /// Update, and that is what makes pool slots free again for the Activate methods.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (gamePaused)
            {
                return; //don't go in so Update is "paused"
            }

            for (int i = 0; i < electricStartAndEndList.Count; i++)
            {
                if (electricStartAndEndList[i].active)
                {
                    electricStartAndEndList[i].Update();
                }
            }
            for (int i = 0; i < electricEffectList.Count; i++)
            {
                if (electricEffectList[i].active)
                {
                    electricEffectList[i].Update();
                }
            }
            for (int i = 0; i < hitStarList.Count; i++)
            {
                if (hitStarList[i].active)
                {
                    hitStarList[i].Update();
                }
            }
            for (int i = 0; i < smokepuffList.Count; i++)
            {
                if (smokepuffList[i].active)
                {
                    smokepuffList[i].Update();
                }
            }
            for (int i = 0; i < poisonpuffList.Count; i++)
            {
                if (poisonpuffList[i].active)
                {
                    poisonpuffList[i].Update();
                }
            }
            for (int i = 0; i < electricpuffList.Count; i++)
            {
                if (electricpuffList[i].active)
                {
                    electricpuffList[i].Update();
                }
            }
            for (int i = 0; i < boostpuffList.Count; i++)
            {
                if (boostpuffList[i].active)
                {
                    boostpuffList[i].Update();
                }
            }
            for (int i = 0; i < infectCloudList.Count; i++)
            {
                if (infectCloudList[i].active)
                {
                    infectCloudList[i].Update();
                }
            }
            for (int i = 0; i < infectCloudBossList.Count; i++)
            {
                if (infectCloudBossList[i].active)
                {
                    infectCloudBossList[i].Update();
                }
            }
            for (int i = 0; i < infectCloudPlayerList.Count; i++)
            {
                if (infectCloudPlayerList[i].active)
                {
                    infectCloudPlayerList[i].Update();
                }
            }
            for (int i = 0; i < explosionList.Count; i++)
            {
                if (explosionList[i].active)
                {
                    explosionList[i].Update();
                }
            }
            for (int i = 0; i < nukeList.Count; i++)
            {
                if (nukeList[i].active)
                {
                    nukeList[i].Update();
                }
            }
            for (int i = 0; i < scentList.Count; i++)
            {
                if (scentList[i].active)
                {
                    scentList[i].Update(gameTime);
                }
            }
            for (int i = 0; i < suckList.Count; i++)
            {
                if (suckList[i].active)
                {
                    suckList[i].Update(gameTime);
                }
            }
            for (int i = 0; i < floorEmitList.Count; i++)
            {
                if (floorEmitList[i].active)
                {
                    floorEmitList[i].Update(gameTime);
                }
            }
            for (int i = 0; i < fireworksList.Count; i++)
            {
                if (fireworksList[i].active)
                {
                    fireworksList[i].Update(gameTime);
                }
            }
        }

        /// <summary>
        /// Renders every live particle of every active emitter in one batch; particles whose
        /// lifetime is zero or less are skipped, so expired ones left in the lists stay invisible.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (gamePaused)
            {
                return;
            }

            //
            // Draw partics ElectricEffectStartAndEnd == last set
            //
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);

            // Inside this Begin/End pair, Deferred mode submits sprites in call order and Additive
            // blending adds each sprite's color onto what is already there, so overlapping
            // particles brighten instead of hiding each other.
            for (int i = 0; i < electricStartAndEndList.Count; i++)
            {
                if (electricStartAndEndList[i].active)
                {
                    for (int j = 0; j < electricStartAndEndList[i].pList.Count; j++)
                    {
                        if (electricStartAndEndList[i].pList[j].lifetime > 0)
                        {
                            // Placement comes only from the particle's rectangle and tint;
                            // position3D is not read here, so the rectangle must already hold the
                            // screen-space spot and size.
                            spriteBatch.Draw(electricStartAndEndList[i].pList[j].texture,
                                electricStartAndEndList[i].pList[j].rectangle, electricStartAndEndList[i].pList[j].color);
                        }
                    }
                }
            }
            for (int i = 0; i < electricEffectList.Count; i++)
            {
                if (electricEffectList[i].active)
                {
                    for (int j = 0; j < electricEffectList[i].pList.Count; j++)
                    {
                        if (electricEffectList[i].pList[j].lifetime > 0)
                        {
                            spriteBatch.Draw(electricEffectList[i].pList[j].texture,
                                electricEffectList[i].pList[j].rectangle, electricEffectList[i].pList[j].color);
                        }
                    }
                }
            }
            for (int i = 0; i < smokepuffList.Count; i++)
            {
                if (smokepuffList[i].active)
                {
                    for (int j = 0; j < smokepuffList[i].pList.Count; j++)
                    {
                        if (smokepuffList[i].pList[j].lifetime > 0)
                        {
                            spriteBatch.Draw(smokepuffList[i].pList[j].texture,
                                smokepuffList[i].pList[j].rectangle, smokepuffList[i].pList[j].color);
                        }
                    }
                }
            }
            for (int i = 0; i < poisonpuffList.Count; i++)
            {
                if (poisonpuffList[i].active)
                {
                    for (int j = 0; j < poisonpuffList[i].pList.Count; j++)
                    {
                        if (poisonpuffList[i].pList[j].lifetime > 0)
                        {
                            spriteBatch.Draw(poisonpuffList[i].pList[j].texture,
                                poisonpuffList[i].pList[j].rectangle, poisonpuffList[i].pList[j].color);
                        }
                    }
                }
            }
            for (int i = 0; i < electricpuffList.Count; i++)
            {
                if (electricpuffList[i].active)
                {
                    for (int j = 0; j < electricpuffList[i].pList.Count; j++)
                    {
                        if (electricpuffList[i].pList[j].lifetime > 0)
                        {
                            spriteBatch.Draw(electricpuffList[i].pList[j].texture,
                                electricpuffList[i].pList[j].rectangle, electricpuffList[i].pList[j].color);
                        }
                    }
                }
            }
            for (int i = 0; i < boostpuffList.Count; i++)
            {
                if (boostpuffList[i].active)
                {
                    for (int j = 0; j < boostpuffList[i].pList.Count; j++)
                    {
                        if (boostpuffList[i].pList[j].lifetime > 0)
                        {
                            spriteBatch.Draw(boostpuffList[i].pList[j].texture,
                                boostpuffList[i].pList[j].rectangle, boostpuffList[i].pList[j].color);
                        }
                    }
                }
            }
            for (int i = 0; i < hitStarList.Count; i++)
            {
                if (hitStarList[i].active)
                {
                    for (int j = 0; j < hitStarList[i].pList.Count; j++)
                    {
                        // Hit stars skip the lifetime test, so every particle of an active emitter
                        // is drawn. They use position, rotation, origin and scale instead of a
                        // rectangle, so the star turns and grows about the texture centre set in
                        // CreateHitStar, always in untinted white.
                        spriteBatch.Draw(hitStarList[i].pList[j].texture, hitStarList[i].pList[j].position, null, Color.White,
                        hitStarList[i].pList[j].rotation, hitStarList[i].pList[j].origin,
                        hitStarList[i].pList[j].scale, SpriteEffects.None, 0);
                    }
                }
            }
            for (int i = 0; i < explosionList.Count; i++)
            {
                if (explosionList[i].active)
                {
                    for (int j = 0; j < explosionList[i].pList.Count; j++)
                    {
                        if (explosionList[i].pList[j].lifetime > 0)
                        {
                            spriteBatch.Draw(explosionList[i].pList[j].texture,
                                explosionList[i].pList[j].rectangle, explosionList[i].pList[j].color);
                        }
                    }
                }
            }
            for (int i = 0; i < nukeList.Count; i++)
            {
                if (nukeList[i].active)
                {
                    for (int j = 0; j < nukeList[i].pList.Count; j++)
                    {
                        if (nukeList[i].pList[j].lifetime > 0)
                        {
                            spriteBatch.Draw(nukeList[i].pList[j].texture,
                                nukeList[i].pList[j].rectangle, nukeList[i].pList[j].color);
                        }
                    }
                }
            }
            for (int i = 0; i < suckList.Count; i++)
            {
                if (suckList[i].active)
                {
                    for (int j = 0; j < suckList[i].pList.Count; j++)
                    {
                        if (suckList[i].pList[j].lifetime > 0)
                        {
                            spriteBatch.Draw(suckList[i].pList[j].texture,
                                suckList[i].pList[j].rectangle, suckList[i].pList[j].color);
                        }
                    }
                }
            }
            for (int i = 0; i < floorEmitList.Count; i++)
            {
                if (floorEmitList[i].active)
                {
                    for (int j = 0; j < floorEmitList[i].pList.Count; j++)
                    {
                        if (floorEmitList[i].pList[j].lifetime > 0)
                        {
                            spriteBatch.Draw(floorEmitList[i].pList[j].texture,
                                floorEmitList[i].pList[j].rectangle, floorEmitList[i].pList[j].color);
                        }
                    }
                }
            }
            for (int i = 0; i < fireworksList.Count; i++)
            {
                if (fireworksList[i].active)
                {
                    // The firework's own sprite is drawn at its projected 3D position while the
                    // emitter's lifetime is positive, then its burst particles follow.
                    if (fireworksList[i].lifetime > 0)
                    {
                        spriteBatch.Draw(fireworksList[i].texture,
                             Get2Dfrom3D(fireworksList[i].position3D), Color.White);
                    }
                    for (int j = 0; j < fireworksList[i].pList.Count; j++)
                    {
                        if (fireworksList[i].pList[j].lifetime > 0)
                        {
                            spriteBatch.Draw(fireworksList[i].pList[j].texture,
                                fireworksList[i].pList[j].rectangle, fireworksList[i].pList[j].color);
                        }
                    }
                }
            }
            for (int i = 0; i < scentList.Count; i++)
            {
                if (scentList[i].active)
                {
                    for (int j = 0; j < scentList[i].pList.Count; j++)
                    {
                        if (scentList[i].pList[j].lifetime > 0)
                        {
                            // isHeart picks the heart or the attraction image for every particle
                            // of that emitter; the else-if covers the remaining case.
                            if (scentList[i].isHeart)
                            {
                                spriteBatch.Draw(scentList[i].textureHeart,
                                    scentList[i].pList[j].rectangle, scentList[i].pList[j].color);
                            }
                            else if (!scentList[i].isHeart)
                            {
                                spriteBatch.Draw(scentList[i].textureAttract,
                                    scentList[i].pList[j].rectangle, scentList[i].pList[j].color);
                            }
                        }
                    }
                }
            }
            // SpriteBatch.Begin changes device states for 2D drawing, including switching off
            // depth testing. The two assignments below restore default depth testing and opaque
            // blending so that later 3D drawing is not rendered with these settings.
            spriteBatch.End();

            //very important to finish your drawing otherwise it messes up next frame with command states
            // so don't spritebatch.end after the method itself which is what we used to do to keep stars on their rectangles and not their 2d formation
            // in the normal drawmethod you don't want to just do a spritebatch.end unless it blank first so
            // use these instead
            base.Game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            base.Game.GraphicsDevice.BlendState = BlendState.Opaque;
        }

        #region activations
        //
        // actives the hit star particles that appear on your target when you hit it
        //
        public void ActivateHitStar(Vector3 position)
        {
            // Linear search for the first idle emitter; lower slots are reused first. If all 20
            // are busy, this hit star is silently skipped.
            for (int i = 0; i < hitStarList.Count; i++)
            {
                if (!hitStarList[i].active)
                {
                    hitStarList[i].Activate(position);
                    return;
                }
            }
        }
        //
        // actives the smoke puff particles
        //
        public void ActivateSmokePuff(Vector3 position)
        {
            // Same first-free search: activates one idle smoke emitter, or does nothing when all
            // 10 are running.
            for (int i = 0; i < smokepuffList.Count; i++)
            {
                if (!smokepuffList[i].active)
                {
                    smokepuffList[i].Activate(position);
                    return;
                }
            }
        }
        //
        // actives the poison puff particles
        //
        public void ActivatePoisonPuff(Vector3 position)
        {
            // Picks the first idle poison emitter out of 20; a request when all are busy is
            // dropped.
            for (int i = 0; i < poisonpuffList.Count; i++)
            {
                if (!poisonpuffList[i].active)
                {
                    poisonpuffList[i].Activate(position);
                    return;
                }
            }
        }
        //
        // actives the electric puff particles
        //
        public void ActivateElectricPuff(Vector3 position)
        {
            // Electric puffs have 10 slots; further requests while all run are ignored.
            for (int i = 0; i < electricpuffList.Count; i++)
            {
                if (!electricpuffList[i].active)
                {
                    electricpuffList[i].Activate(position);
                    return;
                }
            }
        }
        //
        // actives the boost puff particles
        //
        public void ActivateBoostPuff(Vector3 position)
        {
            // Boost puffs have 8 slots, the smallest of the smoke-based pools apart from nukes.
            for (int i = 0; i < boostpuffList.Count; i++)
            {
                if (!boostpuffList[i].active)
                {
                    boostpuffList[i].Activate(position);
                    return;
                }
            }
        }
        //
        // actives the ElectricStartAndEnd particles
        //
        public void ActivateElectricStartAndEnd(Vector3 position)
        {
            // Takes the first idle start/end lightning emitter out of 20, or drops the request.
            for (int i = 0; i < electricStartAndEndList.Count; i++)
            {
                if (!electricStartAndEndList[i].active)
                {
                    electricStartAndEndList[i].Activate(position);
                    return;
                }
            }
        }
        //
        // actives the ElectricEffect particles
        //
        public void ActivateElectricEffect(Vector3 position)
        {
            // Same first-free pattern over electricEffectList.
            for (int i = 0; i < electricEffectList.Count; i++)
            {
                if (!electricEffectList[i].active)
                {
                    electricEffectList[i].Activate(position);
                    return;
                }
            }
        }
        //
        // actives the weapon bacteria InfectCloud particles
        //
        public void ActivateInfectCloudBacteria(Vector3 position)
        {
            // Starts the first idle hit-type infect cloud, if one is free.
            for (int i = 0; i < infectCloudList.Count; i++)
            {
                if (!infectCloudList[i].active)
                {
                    infectCloudList[i].Activate(position);
                    return;
                }
            }
        }
        //
        // actives the weapon boss InfectCloud particles
        //
        public void ActivateInfectCloudBoss(Vector3 position)
        {
            // Starts the first idle boss infect cloud, if one is free.
            for (int i = 0; i < infectCloudBossList.Count; i++)
            {
                if (!infectCloudBossList[i].active)
                {
                    infectCloudBossList[i].Activate(position);
                    return;
                }
            }
        }
        //
        // actives the weapon player InfectCloud particles
        //
        public void ActivateInfectCloudPlayer(Vector3 position)
        {
            // Starts the first idle player infect cloud, if one is free.
            for (int i = 0; i < infectCloudPlayerList.Count; i++)
            {
                if (!infectCloudPlayerList[i].active)
                {
                    infectCloudPlayerList[i].Activate(position);
                    return;
                }
            }
        }
        //
        // actives the explosion particles
        //
        public void ActivateExplosion(Vector3 position)
        {
            // Explosions have 10 slots; an eleventh at the same time is not shown.
            for (int i = 0; i < explosionList.Count; i++)
            {
                if (!explosionList[i].active)
                {
                    explosionList[i].Activate(position);
                    return;
                }
            }
        }
        //
        // actives the nuke particles
        //
        public void ActivateNuke(Vector3 position)
        {
            // Only 4 nukes can run at once; further requests are dropped.
            for (int i = 0; i < nukeList.Count; i++)
            {
                if (!nukeList[i].active)
                {
                    nukeList[i].Activate(position);
                    return;
                }
            }
        }
        //
        // actives the bubble particles for the player
        //
        public void ActivateBubble(Player player)
        {
            // Shares scentList with the bacteria overload, so players and bacteria together can
            // have at most 20 bubble effects running.
            for (int i = 0; i < scentList.Count; i++)
            {
                if (!scentList[i].active)
                {
                    scentList[i].Activate(player);
                    return;
                }
            }
        }
        //
        // actives the bubble particles for the Bacteria
        //
        public void ActivateBubble(EnemyBacteria bacteria)
        {
            // Same pool as the player overload; the emitter receives the bacteria object itself
            // rather than a position.
            for (int i = 0; i < scentList.Count; i++)
            {
                if (!scentList[i].active)
                {
                    scentList[i].Activate(bacteria);
                    return;
                }
            }
        }
        //
        // actives the suck particles for the Bacteria-Boss one
        //
        public void ActivateSuck(Vector3 position)
        {
            // With a single emitter in the pool, this succeeds only when no suck effect is
            // currently running.
            for (int i = 0; i < suckList.Count; i++)
            {
                if (!suckList[i].active)
                {
                    suckList[i].Activate(position);
                    return;
                }
            }
        }
        //
        // actives the particles for the floor
        //
        public void ActivateFloorEmitter(int minX,int maxX,int y)
        {
            // Passes the horizontal range and height straight to the one floor emitter, if it is
            // idle.
            for (int i = 0; i < floorEmitList.Count; i++)
            {
                if (!floorEmitList[i].active)
                {
                    floorEmitList[i].Activate(minX,maxX,y);
                    return;
                }
            }
        }
        //
        // actives the Fireworks particles
        //
        public void ActivateFireworksEmitter(Vector3 position3D)
        {
            // Starts the first idle firework out of 10 at the given world position.
            for (int i = 0; i < fireworksList.Count; i++)
            {
                if (!fireworksList[i].active)
                {
                    fireworksList[i].Activate(position3D);
                    return;
                }
            }
        }
        //
        // inactives BubbleEmitter list
        //
        public void InactivateBubble()
        {
            // Clears the flag on every bubble emitter at once, so Update and Draw skip them from
            // the next frame; their particle data is left as it is.
            for (int i = 0; i < scentList.Count; i++)
            {
                scentList[i].active = false;
            }
        }
        #endregion activations

        //
        // takes 3d coordinates and turns them into 2d
        //
        private Vector2 Get2Dfrom3D(Vector3 position)
        {
            // Projects a world-space point with the camera's projection and view and an identity
            // world matrix, so the position must already be in world coordinates. The result's X
            // and Y are pixel coordinates in the stored viewport; the depth in Z is discarded.
            Vector3 projected = viewport.Project(position, cameraInterface.GetCamera.projection, cameraInterface.GetCamera.view, Matrix.Identity);
            return new Vector2(projected.X, projected.Y);
        }
    }// end class

    /// <summary>
    /// class that handles what the sprites will do
    /// </summary>
    class Emitter
    {
        public bool active; //alive
        Texture2D texture1;
        Texture2D texture2;
        public List<Partic> pList = new List<Partic>(100);

        /// <summary>
        /// Stores the two textures; pList starts empty with room for 100 particles.
        /// </summary>
        public Emitter(Texture2D texture1, Texture2D texture2)
        {
            this.texture1 = texture1;
            this.texture2 = texture2;
        }

        //call this method to start emitting a cloud
        public void Activate(Vector3 position)
        {
            // Only raises the flag; unlike the other emitters' Activate, it sets no particle data
            // from the position.
            active = true;
        }
    }

    /// <summary>
    /// class that handles what the smoke sprites will do
    /// </summary>
    class SmokeEmitter
    {
        private Game game;
        public bool active; //alive
        Texture2D texture1;
        Texture2D texture2;
        /// <summary>
        /// Recomputed on every Update to decide whether the emitter should switch itself off.
        /// </summary>
        bool particsActive;
        float x;
        float y;
        /// <summary>
        /// Reset to 0 at the start of CreateSmoke and increased once per particle, so it equals the
        /// particle's index and staggers lifetimes.
        /// </summary>
        int smokeLifetime;
        Partic p;
        /// <summary>
        /// Holds the 30 particles built in the constructor; CreateSmoke reinitialises them on each
        /// activation instead of creating new ones.
        /// </summary>
        public List<Partic> pList = new List<Partic>(30);
        int type;
        Random random = new Random();
        bool useTexOne = true; //alternate texture for better partic variation

        public SmokeEmitter(Game game, Texture2D texture1, Texture2D texture2, int type)
        {
            this.game = game;
            this.texture1 = texture1;
            this.texture2 = texture2;
            this.type = type;
            // Builds 30 particles, alternating texture1 and texture2, so each image ends up on 15
            // of them.
            for (int i = 0; i < 30; i++)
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
                // Color is set only here; CreateSmoke does not change it, so the LightGreen tint
                // for type 7 stays for the emitter's whole life.
                if (type == 7)
                {
                    p.color = Color.LightGreen;
                }
                else
                {
                    p.color = Color.White;
                }
                pList.Add(p);
            }
        }

        //call this method to start emitting a cloud
        public void Activate(Vector3 position)
        {
            // The flag is set first, then CreateSmoke resets all 30 particles; calling this on a
            // running emitter would restart it from the beginning.
            active = true;
            CreateSmoke(position);
        }

        /// <summary>
        /// Advances every particle whose lifetime is still positive, then switches the emitter off
        /// and parks its particles off screen once the check finds nothing left alive.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < pList.Count; i++)
            {
                // The flag is cleared for each particle, so after the loop it holds only the last
                // particle's state. CreateSmoke gives that particle the longest lifetime (59), so
                // the emitter stays active until that final particle expires.
                particsActive = false;
                if (pList[i].lifetime > 0)
                {
                    pList[i].Update();
                    particsActive = true;
                }
            }
            if (!particsActive)
            {
                active = false;
                for (int i = 0; i < pList.Count; i++)
                {
                    // Particles are kept for reuse, so they are moved far off screen; Draw also
                    // skips them because their lifetime is no longer positive.
                    pList[i].position = new Vector2(-1000, -1000); //out of view because i didn't delete
                }
            }
        }

        /// <summary>
        /// Sets each particle's start, goal, lifetime, speed and scale from the model position,
        /// with a random spread chosen by type.
        /// </summary>
        private void CreateSmoke(Vector3 modelPosition)
        {
            smokeLifetime = 0;
            for (int i = 0; i < pList.Count; i++)
            {
                // Integer division: (100 + 2*s)/100 equals 1 for s from 0 to 49, and s only
                // reaches 29 here, so the bounds stay -10 and 11. For example s = 29 gives 158/100
                // = 1, so x comes from Next(-10, 11), that is -10 to 10.
                x = random.Next(-10 / ((100 + smokeLifetime * 2) / 100), 11 / ((100 + smokeLifetime * 2) / 100));
                // Types 6 and 7 draw y from the same -10 to 10 range, so their particles head in
                // any direction of the plane.
                if (type == 6 || type == 7) //electric all random x and y
                {
                    y = random.Next(-10 / ((100 + smokeLifetime * 2) / 100), 11 / ((100 + smokeLifetime * 2) / 100));
                }
                else if (type == 4) //nuke all random x and y
                {
                    // Nukes use Next(-50, 51) on both axes, giving offsets from -50 to 50.
                    x = random.Next(-50 / ((100 + smokeLifetime * 2) / 100), 51 / ((100 + smokeLifetime * 2) / 100));
                    y = random.Next(-50 / ((100 + smokeLifetime * 2) / 100), 51 / ((100 + smokeLifetime * 2) / 100));
                }
                else //rest of effect on floor (y at least)
                {
                    // Other types draw y from 0 to 10, so the goal is never below the start and
                    // the smoke only rises or spreads sideways.
                    y = random.Next(0, 11 / ((100 + smokeLifetime*2) / 100));
                }
                // Lifetimes run 30, 31, ... 59 across the list, so particles expire one after
                // another instead of all at once.
                int lifetime = 30 + smokeLifetime;
                // (100 + s)/100 is 1 for every index used here, so Next(2, 6) yields 2 to 5 and
                // speed is 0.10 to 0.25.
                float speed = 0.05f * random.Next(2 / ((100 + smokeLifetime) / 100), 6 / ((100 + smokeLifetime) / 100));
                float scale = 1.0f;
                // The offset only touches x and y; the goal keeps the model's z.
                Vector3 goal3D = new Vector3(x, y, 0) + modelPosition;
                pList[i].position3D = modelPosition;
                pList[i].goal3D = goal3D;
                pList[i].lifetime = lifetime;
                pList[i].speed = speed;
                pList[i].scale = scale;
                pList[i].initialLifetime = lifetime;
                // If x and y both come out 0, the goal equals the start and normalizing a
                // zero-length vector would divide by zero, so direction is set to zero and that
                // particle stays put.
                pList[i].direction = goal3D == modelPosition ? Vector3.Zero : Vector3.Normalize(goal3D - modelPosition);
                smokeLifetime++;
            }
        }
    }

    /// <summary>
    /// class that handles the hit stars
    /// </summary>
    class HitStarEmitter
    {
        private Game game;
        public bool active; //alive
        Texture2D texture;
        bool particsActive;
        Partic p;
        /// <summary>
        /// A single particle per hit star; the pool of 20 emitters gives up to 20 stars at once.
        /// </summary>
        public List<Partic> pList = new List<Partic>(1);
        Random random = new Random();
        /// <summary>
        /// Given as the lifetime on every activation, so each star lasts 10 lifetime steps.
        /// </summary>
        int particLifetime = 10;

        public HitStarEmitter(Game game, Texture2D texture)
        {
            this.game = game;
            this.texture = texture;
            for (int i = 0; i < 1; i++)
            {
                // Type code 1 is passed on to Partic.
                p = new Partic(game, texture, 1);
                pList.Add(p);
            }
        }

        //call this method to start the partics
        public void Activate(Vector3 position)
        {
            active = true;
            CreateHitStar(position);
        }

        public void Update()
        {
            for (int i = 0; i < pList.Count; i++)
            {
                // With one particle, the flag cleared here ends up equal to whether that particle
                // is still alive.
                particsActive = false;
                if (pList[i].lifetime > 0)
                {
                    particsActive = true;
                }
                if (pList[i].lifetime > 0)
                {
                    pList[i].Update();
                }
            }
            if (!particsActive)
            {
                active = false;
                for (int i = 0; i < pList.Count; i++)
                {
                    pList[i].position = new Vector2(-1000, -1000); //out of view because i didn't delete
                }
            }
        }

        //ok, this isn't so much "smoke", it's the star flaring out from the target you hit
        private void CreateHitStar(Vector3 position)
        {
            for (int i = 0; i < pList.Count; i++)
            {
                // Scale is 0.03 times 10 to 20, so 0.30 to 0.60; a roll of 15 gives 0.45.
                float scale = 0.03f * random.Next(10, 21);
                // Rotation is 0.1 times 0 to 30, so 0 to 3.0 radians, nearly half a turn at most.
                float rotation = 0.1f * random.Next(0, 31);
                pList[i].rotation = rotation;
                pList[i].position3D = position;
                pList[i].lifetime = particLifetime;
                // Zero speed keeps the star at the hit position; only its random size and angle
                // vary.
                pList[i].speed = 0;
                pList[i].scale = scale;
                // Origin at the texture centre makes the Draw call rotate and scale around the
                // middle; integer division rounds down, so a width of 33 gives 16.
                pList[i].origin.X = texture.Width / 2;
                pList[i].origin.Y = texture.Height / 2;
            }
        }
    }

    /// <summary>
    /// class that handles the clouds that show when you successfully inflict damage
    /// </summary>
    class InfectEmitter
    {
        private Game game;
        public bool active; //alive
        Texture2D texture;
        bool particsActive;
        float x;
        float y;
        Partic p;
        int type; // 1:hit, 2:boss, 3:player
        /// <summary>
        /// The 30 is only capacity; the constructor adds 3 particles.
        /// </summary>
        public List<Partic> pList = new List<Partic>(30);
        Random random = new Random();

        public InfectEmitter(Game game, Texture2D texture, int type)
        {
            this.game = game;
            this.texture = texture;
            this.type = type;
            for (int i = 0; i < 3; i++)
            {
                p = new Partic(game, texture, 5); //same particle as the infected one
                p.color = Color.White;
                pList.Add(p);
            }
        }

        //call this method to start emitting a cloud
        public void Activate(Vector3 position)
        {
            active = true;
            CreateInfectCloud(position);
        }
        /// <summary>
        /// Same per-particle flag pattern as SmokeEmitter, but expired particles are not moved off
        /// screen; Draw's lifetime test keeps them hidden.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < pList.Count; i++)
            {
                particsActive = false;
                if (pList[i].lifetime > 0)
                {
                    pList[i].Update();
                    particsActive = true;
                }
            }
            if (!particsActive)
            {
                active = false;
            }
        }

        private void CreateInfectCloud(Vector3 modelPosition)
        {
            for (int i = 0; i < pList.Count; i++)
            {
                // Types 1 and 3 get a small spread, x from -1 to 1 and y from 5 to 9; any other
                // type gets x from -10 to 20 and y from 15 to 29.
                if (type == 1 || type == 3)//small puff for hit
                {
                    x = random.Next(-1, 2);
                    y = random.Next(5, 10);
                }
                else //high up the level
                {
                    x = random.Next(-10, 21); //make boss extra large
                    y = random.Next(15, 30);
                }
                // Every particle gets the same lifetime 60 and speed 0.05, so the three particles
                // of a cloud expire together, unlike the staggered smoke.
                int lifetime = 60;
                float speed = 0.05f;
                float scale = 0.3f;
                // Starts at zero and only types 1 to 3 replace it, so for any other type the goal
                // would be an offset from the world origin.
                Vector3 modelPositionUp = new Vector3(0, 0, 0);
                if (type == 1) //up a little for hit
                {
                    modelPositionUp = modelPosition + new Vector3(0, 5, 0);
                    scale = 0.3f;
                }
                if (type == 2) //up a lot for boss
                {
                    modelPositionUp = modelPosition + new Vector3(0, 60, 0);
                    scale = 1f;
                }
                if (type == 3) //up for player
                {
                    modelPositionUp = modelPosition + new Vector3(0, 10, 0);
                    scale = 0.3f;
                }
                // Example for type 2 at (100, 0, 0) with x = 5 and y = 20: the raised point is
                // (100, 60, 0) and the goal is (105, 80, 0), while the particle starts at (100, 0,
                // 0) and heads up and slightly to the right.
                Vector3 goal3D = new Vector3(x, y, 0) + modelPositionUp;
                pList[i].position3D = modelPosition;
                pList[i].goal3D = goal3D;
                pList[i].lifetime = lifetime;
                pList[i].speed = speed;
                pList[i].scale = scale;
                pList[i].initialLifetime = lifetime;
                // For types 1 to 3 the goal is always at least 10 units above the start (5 + 5 for
                // type 1), so the vector being normalized is never zero for them.
                pList[i].direction = Vector3.Normalize(goal3D - modelPosition);
            }
        }
    }

    //end namespace
}
