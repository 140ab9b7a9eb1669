/*
 * Defines the player character's state and its constructor. The constructor reads the
 * weapon-manager and sound services from the game's service container and loads five character
 * models: a neutral one and physical, electric, poison and radiation variants. It then takes the
 * neutral model's skinning data to build an animation player and look up every animation clip and
 * two bone indices by name. It finishes by starting the idle clip and resetting movement flags,
 * colours, collision spheres and combat stats. Several fields are given one value by their
 * initializer and another by the constructor; the constructor's value is the one in effect once
 * the object is built.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Infected;
using SkinnedModel;

namespace Infected
{
    public partial class Player
    {
        #region Private Variables
        /// <summary>
        /// Filled from game.Services in the constructor; GetService returns null when no service of
        /// that type was registered, so this field can be null.
        /// </summary>
        private WeaponManagerInterface weaponManagerInterface;
        private SoundInterface soundInterface;
        private bool moving;
        /// <summary>
        /// Starts true, while healthLow starts false.
        /// </summary>
        private bool healthHigh = true;
        private bool attacking2;
        private bool special;
        private bool jumped;
        private bool niceRide;
        private bool lvl4;
        private bool pDelay;

        /// <summary>
        /// Set by the constructor to a light grey of 0.8 per channel.
        /// </summary>
        private Vector3 diffColor;
        /// <summary>
        /// Set by the constructor to 0.3 per channel.
        /// </summary>
        private Vector3 specColor;

        /// <summary>
        /// The constructor sets this to (10, 10, 10) and pointPosBig to (100, 100, 100).
        /// </summary>
        private Vector3 pointPos;
        private Vector3 pointPosBig;

        /// <summary>
        /// The constructor sets hairQuan to all zeros and nohairQuan to (0, -0.7, 0, 0).
        /// </summary>
        private Quaternion hairQuan;
        private Quaternion nohairQuan;

        /// <summary>
        /// The constructor leaves this at the default sphere, with a zero centre and zero radius.
        /// </summary>
        private BoundingSphere playersphere;
        private BoundingSphere weaponsphere;

        private Game game;
        private Camera camera;

        /// <summary>
        /// Two generators are kept, one of them under the name randSQuest; both are created in the
        /// constructor with the parameterless Random constructor.
        /// </summary>
        private Random random;
        private Random randSQuest;

        private Matrix world;

        private TimeSpan attackTime;
        private TimeSpan attackTime3;
        private TimeSpan gettinghitTimer;
        private TimeSpan jumpTimer;
        private TimeSpan abilityTimer;
        private TimeSpan doubleTimer;
        private TimeSpan throwGrenadeTimer;
        private TimeSpan supportingTimer;

        /// <summary>
        /// The constructor loads the first five from Models/ed_neutral, ed_physical, ed_electric,
        /// ed_poison and ed_radiation; weaponmodel is not assigned there.
        /// </summary>
        private Model model, physicalModel, electricModel, poisonModel, radiationModel, weaponmodel;



        /// <summary>
        /// The constructor sets this to (0, 0, 0.3, 0).
        /// </summary>
        private Quaternion q;

        /// <summary>
        /// Index of the "bn_head01" bone, taken from the neutral model's skinning data.
        /// </summary>
        private int boneIndex;

        private float jumpVelocity;
        private float idleTimer;
        private float boostitTimer;
        private float juiceTimer;
        private float chargeTimer = 0;
        private float hitTimer;
        private float flashingTimer;
        private float spikeballTimer;
        private float powerTimer;
        private float ammoTimer;
        private float berserkTimer;
        private float rotate;
        /// <summary>
        /// Starts equal to the baseScale default of 0.05.
        /// </summary>
        private float scale = 0.05f;
        private float healingTime;
        private float doubleJumpTimer;
        /// <summary>
        /// Defaults to 1000, the same number used for vibrationDuration.
        /// </summary>
        private float doubleJumpWindow = 1000;
        private float stunnedTimer;

        private float vibrationTimer;
        private float vibrationDuration = 1000;

        private float joltTimer;
        private float infectedTimer;
        private float dashTimer;

        private int attackStep;
        private int highestLevel;
        private int totalLevel;
        private int notEnoughEnergyTimer;
        private int flingDirection;
        /// <summary>
        /// Starts at 11; the constructor does not change it, although it starts the idle01 clip
        /// directly.
        /// </summary>
        private int activeAnimationClipIndex = 11;

        private int physLock;
        private int elecLock;
        private int poiLock;
        private int radiLock;

        private int showNameLock;
        private int dashLock;

        private int introLock;

        private int firstQuestLock;

        private int firstQuestTimer;

        private int gameOverTimer;

        private int soundJuiceLock;
        private int soundBoostLock;

        /// <summary>
        /// Both reward delays start at 180.
        /// </summary>
        private int primaryRewardDelay = 180;
        private int secondaryRewardDelay = 180;

        #endregion


        /// <summary>
        /// Empty by default; the constructor overwrites it with the name it is given.
        /// </summary>
        public string playerName = "";

        public bool movingLeft;
        public bool movingRight;
        public bool inAir;
        public bool aiming;
        public bool imunToBossCharge;

        /// <summary>
        /// All four direction flags start true, so movement in every direction is allowed until
        /// something clears a flag.
        /// </summary>
        public bool canGoRight = true;
        public bool canGoLeft = true;
        public bool canGoUp = true;
        public bool canGoDown = true;

        public bool isInfected;
        public bool isPlaying;
        public bool jumping;
        public bool attacking;
        public bool gettinghit;
        public bool falling;
        public bool playinganimation;
        public bool gainedLevelPhysical;
        public bool gainedLevelElectric;
        public bool gainedLevelPoison;
        public bool gainedLevelRadiation;
        public bool gainedLevel;
        public bool meleeAttacked;
        public bool juice;
        public bool charge;
        public bool spikeBall;
        public bool busy;
        public bool justRegenerated;
        public bool switchedAbility;
        public bool boostit;
        public bool ability;
        public bool jolt;
        public bool playerHit;
        public bool stunammo;
        public bool poisonammo;
        public bool piercingammo;
        public bool berserk;
        public bool dash;
        public bool toxicDash;
        public bool hitWithSpikeBall;
        public bool hitBoss;
        public bool swinged;
        public bool hitEnemy;
        public bool hitWithCharge;
        public bool readyForDoubleJump;
        public bool stunned;
        public bool doubleJump;
        public bool throwGrenade;
        public bool hitByBossCharge;
        public bool hitWithJolt;
        public bool supporting;
        public bool superPowerFun;
        public bool showName;
        public bool healthLow;
        public bool notEnoughEnergy;
        public bool showingNoEnergyBubble;
        public bool flung;
        public bool usedSupportingAbility;
        public bool stage3;
        public bool poisoned;
        public bool vibration;
        public bool questReward;
        public bool sQuestReward;
        public bool sQuestGained;
        public bool pQuestGained;
        public bool onBossLevel;
        public bool bossHurt;
        public bool usedAbility;
        public bool noHair;
        public bool bossGotHitWithPBullet;
        public bool scentActive;
        public bool gotoIdle;

        public bool sQuestFinished;
        public bool pQuestFinished;

        public bool gameComplete;
        public bool gameOver;

        public bool boostActivated;
        public bool juiceActivated;

        public float fallTimer;
        public float fallTimerStart;
        public float angle;
        public float leftAngle;
        public float sizeBonus;
        public float joltTarget;
        public float xpNextLvl;
        public float startPos;
        public float startPosY;
        public float toxicDashTarget;

        public float spikeBallHitTimer;
        public float hitBossTimer;
        public float swingTimer;
        public float chargeHitTimer;
        public float toxicDashTimer;
        public float dashHitTimer;
        public float cambotPos;
        public float hitByBossChargeTimer;
        public float hitWithJoltTimer;
        public float imunToBossChargeTimer;
        public float healthLowTimer;
        public float towerLoadingValue;
        public float poisonOverTimeTimer;
        public float poisonTimer;
        public float poisonedDamageTime;
        public float questXpRewardTimer;
        public float sQuestXpRewardTimer;
        public float fallingTimerForDoubleJump;
        public float speedBonus;
        public float hitBossWithPBulletTimer;

        public float nukeDelay;

        /// <summary>
        /// poisonDamageTime and stunnedDuration both default to 3000, and fallingDuration to 500.
        /// </summary>
        public float poisonDamageTime = 3000;
        public float stunnedDuration = 3000;
        public float fallingDuration = 500;

        public float speed = 0.5f;

        public float baseScale = 0.05f;
        public float weaponScale = 1.0f;

        /// <summary>
        /// primaryDamage and the damage, power and bonus defaults below all start at 1, except
        /// berserkPower at 100, poisonDamageovertime at 2 and lives at 2.
        /// </summary>
        public int primaryDamage = 1;
        public int currentMap;

        public int secondaryDamage = 1;
        public int infectedDamage = 1;
        public int stunGrenadeDamage = 1;
        public int epicWeaponDamage = 1;
        public int superElectric = 1;
        public int powerRegen = 1;
        public int xpEvenOut = 1;
        public int berserkPower = 100;
        public int poisonDamageovertime = 2;
        public int pQuest = 1;
        public int numberOfPlayers = 1;
        public int bacFollowPos = 1;
        public int lives = 2;

        /// <summary>
        /// The constructor sets edColor again to (1, 1, 1), so its value does not change.
        /// </summary>
        public Vector3 edColor = new Vector3(1, 1, 1);
        /// <summary>
        /// The colour presets are infected green (0, 1, 0), normal white, rage red (1, 0, 0) and
        /// get-hit black.
        /// </summary>
        public Vector3 infectedColor = new Vector3(0, 1, 0);
        public Vector3 normalColor = new Vector3(1, 1, 1);
        public Vector3 rageColor = new Vector3(1, 0, 0);
        public Vector3 getHitColor = new Vector3(0, 0, 0);
        /// <summary>
        /// weaponLeft and weaponRight start at the same offset, (2, 0, 0).
        /// </summary>
        public Vector3 weaponLeft = new Vector3(2, 0, 0);
        public Vector3 weaponRight = new Vector3(2, 0, 0);
        public Vector3 poisonEffect = new Vector3(0, 1, 0);
        public Vector3 test;

        public int pQuestGoal;
        public int sQuestGoal;

        public int healthpacksCollected;
        public int coinsCollected;

        public int sQuestRewardFeedback;
        public int pQuestRewardFeedback;

        public int charClass;

        public int oldMaxHealth;

        /// <summary>
        /// These initializers give 10, but the constructor body runs after them and sets both to
        /// 100, so a new Player has 100 of 100 health.
        /// </summary>
        public int maxHealth = 10;
        public int health = 10;

        public int buildingTowerTime = 5000;
        public int towerLifeTime = 1000;

        /// <summary>
        /// A grenade costs 30 and a nuke costs 100. With power and maxPower both starting at 100,
        /// one nuke's cost equals a full bar.
        /// </summary>
        public int grenadeCost = 30;
        public int nukeCost = 100;

        public int specialAmmoTime = 5000;

        /// <summary>
        /// power starts equal to maxPower, which means a full bar.
        /// </summary>
        public int maxPower = 100;
        public int power = 100;

        public int loadingSpecialValue;

        public int questXpReward;
        public int sQuestXpReward;

        public int shootingDirection;
        public int convertedCount;

        public int abilityID;
        public int chargeID;

        public int levelPhysical;
        public int xpPhysical;

        public int levelElectric;
        public int xpElectric;

        public int levelPoison;
        public int xpPoison;

        public int levelRadiation;
        public int xpRadiation;

        public int resistance;
        public int meleeDamage;
        public int extraDamage;
        public int score;
        public int points;
        public int stunChance;
        public int regeneration;
        public int poisonDamage;
        public int raiseTheBar;
        public int rangedDamage;
        public int shotDamage;

        public int currentAbility;

        public int playerNumber;

        public int highestState;

        public int grenadeDamage;

        public int infectedHealth;

        public int abilityDamage;

        public int chargeDamage;

        public int spikeballDamage;

        public int oldConverted;
        public int damageDone;
        public int oldDamageDone;

        public int poisonTowerDamage;
        public int splashTowerDamage;
        public int electricTowerDamage;
        public int meleeTowerDamage;

        public int handPos;
        public int hairPos;

        public int nukeDamage;
        public int poisonGrenadeDamage;
        public int toxicDashdamage;
        public int joltDamage;
        public int movingDirection;
        public int poisonAmmoDamage;
        public int stunShotDamage;
        public int piercingShotDamage;

        public int vibrateIndex;

        public int sQuest;
        public int questConvertCount;
        public int sQuestConvertCount;

        public int friendlyBacteriaExtraDamage;

        public Vector3 oldposition;
        public Vector3 position;
        /// <summary>
        /// The initializer and the constructor both set this to the zero vector.
        /// </summary>
        public Vector3 handGrenadePos = new Vector3();
        public int currentState;
        public int gotPowerUp;

        /// <summary>
        /// Built in the constructor from skinningData, so it can only play clips stored in the
        /// neutral model's skinning data.
        /// </summary>
        public AnimationPlayer animationPlayer;
        public SkinningData skinningData;
        /// <summary>
        /// The constructor sizes this to the bind pose's bone count; bones is not allocated there.
        /// </summary>
        public Matrix[] boneTransforms;
        public Matrix[] bones;

        /// <summary>
        /// Each clip is looked up by name in the constructor. Some content names differ from the
        /// field names: dashing is read from "dash", run_and_attack from "runAndAttack", and the
        /// fall_and_* clips from the "fallAndAttack" and "fallAndShoot*" names.
        /// </summary>
        private AnimationClip side,sidedown,sideup,up,run,run_downside,run_uppside,run_up,idle01,idle02,idle03,gethit,jump01,jump02,dashing,fall01,fall02, stunned01, run_evil, attack_evil, 
                            attack_sawgun_01, attack_sawgun_02, attack_sawgun_03, ability_spikeball_01, ability_charge_01, ability_charge_02, ability_charge_03, ability_charge_04, 
                            ability_charge_05, ability_buff_heal, ability_build, ability_grenade, run_and_attack, fall_and_attack, fall_and_shoot,fall_and_shoot_down,fall_and_shoot_sideUp,fall_and_shoot_up;

        /// <summary>
        /// The numbers passed to the List constructors below are only starting capacities; the
        /// lists grow past 9, 40 or 4 entries when needed.
        /// </summary>
        public List<string> abilityList = new List<string>();
        public List<string> abilityListShots = new List<string>(9);
        public List<string> gainedAbilitiesList = new List<string>(40);
        public List<string> gainedAttributeList = new List<string>(4);

        #region Constructor
        /// <summary>
        /// Builds the player in this order: services, models, skinning data, animation player, clip
        /// and bone lookups, starting clip, then state and stats. The skinning data has to be
        /// checked before boneTransforms or the AnimationPlayer are created, because both read from
        /// it. startWeapon becomes currentState, and camera and game are kept for later use.
        /// </summary>
        public Player(Game game, int startWeapon, int playerNumber, string playerName, Camera camera)
        {
            this.weaponManagerInterface = (WeaponManagerInterface)game.Services.GetService(typeof(WeaponManagerInterface));
            this.soundInterface = (SoundInterface)game.Services.GetService(typeof(SoundInterface));

            this.playerName = playerName;

            this.camera = camera;
            // Only the neutral model's Tag is read for skinning data, so the clips and bones used
            // by all five models come from this one file.
            model = game.Content.Load<Model>("Models/ed_neutral");
            physicalModel = game.Content.Load<Model>("Models/ed_physical");
            electricModel = game.Content.Load<Model>("Models/ed_electric");
            poisonModel = game.Content.Load<Model>("Models/ed_poison");
            radiationModel = game.Content.Load<Model>("Models/ed_radiation");

            // The as cast yields null when the Tag is missing or is another type, and the next
            // line turns that into an exception instead of a later null dereference.
            skinningData = model.Tag as SkinningData;
            if (skinningData == null)
                throw new InvalidOperationException
                    ("This model does not contain a SkinningData tag.");
            // One matrix per bind-pose bone; for example, a skeleton with 40 bones gives an array
            // of 40.
            boneTransforms = new Matrix[skinningData.BindPose.Count];

            animationPlayer = new AnimationPlayer(skinningData);

            #region Animations
            // Index of the "bn_hair" bone; a model without this bone name cannot be used here.
            hairPos = skinningData.BoneIndices["bn_hair"];

            side = skinningData.AnimationClips["side"];
            sidedown = skinningData.AnimationClips["sidedown"];
            sideup = skinningData.AnimationClips["sideup"];
            up = skinningData.AnimationClips["up"];
            run = skinningData.AnimationClips["run"];
            run_downside = skinningData.AnimationClips["run_downside"];
            run_uppside = skinningData.AnimationClips["run_uppside"];
            run_up = skinningData.AnimationClips["run_up"];
            idle01 = skinningData.AnimationClips["idle01"];
            idle02 = skinningData.AnimationClips["idle02"];
            idle03 = skinningData.AnimationClips["idle03"];
            gethit = skinningData.AnimationClips["gethit"];
            jump01 = skinningData.AnimationClips["jump01"];
            jump02 = skinningData.AnimationClips["jump02"];
            dashing = skinningData.AnimationClips["dash"];
            fall01 = skinningData.AnimationClips["fall01"];
            fall02 = skinningData.AnimationClips["fall02"];
            stunned01 = skinningData.AnimationClips["stunned01"];

            run_evil = skinningData.AnimationClips["run_evil"];
            attack_evil = skinningData.AnimationClips["attack_evil"];

            attack_sawgun_01 = skinningData.AnimationClips["attack_sawgun_01"];
            attack_sawgun_02 = skinningData.AnimationClips["attack_sawgun_02"];
            attack_sawgun_03 = skinningData.AnimationClips["attack_sawgun_03"];

            ability_spikeball_01 = skinningData.AnimationClips["ability_spikeball_01"];
            ability_charge_01 = skinningData.AnimationClips["ability_charge_01"];
            ability_charge_02 = skinningData.AnimationClips["ability_charge_02"];
            ability_charge_03 = skinningData.AnimationClips["ability_charge_03"];
            ability_charge_04 = skinningData.AnimationClips["ability_charge_04"];
            ability_charge_05 = skinningData.AnimationClips["ability_charge_05"];
            ability_buff_heal = skinningData.AnimationClips["ability_buff_heal"];
            ability_build = skinningData.AnimationClips["ability_build"];
            ability_grenade = skinningData.AnimationClips["ability_grenade"];

            run_and_attack = skinningData.AnimationClips["runAndAttack"];
            fall_and_attack = skinningData.AnimationClips["fallAndAttack"];

            fall_and_shoot = skinningData.AnimationClips["fallAndShoot"];
            fall_and_shoot_down = skinningData.AnimationClips["fallAndShoot_down"];
            fall_and_shoot_sideUp = skinningData.AnimationClips["fallAndShoot_sideUp"];
            fall_and_shoot_up = skinningData.AnimationClips["fallAndShoot_up"];

            boneIndex = skinningData.BoneIndices["bn_head01"];


            #endregion
            // Starts idle01 at once, so the animation player has a clip before the first update or
            // draw.
            animationPlayer.StartClip(idle01);


            this.playerNumber = playerNumber;
            jumping = false;
            movingLeft = false;
            movingRight = false;
            moving = false;
            aiming = false;
            attacking = false;
            gettinghit = false;
            inAir = false;
            // Attack combos start at step 1.
            attackStep = 1;

            // shootingDirection starts at 1.
            shootingDirection = 1;

            position = new Vector3(0,0,0);
            edColor = new Vector3(1);
            
            // Copies the starting origin, so the first comparison of old and new position shows no
            // movement.
            oldposition = position;
            isPlaying = false;
            isInfected = false;
            rotate = 0;
            random = new Random();
            randSQuest = new Random();

            // Stored only after the services and content were read through the parameter of the
            // same name.
            this.game = game;


            diffColor = new Vector3(0.8f, 0.8f, 0.8f);
            specColor = new Vector3(0.3f);
            test = new Vector3(0, 0, 0);
            pointPos = new Vector3(10, 10, 10);
            pointPosBig = new Vector3(100, 100, 100);

            playersphere = new BoundingSphere();


            q = new Quaternion(0, 0, 0.3f, 0);
            hairQuan = new Quaternion(0, 0, 0, 0);
            nohairQuan = new Quaternion(0, -0.7f, 0, 0);
            handGrenadePos = new Vector3();

            this.abilityDamage = 20;
            // Chained assignment: both fallTimer and fallTimerStart start at 0.002.
            fallTimer = fallTimerStart = 0.002f;
            // The starting weapon is stored as the player's current state.
            currentState = startWeapon;
            // These replace the field initializers of 10, so a new Player has 100 health out of
            // 100.
            health = 100;
            maxHealth = 100;
            resistance = 0;
            meleeDamage = 10;
            sizeBonus = 1;
            speedBonus = 1;
            stunChance = 0;
            regeneration = 0;
            poisonDamage = 1;
            // Ranged and shot damage both start at 4, below the melee damage of 10.
            rangedDamage = 4;
            shotDamage = 4;
            // The first level needs 5 experience.
            xpNextLvl = 5;
            // A weapon sphere with radius 5 and a default centre at the origin.
            weaponsphere = new BoundingSphere();
            weaponsphere.Radius = 5;
            // All four tower damage values start at zero.
            poisonTowerDamage = 0;
            splashTowerDamage = 0;
            electricTowerDamage = 0;
            meleeTowerDamage = 0;

        }
        #endregion
    }
}
