/*
 * Simulates one bacteria enemy. The constructor loads every body and attachment model along with
 * the shared skinning data. Each frame, Update advances status timers, picks an animation clip
 * code, and turns the animation player's bones into skin and world transforms. Draw then renders
 * the current body and a level-dependent attachment using the transforms from the latest Update.
 * Injure applies hits and credits damage per player, while RaiseLevel turns the last hit's weapon
 * into experience and calls one of the RaiseLevelX methods to grow stats from the GainLevel
 * tables. Flags such as flyBack, slowed or happydance are never set to true in this class; Update
 * only times them out or reacts to them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using SkinnedModel;

namespace Infected
{
    /// <summary>
    /// Throughout the class, type and killedByWeapon share the codes 1 physical, 2 electric, 3
    /// poison and 4 radiation, matching how RaiseLevel maps them to levels, experience and models.
    /// Type 0, the default, means no school has yet been strictly ahead of the others.
    /// </summary>
    public class EnemyBacteria
    {
        /// <summary>
        /// Fetched from the game services in the constructor; Draw reads view, projection and
        /// camera position from it on every call.
        /// </summary>
        CameraInterface cameraInterface;

        /// <summary>
        /// Used as the translation of the world matrix and as the bounding sphere center; flyback
        /// moves it directly, one fixed step per Update.
        /// </summary>
        public Vector3 position;
        public Vector3 oldPosition;
        /// <summary>
        /// Only the Y and Z components reach the world matrix; X has no effect on rendering here.
        /// </summary>
        public Vector3 rotation;
        /// <summary>
        /// Rebuilt every Update, applying scale times sizeBonus, then the Y rotation, then the Z
        /// rotation, then the translation, and passed to the animation player to place the bones.
        /// </summary>
        Matrix world;

        //Models
        Model currentModel;
        /// <summary>
        /// Attachment drawn over the body. Draw picks it from the level tiers and keeps the choice
        /// in this field, so it stays null until a tier first matches and otherwise keeps its last
        /// value.
        /// </summary>
        Model extramodel;
        /// <summary>
        /// Body models; RaiseLevel and saved switch currentModel among these, and Draw renders
        /// whichever one it holds with the neutral model's skeleton.
        /// </summary>
        Model physBac, electricBac, radiBac, poisonGreen, poisonBlue, poisonYellow, poisonOrange, poisonRed, poisonWhite, neutral, friendly;
        /// <summary>
        /// Physical attachments for tiers of three levels from level 3 upward; the fins and radi
        /// sets follow the same tiers for electric and radiation bacteria.
        /// </summary>
        Model tagg, tagg2, tagg3, tagg4, tagg5, tagg6;
        Model fins_lvl1, fins_lvl2, fins_lvl3, fins_lvl4, fins_lvl5, fins_lvl6;
        Model radi_lvl1, radi_lvl2, radi_lvl3, radi_lvl4, radi_lvl5, radi_lvl6;

        //The AnimationPlayer for this instance of the model
        AnimationPlayer animationPlayer;

        //The two components of the skinning data
        SkinningData skinningData;
        SkinningData skinningAsset;

        //The different transformation matrices that will be calculated 
        //in each update and used to render the model
        Matrix[] boneTransforms;
        /// <summary>
        /// Skin transforms fetched from the animation player at the start of each Draw and fed to
        /// the effect's Bones parameter.
        /// </summary>
        Matrix[] bones;

        /// <summary>
        /// Clip code chosen each Update: 1 fly, 2 fly_bite, 3 radi_fly, 4 radi_prepare, 5
        /// radi_attack, 6 pois_fly, 7 pois_prepare, 8 pois_spit, 9 die, 10 happydance, 11 die
        /// replayed for flyback. It starts at 1 while oldActiveAnimationClipIndex starts at 0, so
        /// the first Update starts the fly clip.
        /// </summary>
        public int activeAnimationClipIndex = 1;
        /// <summary>
        /// Base scale; the world matrix multiplies it by sizeBonus, so a sizeBonus of 5 draws the
        /// model five times larger.
        /// </summary>
        float scale;
        /// <summary>
        /// Milliseconds spent poisoned; the poisoning ends once it passes poisonedDamageTime.
        /// </summary>
        private float poisonOverTimeTimer;
        /// <summary>
        /// Milliseconds justSpat stays set before Update clears it.
        /// </summary>
        float timeBetweenSpit = 2000f;
        /// <summary>
        /// sizeBonus saved when the super giant override begins, put back when the override ends.
        /// </summary>
        float oldSizeBonus;
        /// <summary>
        /// Speed restored when a stun runs out.
        /// </summary>
        public float oldSpeedBonus = 1f;
        /// <summary>
        /// Overwritten from several places: 0 during a stun, 1.4 or 1 for a radiation bacteria with
        /// or without a target, and the electric level table in RaiseLevelElectric.
        /// </summary>
        public float speedBonus = 1f;
        /// <summary>
        /// 1 normally and 5 while slowed; Update switches it between those two values only.
        /// </summary>
        public float slowSpeed = 1f;
        /// <summary>
        /// Distance moved per Update along flyBackDirection while flyBack is set; the step is not
        /// scaled by frame time.
        /// </summary>
        public float flybackSpeed = 10f;
        /// <summary>
        /// Milliseconds since flyBack began; flyBack ends once this passes 500.
        /// </summary>
        float flyBackTimer;
        float spitTimer;
        float gotChargedTimer;
        /// <summary>
        /// Stepped from 1000 up to 2000 by the electric level gates at the top of Update.
        /// </summary>
        public float stunnedDuration = 1000f;
        /// <summary>
        /// Multiplies both the model scale and the bounding radius. The RaiseLevelX methods only
        /// ever raise it to a table value, and the super giant override forces it to 5.
        /// </summary>
        public float sizeBonus = 1f;

        //timers
        public float slowedTimer;
        public float acidTimer;
        /// <summary>
        /// Milliseconds since the last poison tick; a tick happens once it passes 500 while health
        /// is above 0.
        /// </summary>
        public float poisonTimer;
        /// <summary>
        /// Set together with poisonDamage by RaiseLevel for poison tiers from level 3 up; Update
        /// takes the poison duration from poisonedDamageTime instead.
        /// </summary>
        public float poisonDamageTime;
        /// <summary>
        /// Length of a poisoning in milliseconds, compared against poisonOverTimeTimer.
        /// </summary>
        public float poisonedDamageTime;
        /// <summary>
        /// Hit timers: each accumulates milliseconds while its matching number field is below 2000,
        /// and the number goes back to 2001 once the timer passes 200 ms for grenades and bullets
        /// or 500 ms for towers and bolts.
        /// </summary>
        public float hitByGrenadeTimer;
        public float gotJoltedTimer;
        public float hitByTowerTimer;
        public float hitByBulletTimer;
        public float hitByElectricBoltTimer;
        public float hitBySpikeBallTimer;
        /// <summary>
        /// Counts milliseconds while stunned; the stun ends once it passes 5000.
        /// </summary>
        public float stunnedTimer;
        /// <summary>
        /// stopMoving clears once this passes 250 ms.
        /// </summary>
        public float stopMovingTimer;

        /// <summary>
        /// Overwritten every Update with 20 for a giant bacteria and 5 otherwise, so the initial 1
        /// holds only until the first Update.
        /// </summary>
        public int rewardXp = 1;
        public int rewardXpOld = 1;
        /// <summary>
        /// Grows by one for every three level-ups, counted through friendlyBacteriaLvlUp.
        /// </summary>
        public int friendlyBacteriaDamage = 1;

        Random rand = new Random();

        /// <summary>
        /// Shared by attack clips 2, 5 and 8 and compared with the current clip's duration to end
        /// an attack.
        /// </summary>
        TimeSpan attackTimer = TimeSpan.Zero;
        TimeSpan dieTimer = TimeSpan.Zero;
        TimeSpan flybackAnimationTimer = TimeSpan.Zero;

        /// <summary>
        /// Damage dealt by players 1 to 4, stored at indices 0 to 3. The constructor adds four
        /// zeros so Injure can index it directly, and RaiseLevel zeroes all four.
        /// </summary>
        public List<int> damageByPlayer;
        public int[] damageByPlayerOld = new int[4];
        /// <summary>
        /// Replaced at each level-up with the running protection total of the school that levelled.
        /// </summary>
        int currentProtection = 0;

        //Different variables
        int poisonPerSec;
        /// <summary>
        /// Poison and radiation stats filled by RaiseLevelPoison and RaiseLevelRadiation from the
        /// GainLevel tables.
        /// </summary>
        int poisonTime;
        int poisonCloudRange;
        int boomChance;
        int boomDamage;
        int boomAoE;
        /// <summary>
        /// Running totals of melee gain per school; RaiseLevel adds the whole total to
        /// currentMeleeDamage at each level-up of that school.
        /// </summary>
        int meleeDamagePhysical;
        int meleeDamageElectric;
        int meleeDamagePoison;
        int meleeDamageRadiation;
        /// <summary>
        /// Per-school levels, raised by one per level-up in RaiseLevel; the one strictly above the
        /// other three decides type.
        /// </summary>
        int levelPhysical;
        int levelElectric;
        public int levelPoison;
        public int levelRadiation;

        /// <summary>
        /// Player number recorded by the first hit while infected; later hits leave it alone until
        /// injured is cleared at the end of the die clip.
        /// </summary>
        public int attackingPlayerNumber = 0;
        int oldActiveAnimationClipIndex;
        int killBonus;

        /// <summary>
        /// Last damage value Injure applied, after the giant division and the floor of 1.
        /// </summary>
        int damage = 0;
        public int poisonDamage = 0;
        public int followPlayerNumber = 0;
        public int bacFollowPos;
        /// <summary>
        /// Recomputed each Update as a third of currentMeleeDamage, rounded down.
        /// </summary>
        public int spitDamage = 0;

        /// <summary>
        /// Weapon code of the last hit, or 3 when a poison tick brought health below 1; RaiseLevel
        /// turns it into experience.
        /// </summary>
        public int killedByWeapon;

        /// <summary>
        /// Sum of the four levels, refreshed every Update.
        /// </summary>
        public int totalLevel;
        public int friendlyBacteriaExtraDamage = 0;
        public int dyingTime; // ms since its health fell below 1, till CollisionDetection turns it

        /// <summary>
        /// A value below 2000 marks a recent hit from that source; 2001 means none, and Update
        /// restores 2001 once the matching timer runs out.
        /// </summary>
        public int grenadeNumber = 2001;
        public int towerNumber = 2001;
        public int bulletNumber = 2001;
        public int electricBoltNumber = 2001;
        /// <summary>
        /// Running protection totals per school, added to by the RaiseLevelX methods.
        /// </summary>
        public int protectionPhysical;
        public int protectionElectric;
        public int protectionPoison;
        public int protectionRadiation;
        int boneIndex;

        /// <summary>
        /// 0 while no super override is active, 2 while oldSizeBonus holds the saved size.
        /// </summary>
        int sizeLock = 0;
        /// <summary>
        /// Counts level-ups; Update turns every three into one point of friendlyBacteriaDamage.
        /// </summary>
        int friendlyBacteriaLvlUp = 0;
        /// <summary>
        /// Step counter for the electric stun gates, from 0 to 5. A gate fires only when this
        /// equals its position, so the gates fire in order and each fires once.
        /// </summary>
        int elecLock;
        /// <summary>
        /// Running health totals per school; each level-up of a school adds its whole total to
        /// health and maxHealth.
        /// </summary>
        public int healthPhysical;
        public int healthElectric;
        public int healthPoison;
        public int healthRadiation;

        public int stunChance = 0;
        public int weaponType = 0;

        public int stunNumber = 0;

        /// <summary>
        /// Starts at 5 and grows by the school's melee total at each level-up; spitDamage derives
        /// from it every frame.
        /// </summary>
        public int currentMeleeDamage = 5;

        //Different Boolean
        public bool infected = true;
        /// <summary>
        /// Update clears stunned, slowed, flyBack, poisoned, justSpat, stopMoving, gotCharged,
        /// gotJolted and gotSpikeballed on their timers. The end of the die clip clears dying,
        /// attacking, flying, injured, poisoned and flybackAnimation together.
        /// </summary>
        public bool dying;
        public bool attacking;
        public bool flying;
        public bool stunned;
        public bool happydance;
        public bool intersects;
        public bool poisoned;
        public bool slowed;
        public bool flyBack;
        public bool activated;
        public bool justSpat;
        public bool super;
        public bool special;
        public bool injured;
        public bool gotCharged;
        public bool gotSpikeballed;
        public bool gotJolted;
        public bool flybackAnimation; 
        public bool giantBacteria;
        public bool annoying;
        public bool followPlayer;
        public bool stopMoving;
        public bool heartSprite;
        public bool counted;

        //Declaration
        public Vector3 flyBackDirection = new Vector3(0, 0, 0);
        public Vector3 direction = new Vector3(0, 0, 0);
        /// <summary>
        /// Current health. Calls to Injure with player number 0 and poison ticks only subtract, so
        /// these can leave it below zero, while the player kill paths in Injure set it to 0.
        /// </summary>
        public int health;  //start health
        public int maxHealth;
        public int killedByPlayer = 0;
        public int poisonDamageovertime;
        /// <summary>
        /// School code chosen in RaiseLevel; Update and Draw branch on it for clips, speed,
        /// technique and attachments.
        /// </summary>
        public int type;
        /// <summary>
        /// Kill experience per school. The first kill by any weapon takes its counter to 1, which
        /// triggers a level-up and sets all four counters to 2; after that, each two further kills
        /// of one weapon (3, then 4) level that school and reset its counter to 2.
        /// </summary>
        public int physXP;
        public int elecXP;
        public int poiXP; 
        public int radiXP;

        Game game;

        private EnemyManager em;
        /// <summary>
        /// When not null, an infected, unstunned radiation bacteria switches to clip 5 at speed 1.4
        /// even without attacking.
        /// </summary>
        public Player target;
        /// <summary>
        /// Set on the first poisoned frame and cleared when the poison ends or the tint is reset.
        /// </summary>
        bool setParamPoisoned;
        /// <summary>
        /// Reused by getBoundingSphere, which overwrites its center and radius on every call.
        /// </summary>
        BoundingSphere enemysphere = new BoundingSphere();
        Random stunRand = new Random();

        //Effect
        Vector3 ambColor = new Vector3(1f, 1f, 1f);
        Vector3 diffColor = new Vector3(0.8f, 0.8f, 0.8f);
        Vector3 specColor = new Vector3(0.3f, 0.3f, 0.3f);
        Vector3 normalEffect = new Vector3(1f, 1f, 1f);
        /// <summary>
        /// Green tint for lights and ambient while poisoned.
        /// </summary>
        Vector3 poisonedEffect = new Vector3(0, 1f, 0f);
        /// <summary>
        /// Color given to the point lights, ambient light and attachment lighting in Draw; Update
        /// switches it between normalEffect and poisonedEffect.
        /// </summary>
        Vector3 bacteriaColor = new Vector3(1f, 1f, 1f);

        //Animation
        AnimationClip bind;
        AnimationClip fly;
        AnimationClip fly_bite;
        AnimationClip radi_fly;
        AnimationClip radi_prepare;
        AnimationClip radi_attack;
        AnimationClip pois_fly; 
        AnimationClip pois_prepare;
        AnimationClip pois_spit;
        AnimationClip die;
        AnimationClip happydanceClip;

        /// <summary>
        /// Loads every model up front so RaiseLevel and Draw only swap references. Skinning data,
        /// clips and the attachment bone come from the neutral model's Tag, so every body is
        /// animated with that skeleton. A missing Tag throws InvalidOperationException, and a
        /// missing clip or bone name throws KeyNotFoundException from the dictionary lookup. The
        /// health argument sets both health and maxHealth.
        /// </summary>
        public EnemyBacteria(EnemyManager em, Game game, Vector3 newpos, int killedByWeapon, int health, int levelPhysical, int levelElectric, int levelPoison, int levelRadiation, bool super)
        {
            cameraInterface = (CameraInterface)game.Services.GetService(typeof(CameraInterface));
            //Loading Models
            currentModel = game.Content.Load<Model>("Models/neutralbacteria");
            physBac = game.Content.Load<Model>("Models\\physicalbacteria");
            electricBac = game.Content.Load<Model>("Models\\electricitybacteria");
            radiBac = game.Content.Load<Model>("Models\\radiationbacteria");
            neutral = game.Content.Load<Model>("Models\\neutralbacteria");
            poisonGreen = game.Content.Load<Model>("Models\\bac_poison_green");
            poisonBlue = game.Content.Load<Model>("Models\\bac_poison_blue");
            poisonWhite = game.Content.Load<Model>("Models\\bac_poison_white");
            poisonYellow = game.Content.Load<Model>("Models\\bac_poison_yellow");
            poisonOrange = game.Content.Load<Model>("Models\\bac_poison_orange");
            poisonRed = game.Content.Load<Model>("Models\\bac_poison_red");
            friendly = game.Content.Load<Model>("Models\\friendlybacteria");
            tagg = game.Content.Load<Model>("Models\\tagg_lvl1");
            tagg2 = game.Content.Load<Model>("Models\\tagg_lvl2");
            tagg3 = game.Content.Load<Model>("Models\\tagg_lvl3");
            tagg4 = game.Content.Load<Model>("Models\\tagg_lvl4");
            tagg5 = game.Content.Load<Model>("Models\\tagg_lvl5");
            tagg6 = game.Content.Load<Model>("Models\\tagg_lvl6");
            fins_lvl1 = game.Content.Load<Model>("Models\\fins_lvl1");
            fins_lvl2 = game.Content.Load<Model>("Models\\fins_lvl2");
            fins_lvl3 = game.Content.Load<Model>("Models\\fins_lvl3");
            fins_lvl4 = game.Content.Load<Model>("Models\\fins_lvl4");
            fins_lvl5 = game.Content.Load<Model>("Models\\fins_lvl5");
            fins_lvl6 = game.Content.Load<Model>("Models\\fins_lvl6");
            radi_lvl1 = game.Content.Load<Model>("Models\\radi_lvl1");
            radi_lvl2 = game.Content.Load<Model>("Models\\radi_lvl2");
            radi_lvl3 = game.Content.Load<Model>("Models\\radi_lvl3");
            radi_lvl4 = game.Content.Load<Model>("Models\\radi_lvl4");
            radi_lvl5 = game.Content.Load<Model>("Models\\radi_lvl5");
            radi_lvl6 = game.Content.Load<Model>("Models\\radi_lvl6");

            position = newpos;
            this.health = health;
            this.maxHealth = health;

            this.em = em;
            this.super = super;

            //Animation
            skinningData = currentModel.Tag as SkinningData;
            skinningAsset = currentModel.Tag as SkinningData;
            if (skinningData == null)
                throw new InvalidOperationException
                    ("This model does not contain a SkinningData tag.");

            //Instantiate the bone transforms
            boneTransforms = new Matrix[skinningData.BindPose.Count];

            //Creat an animation player, and start decoding an animation clip
            animationPlayer = new AnimationPlayer(skinningData);

            // Rotation starts at zero and killBonus at 10, the extra credit a killing blow adds in
            // Injure.
            rotation = new Vector3(0, 0, 0);
            killBonus = 10;
            this.levelPhysical = levelPhysical;
            this.levelElectric = levelElectric;
            this.levelPoison = levelPoison;
            this.levelRadiation = levelRadiation;
            scale = 1f;
            // Four slots, one per player 1 to 4; Injure writes to index playerNumber - 1.
            damageByPlayer = new List<int>(4);
            damageByPlayer.Add(0);
            damageByPlayer.Add(0);
            damageByPlayer.Add(0);
            damageByPlayer.Add(0);
            // Initial sphere, replaced with position and size-based radius the first time
            // getBoundingSphere runs.
            enemysphere = new BoundingSphere(new Vector3(0, -100, 0), 5f);
            this.game = game;

            //Animationclips
            bind = skinningData.AnimationClips["bind"];
            fly = skinningData.AnimationClips["fly"];
            fly_bite = skinningData.AnimationClips["fly_bite"];
            radi_fly = skinningData.AnimationClips["radi_fly"];
            radi_prepare = skinningData.AnimationClips["radi_prepare"];
            radi_attack = skinningData.AnimationClips["radi_attack"];
            pois_fly = skinningData.AnimationClips["pois_fly"];
            pois_prepare = skinningData.AnimationClips["pois_prepare"];
            pois_spit = skinningData.AnimationClips["pois_spit"];
            die = skinningData.AnimationClips["die"];
            happydanceClip = skinningData.AnimationClips["happydance"];
            // Bone the attachment is parented to in Draw.
            boneIndex = skinningData.BoneIndices["bn_lvl1"];


        }

        /// <summary>
        /// Advances one frame in a fixed order. It first refreshes values derived from levels, then
        /// runs the status timers and builds the world matrix. After that it picks the clip code,
        /// starts or ends clips, and finally produces the bone, world and skin transforms that Draw
        /// reads. Timers add ElapsedGameTime.Milliseconds, the millisecond component of the frame
        /// time, which equals the frame length only for frames shorter than one second.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Integer division: a currentMeleeDamage of 5 gives spitDamage 1, and 10 gives 3.
            spitDamage = currentMeleeDamage / 3;

            #region Level up electric bacteria
            //check if level up
            if (levelElectric == 1 && elecLock == 0)
            {
                // Each gate needs the exact electric level and elecLock at its step, then advances
                // the lock so the next gate waits for the next listed level. Example:
                // levelElectric 5 with elecLock 1 sets 1200 ms and elecLock becomes 2.
                stunnedDuration = 1000f;
                elecLock += 1;
            }
            else if (levelElectric == 5 && elecLock == 1)
            {
                stunnedDuration = 1200f;
                elecLock += 1;
            }
            else if (levelElectric == 10 && elecLock == 2)
            {
                stunnedDuration = 1400f;
                elecLock += 1;
            }
            else if (levelElectric == 15 && elecLock == 3)
            {
                stunnedDuration = 1800f;
                elecLock += 1;
            }
            else if (levelElectric == 20 && elecLock == 4)
            {
                stunnedDuration = 2000f;
                elecLock += 1;
            }
            #endregion

            // Recomputed each frame so the sum reflects any level raised by RaiseLevel since the
            // last Update.
            totalLevel = levelElectric + levelPhysical + levelPoison + levelRadiation;

            #region Level up Friendly bacteria
            if (friendlyBacteriaLvlUp > 2)
            {
                // friendlyBacteriaLvlUp reaches 3 after three level-ups; one damage point is added
                // and the count starts again from 0.
                friendlyBacteriaDamage++;
                friendlyBacteriaLvlUp = 0;
            }
            #endregion

            #region Bacteria XP
            if (giantBacteria)
            {
                rewardXp = 20;
            }
            else
            {
                rewardXp = 5;
            }
            #endregion

            #region stopmoving bg
            if (stopMoving)
            {
                // stopMoving lasts until just over 250 ms of frame time has accumulated after it
                // was set.
                stopMovingTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (stopMovingTimer > 250)
                {
                    stopMoving = false;
                    stopMovingTimer = 0f;
                }
            }
            #endregion

            #region Spit
            //Withc to spit?
            if (justSpat)
            {
                // spitTimer only runs while justSpat is set; once it passes timeBetweenSpit (2000
                // ms), both are reset.
                spitTimer += gameTime.ElapsedGameTime.Milliseconds;
            }

            if (spitTimer > timeBetweenSpit)
            {
                this.justSpat = false;
                spitTimer = 0f;
            }
            #endregion

            #region Super bacteria
            //Super
            if (super && giantBacteria)
            {
                // On the first frame of the override, the current size is saved and sizeLock
                // becomes 2, so later frames keep forcing 5 without overwriting the saved value.
                // When super or giantBacteria turns off, the saved size comes back and the lock
                // returns to 0.
                if (sizeLock == 0)
                {
                    oldSizeBonus = sizeBonus;
                    sizeLock = 2;
                }

                this.sizeBonus = 5;
            }
            else if (sizeLock == 2)
            {
                sizeBonus = oldSizeBonus;
                sizeLock = 0;
            }
            #endregion

            #region Flyback
            //FlyBack
            if (flyBack)
            {
                // Moves a fixed step per Update, so with flybackSpeed 10 and a unit-length
                // flyBackDirection the bacteria travels 10 units per frame for about 500 ms.
                // flybackAnimation is set so that the clip code becomes 11 below.
                position = position + (flyBackDirection * flybackSpeed);
                flybackAnimation = true;
                flyBackTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (flyBackTimer > 500)
                {
                    flyBackTimer = 0f;
                    flyBack = false;
                }
            }
            #endregion

            #region Stunned
            //Stunned
            if (stunned)
            {
                // speedBonus is forced to 0 on every frame of the stun and restored from
                // oldSpeedBonus once stunnedTimer passes 5000 ms.
                speedBonus = 0;
                stunnedTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (stunnedTimer > 5000)
                {
                    stunned = false;
                    speedBonus = oldSpeedBonus;
                }
            }
            #endregion

            #region Slowed
            //Slowed
            if (slowed)
            {
                // slowSpeed stays 5 until slowedTimer passes 2000 ms, then returns to 1.
                this.slowSpeed = 5;
                slowedTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (slowedTimer > 2000)
                {
                    slowed = false;
                    this.slowSpeed = 1;
                }
            }
            #endregion

            #region Electric timers
            //Chared Electricity effect
            if (gotCharged)
            {
                // Short flags: charged and jolted each clear after just over 100 ms, and the
                // spikeball flag clears after 250 ms.
                gotChargedTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (gotChargedTimer > 100)
                {
                    gotCharged = false;
                    gotChargedTimer = 0;
                }
            }

            //Jolted
            if (gotJolted)
            {
                gotJoltedTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (gotJoltedTimer > 100)
                {
                    gotJolted = false;
                }
            }
            #endregion

            #region nail effect
            if (gotSpikeballed)
            {
                this.hitBySpikeBallTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (hitBySpikeBallTimer > 250)
                {
                    gotSpikeballed = false;
                }
            }
            #endregion

            #region Grenade effect
            if (grenadeNumber < 2000)
            {
                // Below 2000 means a grenade hit is still recent; after 200 ms the number goes
                // back to 2001, which leaves this block idle until a new value is written.
                this.hitByGrenadeTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (hitByGrenadeTimer > 200)
                {
                    this.grenadeNumber = 2001;
                }
            }
            #endregion

            #region Tower effect
            if (this.towerNumber < 2000)
            {
                this.hitByTowerTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (hitByTowerTimer > 500)
                {
                    this.towerNumber = 2001;
                }
            }
            #endregion

            #region Bullet effect
            if (this.bulletNumber < 2000)
            {
                this.hitByBulletTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (hitByBulletTimer > 200)
                {
                    this.bulletNumber = 2001;
                }
            }
            #endregion

            #region Electric Bolt effect
            if (this.electricBoltNumber < 2000)
            {
                this.hitByElectricBoltTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (hitByElectricBoltTimer > 500)
                {
                    this.electricBoltNumber = 2001;
                }
            }
            #endregion

            #region Poisoned bacteria
            //Poisoned
            if (poisoned)
            {
                // While poisoned, the tint stays green, both timers run, and poisonDamageovertime
                // is taken each time poisonTimer passes 500 ms.
                bacteriaColor = poisonedEffect;
                this.poisonOverTimeTimer += gameTime.ElapsedGameTime.Milliseconds;
                this.poisonTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (!setParamPoisoned)
                    setParamPoisoned = true;

                // Example: health 5 with 2 per tick drops to 3, then 1, then -1, and the last tick
                // credits the kill to weapon code 3.
                if (poisonTimer > 500 && this.health > 0)
                {
                    //Take damage
                    health -= this.poisonDamageovertime;

                    poisonTimer = 0f;

                    // A poison kill resets the tint and sets killedByWeapon to 3 so RaiseLevel
                    // counts it as poison experience; it does not set dying.
                    if (this.health < 1)
                    {
                        bacteriaColor = normalEffect;
                        killedByWeapon = 3;
                    }

                }
                // The poisoning ends after poisonedDamageTime milliseconds of accumulated poisoned
                // time, and all poison state resets at once.
                if (poisonOverTimeTimer > poisonedDamageTime)
                {
                    poisonTimer = 0f;
                    poisonOverTimeTimer = 0f;
                    poisoned = false;
                    bacteriaColor = normalEffect;
                    setParamPoisoned = false;
                }
            }
            else if(bacteriaColor!= normalEffect)
            {
                // Handles poison ending any other way, such as the die clip clearing poisoned, by
                // restoring the normal tint; Vector3 inequality compares the components.
                setParamPoisoned = false;
                bacteriaColor = normalEffect;
            }
            #endregion

            //Add world to animationPlayer
            world = Matrix.Identity * Matrix.CreateScale(scale * sizeBonus) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);

            // flying is true only when the bacteria is not attacking, dancing, stunned or dying;
            // it drives the base clip choice below.
            if (!attacking && !happydance && !stunned && !dying)
            {
                flying = true;
            }else flying = false;
            
            //Bacteria animations and behaviour
            //Animationshandling
            #region Animation Handling

            //Happydance animation
            if (happydance)
            {
                // Happydance takes clip 10 and skips every other clip rule on this frame.
                activeAnimationClipIndex = 10;
            }

            //Walk(Fly) animation
            if (!happydance)
            {

                if (flying)
                {
                    // Base clips while flying: infected radiation bacteria use 3, infected poison
                    // bacteria use 6, and all others use 1. When flying is false and no rule below
                    // applies, the previous code stays.
                    if (type == 4 && infected)
                    {
                        activeAnimationClipIndex = 3;
                    }
                    else if (type == 3 && infected)
                    {
                        activeAnimationClipIndex = 6;
                    }
                    else activeAnimationClipIndex = 1;
                }

                //If the bacteria attacks the player
                if (attacking == true || target != null)
                {
                    // A target alone is enough: an infected, unstunned radiation bacteria with a
                    // target shows clip 5 and gets speed 1.4, replacing any speed set by
                    // levelling. Without a target its speed drops back to 1.
                    if (type == 4 && infected && !stunned)
                    {
                        activeAnimationClipIndex = 5;
                        this.speedBonus = 1.4f;
                    }
                }

                else if (target == null && type == 4 && !stunned)
                {
                    this.speedBonus = 1f;
                }

                if (attacking == true)
                {
                    // An attack overrides the flying clip: poison bacteria spit (8) and all others
                    // bite (2), which for an attacking radiation bacteria replaces the 5 set just
                    // above.
                    if (type == 3)
                    {
                        activeAnimationClipIndex = 8;
                    }
                    else
                        activeAnimationClipIndex = 2;
                }

                //Check flyback animation
                if (flybackAnimation)
                {
                    // Later rules win: flyback (11) overrides attack and flying clips, and dying
                    // (9) overrides everything except happydance.
                    activeAnimationClipIndex = 11;
                }

                //Bacteria is dead
                if (dying)
                {
                    activeAnimationClipIndex = 9;
                }
            }
            //Starting animation
            if (this.activeAnimationClipIndex.Equals(1) && !this.oldActiveAnimationClipIndex.Equals(1))
            {
                // A clip starts only when the chosen code differs from the last one started, so a
                // running clip is not restarted every frame; at most one branch of this chain runs
                // per Update.
                this.activeAnimationClipIndex = 1;
                animationPlayer.StartClip(fly);
                this.oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //Attack(Fly&Bite) animation
            else if (this.activeAnimationClipIndex.Equals(2) && !this.oldActiveAnimationClipIndex.Equals(2))
            {
                this.activeAnimationClipIndex = 2;
                animationPlayer.StartClip(fly_bite);
                this.oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //Walk(Fly for radi) animation
            else if (this.activeAnimationClipIndex.Equals(3) && !this.oldActiveAnimationClipIndex.Equals(3))
            {
                this.activeAnimationClipIndex = 3;
                animationPlayer.StartClip(radi_fly);
                this.oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }
            //Fly to ground for radi animation
            else if (this.activeAnimationClipIndex.Equals(4) && !this.oldActiveAnimationClipIndex.Equals(4))
            {
                this.activeAnimationClipIndex = 4;
                animationPlayer.StartClip(radi_prepare);
                this.oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }
            //Attack(Fly to ground&Crush) animation
            else if (this.activeAnimationClipIndex.Equals(5) && !this.oldActiveAnimationClipIndex.Equals(5))
            {
                this.activeAnimationClipIndex = 5;
                animationPlayer.StartClip(radi_attack);
                this.oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }
            //Walk(Fly) for poisonbac animation
            else if (this.activeAnimationClipIndex.Equals(6) && !this.oldActiveAnimationClipIndex.Equals(6))
            {
                this.activeAnimationClipIndex = 6;
                animationPlayer.StartClip(pois_fly);
                this.oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }
            //Fly to ground for poisonbac animation
            else if (this.activeAnimationClipIndex.Equals(7) && !this.oldActiveAnimationClipIndex.Equals(7))
            {
                this.activeAnimationClipIndex = 7;
                animationPlayer.StartClip(pois_prepare);
                this.oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }
            //Attack(Spit) animation
            else if (this.activeAnimationClipIndex.Equals(8) && !this.oldActiveAnimationClipIndex.Equals(8))
            {
                this.activeAnimationClipIndex = 8;
                animationPlayer.StartClip(pois_spit);
                this.oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }
            //Dying animation
            else if (this.activeAnimationClipIndex.Equals(9) && !this.oldActiveAnimationClipIndex.Equals(9))
            {
                this.activeAnimationClipIndex = 9;
                animationPlayer.StartClip(die);
                this.oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }
            //Happydance animation
            else if (this.activeAnimationClipIndex.Equals(10) && !this.oldActiveAnimationClipIndex.Equals(10))
            {
                this.activeAnimationClipIndex = 10;
                animationPlayer.StartClip(happydanceClip);
                this.oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }
            //Being hit going backwards animation
            else if (this.activeAnimationClipIndex.Equals(11) && !this.oldActiveAnimationClipIndex.Equals(11))
            {
                this.activeAnimationClipIndex = 11;
                // Code 11 replays the die clip for the knock-back.
                animationPlayer.StartClip(die);
                this.oldActiveAnimationClipIndex = activeAnimationClipIndex;
            }

            //When attack bacteria... go back to walking
            if (this.activeAnimationClipIndex.Equals(2))
            {
                // attacking is cleared once the whole attack clip has played. The next Update then
                // falls back to a flying clip, unless a target keeps a radiation bacteria on clip
                // 5.
                attackTimer += gameTime.ElapsedGameTime;

                if (attackTimer > animationPlayer.CurrentClip.Duration)
                {
                    attackTimer = TimeSpan.Zero;
                    attacking = false;
                }
            }

            if (this.activeAnimationClipIndex.Equals(5))
            {
                attackTimer += gameTime.ElapsedGameTime;

                if (attackTimer > animationPlayer.CurrentClip.Duration)
                {
                    attackTimer = TimeSpan.Zero;
                    attacking = false;
                }
            }

            if (this.activeAnimationClipIndex.Equals(8))
            {
                attackTimer += gameTime.ElapsedGameTime;

                if (attackTimer > animationPlayer.CurrentClip.Duration)
                {
                    attackTimer = TimeSpan.Zero;
                    attacking = false;
                }
            }

            //When dying handler
            if (this.activeAnimationClipIndex.Equals(9))
            {
                // When the die clip has fully played, the state flags clear together; with dying
                // false, the next Update can choose a flying clip again.
                dieTimer += gameTime.ElapsedGameTime;

                if (dieTimer > animationPlayer.CurrentClip.Duration)
                {
                    dieTimer = TimeSpan.Zero;                   
                    poisoned = false;
                    dying = false;
                    attacking = false;
                    flying = false;
                    injured = false;
                    flybackAnimation = false;
                    
                }
            }

            if (this.activeAnimationClipIndex.Equals(11))
            {
                // flybackAnimation stays set for the whole clip length, even after flyBack itself
                // ends at 500 ms.
                flybackAnimationTimer += gameTime.ElapsedGameTime;

                if (flybackAnimationTimer > animationPlayer.CurrentClip.Duration)
                {
                    flybackAnimationTimer = TimeSpan.Zero;
                    flybackAnimation = false;
                }
            }
            #endregion
            //So the model can keep its balance
            animationPlayer.UpdateBoneTransforms(gameTime.ElapsedGameTime, true); 
            // Order matters: bone transforms are advanced by the frame time and copied, then
            // combined with this frame's world matrix, and only then turned into skin transforms.
            // Draw reads the skin transforms for the body and the world transforms for the
            // attachment.
            animationPlayer.GetBoneTransforms().CopyTo(boneTransforms, 0);
            animationPlayer.UpdateWorldTransforms(world, boneTransforms);
            animationPlayer.UpdateSkinTransforms();
        }
        
        /// <summary>
        /// Returns a copy of the reused sphere, since BoundingSphere is a struct. It is centered on
        /// position with radius 5 times sizeBonus, so a super giant at size 5 gets radius 25.
        /// </summary>
        public BoundingSphere getBoundingSphere()
        {
            enemysphere.Center = position;
            enemysphere.Radius = 5f * sizeBonus;

            return enemysphere;
        }
        
        //Do Damage
        public void Injure(int damage, int playerNumber, int weaponType)
        {
            // Giant bacteria take a tenth of the damage, rounded down, and every hit deals at
            // least 1: 25 becomes 2, and 5 becomes 0 and then 1. A bacteria already below 1 health
            // returns right after this with no change.
            if (giantBacteria)
            {
                damage /= 10;
            }

            if (damage < 1)
            {
                damage = 1;
            }

            if (health < 1)
            {
                return;
            }
            else
            {
                // Each hit's weapon code becomes killedByWeapon, so the last hit before RaiseLevel
                // decides which school gains experience.
                this.damage = damage;
                this.weaponType = weaponType;
                this.killedByWeapon = this.weaponType;

                //to handle towers
                if (!injured && this.infected)
                {
                    // Only the first hit while infected records the attacker; later hits keep it
                    // until the end of the die clip clears injured.
                    this.attackingPlayerNumber = playerNumber;
                    injured = true;
                }

                //handle playerweapons
                //if not player tower...
                if (playerNumber != 0)
                {
                    #region Physical weapons
                    //physical
                    if (this.weaponType == 1)
                    {
                        // All four weapon branches apply the same value and the same floor of 1,
                        // so the damage dealt here does not depend on the weapon code.
                        this.damage = damage;
                        if (this.damage < 1)
                        {
                            this.damage = 1;
                        }
                    }
                    #endregion

                    #region Electric weapons
                    //electric
                    else if (this.weaponType == 2)
                    {
                        this.damage = damage;
                        if (this.damage < 1)
                        {
                            this.damage = 1;
                        }
                    }
                    #endregion

                    #region Poison weapons
                    //poison
                    else if (this.weaponType == 3)
                    {
                        this.damage = damage;
                        if (this.damage < 1)
                        {
                            this.damage = 1;
                        }
                    }
                    #endregion

                    #region Radiation weapons
                    //radiation
                    else if (this.weaponType == 4)
                    {
                        this.damage = damage;
                        if (this.damage < 1)
                        {
                            this.damage = 1;
                        }
                    }
                    #endregion
                    //Assess the damagevalue
                    if (this.damage < health && this.infected)
                    {

                        // A non-lethal hit subtracts the damage and credits it to the player,
                        // except player number 5, which is never credited; infected and saved
                        // bacteria are handled alike. Player numbers other than 1 to 5 would index
                        // past the four slots.
                        health -= this.damage;

                        //Add damage player has given to the creature
                        if (playerNumber != 5)
                            damageByPlayer[playerNumber - 1] += this.damage;
                    }
                    else if (this.damage < health && !this.infected)
                    {

                        health -= this.damage;

                        //Add damage player has given to the creature
                        if (playerNumber != 5)
                            damageByPlayer[playerNumber - 1] += this.damage;
                    }
                    //Kill creature with bonus damage
                    else if (this.damage >= health && this.infected)
                    {
                        //Add damage player has given to the creature
                        if (playerNumber != 5)
                        {
                            // Chained assignment: health first grows by killBonus, and that sum is
                            // credited to the player. Example: health 8 with killBonus 10 credits
                            // 18 before health is set to 0. The killer is recorded, and dying
                            // makes Update start the die clip.
                            damageByPlayer[playerNumber - 1] += health += killBonus;

                            //Reference to who has killed the bacteria
                            killedByPlayer = playerNumber;
                        }

                        health = 0;

                        dying = true;
                    }
                    else if (this.damage >= health && !this.infected)
                    {
                        //Add damage player has given to the creature
                        if (playerNumber != 5)
                        {
                            damageByPlayer[playerNumber - 1] += health += killBonus;

                            //Reference to who has killed the bacteria
                            killedByPlayer = playerNumber;
                        }

                        health = 0;

                        dying = true;
                    }
                }
                else if (playerNumber == 0)
                {
                    // Player number 0 only subtracts: it gives no per-player credit, records no
                    // killedByPlayer and does not set dying, so health can end at or below zero
                    // here.
                    health -= this.damage;
                }
            }
        }

        /// <summary>
        /// Renders the body with the shared skin transforms. For infected non-poison bacteria, it
        /// then renders the attachment chosen from the level tiers, placed on bone bn_lvl1.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            bones = animationPlayer.GetSkinTransforms();
            //Render the skinned mesh
            
            Matrix view = cameraInterface.GetCamera.view;
            Matrix projection = cameraInterface.GetCamera.projection;

            foreach (ModelMesh mesh in currentModel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {                    
                    // Poison bacteria use SkinnedModelTechnique with full specular intensity; all
                    // other types use VertexLighting with none.
                    if (type == 3)
                    {
                        effect.CurrentTechnique = effect.Techniques["SkinnedModelTechnique"];
                        effect.Parameters["SpecularIntensity"].SetValue(1f);
                    }
                    else
                    {
                        effect.Parameters["SpecularIntensity"].SetValue(0f);
                        effect.CurrentTechnique = effect.Techniques["VertexLighting"];
                    }

                    effect.Parameters["Bones"].SetValue(bones);
                    effect.Parameters["Projection"].SetValue(projection);
                    effect.Parameters["View"].SetValue(view);
                    effect.Parameters["CameraPosition"].SetValue(cameraInterface.GetCamera.cameraPosition);
                    // The three point lights use the shared Values positions shifted by
                    // levelOffset, each with range 150 and color bacteriaColor at alpha 0.3, so a
                    // poisoned bacteria is lit green.
                    effect.Parameters["PointLight1Pos"].SetValue(Values.pointLightPositions[0]+Values.levelOffset);
                    effect.Parameters["PointLight2Pos"].SetValue(Values.pointLightPositions[1]+Values.levelOffset);
                    effect.Parameters["PointLight3Pos"].SetValue(Values.pointLightPositions[2]+Values.levelOffset);
                    effect.Parameters["PointLight1Range"].SetValue(150.0f);
                    effect.Parameters["PointLight2Range"].SetValue(150.0f);
                    effect.Parameters["PointLight3Range"].SetValue(150.0f);
                    effect.Parameters["PointLight1Color"].SetValue(new Vector4(bacteriaColor, 0.3f));
                    effect.Parameters["PointLight2Color"].SetValue(new Vector4(bacteriaColor, 0.3f));
                    effect.Parameters["PointLight3Color"].SetValue(new Vector4(bacteriaColor, 0.3f));
                    effect.Parameters["InvertWorld"].SetValue(true);
                    
                    // Radiation bacteria get a yellow specular color; all others get white.
                    if (type == 4)
                        effect.Parameters["SpecularColor"].SetValue(new Vector4(1, 1, 0, 1));
                    else
                        effect.Parameters["SpecularColor"].SetValue(new Vector4(1, 1, 1, 1));

                    
                    effect.Parameters["AmbientColor"].SetValue(new Vector4(bacteriaColor, 1));
                    effect.Parameters["AmbientIntensity"].SetValue(0.5f);
                
                    }
                mesh.Draw();
            }

            Matrix[] transforms;
            Matrix worldMatrix;

            //Condition on which model it will use, For Physical
            if (infected && type != 3)
            {
                // Attachments step every three levels: 3 to 5 uses the level 1 model, 6 to 8 level
                // 2, and so on up to 18 and above for level 6. Example: levelPhysical 10 on a
                // physical bacteria picks tagg3. Below level 3 no branch matches, and extramodel
                // keeps whatever it held before.
                if (levelPhysical >= 3 && levelPhysical < 6 && type == 1)
                {
                    extramodel = tagg;
                }
                else if (levelPhysical >= 6 && levelPhysical < 9 && type == 1)
                {
                    extramodel = tagg2;
                }
                else if (levelPhysical >= 9 && levelPhysical < 12 && type == 1)
                {
                    extramodel = tagg3;
                }
                else if (levelPhysical >= 12 && levelPhysical < 15 && type == 1)
                {
                    extramodel = tagg4;
                }
                else if (levelPhysical >= 15 && levelPhysical < 18 && type == 1)
                {
                    extramodel = tagg5;
                }
                else if (levelPhysical >= 18 && type == 1)
                {
                    extramodel = tagg6;
                }

                //For Electric
                if (levelElectric >= 3 && levelElectric < 6 && type == 2)
                {
                    extramodel = fins_lvl1;
                }
                else if (levelElectric >= 6 && levelElectric < 9 && type == 2)
                {
                    extramodel = fins_lvl2;
                }
                else if (levelElectric >= 9 && levelElectric < 12 && type == 2)
                {
                    extramodel = fins_lvl3;
                }
                else if (levelElectric >= 12 && levelElectric < 15 && type == 2)
                {
                    extramodel = fins_lvl4;
                }
                else if (levelElectric >= 15 && levelElectric < 18 && type == 2)
                {
                    extramodel = fins_lvl5;
                }
                else if (levelElectric >= 18 && type == 2)
                {
                    extramodel = fins_lvl6;
                }

                //For Radiation
                if (levelRadiation >= 3 && levelRadiation < 6 && type == 4)
                {
                    extramodel = radi_lvl1;
                }
                else if (levelRadiation >= 6 && levelRadiation < 9 && type == 4)
                {
                    extramodel = radi_lvl2;
                }
                else if (levelRadiation >= 9 && levelRadiation < 12 && type == 4)
                {
                    extramodel = radi_lvl3;
                }
                else if (levelRadiation >= 12 && levelRadiation < 15 && type == 4)
                {
                    extramodel = radi_lvl4;
                }
                else if (levelRadiation >= 15 && levelRadiation < 18 && type == 4)
                {
                    extramodel = radi_lvl5;
                }
                else if (levelRadiation >= 18 && type == 4)
                {
                    extramodel = radi_lvl6;
                }


                if (extramodel != null)
                {
                    foreach (ModelMesh mesh in extramodel.Meshes)
                    {
                        transforms = animationPlayer.GetWorldTransforms();
                        boneIndex = skinningData.BoneIndices["bn_lvl1"];
                        // The attachment follows the bone's world transform: it is offset by (0,
                        // 2.4, 0.2) in bone space, tilted -0.35 radians about X, then carried by
                        // the bone. The inner loop casts each effect to BasicEffect, so these
                        // models must use BasicEffect or an InvalidCastException is thrown.
                        worldMatrix = Matrix.CreateTranslation(0, 2.4f, 0.2f) * Matrix.CreateRotationX(-0.35f) * transforms[boneIndex];

                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            effect.World = worldMatrix;
                            effect.View = cameraInterface.GetCamera.view;
                            effect.Projection = cameraInterface.GetCamera.projection;
                            effect.LightingEnabled = true;
                            // The attachment's lighting follows bacteriaColor as well, with the
                            // ambient light at 60 percent of it.
                            effect.AmbientLightColor = bacteriaColor * 0.6f;
                            effect.DirectionalLight0.Enabled = true;
                            effect.DirectionalLight0.Direction = new Vector3(1f, 1f, 0f);
                            effect.DirectionalLight0.DiffuseColor = bacteriaColor;
                            effect.DirectionalLight0.SpecularColor = new Vector3(1, 1, 1);
                        }
                        mesh.Draw();
                    }
                }
            }
        }
        
        //Save the bacteria
        public void saved()
        {
            // Marks the bacteria as no longer infected and gives it the friendly body; RaiseLevel
            // keeps that body from then on, and Draw draws no attachment for it.
            infected = false;
            currentModel = friendly;
        }

        //To raise the level of the creature
        public void RaiseLevel()
        {
            // Applies at most one level-up per call, checking physical first, then electric,
            // poison and radiation. Per-player damage is reset first so credit starts again from
            // zero.
            damageByPlayer[0] = damageByPlayer[1] = damageByPlayer[2] = damageByPlayer[3] = 0;

            //Save the variable of the last weapon used, later in the deathCloud
            if (killedByWeapon == 1)
            {
                // Only codes 1 to 4 add experience; any other killedByWeapon adds nothing.
                physXP++;
            }
            if (killedByWeapon == 2)
            {
                elecXP++;
            }
            if (killedByWeapon == 3)
            {
                poiXP++;
            }
            if (killedByWeapon == 4)
            {
                radiXP++;
            }


            //Check the level of the bacteria
            if (physXP == 1)
            {
                // First kill of any school: its counter is 1, so this school levels and all four
                // counters jump to 2. Example: after a physical first level, two electric kills
                // take elecXP from 2 to 3 to 4 and raise electric.
                this.levelPhysical = (levelPhysical + 1);
                // The level is raised before RaiseLevelPhysical, so the table tier follows the new
                // level. The running health and melee totals are then added whole: gains h1 then
                // h2 add h1 at the first level and h1 + h2 at the second.
                RaiseLevelPhysical();
                currentMeleeDamage += meleeDamagePhysical;
                this.health += healthPhysical;
                this.maxHealth += healthPhysical;
                // Protection is replaced, not added, with this school's running total.
                this.currentProtection = protectionPhysical;
                friendlyBacteriaLvlUp++;
                physXP = 2;
                elecXP = 2;
                radiXP = 2;
                poiXP = 2;
            }
            else if (physXP == 4)
            {
                this.levelPhysical = (levelPhysical + 1);
                RaiseLevelPhysical();
                currentMeleeDamage += meleeDamagePhysical;
                this.health += healthPhysical;
                this.maxHealth += healthPhysical;
                this.currentProtection = protectionPhysical;
                friendlyBacteriaLvlUp++;
                physXP = 2;
            }
            else if (elecXP == 1)
            {
                this.levelElectric = (levelElectric + 1);
                RaiseLevelElectric();
                currentMeleeDamage += meleeDamageElectric;
                this.health += healthElectric;
                this.maxHealth += healthElectric;
                this.currentProtection = protectionElectric;
                friendlyBacteriaLvlUp++;
                physXP = 2;
                elecXP = 2;
                radiXP = 2;
                poiXP = 2;
            }
            else if (elecXP == 4)
            {
                this.levelElectric = (levelElectric + 1);
                RaiseLevelElectric();
                currentMeleeDamage += meleeDamageElectric;
                this.health += healthElectric;
                this.maxHealth += healthElectric;
                this.currentProtection = protectionElectric;
                friendlyBacteriaLvlUp++;
                elecXP = 2;
            }
            else if (poiXP == 1)
            {
                this.levelPoison = (levelPoison + 1);
                RaiseLevelPoison();
                currentMeleeDamage += meleeDamagePoison;
                this.health += healthPoison;
                this.maxHealth += healthPoison;
                this.currentProtection = protectionPoison;
                friendlyBacteriaLvlUp++;
                physXP = 2;
                elecXP = 2;
                radiXP = 2;
                poiXP = 2;
            }
            else if (poiXP == 4)
            {
                this.levelPoison = (levelPoison + 1);
                RaiseLevelPoison();
                currentMeleeDamage += meleeDamagePoison;
                this.health += healthPoison;
                this.maxHealth += healthPoison;
                this.currentProtection = protectionPoison;
                friendlyBacteriaLvlUp++;
                poiXP = 2;
            }
            else if (radiXP == 1)
            {
                this.levelRadiation = (levelRadiation + 1);
                RaiseLevelRadiation();
                currentMeleeDamage += meleeDamageRadiation;
                this.health += healthRadiation;
                this.maxHealth += healthRadiation;
                this.currentProtection = protectionRadiation;
                friendlyBacteriaLvlUp++;
                physXP = 2;
                elecXP = 2;
                radiXP = 2;
                poiXP = 2;
            }
            else if (radiXP == 4)
            {
                this.levelRadiation = (levelRadiation + 1);
                RaiseLevelRadiation();
                currentMeleeDamage += meleeDamageRadiation;
                this.health += healthRadiation;
                this.maxHealth += healthRadiation;
                this.currentProtection = protectionRadiation;
                friendlyBacteriaLvlUp++;
                radiXP = 2;
            }


            // Saved bacteria keep the friendly body and skip the type and model choice below,
            // though their stats were still raised above.
            if (!infected)
            {
                currentModel = friendly;
                return;
            }

            //Checking which bacteria is the strongest
            if (levelPhysical > levelPoison && levelPhysical > levelRadiation && levelPhysical > levelElectric)
            {
                // type changes only when one level is strictly above the other three; on a tie,
                // such as physical 3 and poison 3, the previous type and its body stay.
                type = 1;
            }
            else if (levelElectric > levelPoison && levelElectric > levelRadiation && levelElectric > levelPhysical)
            {
                type = 2;
            }
            else if (levelPoison > levelPhysical && levelPoison > levelRadiation && levelPoison > levelElectric)
            {
                type = 3;
            }
            else if (levelRadiation > levelPhysical && levelRadiation > levelPoison && levelRadiation > levelElectric)
            {
                type = 4;
            }

            //Physical
            if (type == 1)
            {
                currentModel = physBac;
            }

            //Electric
            if (type == 2)
            {
                currentModel = electricBac;
            }

            //Poison
            if (type == 3)
            {
                // Poison bodies change every three levels: 1 to 2 green, 3 to 5 blue, 6 to 8
                // white, 9 to 11 yellow, 12 to 14 orange, 15 and up red. From blue upward the tier
                // also sets poisonDamage (1, 3, 5, 7, 15) and poisonDamageTime (3000 ms, or 6000
                // for red); green leaves both unchanged.
                if (levelPoison > 0 && levelPoison < 3)
                {
                    currentModel = poisonGreen;
                }
                else if (levelPoison > 2 && levelPoison < 6)
                {
                    currentModel = poisonBlue;
                    this.poisonDamageTime= 3000;
                    this.poisonDamage = 1;
                }
                else if (levelPoison > 5 && levelPoison < 9)
                {
                    currentModel = poisonWhite;
                    this.poisonDamageTime = 3000;
                    this.poisonDamage = 3;
                }
                else if (levelPoison > 8 && levelPoison < 12)
                {
                    currentModel = poisonYellow;
                    this.poisonDamageTime = 3000;
                    this.poisonDamage = 5;
                }
                else if (levelPoison > 11 && levelPoison < 15)
                {
                    currentModel = poisonOrange;
                    this.poisonDamageTime = 3000;
                    this.poisonDamage = 7;
                }
                else if (levelPoison > 14)
                {
                    currentModel = poisonRed;
                    this.poisonDamageTime = 6000;
                    this.poisonDamage = 15;
                }
            }

            //Radiation
            if (type == 4)
            {
                currentModel = radiBac;
            }
        }

        /// <summary>
        /// Adds one tier's gains to the physical running totals, using tiers below 5 (level 0
        /// included), 5 to 9, 10 to 14, 15 to 19, 20 to 24, 25 to 29, and 30 and up. Entries 0 to 2
        /// add to health, melee and protection; entry 3 is a size in hundredths that replaces
        /// sizeBonus only when larger. Example: an entry of 130 gives 1.3.
        /// </summary>
        public void RaiseLevelPhysical()
        {
            if (levelPhysical < 5)
            {
                this.healthPhysical += GainLevel.bacteriaPhysicalLevel1to4[0];
                this.meleeDamagePhysical += GainLevel.bacteriaPhysicalLevel1to4[1];
                this.protectionPhysical += GainLevel.bacteriaPhysicalLevel1to4[2];
                // sizeBonus only grows through these checks, so a smaller table size never shrinks
                // a bacteria that another school already enlarged.
                if ((GainLevel.bacteriaPhysicalLevel1to4[3] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaPhysicalLevel1to4[3] / 100f);
                }
            }
            else if (levelPhysical > 4 && levelPhysical < 10)
            {
                this.healthPhysical += GainLevel.bacteriaPhysicalLevel5to9[0];
                this.meleeDamagePhysical += GainLevel.bacteriaPhysicalLevel5to9[1];
                this.protectionPhysical += GainLevel.bacteriaPhysicalLevel5to9[2];
                if ((GainLevel.bacteriaPhysicalLevel5to9[3] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaPhysicalLevel5to9[3] / 100f);
                }
            }

            else if (levelPhysical > 9 && levelPhysical < 15)
            {
                this.healthPhysical += GainLevel.bacteriaPhysicalLevel10to14[0];
                this.meleeDamagePhysical += GainLevel.bacteriaPhysicalLevel10to14[1];
                this.protectionPhysical += GainLevel.bacteriaPhysicalLevel10to14[2];
                if ((GainLevel.bacteriaPhysicalLevel10to14[3] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaPhysicalLevel10to14[3] / 100f);
                }
            }

            else if (levelPhysical > 14 && levelPhysical < 20)
            {
                this.healthPhysical += GainLevel.bacteriaPhysicalLevel15to19[0];
                this.meleeDamagePhysical += GainLevel.bacteriaPhysicalLevel15to19[1];
                this.protectionPhysical += GainLevel.bacteriaPhysicalLevel15to19[2];
                if ((GainLevel.bacteriaPhysicalLevel15to19[3] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaPhysicalLevel15to19[3] / 100f);
                }
            }

            else if (levelPhysical > 19 && levelPhysical < 25)
            {
                this.healthPhysical += GainLevel.bacteriaPhysicalLevel20to24[0];
                this.meleeDamagePhysical += GainLevel.bacteriaPhysicalLevel20to24[1];
                this.protectionPhysical += GainLevel.bacteriaPhysicalLevel20to24[2];
                if ((GainLevel.bacteriaPhysicalLevel20to24[3] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaPhysicalLevel20to24[3] / 100f);
                }
            }

            else if (levelPhysical > 24 && levelPhysical < 30)
            {
                this.healthPhysical += GainLevel.bacteriaPhysicalLevel25to29[0];
                this.meleeDamagePhysical += GainLevel.bacteriaPhysicalLevel25to29[1];
                this.protectionPhysical += GainLevel.bacteriaPhysicalLevel25to29[2];
                if ((GainLevel.bacteriaPhysicalLevel25to29[3] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaPhysicalLevel25to29[3] / 100f);
                }
            }
            else if (levelPhysical > 29)
            {
                // Every level from 30 upward adds this same table again.
                this.healthPhysical += GainLevel.bacteriaPhysicalLevel30[0];
                this.meleeDamagePhysical += GainLevel.bacteriaPhysicalLevel30[1];
                this.protectionPhysical += GainLevel.bacteriaPhysicalLevel30[2];
                if ((GainLevel.bacteriaPhysicalLevel30[3] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaPhysicalLevel30[3] / 100f);
                }
            }
        }

        /// <summary>
        /// Uses the same tiers as physical. Entry 3 adds to stunChance, entry 4 replaces speedBonus
        /// in hundredths instead of adding to it, and entry 5 is the size entry. Example: an entry
        /// 4 of 120 sets speedBonus to 1.2.
        /// </summary>
        public void RaiseLevelElectric()
        {
            if (levelElectric < 5)
            {
                this.healthElectric += GainLevel.bacteriaElectricLevel1to4[0];
                this.meleeDamageElectric += GainLevel.bacteriaElectricLevel1to4[1];
                this.protectionElectric += GainLevel.bacteriaElectricLevel1to4[2];
                this.stunChance += GainLevel.bacteriaElectricLevel1to4[3];
                // speedBonus is set outright here; the stun and radiation chase logic in Update
                // can overwrite it on later frames.
                this.speedBonus = GainLevel.bacteriaElectricLevel1to4[4] / 100f;
                if ((GainLevel.bacteriaElectricLevel1to4[5] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaElectricLevel1to4[5] / 100f);
                }
            }
            else if (levelElectric > 4 && levelElectric < 10)
            {
                this.healthElectric += GainLevel.bacteriaElectricLevel5to9[0];
                this.meleeDamageElectric += GainLevel.bacteriaElectricLevel5to9[1];
                this.protectionElectric += GainLevel.bacteriaElectricLevel5to9[2];
                this.stunChance += GainLevel.bacteriaElectricLevel5to9[3];
                this.speedBonus = GainLevel.bacteriaElectricLevel5to9[4] / 100f;
                if ((GainLevel.bacteriaElectricLevel5to9[5] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaElectricLevel5to9[5] / 100f);
                }
            }

            else if (levelElectric > 9 && levelElectric < 15)
            {
                this.healthElectric += GainLevel.bacteriaElectricLevel10to14[0];
                this.meleeDamageElectric += GainLevel.bacteriaElectricLevel10to14[1];
                this.protectionElectric += GainLevel.bacteriaElectricLevel10to14[2];
                this.stunChance += GainLevel.bacteriaElectricLevel10to14[3];
                this.speedBonus = GainLevel.bacteriaElectricLevel10to14[4] / 100f;
                if ((GainLevel.bacteriaElectricLevel10to14[5] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaElectricLevel10to14[5] / 100f);
                }
            }

            else if (levelElectric > 14 && levelElectric < 20)
            {
                this.healthElectric += GainLevel.bacteriaElectricLevel15to19[0];
                this.meleeDamageElectric += GainLevel.bacteriaElectricLevel15to19[1];
                this.protectionElectric += GainLevel.bacteriaElectricLevel15to19[2];
                this.stunChance += GainLevel.bacteriaElectricLevel15to19[3];
                this.speedBonus = GainLevel.bacteriaElectricLevel15to19[4] / 100f;
                if ((GainLevel.bacteriaElectricLevel15to19[5] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaElectricLevel15to19[5] / 100f);
                }
            }

            else if (levelElectric > 19 && levelElectric < 25)
            {
                this.healthElectric += GainLevel.bacteriaElectricLevel20to24[0];
                this.meleeDamageElectric += GainLevel.bacteriaElectricLevel20to24[1];
                this.protectionElectric += GainLevel.bacteriaElectricLevel20to24[2];
                this.stunChance += GainLevel.bacteriaElectricLevel20to24[3];
                this.speedBonus = GainLevel.bacteriaElectricLevel20to24[4] / 100f;
                if ((GainLevel.bacteriaElectricLevel20to24[5] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaElectricLevel20to24[5] / 100f);
                }
            }

            else if (levelElectric > 24 && levelElectric < 30)
            {
                this.healthElectric += GainLevel.bacteriaElectricLevel25to29[0];
                this.meleeDamageElectric += GainLevel.bacteriaElectricLevel25to29[1];
                this.protectionElectric += GainLevel.bacteriaElectricLevel25to29[2];
                this.stunChance += GainLevel.bacteriaElectricLevel25to29[3];
                this.speedBonus = GainLevel.bacteriaElectricLevel25to29[4] / 100f;
                if ((GainLevel.bacteriaElectricLevel25to29[5] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaElectricLevel25to29[5] / 100f);
                }
            }
            else if (levelElectric > 29)
            {
                this.healthElectric += GainLevel.bacteriaElectricLevel30[0];
                this.meleeDamageElectric += GainLevel.bacteriaElectricLevel30[1];
                this.protectionElectric += GainLevel.bacteriaElectricLevel30[2];
                this.stunChance += GainLevel.bacteriaElectricLevel30[3];
                this.speedBonus = GainLevel.bacteriaElectricLevel30[4] / 100f;
                if ((GainLevel.bacteriaElectricLevel30[5] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaElectricLevel30[5] / 100f);
                }
            }

        }

        /// <summary>
        /// Uses the same tiers as physical. Entries 3 to 5 replace poisonPerSec, poisonTime and
        /// poisonCloudRange with the tier's values instead of adding to them, and entry 6 is the
        /// size entry.
        /// </summary>
        public void RaiseLevelPoison()
        {
            if (levelPoison < 5)
            {
                this.healthPoison += GainLevel.bacteriaPoisonLevel1to4[0];
                this.meleeDamagePoison += GainLevel.bacteriaPoisonLevel1to4[1];
                this.protectionPoison += GainLevel.bacteriaPoisonLevel1to4[2];
                this.poisonPerSec = GainLevel.bacteriaPoisonLevel1to4[3];
                this.poisonTime = GainLevel.bacteriaPoisonLevel1to4[4];
                this.poisonCloudRange = GainLevel.bacteriaPoisonLevel1to4[5];
                if ((GainLevel.bacteriaPoisonLevel1to4[6] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaPoisonLevel1to4[6] / 100f);
                }
            }
            else if (levelPoison > 4 && levelPoison < 10)
            {
                this.healthPoison += GainLevel.bacteriaPoisonLevel5to9[0];
                this.meleeDamagePoison += GainLevel.bacteriaPoisonLevel5to9[1];
                this.protectionPoison += GainLevel.bacteriaPoisonLevel5to9[2];
                this.poisonPerSec = GainLevel.bacteriaPoisonLevel5to9[3];
                this.poisonTime = GainLevel.bacteriaPoisonLevel5to9[4];
                this.poisonCloudRange = GainLevel.bacteriaPoisonLevel5to9[5];
                if ((GainLevel.bacteriaPoisonLevel5to9[6] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaPoisonLevel5to9[6] / 100f);
                }
            }

            else if (levelPoison > 9 && levelPoison < 15)
            {
                this.healthPoison += GainLevel.bacteriaPoisonLevel10to14[0];
                this.meleeDamagePoison += GainLevel.bacteriaPoisonLevel10to14[1];
                this.protectionPoison += GainLevel.bacteriaPoisonLevel10to14[2];
                this.poisonPerSec = GainLevel.bacteriaPoisonLevel10to14[3];
                this.poisonTime = GainLevel.bacteriaPoisonLevel10to14[4];
                this.poisonCloudRange = GainLevel.bacteriaPoisonLevel10to14[5];
                if ((GainLevel.bacteriaPoisonLevel10to14[6] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaPoisonLevel10to14[6] / 100f);
                }
            }

            else if (levelPoison > 14 && levelPoison < 20)
            {
                this.healthPoison += GainLevel.bacteriaPoisonLevel15to19[0];
                this.meleeDamagePoison += GainLevel.bacteriaPoisonLevel15to19[1];
                this.protectionPoison += GainLevel.bacteriaPoisonLevel15to19[2];
                this.poisonPerSec = GainLevel.bacteriaPoisonLevel15to19[3];
                this.poisonTime = GainLevel.bacteriaPoisonLevel15to19[4];
                this.poisonCloudRange = GainLevel.bacteriaPoisonLevel15to19[5];
                if ((GainLevel.bacteriaPoisonLevel15to19[6] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaPoisonLevel15to19[6] / 100f);
                }
            }

            else if (levelPoison > 19 && levelPoison < 25)
            {
                this.healthPoison += GainLevel.bacteriaPoisonLevel20to24[0];
                this.meleeDamagePoison += GainLevel.bacteriaPoisonLevel20to24[1];
                this.protectionPoison += GainLevel.bacteriaPoisonLevel20to24[2];
                this.poisonPerSec = GainLevel.bacteriaPoisonLevel20to24[3];
                this.poisonTime = GainLevel.bacteriaPoisonLevel20to24[4];
                this.poisonCloudRange = GainLevel.bacteriaPoisonLevel20to24[5];
                if ((GainLevel.bacteriaPoisonLevel20to24[6] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaPoisonLevel20to24[6] / 100f);
                }
            }

            else if (levelPoison > 24 && levelPoison < 30)
            {
                this.healthPoison += GainLevel.bacteriaPoisonLevel25to29[0];
                this.meleeDamagePoison += GainLevel.bacteriaPoisonLevel25to29[1];
                this.protectionPoison += GainLevel.bacteriaPoisonLevel25to29[2];
                this.poisonPerSec = GainLevel.bacteriaPoisonLevel25to29[3];
                this.poisonTime = GainLevel.bacteriaPoisonLevel25to29[4];
                this.poisonCloudRange = GainLevel.bacteriaPoisonLevel25to29[5];
                if ((GainLevel.bacteriaPoisonLevel25to29[6] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaPoisonLevel25to29[6] / 100f);
                }
            }
            else if (levelPoison > 29)
            {
                this.healthPoison += GainLevel.bacteriaPoisonLevel30[0];
                this.meleeDamagePoison += GainLevel.bacteriaPoisonLevel30[1];
                this.protectionPoison += GainLevel.bacteriaPoisonLevel30[2];
                this.poisonPerSec = GainLevel.bacteriaPoisonLevel30[3];
                this.poisonTime = GainLevel.bacteriaPoisonLevel30[4];
                this.poisonCloudRange = GainLevel.bacteriaPoisonLevel30[5];
                if ((GainLevel.bacteriaPoisonLevel30[6] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaPoisonLevel30[6] / 100f);
                }
            }
        }

        /// <summary>
        /// Uses the same tiers as physical. Entries 3 to 5 add to boomChance, boomDamage and
        /// boomAoE at each level, and entry 6 is the size entry.
        /// </summary>
        public void RaiseLevelRadiation()
        {
            if (levelRadiation < 5)
            {
                this.healthRadiation += GainLevel.bacteriaRadiationLevel1to4[0];
                this.meleeDamageRadiation += GainLevel.bacteriaRadiationLevel1to4[1];
                this.protectionRadiation += GainLevel.bacteriaRadiationLevel1to4[2];
                this.boomChance += GainLevel.bacteriaRadiationLevel1to4[3];
                this.boomDamage += GainLevel.bacteriaRadiationLevel1to4[4];
                this.boomAoE += GainLevel.bacteriaRadiationLevel1to4[5];
                if ((GainLevel.bacteriaRadiationLevel1to4[6] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaRadiationLevel1to4[6] / 100f);
                }
            }
            else if (levelRadiation > 4 && levelRadiation < 10)
            {
                this.healthRadiation += GainLevel.bacteriaRadiationLevel5to9[0];
                this.meleeDamageRadiation += GainLevel.bacteriaRadiationLevel5to9[1];
                this.protectionRadiation += GainLevel.bacteriaRadiationLevel5to9[2];
                this.boomChance += GainLevel.bacteriaRadiationLevel5to9[3];
                this.boomDamage += GainLevel.bacteriaRadiationLevel5to9[4];
                this.boomAoE += GainLevel.bacteriaRadiationLevel5to9[5];
                if ((GainLevel.bacteriaRadiationLevel5to9[6] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaRadiationLevel5to9[6] / 100f);
                }
            }

            else if (levelRadiation > 9 && levelRadiation < 15)
            {
                this.healthRadiation += GainLevel.bacteriaRadiationLevel10to14[0];
                this.meleeDamageRadiation += GainLevel.bacteriaRadiationLevel10to14[1];
                this.protectionRadiation += GainLevel.bacteriaRadiationLevel10to14[2];
                this.boomChance += GainLevel.bacteriaRadiationLevel10to14[3];
                this.boomDamage += GainLevel.bacteriaRadiationLevel10to14[4];
                this.boomAoE += GainLevel.bacteriaRadiationLevel10to14[5];
                if ((GainLevel.bacteriaRadiationLevel10to14[6] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaRadiationLevel10to14[6] / 100f);
                }
            }

            else if (levelRadiation > 14 && levelRadiation < 20)
            {
                this.healthRadiation += GainLevel.bacteriaRadiationLevel15to19[0];
                this.meleeDamageRadiation += GainLevel.bacteriaRadiationLevel15to19[1];
                this.protectionRadiation += GainLevel.bacteriaRadiationLevel15to19[2];
                this.boomChance += GainLevel.bacteriaRadiationLevel15to19[3];
                this.boomDamage += GainLevel.bacteriaRadiationLevel15to19[4];
                this.boomAoE += GainLevel.bacteriaRadiationLevel15to19[5];
                if ((GainLevel.bacteriaRadiationLevel15to19[6] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaRadiationLevel15to19[6] / 100f);
                }
            }

            else if (levelRadiation > 19 && levelRadiation < 25)
            {
                this.healthRadiation += GainLevel.bacteriaRadiationLevel20to24[0];
                this.meleeDamageRadiation += GainLevel.bacteriaRadiationLevel20to24[1];
                this.protectionRadiation += GainLevel.bacteriaRadiationLevel20to24[2];
                this.boomChance += GainLevel.bacteriaRadiationLevel20to24[3];
                this.boomDamage += GainLevel.bacteriaRadiationLevel20to24[4];
                this.boomAoE += GainLevel.bacteriaRadiationLevel20to24[5];
                if ((GainLevel.bacteriaRadiationLevel20to24[6] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaRadiationLevel20to24[6] / 100f);
                }
            }

            else if (levelRadiation > 24 && levelRadiation < 30)
            {
                this.healthRadiation += GainLevel.bacteriaRadiationLevel25to29[0];
                this.meleeDamageRadiation += GainLevel.bacteriaRadiationLevel25to29[1];
                this.protectionRadiation += GainLevel.bacteriaRadiationLevel25to29[2];
                this.boomChance += GainLevel.bacteriaRadiationLevel25to29[3];
                this.boomDamage += GainLevel.bacteriaRadiationLevel25to29[4];
                this.boomAoE += GainLevel.bacteriaRadiationLevel25to29[5];
                if ((GainLevel.bacteriaRadiationLevel25to29[6] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaRadiationLevel25to29[6] / 100f);
                }
            }
            else if (levelRadiation > 29)
            {
                // Every level from 30 upward adds this same table again, so the boom values keep
                // growing.
                this.healthRadiation += GainLevel.bacteriaRadiationLevel30[0];
                this.meleeDamageRadiation += GainLevel.bacteriaRadiationLevel30[1];
                this.protectionRadiation += GainLevel.bacteriaRadiationLevel30[2];
                this.boomChance += GainLevel.bacteriaRadiationLevel30[3];
                this.boomDamage += GainLevel.bacteriaRadiationLevel30[4];
                this.boomAoE += GainLevel.bacteriaRadiationLevel30[5];
                if ((GainLevel.bacteriaRadiationLevel30[6] / 100f) > sizeBonus)
                {
                    this.sizeBonus = (GainLevel.bacteriaRadiationLevel30[6] / 100f);
                }
            }
        }
    }


}
