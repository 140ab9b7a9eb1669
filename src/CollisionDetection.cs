/*
 * Sets up the shared state for this partial collision class and resets it at the start of each
 * game. The constructor registers the component as the CollisionDetectionInterface service and
 * fetches the enemy, player, weapon, sound and camera services. It then creates the quiz, weapon
 * shop, score and power-up helpers, loads the teleport and exit-sign models, and fills pools of
 * damage items, acid, spit and grenade spheres. The player manager service must already be
 * registered, because the constructor calls CountPlayers on it straight away. NewGame copies every
 * level bounding-box array out of BoundingBoxCollection, makes level one current, raises the
 * boxes, places the teleports and switches off all pooled items.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using SkinnedModel;

/// <summary>
/// 
/// In this class all the collision detection and management is handled.
/// There is also other test classes loaded in the Collision-Detection folder.
/// 
/// The collision-detection is handled by the BoundingBox, BoundingSphere and Ray classes in Xna.
/// Level walls, floor and weapons are a BoundingBox.
/// Enemies and Players are BoundingSpheres.
/// Some Weapons are created by BoundingSphere. Ex. Melee Weapon and The Splash that Bunkerbuster do.
/// Bullets and raycast gun are created by ray, and then detected..
/// 
/// Everithing else that is created, for example when enemies die target powerups, splash
/// after Bunkerbuster, bullet smoke, powerups and blood that falls to the floor, they are handled
/// in this class also. 
/// 
/// </summary>



namespace Infected
{
    public partial class CollisionDetection : DrawableGameComponent, CollisionDetectionInterface
    {

        public int damage = 0;
        private bool useThread = true;
        private bool runThread;
        //---------------When a player levels up--------------
        private int sQuest = 0;
        private bool sQuestGained = false;
        public int friendlyBacteriaDamage = 1;
        private EnemyManagerInterface enemyManagerInterface;
        private WeaponManagerInterface weaponManagerInterface;
        private PlayerManagerInterface playerManagerInterface;
        private SoundInterface soundInterface;
        private CameraInterface cameraInterface;
        private Game game;
        private SpriteBatch spriteBatch;
        private SpriteEffect spriteEffect;
        private Symbols symbols;
        private Viewport viewport;


        //------Quiz stuff-----------
        public Quiz quiz;
        public WeaponShop weaponShop;
        public Score score;
        private Texture2D bossStory;
        private Rectangle rec;
        private bool suckingLock = false;
        private bool showStory = false;
        public PowerUps powerUps;
        private Random randSQuest = new Random();
        public int questLock = 1, levelNumber = 1, weaponType = 1, r = 0;
        private int playerNumberHolder = 0, introLock = 0, bigBacs = 0, teleportSoundLock = 0, bossCount = 1000, bulletOwner = 1;

        private Random randomStun;
        public int stunCheck;

        private float rotateSign, teleTimer, gt;
        public int numberOfPlayers;
        public int bacFollowPos = 0, friendlyBacterias = 0;

        /// <summary>
        /// List capacities only reserve room and do not add items. damageItemList reserves 200
        /// slots, but the constructor fills only 30 of them.
        /// </summary>
        public List<EnemyBacteria> killedList = new List<EnemyBacteria>(20);
        public List<ElectricBoundingBox> electricBBList = new List<ElectricBoundingBox>(10);
        private List<MeleeBoundingSphere> meleeBSList = new List<MeleeBoundingSphere>(4);
        private List<MeleeBoundingSphere> splash = new List<MeleeBoundingSphere>(20);
        public List<DamageItem> damageItemList = new List<DamageItem>(200);
        private List<GrenadeSphere> grenadeSphereList = new List<GrenadeSphere>();
        public List<Acid> acidList = new List<Acid>(30);
        public List<BacteriaSpit> bacteriaSpitList = new List<BacteriaSpit>(30);
        /// <summary>
        /// Four rays start at the origin and point right, left, down and up. Only their directions
        /// are fixed here.
        /// </summary>
        private Ray rayRight = new Ray(new Vector3(0, 0, 0), Vector3.Right);
        private Ray rayLeft = new Ray(new Vector3(0, 0, 0), Vector3.Left);
        private Ray rayDown = new Ray(new Vector3(0, 0, 0), Vector3.Down);
        private Ray rayUp = new Ray(new Vector3(0, 0, 0), Vector3.Up);
        private List<SpriteEffect> spriteEffectList = new List<SpriteEffect>();

        public bool gamePaused;
        /// <summary>
        /// One flag per player slot. The constructor sets all four to false.
        /// </summary>
        public bool[] playersInTeleport = new bool[4];
        public bool gameWon = false, gameOver = false, questSound;
        private float y;
        
        public bool state1 = false, state2 = false, state3 = false;
        public bool canremove;
        public bool boundingspherecreated = false;
        /// <summary>
        /// Scale of the screen height against 1080 pixels, set in the constructor. A 720-pixel-high
        /// viewport gives 720 / 1080 ≈ 0.667.
        /// </summary>
        private float worldScale;
        private LevelManager levelManager;

        /// <summary>
        /// bbLevel and bbThick hold references to the arrays of the current level, and NewGame
        /// points them at level one. The "= null" applies only to bbLevel8, and the other array
        /// fields start as null by default anyway.
        /// </summary>
        public BoundingBox[] bbLevel, bbLevel1, bbLevel2, bbLevel3, bbLevel4, bbLevel5, bbLevel6, bbLevel7, bbLevel8 = null;
        public BoundingBox[] bbLevel9, bbLevel10, bbCeiling, bbCeilingBoss, bbWalls, bbWallsBoss, bbLevelBoss, bbThick, bbThickLevel1, bbThickLevel2, bbThickLevel3, bbThickLevel4;
        public BoundingBox[] bbThickLevel5, bbThickLevel6, bbThickLevel7, bbThickLevel8, bbThickLevel9, bbThickLevel10;
        public BoundingBox bbTeleport1, bbTeleport2;
        /// <summary>
        /// One entry per player slot. NewGame clears all four.
        /// </summary>
        public bool[] pressed = new bool[4];
        public bool inactivePU = false;
        public bool inactiveQu = false;

        public bool introMovie = false;
        public bool playersAreClose = false;
        public bool areaCleared = false;
        public bool pQuestClearSet, pQuestClearSet8;
        public bool noMoreBosses = false;
        public bool allPlayersInTeleport;
        private int advancedattackingdelay = 0;
        private int soundTimer = 0;
        public bool teleportOn = false;
        /// <summary>
        /// A downward ray and a sphere of radius 3, both starting at the origin, kept as fields so
        /// they can be repositioned rather than rebuilt.
        /// </summary>
        private Ray powerUpRay = new Ray(new Vector3(0, 0, 0), Vector3.Down);
        private BoundingSphere powerUpSphere = new BoundingSphere(new Vector3(0, 0, 0), 3.0f);
        private Random random = new Random();

        private Matrix worldTeleport1 = Matrix.Identity;
        private Matrix worldTeleport2 = Matrix.Identity;
        private Matrix worldSign = Matrix.Identity;

        private Vector3 puPosition = new Vector3(0.0f);
        private Model teleport, teleport2 , teleport3, exitSign;
        private Matrix[] transforms, transExit;

        private float toxicDashCloudIntervall = 50;
        private float ebbTimer = 0;
        private float splashBoundingSphereTimer = 0;
        private float meleeattackTimer = 0;
        private float attackbossTimer = 0;
        private float addPowerUpTimer = 0;
        private float addQuestItemTimer = 0;
        private float infectCloudBossTimer = 0;
        private float puRayLength = 0.1f;
        private float boss8Timer = 0;
        private int bulletDamage= 0;
        private int enemyKills = 0;
        private int enemyKillsForHealth = 0;
        private int defeatedBosses = 0;
        private int grenadeOwner = 1;
        private int bigBacHitByBullets = 0;
        private Color damageColor;


        /// <summary>
        /// Builds the component once per game instance. Everything that later depends on level data
        /// waits for NewGame, which must run before the bounding-box arrays are non-null.
        /// </summary>
        public CollisionDetection(Game game, LevelManager lm, SpriteBatch spriteBatch, SpriteEffect spriteEffect): base(game)
        {
            // Registration comes first so that other components can fetch this instance through
            // CollisionDetectionInterface. A second registration of the same type on one Game
            // would throw.
            game.Services.AddService(typeof(CollisionDetectionInterface), this);
            this.enemyManagerInterface = (EnemyManagerInterface)this.Game.Services.GetService(typeof(EnemyManagerInterface));
            this.playerManagerInterface = (PlayerManagerInterface)Game.Services.GetService(typeof(PlayerManagerInterface));
            this.weaponManagerInterface = (WeaponManagerInterface)Game.Services.GetService(typeof(WeaponManagerInterface));
            this.soundInterface = (SoundInterface)Game.Services.GetService(typeof(SoundInterface));
            this.cameraInterface = (CameraInterface)Game.Services.GetService(typeof(CameraInterface));
            this.game = game;
            this.levelManager = lm;
            enemyKills = 0;
            this.spriteBatch = spriteBatch;
            this.spriteEffect = spriteEffect;
            // Viewport is a struct, so this holds a snapshot of the size at construction. A later
            // resize is not reflected here.
            viewport = game.GraphicsDevice.Viewport;

            quiz = new Quiz(game, spriteBatch);
            weaponShop = new WeaponShop(game, spriteBatch);
            score = new Score(game, spriteBatch);
            powerUps = new PowerUps(game);
            worldScale = (float)game.GraphicsDevice.Viewport.Height / 1080.0f;

            // teleport and teleport3 use the same asset name. The XNA ContentManager hands back
            // the already-loaded asset for a repeated name.
            teleport = game.Content.Load<Model>("Models/teleport2");
            teleport2 = game.Content.Load<Model>("Models/teleport");
            teleport3 = game.Content.Load<Model>("Models/teleport2");
            // The bone arrays are sized from each model's bone count, which
            // CopyAbsoluteBoneTransformsTo needs as a minimum length. They are filled once here,
            // since the bone hierarchy does not change.
            transforms = new Matrix[teleport.Bones.Count];
            symbols = new Symbols(game);
            randomStun = new Random();
            exitSign = game.Content.Load<Model>("Models/exitsign");
            transExit = new Matrix[exitSign.Bones.Count];

            teleport.CopyAbsoluteBoneTransformsTo(transforms);
            exitSign.CopyAbsoluteBoneTransformsTo(transExit);

            // Both teleports start at the origin with unit scale. NewGame moves them over their
            // bounding boxes.
            worldTeleport1 = Matrix.CreateScale(1.0f) * Matrix.CreateTranslation(new Vector3(0, 0, 0));
            worldTeleport2 = Matrix.CreateScale(1.0f) * Matrix.CreateTranslation(new Vector3(0, 0, 0));

            // Pools are built up front: 30 damage items, 30 acid, 30 spit and 40 grenade spheres.
            // Later code can then switch entries on and off instead of allocating during play.
            for (int i = 0; i < 30; i++)
            {
                DamageItem damageItem = new DamageItem();
                damageItemList.Add(damageItem);
            }

            for (int i = 0; i < 30; i++)
            {
                acidList.Add(new Acid());
            }
            for (int i = 0; i < 30; i++)
            {
                bacteriaSpitList.Add(new BacteriaSpit());
            }
            for (int i = 0; i < 40; i++)
            {
                grenadeSphereList.Add(new GrenadeSphere());
            }
            for (int i = 0; i < 4; i++)
            {
                playersInTeleport[i] = false;
            }
            // The player count is read only once, at construction.
            numberOfPlayers = playerManagerInterface.GetPlayerManager.CountPlayers();

            bossStory = base.Game.Content.Load<Texture2D>("Textures/stories/story_level1");
            {
                // The story rectangle is 80% of the title-safe width, and its height scales by the
                // same factor to keep the texture's aspect ratio. With a safe width of 1600 and a
                // 1000×500 texture, the width is 1280 and the height is 500 × 1280 / 1000 = 640.
                int recWidth = (int)(viewport.TitleSafeArea.Width * 0.8f);
                int recHeight = (int)(bossStory.Height * (viewport.TitleSafeArea.Width * 0.8f / bossStory.Width));

                rec = new Rectangle(viewport.TitleSafeArea.Left, viewport.TitleSafeArea.Top, recWidth, recHeight);
                // X is then replaced so the rectangle sits centred horizontally. For example, a
                // 1920-wide viewport gives 960 − 640 = 320. Y stays at the top of the title-safe
                // area.
                rec.X = (viewport.Width / 2) - (rec.Width / 2);
            }
        }

        /// <summary>
        /// Only defers to the base class. All setup is done in the constructor and NewGame.
        /// </summary>
        public override void Initialize()
        {

            base.Initialize();
        }
        protected override void LoadContent()
        {

            base.LoadContent();
        }

        /// <summary>
        /// Restores level collision data and pooled objects to a fresh-game state, and can be
        /// called again for each new game. Arrays are rebuilt from BoundingBoxCollection every
        /// time, so nothing done to them in an earlier game carries over.
        /// </summary>
        public void NewGame()
        {
            // Each array is a new allocation filled by CopyTo. BoundingBox is a struct, so the
            // elements are copied by value, and changes to these per-game arrays leave the
            // BoundingBoxCollection arrays as they were.
            bbWalls = new BoundingBox[BoundingBoxCollection.bbWalls.Length];
            BoundingBoxCollection.bbWalls.CopyTo(bbWalls, 0);

            bbWallsBoss = new BoundingBox[BoundingBoxCollection.bbWallsBoss.Length];
            BoundingBoxCollection.bbWallsBoss.CopyTo(bbWallsBoss, 0);

            bbCeiling = new BoundingBox[BoundingBoxCollection.bbCeiling.Length];
            BoundingBoxCollection.bbCeiling.CopyTo(bbCeiling, 0);

            bbCeilingBoss = new BoundingBox[BoundingBoxCollection.bbCeilingBoss.Length];
            BoundingBoxCollection.bbCeilingBoss.CopyTo(bbCeilingBoss, 0);

            bbLevel1 = new BoundingBox[BoundingBoxCollection.bblevel1.Length];
            BoundingBoxCollection.bblevel1.CopyTo(bbLevel1, 0);

            bbLevel2 = new BoundingBox[BoundingBoxCollection.bblevel2.Length];
            BoundingBoxCollection.bblevel2.CopyTo(bbLevel2, 0);

            bbLevel3 = new BoundingBox[BoundingBoxCollection.bblevel3.Length];
            BoundingBoxCollection.bblevel3.CopyTo(bbLevel3, 0);

            bbLevel4 = new BoundingBox[BoundingBoxCollection.bblevel4.Length];
            BoundingBoxCollection.bblevel4.CopyTo(bbLevel4, 0);

            bbLevel5 = new BoundingBox[BoundingBoxCollection.bblevel5.Length];
            BoundingBoxCollection.bblevel5.CopyTo(bbLevel5, 0);

            bbLevel6 = new BoundingBox[BoundingBoxCollection.bblevel6.Length];
            BoundingBoxCollection.bblevel6.CopyTo(bbLevel6, 0);

            bbLevel7 = new BoundingBox[BoundingBoxCollection.bblevel7.Length];
            BoundingBoxCollection.bblevel7.CopyTo(bbLevel7, 0);

            bbLevel8 = new BoundingBox[BoundingBoxCollection.bblevel8.Length];
            BoundingBoxCollection.bblevel8.CopyTo(bbLevel8, 0);

            bbLevel9 = new BoundingBox[BoundingBoxCollection.bblevel9.Length];
            BoundingBoxCollection.bblevel9.CopyTo(bbLevel9, 0);

            bbLevel10 = new BoundingBox[BoundingBoxCollection.bblevel10.Length];
            BoundingBoxCollection.bblevel10.CopyTo(bbLevel10, 0);

            // This is an alias, not a copy. Writing through bbLevel changes bbLevel1, and the same
            // holds for bbThick and bbThickLevel1 below.
            bbLevel = bbLevel1;

            bbLevelBoss = new BoundingBox[BoundingBoxCollection.bbbosslevel.Length];
            BoundingBoxCollection.bbbosslevel.CopyTo(bbLevelBoss, 0);

            // The teleport boxes are rebuilt from the source Min and Max corners, giving
            // independent values.
            bbTeleport1 = new BoundingBox(BoundingBoxCollection.bbTeleport1.Min, BoundingBoxCollection.bbTeleport1.Max);
            bbTeleport2 = new BoundingBox(BoundingBoxCollection.bbTeleport2.Min, BoundingBoxCollection.bbTeleport2.Max);

            bbThickLevel1 = new BoundingBox[BoundingBoxCollection.bblevel1thick.Length];
            BoundingBoxCollection.bblevel1thick.CopyTo(bbThickLevel1, 0);

            bbThickLevel2 = new BoundingBox[BoundingBoxCollection.bblevel2thick.Length];
            BoundingBoxCollection.bblevel2thick.CopyTo(bbThickLevel2, 0);

            bbThickLevel3 = new BoundingBox[BoundingBoxCollection.bblevel3thick.Length];
            BoundingBoxCollection.bblevel3thick.CopyTo(bbThickLevel3, 0);

            bbThickLevel4 = new BoundingBox[BoundingBoxCollection.bblevel4thick.Length];
            BoundingBoxCollection.bblevel4thick.CopyTo(bbThickLevel4, 0);

            bbThickLevel5 = new BoundingBox[BoundingBoxCollection.bblevel5thick.Length];
            BoundingBoxCollection.bblevel5thick.CopyTo(bbThickLevel5, 0);

            bbThickLevel6 = new BoundingBox[BoundingBoxCollection.bblevel6thick.Length];
            BoundingBoxCollection.bblevel6thick.CopyTo(bbThickLevel6, 0);

            bbThickLevel7 = new BoundingBox[BoundingBoxCollection.bblevel7thick.Length];
            BoundingBoxCollection.bblevel7thick.CopyTo(bbThickLevel7, 0);

            bbThickLevel8 = new BoundingBox[BoundingBoxCollection.bblevel8thick.Length];
            BoundingBoxCollection.bblevel8thick.CopyTo(bbThickLevel8, 0);

            bbThickLevel9 = new BoundingBox[BoundingBoxCollection.bblevel9thick.Length];
            BoundingBoxCollection.bblevel9thick.CopyTo(bbThickLevel9, 0);

            bbThickLevel10 = new BoundingBox[BoundingBoxCollection.bblevel10thick.Length];
            BoundingBoxCollection.bblevel10thick.CopyTo(bbThickLevel10, 0);

            bbThick = bbThickLevel1;

            // Called only after every array has been copied and bbLevel and bbThick point at level
            // one.
            RaiseBoundingBoxesAtStart(Values.TerrainSeparationDistance);

            // Each teleport is placed 5 units left of its box's horizontal centre and 10 units
            // above its bottom, at Z = 0. A box from X 100 to 140 with Min.Y 20 gives a
            // translation of (115, 30, 0). This step comes after the raise, so it uses whatever
            // the boxes hold at that point.
            worldTeleport1 = Matrix.CreateScale(1.0f) * Matrix.CreateTranslation(new Vector3((bbTeleport1.Min.X + bbTeleport1.Max.X) / 2 - 5, bbTeleport1.Min.Y + 10, 0));
            worldTeleport2 = Matrix.CreateScale(1.0f) * Matrix.CreateTranslation(new Vector3((bbTeleport2.Min.X + bbTeleport2.Max.X) / 2 - 5, bbTeleport2.Min.Y + 10, 0));

            // Pooled items are switched off instead of removed, so the objects allocated in the
            // constructor stay in the lists and can be reused.
            for (int i = 0; i < damageItemList.Count; i++)
            {
                damageItemList[i].active = false;
            }

            for (int i = 0; i < powerUps.puList.Count; i++)
            {
                powerUps.puList[i].active = false;
            }

            for (int i = 0; i < acidList.Count; i++)
            {
                acidList[i].active = false;
            }
            for (int i = 0; i < bacteriaSpitList.Count; i++)
            {
                bacteriaSpitList[i].active = false;
            }
            // Boss progress and the four per-player pressed flags go back to their starting
            // values.
            defeatedBosses = 0;

            pressed[0] = false;
            pressed[1] = false;
            pressed[2] = false;
            pressed[3] = false;

            // The story texture is reset to level one's. The display rectangle worked out in the
            // constructor is kept as it is.
            bossStory = base.Game.Content.Load<Texture2D>("Textures/stories/story_level1");
            weaponShop.NewGame();
        }
        /// <summary>
        /// Explicit interface member, so it can only be reached through a
        /// CollisionDetectionInterface reference, for example one taken from Game.Services. It
        /// returns this same instance.
        /// </summary>
        CollisionDetection CollisionDetectionInterface.GetCollisionDetection
        {
            get
            {
                return this;
            }
        }
    }
}
