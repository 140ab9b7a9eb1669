/*
 * Runs the enemy side of a stage: roaming and friendly bacteria, the boss, and a fixed pool of
 * boss spit. It registers itself as a game service, and other components reach its lists through
 * EnemyManagerInterface. Each Update moves and updates the bacteria in enemyBacList, updates party
 * bacteria and the boss, then ages each active spit and retires it on timeout or when it touches a
 * platform. The boss drives its own behaviour by calling BossChasePlayer in its walk clip and
 * BossSpitPlayer in its spit clip, and these switch it between clip indices 2 and 3. Draw renders
 * every entity, then the spit as additive sprites scaled by camera depth.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Infected
{
    /// <summary>
    /// The class implements these explicitly, so the lists can be reached only through a reference
    /// of this interface type; each getter returns the live list, and changes a caller makes show
    /// up in the next Update and Draw.
    /// </summary>
    public interface EnemyManagerInterface
    {
        EnemyManager GetEnemyManager { get; }
        List<EnemyBacteria> GetEnemyBacList { get; }
        List<EnemyBacteria> GetAdvancedEnemyBacList { get; }
        List<EnemyBacteria> GetPartyBacList { get; }
        List<EnemyBoss> GetEnemyBoss { get; }
    }

    public class EnemyManager : DrawableGameComponent, EnemyManagerInterface
    {
        CameraInterface cameraInterface;
        PlayerManagerInterface playerManagerInterface;
        /// <summary>
        /// Public and set from outside after construction; RandomPosition tolerates null, but
        /// Update (once any spit is active) and poison bacteria spitting in MoveBacteria
        /// dereference it directly.
        /// </summary>
        public CollisionDetectionInterface collisionDetectionInterface;

        SpriteBatch spriteBatch;
        Texture2D spitTexture;
        Texture2D gooTexture1;
        Texture2D gooTexture2;
        Texture2D gooTexture3;

        /// <summary>
        /// While true, both Update and Draw return at once, so nothing here is moved or drawn.
        /// </summary>
        public bool gamePaused = false;

        // One name per level, the boss of level n is bossNames[n - 1]
        public string[] bossNames = { "The Gasbag", "The Jumper", "The Giant", "The Poisoner", "The Sparker",
                                      "The Rammer", "The Vacuum", "The Sunwisp", "The Spitter", "The Mother Virus" };

        /// <summary>
        /// Pool of 20 spits filled in the constructor and reused: AddSpit reactivates a free slot
        /// and Update deactivates it, so nothing is added or removed during play.
        /// </summary>
        public List<Spit> bossSpitList = new List<Spit>(20);
        /// <summary>
        /// Only the bacteria in this list are steered by MoveBacteria; the ones in partyBacList are
        /// updated and drawn but not steered here.
        /// </summary>
        List<EnemyBacteria> enemyBacList = new List<EnemyBacteria>(25);
        List<EnemyBacteria> advancedEnemyBacList = new List<EnemyBacteria>();
        List<EnemyBacteria> partyBacList = new List<EnemyBacteria>(25);
        /// <summary>
        /// AddSpit and MoveBacteria read enemyBoss[0], so a boss must exist before any spit is
        /// fired or a non-infected, non-following bacterium is moved.
        /// </summary>
        List<EnemyBoss> enemyBoss = new List<EnemyBoss>(1);

        // Bacteria
        int numberOfBacteria = 25;          // CollisionDetection needs 20 friendly ones to clear an area
        /// <summary>
        /// Health given to each bacterium that NewGame creates.
        /// </summary>
        int bacteriaHealth = 20;
        float attackRange = 100f;           // infected bacteria come at a live player this close
        float spitRange = 60f;              // poison bacteria stop this far away and spit
        /// <summary>
        /// These speeds are per Update call and get scaled in MoveBacteria by the bacterium's
        /// speedBonus and divided by its slowSpeed.
        /// </summary>
        float chaseSpeed = 0.4f;
        float friendlySpeed = 0.6f;
        float wanderSpeed = 0.2f;
        float followDistance = 15f;

        // Boss
        float bossWalkSpeed = 0.5f;
        /// <summary>
        /// The gap between these two values keeps the boss from flickering between clips: a target
        /// at 120 units keeps a walking boss walking and a spitting boss spitting.
        /// </summary>
        float bossSpitDistance = 90f;       // the boss stops walking and spits this close to its target
        float bossWalkDistance = 140f;      // and walks again when the target is this far away
        /// <summary>
        /// Counted in Update calls, since Update decrements lifetime once per call.
        /// </summary>
        int spitLifetime = 300;
        Vector3 spitVector = new Vector3(0, 25, 0);     // where EnemyBoss spits from
        Vector3 playerCenter = new Vector3(0, 5, 0);    // spit aimed at a player's feet would hit the floor first
        Vector3 bossCenter = new Vector3(0, 20, 0);

        Random random = new Random();

        public EnemyManager(Game game, SpriteBatch spriteBatch)
            : base(game)
        {
            // The service is added before any lookup, and the camera and player manager services
            // must already be registered, or these casts hold null.
            this.spriteBatch = spriteBatch;

            game.Services.AddService(typeof(EnemyManagerInterface), this);

            cameraInterface = (CameraInterface)game.Services.GetService(typeof(CameraInterface));
            playerManagerInterface = (PlayerManagerInterface)game.Services.GetService(typeof(PlayerManagerInterface));

            spitTexture = game.Content.Load<Texture2D>("Textures/spitball");
            gooTexture1 = game.Content.Load<Texture2D>("Textures/spitball_trail1");
            gooTexture2 = game.Content.Load<Texture2D>("Textures/poison_gas1");
            gooTexture3 = game.Content.Load<Texture2D>("Textures/poison_gas2");

            // Spit scale is the viewport height relative to 1080, e.g. a 720-pixel-high viewport
            // gives 0.667.
            for (int i = 0; i < 20; i++)
            {
                bossSpitList.Add(new Spit(game.GraphicsDevice.Viewport.Height / 1080f));
            }
        }

        EnemyManager EnemyManagerInterface.GetEnemyManager
        {
            get { return this; }
        }

        List<EnemyBacteria> EnemyManagerInterface.GetEnemyBacList
        {
            get { return enemyBacList; }
        }

        List<EnemyBacteria> EnemyManagerInterface.GetAdvancedEnemyBacList
        {
            get { return advancedEnemyBacList; }
        }

        List<EnemyBacteria> EnemyManagerInterface.GetPartyBacList
        {
            get { return partyBacList; }
        }

        List<EnemyBoss> EnemyManagerInterface.GetEnemyBoss
        {
            get { return enemyBoss; }
        }

        // Used at the beginning of each new game: bacteria all over level 1 and its boss
        public void NewGame()
        {
            // i % 5 == 0 passes true as the last argument for i = 0, 5, 10, 15 and 20, so 5 of the
            // 25 bacteria get it.
            for (int i = 0; i < numberOfBacteria; i++)
            {
                enemyBacList.Add(new EnemyBacteria(this, Game, RandomPosition(), 0, bacteriaHealth, 0, 0, 0, 0, i % 5 == 0));
            }

            // Puts the level 1 boss one TerrainSeparationDistance above the top of the third
            // boss-stage wall box.
            CreateBoss(BoundingBoxCollection.bbWallsBoss[2].Max.Y + Values.TerrainSeparationDistance, 1);
        }

        // The boss of a level stands on the floor of the boss stage, y
        public void CreateBoss(float y, int levelNumber)
        {
            // Most arguments grow with the level; for level 1 they are 600, 100, 6, 12, 5, 1, 1
            // (integer division of 1 / 2), 1f, 35, false, for level 3 the ninth is 1.5f, and only
            // level 10 passes true last.
            enemyBoss.Add(new EnemyBoss(Game, new Vector3(0, y, 0), 400 + 200 * levelNumber, 100 * levelNumber,
                5 + levelNumber, 10 + 2 * levelNumber, 4 + levelNumber, levelNumber, 1 + levelNumber / 2,
                levelNumber == 3 ? 1.5f : 1f, 35, levelNumber == 10));
            // ChangeType is applied to the boss just added, which is the last entry in the list.
            enemyBoss[enemyBoss.Count - 1].ChangeType(levelNumber);
        }

        // A free spot between the walls, floor and ceiling of the current stage
        public Vector3 RandomPosition()
        {
            // X falls between the inner faces of the two side walls with a 5-unit margin, and Y
            // between the floor wall top and the ceiling, offset by the camera's bottom;
            // Random.Next throws if either range is inverted.
            Vector3 position;
            do
            {
                position = new Vector3(
                    random.Next((int)BoundingBoxCollection.bbWalls[0].Max.X + 5, (int)BoundingBoxCollection.bbWalls[1].Min.X - 5),
                    cameraInterface.GetCamera.bottom + random.Next((int)BoundingBoxCollection.bbWalls[2].Max.Y + 5, (int)BoundingBoxCollection.bbCeiling[0].Min.Y - 5),
                    0);
            }
            // Retries until a 5-radius sphere at the spot touches no platform; if collision
            // detection is not yet set, the first pick is returned.
            while (collisionDetectionInterface != null &&
                collisionDetectionInterface.GetCollisionDetection.CheckSphereAgainstPlatforms(new BoundingSphere(position, 5)));

            return position;
        }

        public void AddSpit(Vector3 position, Vector3 direction, float speed, int damage, bool exploding)
        {
            // Takes the first inactive slot; when all 20 are active the request is dropped.
            for (int i = 0; i < bossSpitList.Count; i++)
            {
                if (!bossSpitList[i].active)
                {
                    // Spit takes the type of the first boss in the list, whichever boss fired it.
                    bossSpitList[i].Activate(position, direction, speed, spitLifetime, damage, exploding, enemyBoss[0].bossType);
                    return;
                }
            }
        }

        // Called by the boss in its walk animation: walk up to the target, then spit
        public void BossChasePlayer(EnemyBoss boss)
        {
            // With no valid target the boss stays in its current clip and does not move.
            if (!AimBoss(boss))
            {
                return;
            }

            // Within bossSpitDistance the boss switches to clip 3, the spit clip, which then calls
            // BossSpitPlayer.
            if (Math.Abs(boss.targetPlayerX) < bossSpitDistance)
            {
                boss.activeAnimationClipIndex = 3;
            }
            else
            {
                // Steps toward the target along X only, e.g. a target 200 units to the left with
                // moveSpeed 2 moves the boss 1 unit left per call.
                boss.position.X += Math.Sign(boss.targetPlayerX) * bossWalkSpeed * boss.moveSpeed;
            }
        }

        // Called by the boss in its spit animation: keep aiming, walk again when the target gets away
        public void BossSpitPlayer(EnemyBoss boss)
        {
            // Only a found target can send the boss back to clip 2, the walk clip; without one it
            // keeps spitting at its last aim.
            if (AimBoss(boss) && Math.Abs(boss.targetPlayerX) > bossWalkDistance)
            {
                boss.activeAnimationClipIndex = 2;
            }
        }

        // Turns the boss to the nearest playing, uninfected player; false if there is none
        private bool AimBoss(EnemyBoss boss)
        {
            // Picks the nearest player by full 3D distance among those playing and not infected.
            Player player = null;
            float distance = float.MaxValue;

            for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
            {
                if (playerManagerInterface.GetPlayers[i].isPlaying && !playerManagerInterface.GetPlayers[i].isInfected
                    && Vector3.Distance(playerManagerInterface.GetPlayers[i].position, boss.position) < distance)
                {
                    player = playerManagerInterface.GetPlayers[i];
                    distance = Vector3.Distance(player.position, boss.position);
                }
            }

            if (player == null)
            {
                return false;
            }

            // These offsets are what BossChasePlayer and BossSpitPlayer compare against their
            // distances.
            boss.targetPlayerX = player.position.X - boss.position.X;
            boss.targetPlayerY = player.position.Y - boss.position.Y;
            // The aim runs from the spit mouth (25 above the boss) to 5 above the player's
            // position, matching where AddSpit is likely to be fired from.
            boss.target = Vector3.Normalize(player.position + playerCenter - (boss.position + spitVector));

            // An offset of exactly 0 counts as to the right; rotate steps 0.3 per call and stops
            // stepping once past about a quarter turn either way.
            if (boss.targetPlayerX < 0)
            {
                boss.direction = 1;
                if (boss.rotate > -1.57f)
                    boss.rotate -= 0.3f;
            }
            else
            {
                boss.direction = 2;
                if (boss.rotate < 1.57f)
                    boss.rotate += 0.3f;
            }

            return true;
        }

        public override void Update(GameTime gameTime)
        {
            // Spit lifetimes also stop counting while paused.
            if (gamePaused)
            {
                return;
            }

            for (int i = 0; i < enemyBacList.Count; i++)
            {
                // Steering comes before the bacterium's own Update, so that Update already sees
                // this frame's position and target.
                MoveBacteria(enemyBacList[i]);
                enemyBacList[i].Update(gameTime);
            }

            for (int i = 0; i < partyBacList.Count; i++)
            {
                partyBacList[i].Update(gameTime);
            }

            // Also a dead boss, so it dances and walks to its place for the quiz
            for (int i = 0; i < enemyBoss.Count; i++)
            {
                // Runs for every boss in the list, including one that is already dead.
                enemyBoss[i].Update(gameTime);
            }

            for (int i = 0; i < bossSpitList.Count; i++)
            {
                if (bossSpitList[i].active)
                {
                    bossSpitList[i].Update(gameTime);
                    // Lifetime is decremented after the spit's own Update, so a spit activated
                    // with 300 gets 300 updates before it is retired.
                    bossSpitList[i].lifetime--;

                    // A spit dies either when its lifetime reaches 0 or as soon as its bounding
                    // sphere touches a platform.
                    if (bossSpitList[i].lifetime < 1 ||
                        collisionDetectionInterface.GetCollisionDetection.CheckSphereAgainstPlatforms(bossSpitList[i].getBoundingSphere()))
                    {
                        bossSpitList[i].active = false;
                    }
                }
            }

            base.Update(gameTime);
        }

        // Infected bacteria come at the nearest live player close by (poison ones spit from a distance),
        // friendly ones follow their player or fly to the boss, the others wander about the stage
        private void MoveBacteria(EnemyBacteria bac)
        {
            // The target is cleared each call, so a bacterium that is dying, dancing, flying back,
            // stunned or stopped keeps no stale target.
            bac.target = null;

            if (bac.dying || bac.happydance || bac.flyBack || bac.stunned || bac.stopMoving)
            {
                return;
            }

            float speed = 0;
            // Starting at attackRange means only players closer than 100 units are candidates, and
            // each hit shrinks the limit to pick the nearest.
            float distance = attackRange;

            if (bac.infected)
            {
                for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
                {
                    if (playerManagerInterface.GetPlayers[i].isPlaying && !playerManagerInterface.GetPlayers[i].isInfected
                        && Vector3.Distance(playerManagerInterface.GetPlayers[i].position, bac.position) < distance)
                    {
                        bac.target = playerManagerInterface.GetPlayers[i];
                        distance = Vector3.Distance(bac.target.position, bac.position);
                    }
                }

                if (bac.target != null)
                {
                    bac.direction = Vector3.Normalize(bac.target.position - bac.position);
                    speed = chaseSpeed;

                    // Type 3 bacteria halt within spitRange and spit only while justSpat is false;
                    // this method sets justSpat but never clears it.
                    if (bac.type == 3 && distance < spitRange)
                    {
                        speed = 0;
                        if (!bac.justSpat)
                        {
                            collisionDetectionInterface.GetCollisionDetection.ActivateBacteriaSpit(bac.position, bac.direction, bac.spitDamage, bac.levelPoison);
                            bac.justSpat = true;
                            bac.attacking = true;
                        }
                    }
                }
            }
            else if (bac.followPlayer)
            {
                // followPlayerNumber is used directly as an index into the player list, and the
                // bacterium only moves while more than followDistance away.
                Player player = playerManagerInterface.GetPlayers[bac.followPlayerNumber];
                if (Vector3.Distance(player.position, bac.position) > followDistance)
                {
                    bac.direction = Vector3.Normalize(player.position - bac.position);
                    speed = friendlySpeed;
                }
            }
            else if (!bac.getBoundingSphere().Intersects(enemyBoss[0].getBoundingBox()))
            {
                // Non-infected, non-following bacteria fly at the boss centre, 20 above its
                // position, until their sphere touches its box; after that speed stays 0.
                bac.direction = Vector3.Normalize(enemyBoss[0].position + bossCenter - bac.position);
                speed = friendlySpeed;
            }

            // Infected bacteria with no player in range wander instead of standing still.
            if (bac.infected && bac.target == null)
            {
                Wander(bac);
                speed = wanderSpeed;
            }

            // The model faces left or right from the sign of direction.X; a purely vertical
            // direction keeps the previous facing.
            if (bac.direction.X != 0)
            {
                bac.rotation.Y = bac.direction.X < 0 ? -MathHelper.PiOver2 : MathHelper.PiOver2;
            }

            // Worked step: chaseSpeed 0.4 with speedBonus 1 and slowSpeed 2 moves 0.2 units along
            // direction per call.
            bac.position += bac.direction * speed * bac.speedBonus / bac.slowSpeed;
        }

        // Changes course now and then, and turns back into the current stage
        private void Wander(EnemyBacteria bac)
        {
            // A new random heading in the XY plane is picked when the bacterium has none, or on a
            // 1-in-200 chance per call.
            if (bac.direction == Vector3.Zero || random.Next(200) == 0)
            {
                float angle = (float)(random.NextDouble() * MathHelper.TwoPi);
                bac.direction = new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0);
            }

            // Near a side wall the X component is forced to point back inward, so a wandering
            // bacterium cannot leave the stage.
            if (bac.position.X < BoundingBoxCollection.bbWalls[0].Max.X + 5)
                bac.direction.X = Math.Abs(bac.direction.X);
            else if (bac.position.X > BoundingBoxCollection.bbWalls[1].Min.X - 5)
                bac.direction.X = -Math.Abs(bac.direction.X);

            // The Y limits use the same camera-bottom offset as RandomPosition, so the vertical
            // band follows the current stage.
            if (bac.position.Y < cameraInterface.GetCamera.bottom + BoundingBoxCollection.bbWalls[2].Max.Y + 5)
                bac.direction.Y = Math.Abs(bac.direction.Y);
            else if (bac.position.Y > cameraInterface.GetCamera.bottom + BoundingBoxCollection.bbCeiling[0].Min.Y - 5)
                bac.direction.Y = -Math.Abs(bac.direction.Y);
        }

        public override void Draw(GameTime gameTime)
        {
            if (gamePaused)
            {
                return;
            }

            for (int i = 0; i < enemyBacList.Count; i++)
            {
                enemyBacList[i].Draw(gameTime);
            }

            for (int i = 0; i < partyBacList.Count; i++)
            {
                partyBacList[i].Draw(gameTime);
            }

            for (int i = 0; i < enemyBoss.Count; i++)
            {
                enemyBoss[i].Draw(gameTime);
            }

            // Shrinks spit as the camera pulls back: Z 100 gives 1, Z 235 gives 0.5, and from Z
            // 289 the clamp below holds it at 0.3.
            float spitScale = 1f - ((cameraInterface.GetCamera.cameraPosition.Z - 100f) / 270f);

            if (spitScale < 0.3f)
            {
                spitScale = 0.3f;
            }

            // Additive blending makes overlapping spit sprites brighten each other rather than
            // cover one another.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            for (int i = 0; i < bossSpitList.Count; i++)
            {
                if (bossSpitList[i].active)
                {
                    bossSpitList[i].Draw(gameTime, cameraInterface.GetCamera, Game.GraphicsDevice.Viewport, spriteBatch,
                        spitTexture, gooTexture1, gooTexture2, gooTexture3, spitScale);
                }
            }
            spriteBatch.End();

            // SpriteBatch leaves its own device states set, so depth testing and opaque blending
            // are restored for the 3D drawing that follows.
            Game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            Game.GraphicsDevice.BlendState = BlendState.Opaque;

            base.Draw(gameTime);
        }
    }
}
