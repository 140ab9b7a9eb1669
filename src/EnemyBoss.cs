/*
 * Drives a single boss enemy. Each Update call picks the model for the current type and advances
 * the weapon-hit cooldowns. It starts a new animation clip only when activeAnimationClipIndex has
 * changed since the previous call, then runs the behaviour for that index, which usually moves on
 * once the clip's duration has elapsed. Fighting states hand walking and spit aiming to the enemy
 * manager service. Health thresholds switch the boss into a one-time hurt sequence and, at zero
 * health, into a friendly converted, dancing and idling sequence. Injure lowers health from
 * outside, getBoundingBox gives the hit area, and Draw renders with the skin transforms Update
 * computed, so Update must run before Draw each frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Storage;
using SkinnedModel;

namespace Infected
{
    /// <summary>
    /// State lives in public fields that other code may read and set. activeAnimationClipIndex (1
    /// to 19) serves as both the behaviour state and the clip selector, numbered in the order the
    /// clips are fetched in the constructor: gas 1, walk_bad 2, spit 3, prepare_charge 4, charge 5,
    /// get_hit 6 and so on up to hurt03 19.
    /// </summary>
    public class EnemyBoss
    {
        /// <summary>
        /// Chooses the model, the spit pattern and some timings in Update. The values handled are 1
        /// to 10; any other value leaves bossModel unchanged while infected.
        /// </summary>
        public int bossType = 1;

        /// <summary>
        /// Service references are fetched once in the constructor, and later calls use them without
        /// null checks.
        /// </summary>
        CameraInterface cameraInterface;
        EnemyManagerInterface enemyManagerInterface;
        WeaponManagerInterface weaponManagerInterface;
        SoundInterface soundInterface;

        public Model bossModel;
        /// <summary>
        /// One model per boss type plus a friendly one. bossModel is the one Draw renders, and
        /// Update reassigns it every frame.
        /// </summary>
        public Model boss_friendly, bossModel1, bossModel2, bossModel3, bossModel4, bossModel5, bossModel6, bossModel7, bossModel8, bossModel9, bossModel10;
        Matrix world;

        /// <summary>
        /// Each TimeSpan timer adds up elapsed game time while its state is active and is compared
        /// with the current clip's Duration. prepareStun is shared by the prepare_stun and stun
        /// states, which works because it is zeroed at each hand-over.
        /// </summary>
        TimeSpan chargeTimer = new TimeSpan();
        TimeSpan getHitTimer = new TimeSpan();
        TimeSpan prepareStun = new TimeSpan();
        TimeSpan standTimer = new TimeSpan();
        TimeSpan battlestationTimer = new TimeSpan();
        TimeSpan convertedTimer = new TimeSpan();
        TimeSpan spitTimer = new TimeSpan();
        TimeSpan hurtTimer = new TimeSpan();


        /// <summary>
        /// The player is built from the skeleton of the Models/Boss asset and is reused for
        /// whichever model Draw renders.
        /// </summary>
        AnimationPlayer animationPlayer;
        SkinningData skinningData;
        Matrix[] boneTransforms;
        Matrix[] bones;

        /// <summary>
        /// oldActiveAnimationClipIndex holds the index of the clip last started, so a clip is
        /// started only on the Update where the two differ. It begins at 0, so the first Update
        /// starts the gas clip again from index 1.
        /// </summary>
        public int activeAnimationClipIndex = 1;
        public int damage = 1;
        public int damageByPlayer1, damageByPlayer2, damageByPlayer3, damageByPlayer4;
        /// <summary>
        /// maxHealth is set once from the starting health and anchors both the hurt trigger and the
        /// last-boss percentages.
        /// </summary>
        public int health;
        public int gasDamage = 2;
        public int chargeDamage = 10;
        public int spitDamage = 10;
        public int maxHealth;
        public int initialHealth;
        public int oldActiveAnimationClipIndex;
        public int direction = 1;
        /// <summary>
        /// The four Number fields rest at 2001. A value under 2000 makes Update count the matching
        /// hitBy timer up and restore 2001 once that timer passes its limit.
        /// </summary>
        public int grenadeNumber = 2001;
        public int towerNumber = 2001;
        public int bulletNumber = 2001;
        /// <summary>
        /// Subtracted from every hit in Injure; a protection at or above the hit leaves health
        /// untouched.
        /// </summary>
        public int protection = 0;
        public int poisonDamage = 1;
        public int electricBoltNumber = 2001;
        /// <summary>
        /// Counts repeated prepare_stun and stun cycles for a type 2 boss; it is cleared when the
        /// boss finally stands.
        /// </summary>
        public int jumps = 0;

        public Vector3 position;
        public Vector3 bossColor = new Vector3(1, 1, 1);
        /// <summary>
        /// Added to position so spits start 25 units above the boss origin.
        /// </summary>
        Vector3 spitVector = new Vector3(0, 25, 0);
        Vector3 ambColor = new Vector3(1, 1, 1);

        /// <summary>
        /// The world matrix scales by scale times sizeBonus, so a sizeBonus of 1.5 draws the boss
        /// at 4.5.
        /// </summary>
        float scale = 3f;
        float sizeBonus = 1f;
        /// <summary>
        /// These float timers add whole milliseconds from ElapsedGameTime.Milliseconds, unlike the
        /// TimeSpan timers above.
        /// </summary>
        float happyDanceTimer = 0, idleTimer = 0, doneTimer = 0, shakeTimer = 0;
        public float poisonDamageTime = 3000;
        public float rotate = 0;
        public float moveSpeed = 1;
        public float hitByGrenadeTimer = 0, hitByTowerTimer = 0, hitByBulletTimer = 0, hitByElectricBoltTimer = 0, hitBySpikeBallTimer = 0;
        public float stunTimer = 0;
        public float targetPlayerY;
        public float targetPlayerX;
        /// <summary>
        /// Starts at 0.6 and grows by 0.0001 per Update while a type 7 boss is in its spit state;
        /// every other Update puts it back to 0.6.
        /// </summary>
        public float suckingPower = 0.6f;
        /// <summary>
        /// done enables the timed charge and stun attacks after the hurt sequence, finished marks
        /// the boss as defeated, and infected false switches to the friendly model.
        /// </summary>
        public bool done = false, finished = false, infected = true, sucking = false, lastBoss = false;
        public bool charge = false, justLanded = false, gotSpikeballed = false, hurt = false;
        public bool playersAreClose = false;

        public Vector3 target = new Vector3(0, 0, 0);
        /// <summary>
        /// hurtLock lets the hurt flag start hurt01 only once. boundingMinus, boundingPlus and
        /// boundingPlusY are the box's left, right and top extents before sizeBonus is applied.
        /// </summary>
        private int hurtLock = 0, boundingPlus=35, boundingMinus=30, boundingPlusY=60;
        public BoundingBox bossBox = new BoundingBox();
        AnimationClip gas, walk_bad, spit, prepare_charge, chargeAnim, get_hit, prepare_stun, stun, stand, converted, happydance, walk_good, battlestation, idle01, idle02, idle03, hurt01, hurt02, hurt03;

        /// <summary>
        /// Step of the last-boss type sequence, from 0 to 18. Each step fires once, at its own
        /// health threshold.
        /// </summary>
        int typeCounter = 0;

        /// <summary>
        /// Lets the hurt sequence start at most once for this boss.
        /// </summary>
        bool wentInOnce = false;

        /// <summary>
        /// Gets the camera, enemy manager, weapon manager and sound services, loads every boss
        /// model, copies the tuning values and reads the animation clips by name. maxHealth is
        /// copied from health, so health must be the starting value. initialHealth is both the
        /// amount restored after the hurt sequence and what sets its trigger point.
        /// </summary>
        public EnemyBoss(Game game, Vector3 newpos, int health, int initialHealth, int spitDamage, int chargeDamage, int gasDamage, int bossType, int poisonDamage, float sizeBonus, int boundingPlus, bool lastBoss)
        {
            this.cameraInterface = (CameraInterface)game.Services.GetService(typeof(CameraInterface));
            this.enemyManagerInterface = (EnemyManagerInterface)game.Services.GetService(typeof(EnemyManagerInterface));
            this.weaponManagerInterface = (WeaponManagerInterface)game.Services.GetService(typeof(WeaponManagerInterface));
            this.soundInterface = (SoundInterface)game.Services.GetService(typeof(SoundInterface));

            // All eleven models are loaded here, and Update only swaps references among them.
            // Models/Boss fills both bossModel and bossModel1.
            this.boss_friendly = game.Content.Load<Model>("Models/boss_friendly");
            this.bossModel = game.Content.Load<Model>("Models/Boss");
            this.bossModel1 = game.Content.Load<Model>("Models/Boss");
            this.bossModel2 = game.Content.Load<Model>("Models/boss2");
            this.bossModel3 = game.Content.Load<Model>("Models/boss3");
            this.bossModel4 = game.Content.Load<Model>("Models/boss4");
            this.bossModel5 = game.Content.Load<Model>("Models/boss5");
            this.bossModel6 = game.Content.Load<Model>("Models/boss6");
            this.bossModel7 = game.Content.Load<Model>("Models/boss7");
            this.bossModel8 = game.Content.Load<Model>("Models/boss8");
            this.bossModel9 = game.Content.Load<Model>("Models/boss9");
            this.bossModel10 = game.Content.Load<Model>("Models/boss10");

            this.gasDamage = gasDamage;
            this.boundingPlus = boundingPlus;
            this.poisonDamage = poisonDamage;
            this.spitDamage = spitDamage;
            this.chargeDamage = chargeDamage;
            this.position = newpos;
            this.health = health;
            this.bossType = bossType;
            this.maxHealth = health;
            this.initialHealth = initialHealth;
            this.sizeBonus = sizeBonus;
            this.lastBoss = lastBoss;

            this.damageByPlayer1 = 0;
            this.damageByPlayer2 = 0;
            this.damageByPlayer3 = 0;
            this.damageByPlayer4 = 0;

            // This first box uses fixed extents; getBoundingBox later recomputes it with
            // boundingMinus, boundingPlus, boundingPlusY and sizeBonus.
            this.bossBox.Min = new Vector3(position.X - 30, position.Y - 5, -5);
            this.bossBox.Max = new Vector3(position.X + 35, position.Y + 60, 5);

            // Skinning data and every clip come only from the Models/Boss asset, so each clip name
            // below must exist in that asset's clip table.
            skinningData = bossModel.Tag as SkinningData;

            if (skinningData == null)
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");
            

            // Sized to the bind pose so the player's bone transforms can be copied into it on
            // every Update.
            this.boneTransforms = new Matrix[skinningData.BindPose.Count];

            this.animationPlayer = new AnimationPlayer(skinningData);

            gas = skinningData.AnimationClips["gas"];
            walk_bad = skinningData.AnimationClips["walk_bad"];
            spit = skinningData.AnimationClips["spit"];
            prepare_charge = skinningData.AnimationClips["prepare_charge"];
            chargeAnim = skinningData.AnimationClips["charge"];
            get_hit = skinningData.AnimationClips["get_hit"];
            prepare_stun = skinningData.AnimationClips["prepare_stun"];
            stun = skinningData.AnimationClips["stun"];
            stand = skinningData.AnimationClips["stand"];
            converted = skinningData.AnimationClips["converted"];
            happydance = skinningData.AnimationClips["happydance"];
            walk_good = skinningData.AnimationClips["walk_good"];
            battlestation = skinningData.AnimationClips["battlestation"];
            idle01 = skinningData.AnimationClips["idle01"];
            idle02 = skinningData.AnimationClips["idle02"];
            idle03 = skinningData.AnimationClips["idle03"];
            // These three names are looked up with a capital H, unlike the rest, and must match
            // the asset's names exactly.
            hurt01 = skinningData.AnimationClips["Hurt01"];
            hurt02 = skinningData.AnimationClips["Hurt02"];
            hurt03 = skinningData.AnimationClips["Hurt03"];

            // State 1 has no behaviour branch of its own. It is left only when the hurt or defeat
            // checks, the done timers or other code set a new index.
            animationPlayer.StartClip(gas);
        }

        /// <summary>
        /// Runs one frame in a fixed order: world matrix, hurt trigger, model choice, hit
        /// cooldowns, clip start on index change, the branch for the current state, health checks,
        /// animation advance, then the last-boss type step. Clip starts come before the state
        /// branches, so an index set by a branch takes effect on the next Update. The charge clip
        /// is the exception, because it is started where it is set.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Uses rotate and position as they stood at the end of the previous Update, since both
            // change further down.
            world = Matrix.Identity * Matrix.CreateScale(scale * sizeBonus) * Matrix.CreateRotationY(rotate) * Matrix.CreateTranslation(position);

            // Keeps the amount restored after the hurt sequence from being negative.
            if (initialHealth < 0)
                initialHealth = 0;

            // On the first Update after hurt becomes true, jumps to hurt01 (17). hurtLock is only
            // ever incremented, so this happens once.
            if (hurt && hurtLock == 0)
            {
                activeAnimationClipIndex = 17;
                hurtLock++;
            }

            if (this.infected)
            {
                // Types map to the model field of the same number, except 8 and 9, which use
                // bossModel9 and bossModel8. The choice reruns every Update, so a ChangeType call
                // shows on the next frame.
                if (bossType == 1)
                    bossModel = bossModel1;

                else if (bossType == 2)
                    bossModel = bossModel2;

                else if (bossType == 3)
                    bossModel = bossModel3;

                else if (bossType == 4)
                    bossModel = bossModel4;

                else if (bossType == 5)
                    bossModel = bossModel5;

                else if (bossType == 6)
                    bossModel = bossModel6;

                else if (bossType == 7)
                    bossModel = bossModel7;

                else if (bossType == 8)
                    bossModel = bossModel9;

                else if (bossType == 9)
                    bossModel = bossModel8;

                else if (bossType == 10)
                    bossModel = bossModel10;
            }

            else
                bossModel = boss_friendly;

            //Weapon effects
            if (!hurt)
            {
                //grenade
                if (grenadeNumber < 2000)
                {
                    // Cooldowns tick only while not hurt: grenade and bullet use 200 ms, tower and
                    // electric bolt 500 ms, and spikeball 250 ms, each counted in whole
                    // milliseconds.
                    hitByGrenadeTimer += gameTime.ElapsedGameTime.Milliseconds;

                    if (hitByGrenadeTimer > 200)
                        grenadeNumber = 2001;
                }

                //tower
                if (towerNumber < 2000)
                {
                    hitByTowerTimer += gameTime.ElapsedGameTime.Milliseconds;

                    if (hitByTowerTimer > 500)
                        towerNumber = 2001;
                }

                //bullet
                if (bulletNumber < 2000)
                {
                    hitByBulletTimer += gameTime.ElapsedGameTime.Milliseconds;

                    if (hitByBulletTimer > 200)
                        bulletNumber = 2001;
                }

                //electric bolt
                if (electricBoltNumber < 2000)
                {
                    hitByElectricBoltTimer += gameTime.ElapsedGameTime.Milliseconds;

                    if (hitByElectricBoltTimer > 500)
                        electricBoltNumber = 2001;
                }

                //spikeball
                if (gotSpikeballed)
                {
                    // The spikeball cooldown uses a flag instead of a number and clears
                    // gotSpikeballed past 250 ms.
                    hitBySpikeBallTimer += gameTime.ElapsedGameTime.Milliseconds;

                    if (hitBySpikeBallTimer > 250)
                        gotSpikeballed = false;
                }
            }

            //gas
            if (activeAnimationClipIndex.Equals(1) && !oldActiveAnimationClipIndex.Equals(1))
            {
                // Each block below starts its clip only when the index differs from the last one
                // started, then records it, so a clip is not restarted while its state lasts.
                // Index 5 has no block here because the charge branch starts that clip itself.
                activeAnimationClipIndex = 1;
                animationPlayer.StartClip(gas);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //walk_bad
            if (activeAnimationClipIndex.Equals(2) && !oldActiveAnimationClipIndex.Equals(2))
            {
                activeAnimationClipIndex = 2;
                animationPlayer.StartClip(walk_bad);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //spit
            if (activeAnimationClipIndex.Equals(3) && !oldActiveAnimationClipIndex.Equals(3))
            {
                activeAnimationClipIndex = 3;
                animationPlayer.StartClip(spit);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //prepare_charge
            if (activeAnimationClipIndex.Equals(4) && !oldActiveAnimationClipIndex.Equals(4))
            {

                // The charge sound plays once, on the Update when state 4 begins.
                this.soundInterface.GetSounds.bossCharge.Play(soundInterface.GetSounds.soundEffectVolume, 0, 0);

                animationPlayer.StartClip(prepare_charge);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //charge SEE FURTHER DOWN
            /* This gets started automatically after prepare_charge has finished*/

            //get_hit
            if (activeAnimationClipIndex.Equals(6) && !oldActiveAnimationClipIndex.Equals(6))
            {
                // The get-hit sound plays when this state begins, which follows each wall impact
                // at the end of a charge.
                this.soundInterface.GetSounds.bossGethit.Play(soundInterface.GetSounds.soundEffectVolume, 0, 0);
                activeAnimationClipIndex = 6;
                animationPlayer.StartClip(get_hit);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //prepare_stun
            if (activeAnimationClipIndex.Equals(7) && !oldActiveAnimationClipIndex.Equals(7))
            {
                // prepare_stun, stun and battlestation zero rotate when they start, so the boss
                // faces front on.
                rotate = 0;
                activeAnimationClipIndex = 7;
                animationPlayer.StartClip(prepare_stun);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //stun
            if (activeAnimationClipIndex.Equals(8) && !oldActiveAnimationClipIndex.Equals(8))
            {
                rotate = 0;
                activeAnimationClipIndex = 8;
                animationPlayer.StartClip(stun);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //stand
            if (activeAnimationClipIndex.Equals(9) && !oldActiveAnimationClipIndex.Equals(9))
            {
                activeAnimationClipIndex = 9;
                animationPlayer.StartClip(stand);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //converted
            if (activeAnimationClipIndex.Equals(10) && !oldActiveAnimationClipIndex.Equals(10))
            {
                activeAnimationClipIndex = 10;
                animationPlayer.StartClip(converted);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //happydance
            if (activeAnimationClipIndex.Equals(11) && !oldActiveAnimationClipIndex.Equals(11))
            {
                activeAnimationClipIndex = 11;
                animationPlayer.StartClip(happydance);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //walk_good
            if (activeAnimationClipIndex.Equals(12) && !oldActiveAnimationClipIndex.Equals(12))
            {
                activeAnimationClipIndex = 12;
                animationPlayer.StartClip(walk_good);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //battlestation
            if (activeAnimationClipIndex.Equals(13) && !oldActiveAnimationClipIndex.Equals(13))
            {
                rotate = 0;
                activeAnimationClipIndex = 13;
                animationPlayer.StartClip(battlestation);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //idle01
            if (activeAnimationClipIndex.Equals(14) && !oldActiveAnimationClipIndex.Equals(14))
            {
                animationPlayer.StartClip(idle01);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //idle02
            if (activeAnimationClipIndex.Equals(15) && !oldActiveAnimationClipIndex.Equals(15))
            {
                animationPlayer.StartClip(idle02);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //idle03
            if (activeAnimationClipIndex.Equals(16) && !oldActiveAnimationClipIndex.Equals(16))
            {
                animationPlayer.StartClip(idle03);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //hurt01
            if (activeAnimationClipIndex.Equals(17) && !oldActiveAnimationClipIndex.Equals(17))
            {
                animationPlayer.StartClip(hurt01);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //hurt02
            if (activeAnimationClipIndex.Equals(18) && !oldActiveAnimationClipIndex.Equals(18))
            {
                animationPlayer.StartClip(hurt02);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //hurt03
            if (activeAnimationClipIndex.Equals(19) && !oldActiveAnimationClipIndex.Equals(19))
            {
                animationPlayer.StartClip(hurt03);
                oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            // The state branches form one else-if chain, so only one of them runs per Update.
            if (activeAnimationClipIndex.Equals(4))
            {
                chargeTimer += gameTime.ElapsedGameTime;

                // Once prepare_charge has run for its full duration, the charge clip starts right
                // here with charge set, without waiting for the next Update's clip blocks.
                if (chargeTimer > animationPlayer.CurrentClip.Duration)
                {
                    charge = true;
                    activeAnimationClipIndex = 5;
                    animationPlayer.StartClip(chargeAnim);
                    oldActiveAnimationClipIndex = activeAnimationClipIndex;
                    chargeTimer = TimeSpan.Zero;
                }
            }

            //chasing player and innerworkings
            else if (!this.finished && activeAnimationClipIndex.Equals(2) && !hurt)
            {
                // Walking is handed to the enemy manager, which receives this boss. It is skipped
                // once the boss is finished or hurt.
                enemyManagerInterface.GetEnemyManager.BossChasePlayer(this);
            }

            //spitting and innerworkings
            else if (!this.finished && activeAnimationClipIndex.Equals(3) && !hurt)
            {
                // BossSpitPlayer runs on every Update in the spit state, but the shot itself fires
                // once per clip length.
                enemyManagerInterface.GetEnemyManager.BossSpitPlayer(this);

                spitTimer += gameTime.ElapsedGameTime;

                // Fires when spitTimer passes the clip duration minus 4.5 ms, then counts again
                // from zero. For example, with a 2 s clip the first spit leaves about 1.9955 s
                // into the state.
                if (spitTimer > animationPlayer.CurrentClip.Duration - TimeSpan.FromMilliseconds(4.5))
                {
                    this.soundInterface.GetSounds.bossSpit.Play(soundInterface.GetSounds.soundEffectVolume / 2, 0, 0);


                    // Spits start at position plus spitVector, aim at target with speed argument
                    // 1.5 and carry spitDamage. Types 3 and 10 pass true as the last argument,
                    // type 7 adds no spit and type 9 fires three.
                    if (bossType == 1)
                        enemyManagerInterface.GetEnemyManager.AddSpit(position + spitVector, target, 1.5f, spitDamage, false);

                    else if (bossType == 2)
                        enemyManagerInterface.GetEnemyManager.AddSpit(position + spitVector, target, 1.5f, spitDamage, false);

                    else if (bossType == 3)
                        enemyManagerInterface.GetEnemyManager.AddSpit(position + spitVector, target, 1.5f, spitDamage, true);

                    else if (bossType == 4)
                        enemyManagerInterface.GetEnemyManager.AddSpit(position + spitVector, target, 1.5f, spitDamage, false);

                    else if (bossType == 5)
                        enemyManagerInterface.GetEnemyManager.AddSpit(position + spitVector, target, 1.5f, spitDamage, false);

                    else if (bossType == 6)
                        enemyManagerInterface.GetEnemyManager.AddSpit(position + spitVector, target, 1.5f, spitDamage, false);

                    else if (bossType == 7)
                    {
                    }

                    else if (bossType == 8)
                        enemyManagerInterface.GetEnemyManager.AddSpit(position + spitVector, target, 1.5f, spitDamage, false);

                    else if (bossType == 9)
                    {
                        enemyManagerInterface.GetEnemyManager.AddSpit(position + spitVector, target, 1.5f, spitDamage, false);
                        // The extra shots shift target by 0.5 up or down on Y and normalise the
                        // result, while the first shot uses target as it is.
                        enemyManagerInterface.GetEnemyManager.AddSpit(position + spitVector, Vector3.Normalize(target + new Vector3(0, 0.5f, 0)), 1.5f, spitDamage, false);
                        enemyManagerInterface.GetEnemyManager.AddSpit(position + spitVector, Vector3.Normalize(target + new Vector3(0, -0.5f, 0)), 1.5f, spitDamage, false);
                    }

                    else if (bossType == 10)
                        enemyManagerInterface.GetEnemyManager.AddSpit(position + spitVector, target, 1.5f, spitDamage, true);

                    spitTimer = TimeSpan.Zero;
                }
            }

            //charge and innerworkings
            else if (!this.finished && activeAnimationClipIndex.Equals(5) && !hurt)
            {
                // A targetPlayerX of exactly 0 counts as left because this test comes first. The
                // boss turns in 0.3 steps while rotate is above -1.57, so from 0 it stops at -1.8
                // after six Updates. It moves moveSpeed units per Update until X reaches -175.
                if (targetPlayerX <= 0)
                {
                    if (rotate > -1.57f)
                        rotate -= 0.3f;

                    direction = 1;

                    position.X -= 1 * moveSpeed;

                    // Reaching the wall ends the charge: the boss goes to get_hit, direction flips
                    // for the way back and the camera gets a small shake.
                    if (position.X <= -175 )
                    {
                        charge = false;
                        position.X -= 0;
                        activeAnimationClipIndex = 6;
                        direction = 2;
                        cameraInterface.GetCamera.shakingLittle = true;
                    }

                }

                else if (targetPlayerX >= 0)
                {
                    // Mirrors the left case, turning toward +1.8 and stopping at X 175.
                    if (rotate < 1.57f)
                        rotate += 0.3f;

                    direction = 2;

                    position.X += 1 * moveSpeed;

                    if (position.X >= 175 )
                    {

                        charge = false;
                        position.X += 0;
                        activeAnimationClipIndex = 6;
                        direction = 1;
                        cameraInterface.GetCamera.shakingLittle = true;
                    }
                }
            }

            //get_hit
            else if (activeAnimationClipIndex.Equals(6))
            {
                // get_hit lasts one clip length. Afterwards most types walk again, but type 6
                // charges straight back.
                getHitTimer += gameTime.ElapsedGameTime;

                if (getHitTimer > animationPlayer.CurrentClip.Duration)
                {

                    if (bossType != 6)
                        activeAnimationClipIndex = 2;

                    else
                    {
                        activeAnimationClipIndex = 4;

                        // Flips the charge side for type 6: zero or positive targetPlayerX becomes
                        // -1 and a negative one becomes 1, so the next charge heads the other way.
                        if (targetPlayerX >= 0)
                            targetPlayerX = -1;

                        else if (targetPlayerX <= 0)
                            targetPlayerX = 1;

                    }

                    getHitTimer = TimeSpan.Zero;
                }
            }

            //prepare_stun
            else if (activeAnimationClipIndex.Equals(7))
            {

                // The camera zooms out on every Update while the boss prepares to jump.
                cameraInterface.GetCamera.ZoomOut();

                prepareStun += gameTime.ElapsedGameTime;

                if (prepareStun > animationPlayer.CurrentClip.Duration)
                {
                    activeAnimationClipIndex = 8;
                    prepareStun = TimeSpan.Zero;
                }
            }

            //stun
            else if (activeAnimationClipIndex.Equals(8))
            {
                // Shares prepareStun with state 7, which zeroed it on the hand-over.
                prepareStun += gameTime.ElapsedGameTime;

                if (prepareStun > animationPlayer.CurrentClip.Duration)
                {

                    // A type 2 boss repeats prepare_stun and stun until jumps reaches 5. Stuns
                    // ending with jumps 0 to 4 send it back to 7, so the sixth stun ends in stand
                    // and clears both jumps and stunTimer.
                    if (bossType == 2)
                    {
                        if (jumps >= 5)
                        {
                            activeAnimationClipIndex = 9;

                            stunTimer = 0;
                            jumps = 0;
                        }

                        else
                        {
                            activeAnimationClipIndex = 7;
                            jumps++;
                        }
                    }

                    else
                        activeAnimationClipIndex = 9;

                    prepareStun = TimeSpan.Zero;

                    // justLanded is raised after every stun ends, including each repeat of a type
                    // 2 boss.
                    justLanded = true;
                }
            }

            //stand
            else if (activeAnimationClipIndex.Equals(9))
            {
                // stand hands back to walking after one clip length.
                standTimer += gameTime.ElapsedGameTime;

                if (standTimer > animationPlayer.CurrentClip.Duration)
                {
                    activeAnimationClipIndex = 2;
                    standTimer = TimeSpan.Zero;
                }
            }

            //converted
            else if (activeAnimationClipIndex.Equals(10))
            {
                // After converted the boss goes to happydance (11).
                convertedTimer += gameTime.ElapsedGameTime;

                if (convertedTimer > animationPlayer.CurrentClip.Duration)
                {
                    activeAnimationClipIndex = 11;
                    standTimer = TimeSpan.Zero;
                }
            }

            //make boss stronger if it's bosstype 7, sucking players
            if (bossType == 7 && !this.finished && activeAnimationClipIndex.Equals(3) && !hurt)
            {
                // Sucking holds only while a type 7 boss is in its spit state and neither finished
                // nor hurt. Power climbs 0.0001 per Update, so 1000 such Updates take it from 0.6
                // to 0.7.
                sucking = true;
                suckingPower += 0.0001f;
            }

            else
            {
                sucking = false;
                suckingPower = 0.6f;
            }

            // The hurt sequence starts once, when health falls to maxHealth minus initialHealth.
            // For example, maxHealth 1000 and initialHealth 300 trigger it at 700. With
            // initialHealth 0 that point is maxHealth itself, so it triggers on the first Update.
            if (health <= (maxHealth - initialHealth) && !hurt && !wentInOnce)
            {
                hurt = true;
                wentInOnce = true;
            }

            else if (health < 1 && !finished && !hurt)
            {
                // Defeat is checked only while not hurt. It stops the fighting branches, which all
                // test finished, and starts the converted clip front on.
                finished = true;
                activeAnimationClipIndex = 10;
                rotate = 0;
            }

            // After the hurt sequence, the gas, walk and spit states feed two timers: every 15 s
            // spent in them forces a charge, and a stun jump follows after 50 s, or 30 s for type
            // 2. Time in other states does not count.
            if (done && !finished && !hurt)
            {
                if (activeAnimationClipIndex.Equals(1) || activeAnimationClipIndex.Equals(2) || activeAnimationClipIndex.Equals(3))
                {
                    doneTimer += gameTime.ElapsedGameTime.Milliseconds;
                    stunTimer += gameTime.ElapsedGameTime.Milliseconds;

                    if (doneTimer > 15000f)
                    {
                        activeAnimationClipIndex = 4;
                        doneTimer = 0;
                    }

                    if (bossType == 1)
                    {
                        if (stunTimer > 50000f)
                        {
                            activeAnimationClipIndex = 7;
                            stunTimer = 0;
                        }
                    }

                    else if (bossType == 2)
                    {
                        if (stunTimer > 30000f)
                        {
                            activeAnimationClipIndex = 7;
                            stunTimer = 0;
                        }
                    }

                    else if (bossType != 2)
                    {
                        if (stunTimer > 50000f)
                        {
                            activeAnimationClipIndex = 7;
                            stunTimer = 0;
                        }
                    }
                }
            }

            // A defeated boss dances for 4 s, then walks to the centre.
            if (finished && activeAnimationClipIndex.Equals(11))
            {
                happyDanceTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (happyDanceTimer > 4000f)
                {
                    activeAnimationClipIndex = 12;
                    happyDanceTimer = 0;
                }
            }

            // walk_good moves 0.5 units per Update toward X 0 and turns that way. From X -10,
            // fifteen Updates bring it to -2.5, and the same Update switches to battlestation (13)
            // because X is then inside (-3, 3).
            if (activeAnimationClipIndex.Equals(12))
            {
                if (position.X <= -3)
                {
                    position.X += 0.5f;

                    if (rotate < 1.57f)
                        rotate += 0.3f;
                }

                else if (position.X >= 3)
                {
                    position.X -= 0.5f;

                    if (rotate > -1.57f)
                        rotate -= 0.3f;
                }

                if (position.X > -3 && position.X < 3)
                {
                    position.X += 0;

                    // These two steps leave rotate 1.5 unchanged (1.2, then back to 1.5) and take
                    // 0 to -0.3. The battlestation clip start on the next Update sets rotate to 0.
                    if (rotate >= 0)
                        rotate -= 0.3f;

                    if (rotate > 0)
                        rotate += 0.3f;

                    activeAnimationClipIndex = 13;
                }
            }

            else if (activeAnimationClipIndex.Equals(13))
            {
                // battlestation plays once, then the idle clips 14, 15 and 16 take turns every 30
                // s with no end.
                battlestationTimer += gameTime.ElapsedGameTime;

                if (battlestationTimer > animationPlayer.CurrentClip.Duration)
                {
                    activeAnimationClipIndex = 14;
                    battlestationTimer = TimeSpan.Zero;
                }
            }

            else if (activeAnimationClipIndex.Equals(14))
            {
                idleTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (idleTimer > 30000f)
                {
                    activeAnimationClipIndex = 15;
                    idleTimer = 0;
                }
            }

            else if (activeAnimationClipIndex.Equals(15))
            {
                idleTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (idleTimer > 30000f)
                {
                    activeAnimationClipIndex = 16;
                    idleTimer = 0;
                }
            }

            else if (activeAnimationClipIndex.Equals(16))
            {
                idleTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (idleTimer > 30000f)
                {
                    activeAnimationClipIndex = 14;
                    idleTimer = 0;
                }
            }

            else if (activeAnimationClipIndex.Equals(17))
            {
                // The hurt sequence runs in order: hurt01 plays once, hurt02 holds until players
                // have been close for 4 s in total, and hurt03 finishes it.
                hurtTimer += gameTime.ElapsedGameTime;

                if (hurtTimer > animationPlayer.CurrentClip.Duration)
                {
                    activeAnimationClipIndex = 18;
                    hurtTimer = TimeSpan.Zero;
                }
            }

            else if (activeAnimationClipIndex.Equals(18))
            {
                hurtTimer += gameTime.ElapsedGameTime;

                // shakeTimer advances only while playersAreClose is true, so time apart pauses the
                // 4 s count instead of restarting it.
                if (playersAreClose)
                {
                    cameraInterface.GetCamera.ZoomOut();

                    shakeTimer += gameTime.ElapsedGameTime.Milliseconds;

                    if (shakeTimer > 4000f)
                    {
                        activeAnimationClipIndex = 19;
                        hurtTimer = TimeSpan.Zero;
                        shakeTimer = 0;
                    }
                }
            }

            else if (activeAnimationClipIndex.Equals(19))
            {
                // hurt03 keeps the camera zoomed out. After 3 s for type 8, or 4.8 s for others,
                // it raises justLanded and a small shake on every Update until the clip ends.
                hurtTimer += gameTime.ElapsedGameTime;
                shakeTimer += gameTime.ElapsedGameTime.Milliseconds;
                cameraInterface.GetCamera.ZoomOut();

                if (bossType == 8)
                {
                    if (shakeTimer > 3000f)
                    {
                        justLanded = true;
                        cameraInterface.GetCamera.shakingLittle = true;
                    }
                }

                else
                {
                    if (shakeTimer > 4800f)
                    {
                        justLanded = true;
                        cameraInterface.GetCamera.shakingLittle = true;
                    }
                }

                if (hurtTimer > animationPlayer.CurrentClip.Duration)
                {
                    // Ending the sequence restores initialHealth (700 plus 300 gives 1000 in the
                    // earlier example), resumes fighting in the spit state and sets done, which
                    // enables the timed charges and stuns.
                    health += initialHealth;
                    activeAnimationClipIndex = 3;
                    hurtTimer = TimeSpan.Zero;
                    hurt = false;
                    done = true;
                    justLanded = true; // lands even if the clip is shorter than the shake, or the intro never ends
                }
            }

            // Advances the clip by the frame's elapsed time, then builds world and skin transforms
            // from world; Draw reads the skin transforms.
            animationPlayer.UpdateBoneTransforms(gameTime.ElapsedGameTime, true);

            // The bone transforms are copied into boneTransforms before they are passed to
            // UpdateWorldTransforms.
            animationPlayer.GetBoneTransforms().CopyTo(boneTransforms, 0);
            animationPlayer.UpdateWorldTransforms(world, boneTransforms);
            animationPlayer.UpdateSkinTransforms();

            //make infected Sunwisps (bosstype 8) move faster
            if (bossType == 8 && infected && health > 100)
            {
                // An infected type 8 with health above 100 gets an extra 100000 ticks (10 ms) of
                // animation per Update, and every TimeSpan state timer gets the same 10 ms, so its
                // clips and timed changes run faster. The float timers count milliseconds, so the
                // 0.0001 added to them is a ten-thousandth of a millisecond.
                animationPlayer.Update(new TimeSpan(100000), true, this.world);

                shakeTimer += 0.0001f;
                idleTimer += 0.0001f;
                happyDanceTimer += 0.0001f;
                stunTimer += 0.0001f;
                doneTimer += 0.0001f;
                hurtTimer += new TimeSpan(100000);
                battlestationTimer += new TimeSpan(100000);
                standTimer += new TimeSpan(100000);
                convertedTimer += new TimeSpan(100000);
                prepareStun += new TimeSpan(100000);
                getHitTimer += new TimeSpan(100000);
                chargeTimer += new TimeSpan(100000);
                spitTimer += new TimeSpan(100000);
            }

            //if is last boss then change type
            if (lastBoss && !this.activeAnimationClipIndex.Equals(1) && !this.hurt)
            {
                // A last boss steps through types as health falls, at most once per Update and
                // never while in gas or hurt. It becomes type 1 below 95%, 10 below 90%, 2 below
                // 85% and so on, alternating 10 with types 1 to 9 every 5% and ending on 10 below
                // 10%. Each step needs typeCounter to match and the current type to be 10 or not
                // 10 in turn, so the first step happens only for a type 10 boss. With maxHealth
                // 2000, that boss becomes type 1 at health 1899 and needs health below 1800 for
                // the next step.
                if (health < maxHealth * (0.1f) && bossType != 10 && typeCounter == 17)
                {
                    ChangeType(10);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.15f) && bossType == 10 && typeCounter == 16)
                {
                    ChangeType(9);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.2f) && bossType != 10 && typeCounter == 15)
                {
                    ChangeType(10);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.25f) && bossType == 10 && typeCounter == 14)
                {
                    ChangeType(8);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.3f) && bossType != 10 && typeCounter == 13)
                {
                    ChangeType(10);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.35f) && bossType == 10 && typeCounter == 12)
                {
                    ChangeType(7);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.4f) && bossType != 10 && typeCounter == 11)
                {
                    ChangeType(10);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.45f) && bossType == 10 && typeCounter == 10)
                {
                    ChangeType(6);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.5f) && bossType != 10 && typeCounter == 9)
                {
                    ChangeType(10);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.55f) && bossType == 10 && typeCounter == 8)
                {
                    ChangeType(5);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.6f) && bossType != 10 && typeCounter == 7)
                {
                    ChangeType(10);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.65f) && bossType == 10 && typeCounter == 6)
                {
                    ChangeType(4);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.7f) && bossType != 10 && typeCounter == 5)
                {
                    ChangeType(10);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.75f) && bossType == 10 && typeCounter == 4)
                {
                    ChangeType(3);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.8f) && bossType != 10 && typeCounter == 3)
                {
                    ChangeType(10);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.85f) && bossType == 10 && typeCounter == 2)
                {
                    ChangeType(2);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.9f) && bossType != 10 && typeCounter == 1)
                {
                    ChangeType(10);
                    typeCounter++;
                    return;
                }

                else if (health < maxHealth * (0.95f) && bossType == 10 && typeCounter == 0)
                {
                    ChangeType(1);
                    typeCounter++;
                }
            }
        }

        /// <summary>
        /// Rebuilds the box from the current position on each call. X spans boundingMinus and
        /// boundingPlus scaled by sizeBonus, Y runs from 7 below to boundingPlusY scaled above, and
        /// Z is fixed at -5 to 5. X 0, Y 0, sizeBonus 1.5 and boundingPlus 35 give X -45 to 52.5
        /// and Y -7 to 90.
        /// </summary>
        public BoundingBox getBoundingBox()
        {
            bossBox.Min = new Vector3(position.X - boundingMinus * sizeBonus, position.Y - 7, -5);
            bossBox.Max = new Vector3(position.X + boundingPlus * sizeBonus, position.Y + boundingPlusY * sizeBonus, 5);

            return bossBox;
        }

        /// <summary>
        /// Lowers health by damage minus protection and does nothing while hurt. A hit of 10
        /// against protection 3 removes 7. Health is clamped at 0, and this.damage keeps the result
        /// even when it is zero or negative.
        /// </summary>
        public void Injure(int damage)
        {
            if (hurt)
                return;

            this.damage = damage - protection;

            if (this.damage > 0)
                health -= this.damage;

            if (health < 0)
                health = 0;
        }

        /// <summary>
        /// Returns the amount computed by the last Injure call that passed the hurt check, or 1
        /// before any such call.
        /// </summary>
        public int GetDamage()
        {
            return damage;
        }

        /// <summary>
        /// Renders the model Update last chose, using the skin transforms Update last computed.
        /// Each effect must offer SkinnedModelTechnique and the parameter names set below.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            bones = animationPlayer.GetSkinTransforms();

            foreach (ModelMesh mesh in bossModel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.CurrentTechnique = effect.Techniques["SkinnedModelTechnique"];

                    effect.Parameters["Bones"].SetValue(bones);
                    effect.Parameters["Projection"].SetValue(cameraInterface.GetCamera.projection);
                    effect.Parameters["View"].SetValue(cameraInterface.GetCamera.view);
                    effect.Parameters["CameraPosition"].SetValue(cameraInterface.GetCamera.cameraPosition);
                    effect.Parameters["InvertWorld"].SetValue(false);

                    // Light positions come from the shared Values table plus the level offset. All
                    // three lights share the same grey colour and a range of 150.
                    effect.Parameters["PointLight1Pos"].SetValue(Values.pointLightPositions[0] + Values.levelOffset);
                    effect.Parameters["PointLight2Pos"].SetValue(Values.pointLightPositions[1] + Values.levelOffset);
                    effect.Parameters["PointLight3Pos"].SetValue(Values.pointLightPositions[2] + Values.levelOffset);

                    effect.Parameters["PointLight1Range"].SetValue(150f);
                    effect.Parameters["PointLight2Range"].SetValue(150f);
                    effect.Parameters["PointLight3Range"].SetValue(150f);

                    effect.Parameters["PointLight1Color"].SetValue(new Vector4(0.5f, 0.5f, 0.5f, 1.0f));
                    effect.Parameters["PointLight2Color"].SetValue(new Vector4(0.5f, 0.5f, 0.5f, 1.0f));
                    effect.Parameters["PointLight3Color"].SetValue(new Vector4(0.5f, 0.5f, 0.5f, 1.0f));
                    effect.Parameters["SpecularColor"].SetValue(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                    effect.Parameters["SpecularIntensity"].SetValue(0.5f);
                    // bossColor tints only the ambient term, at intensity 0.3.
                    effect.Parameters["AmbientColor"].SetValue(new Vector4(bossColor, 1.0f));
                    effect.Parameters["AmbientIntensity"].SetValue(0.3f);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Sets the type and moveSpeed, which the charge branch adds per Update: 2 for type 8 and 1
        /// for all others. The model swap waits for the next Update's model choice.
        /// </summary>
        public void ChangeType(int i)
        {
            this.bossType = i;

            if (bossType == 8)
                moveSpeed = 2;

            else
                moveSpeed = 1;
        }
    }
}
