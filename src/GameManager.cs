/*
 * Runs the heads-up display and the end-of-game flow for up to four players. The constructor loads
 * fonts and textures, fills fixed pools of floating text items, lightning effects and feedback
 * bubbles, then calls SetUpGui to size and place every panel. Each Update reads flags from the
 * collision detector and the player, enemy, weapon and camera services, turns them into pooled
 * messages, and rebuilds cached strings only when the values they show change. It also advances
 * the win, game-over and all-infected timers that set playersDead. Draw renders the results in
 * several SpriteBatch passes, and DrawNewGui draws the player panels and quest feedback.
 */
#region Using Statements
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SkinnedModel;
#endregion

namespace Infected
{
    /// <summary>
    /// A DrawableGameComponent, so the framework calls Update and Draw once per frame after it is
    /// registered. Both return at once while paused is true, so no timer advances and nothing is
    /// drawn during a pause.
    /// </summary>
    class GameManager : DrawableGameComponent
    {
        // This adds a delay between the first player becomes infected
        // and when the others become infected. The idea is to give you time
        // to rescue your teammates but also to make it very likely that all
        // your teammates will be infected.
        float allRunAsInfectedTime = 10000; // Time before the others become infected
        /// <summary>
        /// Once every playing player is infected, gameOverTimer first counts up to
        /// allRunAsInfectedTime. The game over image then shows until the timer passes the sum of
        /// both values (15000 ms with these defaults), and only then is playersDead set.
        /// </summary>
        float showGameOverScreenTime = 5000; // Show Game Over screen
        /// <summary>
        /// The constructor overwrites this with 20 * worldScale. It is the starting size of the
        /// countdown digit, which Draw shrinks toward worldScale over each second.
        /// </summary>
        float fontScaleMax = 20;

        /// <summary>
        /// The SpriteBatch is shared with other objects (it is also handed to each Lightning), so
        /// every Begin in Draw is paired with an End before those objects draw.
        /// </summary>
        SpriteBatch spriteBatch;
        LevelManager levelManager;
        CollisionDetection collisionDetection;
        SpriteEffect spriteEffect;
        /// <summary>
        /// These four are fetched from Game.Services in the constructor. GetService returns null
        /// for a type that was not registered, and the constructor reads the enemy manager straight
        /// away, so these services must be registered before this component is built.
        /// </summary>
        EnemyManagerInterface enemyManagerInterface;
        PlayerManagerInterface playerManagerInterface;
        WeaponManagerInterface weaponManagerInterface;
        CameraInterface cameraInterface;
        Game game;
        GraphicsDeviceManager gdm;

        List<SpriteEffect> spriteEffectList = new List<SpriteEffect>(100);
        /// <summary>
        /// Pool of Lightning effects, 30 of them created in the constructor. The tower overload of
        /// AddLightning reuses the first inactive entry; the player overload appends a new one each
        /// call, so the list can grow.
        /// </summary>
        List<Lightning> lightningList = new List<Lightning>();
        /// <summary>
        /// Fixed pool of 32 bubbles tagged by type: 1 to 4 are level-up dings for physical,
        /// electricity, poison and radiation, 5 is ability gained, 6 is low health and 7 is not
        /// enough energy. Update only reuses an inactive bubble of the matching type, so at most
        /// four of each type (eight of type 5) can show at once.
        /// </summary>
        List<DingBubble> dingBubbleList = new List<DingBubble>();

        /// <summary>
        /// One panel texture per player slot. SetUpGui resets every slot to guiList[0], and a
        /// level-up in Update swaps in the texture for the player's highest damage type.
        /// </summary>
        List<Texture2D> currentGui = new List<Texture2D>();

        /// <summary>
        /// Nine panel textures in a fixed order: the default at index 0, then two per damage type
        /// (physical 1 and 2, electricity 3 and 4, poison 5 and 6, radiation 7 and 8). The level-up
        /// code in Update picks indices by this order, and SetUpGui sizes every panel from the
        /// width of index 0.
        /// </summary>
        List<Texture2D> guiList = new List<Texture2D>();
        /// <summary>
        /// Coloured backing drawn under each panel, indexed directly by player slot 0 to 3.
        /// </summary>
        List<Texture2D> guiBgColorTex = new List<Texture2D>();
        /// <summary>
        /// Four level-box overlays in the order physical, electricity, poison, radiation.
        /// DrawNewGui's loop index j and the test currentState == j + 1 depend on this order.
        /// </summary>
        List<Texture2D> guiWeapons = new List<Texture2D>();
        /// <summary>
        /// Five boss portraits. Draw picks index 0 outside state2 and state3, 1 or 3 by whether
        /// health is above half of maxHealth in state2, 4 for a defeated boss playing animation
        /// clip 10, and 2 otherwise.
        /// </summary>
        List<Texture2D> guiBossList = new List<Texture2D>();
        /// <summary>
        /// Top-left corner of each player's panel, rebuilt by SetUpGui. The name, health, power,
        /// level and backing positions are all fixed offsets from these points.
        /// </summary>
        List<Vector2> guiPos = new List<Vector2>();
        List<Vector2> guiHealthBarPos = new List<Vector2>();
        List<Vector2> guiBgColorPos = new List<Vector2>();

        /// <summary>
        /// Static, so it is shared by every instance. At game over Draw puts creditBubbles[i] above
        /// the i-th enemy only if that enemy is infected and i is inside the list, so a short list
        /// just leaves later enemies without a bubble.
        /// </summary>
        public static List<Texture2D> creditBubbles = new List<Texture2D>();

        /// <summary>
        /// gameOverTimer holds the milliseconds spent in the current game-over or all-infected
        /// sequence. allOverTimer and fireworksTimer drive the final screens, fontScale is the live
        /// size of the countdown digit, and teleBubbleCounter cycles the teleport prompt on a 10
        /// second loop.
        /// </summary>
        float fontLength, fontHeight, screenWidth, screenHeight, height, gameOverTimer, centerText,
            i, fontScale, teleBubbleCounter, guiScale, guiQuestScale,
            healthStrLength, slashLength, fireworksTimer, allOverTimer, guiBossScale = 0.5f, guiQuestFeedbackScale = 0.8f;

        /// <summary>
        /// DrawNewGui recomputes these from the first playing player on every call.
        /// hurtTheBossQuest also makes Draw blink the boss bar and portrait.
        /// </summary>
        bool sQuestGained, pQuestGained, pQuestFinished, sQuestFinished, bossHurt, hurtTheBossQuest, pQuestAppearing, sQuestAppearing;

        // Fonts for player names, health, weapons and quests on the GUI
        SpriteFont playerScoreFont, levelNumberFont, regenerationFont, abilityFont, levelUpFont, allInfectedFont, guiFont;

        /// <summary>
        /// Extra multiplier for teleport, help and quest bubbles in Draw. Update declares a local
        /// with the same name inside its bubble loop, which hides this field there.
        /// </summary>
        float bubbleScale = 1.7f;

        /// <summary>
        /// The quest feedback and blink timers count Draw calls (one per call), not milliseconds.
        /// The sound locks make collisionDetection.questSound true for a single frame at the start
        /// of each blink window.
        /// </summary>
        int pQuestSoundLock, sQuestSoundLock, bossBarMaxLength, bossBarHeight, level, oldY, uiDistanceFromTop, gainedHealth, delay, loseInX, oldLoseInX, moveStunnedText,
            pQuestProgress, origW, origH, sQuestProgress, pQuestGoal, sQuestGoal, guiSQuestFeedbackTimer, guiPQuestFeedbackTimer, guiSQuestBlinkTimer, guiPQuestBlinkTimer,
            pQuestRewardFeedback, sQuestRewardFeedback;

        /// <summary>
        /// Screen positions filled in by SetUpGui from the panel and boss portrait rectangles.
        /// guiWeaponPos and guiLevelPos are offsets added to a panel or level-box position, not
        /// absolute points.
        /// </summary>
        Vector2 levelNumberPos, bossBarPos, questGuiPos, guiWeaponPos, questPriTextPos, questPriProgPos, questSecTextPos, questSecProgPos, guiLevelPos, weaponPos, v2levelPos;
        Vector3 position3D = new Vector3(0);

        /// <summary>
        /// Offsets of 20 units to either side of the boss, so its landing produces three puffs in a
        /// row.
        /// </summary>
        Vector3 moveSmokeLeft = new Vector3(-20,0,0);
        Vector3 moveSmokeRight = new Vector3(20,0,0);
        Vector3 myVector3a = new Vector3(0, 0, 0);
        Vector3 myVector3b = new Vector3(0, 0, 0);
        Viewport viewport;

        /// <summary>
        /// These rectangles are kept as fields and have their X, Y, Width and Height changed in
        /// place during drawing instead of being rebuilt each frame, so each draw call must set
        /// every part it relies on.
        /// </summary>
        Rectangle acidRect, guiRect, guiBgColorRect, guiWeaponRect, guiQuestRectPri, guiQuestRectSec, guiWeaponCutOutRect, guiBossRect, guiQuestFeedbackRec, guiQuestFeedbackRec2, guiQuestRewardRec, xLifeRect,
            barBgRect, barFragRect, barFrontRect, safeRect, youWonRect, fullViewportRect;

        /// <summary>
        /// The constructor resets arrowScale to 0.5 * worldScale. It sizes every off-screen arrow
        /// drawn by the Is...Outside methods.
        /// </summary>
        float arrowScale = 0.5f, worldScale;
        /// <summary>
        /// Static and shared with code that sets its size; Draw only moves its X and Y to sit above
        /// each infected enemy at game over.
        /// </summary>
        public static Rectangle creditRect;

        Color barColor;

        Player pl;
        Color color;

        Texture2D healthBar, healthBarBG, gameOverScreen, acidTexture, bacteriaSpitTexture, dingPhysical, dingPoison, dingRadiation, dingElectricity,
            dingAbility, healthLowBubble, notEnoughEnergyBubble, helpMeBubble, teleBubbleEnter, teleBubbleAllEnter, aToProceedBubble,
            questGuiPri, questGuiSec, questPriAbility, questPriAbility2, questPriBac1, questPriBoss1, questPriBoss2, questPriBoss3, questPriHealth,
            questPriLvl, questPriSecQuest, questPriBac2, questSecBac1, questSecBac2, questSecCoins, questSecHealthpack, questSecPowerPills, questSecCollectFriendly,
            guiLevelbox, questFeedbackSpot, questRewardFeedbackspot,
            sQuestGainedTex, sQuestCompleteTex, sQuestRewardTexture, sQuestReward1, sQuestReward2, sQuestReward3, sQuestReward4, sQuestReward5,
            pQuestGainedTex, pQuestCompleteTex, pQuestRewardTexture, extraLifeTexture, pQuestReward2, lostArrow, pqArrow, sqArrow, xLifeTex, youWonTex,
            dPadBubble;

        /// <summary>
        /// Defaults only. NewGame replaces the four player names with the names held by the player
        /// manager.
        /// </summary>
        string strPlayer1 = "PLAYER 1", strPlayer2 = "PLAYER 2", strPlayer3 = "PLAYER 3", strPlayer4 = "PLAYER 4", strLevelNumber = "LEVEL 1",
            strFullHealth = "FULL HEALTH", strFullEnergy = "FULL ENERGY", strPlusPoints = "+ 100 points", questItemPlusPoints = "New Quest!",
            strAllPlayersInfected1 = "All Players have", strAllPlayersInfected2 = "become Infected!", strAllPlayersInfected3 = "You will Lose in:",
            strLivesLeft1 = "You have become", strLivesLeft2 = "infected but you still", strLivesLeft3 = "have lives left", stunnedString = "STUNNED!", bossName = "";

        /// <summary>
        /// Filled by NewGame; Draw and DrawNewGui index them by player slot 0 to 3.
        /// </summary>
        string[] playerNames = new string[4];
        /// <summary>
        /// Indexed by player slot, so Values.playerColors needs at least four entries.
        /// </summary>
        Color[] playerColors = Values.playerColors;
        /// <summary>
        /// Half the measured width of each name, scaled by worldScale. Draw subtracts it from the
        /// projected X so the name sits roughly centred over its player.
        /// </summary>
        int[] moveNameArray = new int[4];
        /// <summary>
        /// Cached strings for 0 to 40, used for the quest progress and goal numbers without
        /// building a string every frame. A progress or goal outside 0 to 40 would index past the
        /// array.
        /// </summary>
        string[] oneToForty = new string[41];
        /// <summary>
        /// Cached strings for 0 to 10000, used by Draw for numeric messages. Draw checks points
        /// &lt; Length before indexing, so larger values fall back to the item's text.
        /// </summary>
        string[] oneToTT = new string[10001];
        string slash = "/", thankYouStr = "Thank You", forPlayingStr = "for Playing";
        Vector2 thankYouStrPos, forPlayingStrPos;
        float thankScale = 2;

        /// <summary>
        /// Reused per-player buffers; Update clears and refills them only when health or power
        /// changes, so each frame needs no new string.
        /// </summary>
        StringBuilder strP1Health = new StringBuilder(20), strP2Health = new StringBuilder(20),
            strP3Health = new StringBuilder(20), strP4Health = new StringBuilder(20);

        StringBuilder strP1Power = new StringBuilder(20), strP2Power = new StringBuilder(20),
            strP3Power = new StringBuilder(20), strP4Power = new StringBuilder(20), strBuilder = new StringBuilder(20);

        /// <summary>
        /// Cached boss health text, rebuilt only when the boss's health differs from bossHealth.
        /// </summary>
        string strBossHealth = "";
        /// <summary>
        /// Starts at -1 so the first Update with a boss always builds strBossHealth.
        /// </summary>
        int bossHealth = -1;

        /// <summary>
        /// Each string list is paired with a list holding the value it was last built from. Every
        /// value starts at -1, so the first Update builds all four strings per list; each list has
        /// exactly four entries, one per player slot.
        /// </summary>
        List<StringBuilder> pStrHealthList = new List<StringBuilder>();
        List<int> pHealthList = new List<int>();
        List<StringBuilder> pStrPowerList = new List<StringBuilder>();
        List<int> pPowerList = new List<int>();
        List<string> pStrPhysicalList = new List<string>();
        List<int> pPhysicalList = new List<int>();
        List<string> pStrElectricList = new List<string>();
        List<int> pElectricList = new List<int>();
        List<string> pStrPoisonList = new List<string>();
        List<int> pPoisonList = new List<int>();
        List<string> pStrRadiationList = new List<string>();
        List<int> pRadiationList = new List<int>();
        List<StringBuilder> pStrScoreConvertList = new List<StringBuilder>();
        List<int> pConvertedCountList = new List<int>();
        List<int> pScoreList = new List<int>();

        /// <summary>
        /// SetUpGui creates these lists and fills four entries each; they are indexed by player
        /// slot.
        /// </summary>
        List<Vector2> playerNamePos, playerHealthPos, playerPowerPos, playerSpecialPos, playerLevelPos;

        /// <summary>
        /// Scratch vectors reused by projection and drawing. Vector2 is a struct, so Get2Dfrom3D
        /// hands callers a copy of get2Dfrom3D and later calls do not change values already
        /// returned.
        /// </summary>
        Vector2 pos2D = new Vector2(), get2Dfrom3D = new Vector2();
        

        /// <summary>
        /// Positions of up to three extra-life icons beside slot 0's panel, set in SetUpGui.
        /// </summary>
        Vector2[] xLifePosArray = new Vector2[3];

        /// <summary>
        /// Pool of 30 floating text items, each added to game.Components so it runs on its own.
        /// ActivateItem takes the first item with lifetime below 1; if all 30 are busy the message
        /// is dropped.
        /// </summary>
        List<Item> items = new List<Item>();
        Vector2 bannerPosition = new Vector2(0);
        /// <summary>
        /// Five percent margin on each side. At 1920x1080 safeRect becomes X 96, Y 54, width 1728,
        /// height 972.
        /// </summary>
        float safeAreaBorder = 0.05f;

        Color guiWeaponColorFg = Color.Red, guiWeaponColorBg = Color.White, mattBlack = new Color(new Vector3(0.1f, 0.1f, 0.1f));

        /// <summary>
        /// Previous and current keyboard state, compared so a key acts only on the frame it goes
        /// down.
        /// </summary>
        KeyboardState kState, oldKState;
        Random rand = new Random();

        /// <summary>
        /// barWidth, barWidthPower, barHeight and borderThickness are replaced by SetUpGui, and the
        /// three tower values are scaled by worldScale in the constructor. Both quest reward
        /// feedback timers start at 370, past their 360 frame limit, so a quest already marked
        /// finished shows no reward splash until a new quest resets the timer.
        /// </summary>
        int levelNumber = 1, barWidth = 150, barWidthPower = 183, barHeight = 20, borderThickness = 2, barWidthTower = 150, barHeightTower = 20, borderThicknessTower = 2, moveTextY = 2, moveTextYShadow = 4,
            guiSQuestRewardFeedbackTimer = 370, guiPQuestRewardFeedbackTimer = 370;

        /// <summary>
        /// Recomputed in every Update: true only when no playing player is uninfected (also true if
        /// nobody is playing).
        /// </summary>
        bool allInfected;
        /// <summary>
        /// playersDead is set true by the win, game over and all-infected paths in Update.
        /// onGameOverScreen makes Draw cover the screen with the game over image.
        /// </summary>
        public bool playersDead, paused, onGameOverScreen;
        /// <summary>
        /// The constructor loads every asset, sizes the layout through SetUpGui, and fills all
        /// pools and caches. Its order matters, because later steps read textures and services that
        /// earlier steps provide.
        /// </summary>
        public GameManager(Game game, SpriteBatch spriteBatch, LevelManager levelManager, CollisionDetection collisionDetection, SpriteEffect spriteEffect,
            GraphicsDeviceManager gdm) : base(game)
        {
            // The casts yield null when a service is missing, and the call to bossNames two steps
            // below would then throw.
            enemyManagerInterface = (EnemyManagerInterface)Game.Services.GetService(typeof(EnemyManagerInterface));
            playerManagerInterface = (PlayerManagerInterface)Game.Services.GetService(typeof(PlayerManagerInterface));
            weaponManagerInterface = (WeaponManagerInterface)Game.Services.GetService(typeof(WeaponManagerInterface));
            cameraInterface = (CameraInterface)Game.Services.GetService(typeof(CameraInterface));

            this.game = game;
            this.gdm = gdm;
            this.spriteBatch = spriteBatch;
            this.levelManager = levelManager;
            this.collisionDetection = collisionDetection;
            this.spriteEffect = spriteEffect;

            // Viewport is a struct, so this is a snapshot of the viewport at construction; all
            // screen layout here and in SetUpGui is based on it.
            viewport = game.GraphicsDevice.Viewport;
            // The starting boss name; bossNames must hold at least one entry. Update replaces it
            // when the level changes.
            bossName = enemyManagerInterface.GetEnemyManager.bossNames[0];
            // The HUD is laid out for a 1080 pixel tall screen and scaled by this ratio. At 720
            // pixels high worldScale is 0.667, so a 150 pixel tower bar becomes 100 pixels.
            worldScale = (float)viewport.Height / 1080f;
            // Off-screen arrows are drawn at half texture size on a 1080 pixel screen, and smaller
            // or larger in proportion on other heights.
            arrowScale = 0.5f * worldScale;

            // The countdown digit starts 20 times larger than normal text on a 1080 pixel screen
            // (about 13.3 times at 720).
            fontScaleMax = 20 * worldScale;
            fontScale = fontScaleMax;

            // Tower loading bar sizes are cast to int after scaling, so small values round down; 2
            // * 0.667 gives a 1 pixel border.
            barWidthTower = (int)(barWidthTower * worldScale);
            barHeightTower = (int)(barHeightTower * worldScale);
            borderThicknessTower = (int)(borderThicknessTower * worldScale);

            // Shrinks the viewport by safeAreaBorder on every side; arrows and panels are kept
            // inside this rectangle.
            safeRect = new Rectangle(
                (int)(viewport.X + viewport.Width * safeAreaBorder),
                (int)(viewport.Y + viewport.Height * safeAreaBorder),
                (int)(viewport.Width * (1f - safeAreaBorder * 2f)),
                (int)(viewport.Height * (1f - safeAreaBorder * 2f)));
            // Load images
            playerScoreFont = this.Game.Content.Load<SpriteFont>("Fonts/RegenerationFont");
            // Both playerScoreFont and regenerationFont load the same font asset, so they render
            // text the same way.
            levelNumberFont = this.Game.Content.Load<SpriteFont>("Fonts/LevelNumberFont");
            regenerationFont = this.Game.Content.Load<SpriteFont>("Fonts/RegenerationFont");
            abilityFont = this.Game.Content.Load<SpriteFont>("Fonts/AbilityFont");
            levelUpFont = this.Game.Content.Load<SpriteFont>("Fonts/LevelUpFont");
            allInfectedFont = this.Game.Content.Load<SpriteFont>("Fonts/AJ");
            guiFont = this.Game.Content.Load<SpriteFont>("Fonts/PlayerGuiFont");
            // Width and height of a sample label in playerScoreFont, measured once.
            fontLength = playerScoreFont.MeasureString("Player 0").X;
            fontHeight = playerScoreFont.MeasureString("Player 0").Y;

            // healthStrLength is the width of the widest expected health text; slashLength is
            // pre-scaled by worldScale so DrawNewGui can place the goal number right after the
            // slash.
            healthStrLength = guiFont.MeasureString("1000 / 1000").X;
            slashLength = guiFont.MeasureString(slash).X * worldScale;
            screenWidth = viewport.Width;
            screenHeight = viewport.Height;
            // safeRect.Width / 6 is integer division before the result is stored as a float; this
            // field is hidden by the loop variables of the same name.
            i = safeRect.Width / 6;
            // Four pixels below the top of the safe area.
            uiDistanceFromTop = safeRect.Y + 4;

            // The load order below fixes the guiList indices used in Update; inserting or
            // reordering entries changes which texture each damage type shows.
            Texture2D defaultTex = this.Game.Content.Load<Texture2D>("Textures/gui/UI_defa");
            guiList.Add(defaultTex);
            defaultTex = this.Game.Content.Load<Texture2D>("Textures/gui/UI_phys");
            guiList.Add(defaultTex);
            defaultTex = this.Game.Content.Load<Texture2D>("Textures/gui/UI_phys2");
            guiList.Add(defaultTex);
            defaultTex = this.Game.Content.Load<Texture2D>("Textures/gui/UI_elec");
            guiList.Add(defaultTex);
            defaultTex = this.Game.Content.Load<Texture2D>("Textures/gui/UI_elec2");
            guiList.Add(defaultTex);
            defaultTex = this.Game.Content.Load<Texture2D>("Textures/gui/UI_pois");
            guiList.Add(defaultTex);
            defaultTex = this.Game.Content.Load<Texture2D>("Textures/gui/UI_pois2");
            guiList.Add(defaultTex);
            defaultTex = this.Game.Content.Load<Texture2D>("Textures/gui/UI_radi");
            guiList.Add(defaultTex);
            defaultTex = this.Game.Content.Load<Texture2D>("Textures/gui/UI_radi2");
            guiList.Add(defaultTex);

            // Backings in player slot order, so guiBgColorTex[i] belongs to player i.
            defaultTex = this.Game.Content.Load<Texture2D>("Textures/gui/UI_player1");
            guiBgColorTex.Add(defaultTex);
            defaultTex = this.Game.Content.Load<Texture2D>("Textures/gui/UI_player2");
            guiBgColorTex.Add(defaultTex);
            defaultTex = this.Game.Content.Load<Texture2D>("Textures/gui/UI_player3");
            guiBgColorTex.Add(defaultTex);
            defaultTex = this.Game.Content.Load<Texture2D>("Textures/gui/UI_player4");
            guiBgColorTex.Add(defaultTex);

            // extraLifeTexture and xLifeTex load the same asset; DrawExtraLives draws xLifeTex.
            extraLifeTexture = this.Game.Content.Load<Texture2D>("Textures/gui/extralife");
            // Overlay order physical, electricity, poison, radiation must match the j index tests
            // in DrawNewGui.
            guiWeapons.Add(this.Game.Content.Load<Texture2D>("Textures/gui/Levelbox_physical"));
            guiWeapons.Add(this.Game.Content.Load<Texture2D>("Textures/gui/Levelbox_electricity"));
            guiWeapons.Add(this.Game.Content.Load<Texture2D>("Textures/gui/Levelbox_poison"));
            guiWeapons.Add(this.Game.Content.Load<Texture2D>("Textures/gui/Levelbox_radiation"));
            guiLevelbox = this.Game.Content.Load<Texture2D>("Textures/gui/levelbox");
            // These first textures matter because SetUpGui sizes guiQuestFeedbackRec,
            // guiQuestFeedbackRec2 and guiQuestRewardRec from them; DrawNewGui later swaps the
            // textures but keeps those sizes unless it resizes them.
            questFeedbackSpot = this.Game.Content.Load<Texture2D>("Textures/quests/sec_questgained");
            questRewardFeedbackspot = this.Game.Content.Load<Texture2D>("Textures/quests/sec_friendlygiantbac");

            // Loaded here because SetUpGui sizes the primary and secondary quest rectangles from
            // these two textures before any quest is known.
            questGuiPri = this.Game.Content.Load<Texture2D>("Textures/quests/quest_pri_ability");
            questGuiSec = this.Game.Content.Load<Texture2D>("Textures/quests/quest_sec_bac1");

            // Portrait order 0 dance, 1 full health, 2 good, 3 low health, 4 no health is what the
            // index choices in Draw rely on.
            guiBossList.Add(this.Game.Content.Load<Texture2D>("Textures/boss/Boss_dance"));
            guiBossList.Add(this.Game.Content.Load<Texture2D>("Textures/boss/Boss_fullhealth"));
            guiBossList.Add(this.Game.Content.Load<Texture2D>("Textures/boss/Boss_good"));
            guiBossList.Add(this.Game.Content.Load<Texture2D>("Textures/boss/Boss_lowhealth"));
            guiBossList.Add(this.Game.Content.Load<Texture2D>("Textures/boss/Boss_nohealth"));

            // Starts at full texture size; SetUpGui then shrinks the destination to 0.65 *
            // guiScale. The cut-out source keeps the texture size, and DrawNewGui only changes its
            // Y.
            guiWeaponRect = new Rectangle(0, 0, guiLevelbox.Width, guiLevelbox.Height);
            guiWeaponCutOutRect = new Rectangle(0, 0, guiLevelbox.Width, guiLevelbox.Height);

            // SetUpGui reads the widths of guiList, guiBgColorTex, guiLevelbox, the quest
            // textures, the boss portraits and the feedback textures, and it reads which players
            // are playing, so it has to run after all of those loads and after the services are
            // fetched.
            SetUpGui();

            lostArrow = this.Game.Content.Load<Texture2D>("Textures/gui/lostArrow");

            pqArrow = this.Game.Content.Load<Texture2D>("Textures/quests/arrow_quest_pri");
            sqArrow = this.Game.Content.Load<Texture2D>("Textures/quests/arrow_quest_sec");

            xLifeTex = this.Game.Content.Load<Texture2D>("Textures/gui/extralife");
            youWonTex = this.Game.Content.Load<Texture2D>("Textures/gameOver/youwon");
            // The win banner fills the top half of the title-safe area.
            youWonRect = new Rectangle(viewport.TitleSafeArea.Left, viewport.TitleSafeArea.Top, viewport.TitleSafeArea.Width, viewport.TitleSafeArea.Height / 2);

            // Both lines are centred for drawing at thankScale: "Thank You" ends one scaled line
            // height above the screen centre and "for Playing" starts at the centre. The X offset
            // halves the measured width and then multiplies by thankScale, so with scale 2 it
            // moves left by the full unscaled width.
            thankYouStrPos = new Vector2(viewport.Width / 2 - playerScoreFont.MeasureString(thankYouStr).X / 2 * thankScale, viewport.Height / 2 - playerScoreFont.MeasureString("Y").Y * thankScale);
            forPlayingStrPos = new Vector2(viewport.Width / 2 - playerScoreFont.MeasureString(forPlayingStr).X / 2 * thankScale, viewport.Height / 2);

            // Parked off-screen with zero size until a draw call sets them.
            barBgRect = new Rectangle(-1000, -1000, 0, 0);
            barFrontRect = new Rectangle(-1000, -1000, 0, 0);

            // Used to stretch the game over image across the whole viewport.
            fullViewportRect = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // Each per-player cache gets four buffers and four -1 sentinels, so Update can index
            // slots 0 to 3 and rebuild every string on its first pass.
            pStrHealthList.Add(strP1Health);
            pStrHealthList.Add(strP2Health);
            pStrHealthList.Add(strP3Health);
            pStrHealthList.Add(strP4Health);
            pHealthList.Add(-1);
            pHealthList.Add(-1);
            pHealthList.Add(-1);
            pHealthList.Add(-1);

            pStrPowerList.Add(strP1Power);
            pStrPowerList.Add(strP2Power);
            pStrPowerList.Add(strP3Power);
            pStrPowerList.Add(strP4Power);
            pPowerList.Add(-1);
            pPowerList.Add(-1);
            pPowerList.Add(-1);
            pPowerList.Add(-1);

            // Empty strings, replaced by the level numbers on the first Update because every
            // paired value starts at -1.
            pStrPhysicalList.Add("");
            pStrPhysicalList.Add("");
            pStrPhysicalList.Add("");
            pStrPhysicalList.Add("");
            pPhysicalList.Add(-1);
            pPhysicalList.Add(-1);
            pPhysicalList.Add(-1);
            pPhysicalList.Add(-1);

            pStrElectricList.Add("");
            pStrElectricList.Add("");
            pStrElectricList.Add("");
            pStrElectricList.Add("");
            pElectricList.Add(-1);
            pElectricList.Add(-1);
            pElectricList.Add(-1);
            pElectricList.Add(-1);

            pStrPoisonList.Add("");
            pStrPoisonList.Add("");
            pStrPoisonList.Add("");
            pStrPoisonList.Add("");
            pPoisonList.Add(-1);
            pPoisonList.Add(-1);
            pPoisonList.Add(-1);
            pPoisonList.Add(-1);

            pStrRadiationList.Add("");
            pStrRadiationList.Add("");
            pStrRadiationList.Add("");
            pStrRadiationList.Add("");
            pRadiationList.Add(-1);
            pRadiationList.Add(-1);
            pRadiationList.Add(-1);
            pRadiationList.Add(-1);

            // The score buffers are created inline rather than kept in named fields.
            pStrScoreConvertList.Add(new StringBuilder(20));
            pStrScoreConvertList.Add(new StringBuilder(20));
            pStrScoreConvertList.Add(new StringBuilder(20));
            pStrScoreConvertList.Add(new StringBuilder(20));
            pConvertedCountList.Add(-1);
            pConvertedCountList.Add(-1);
            pConvertedCountList.Add(-1);
            pConvertedCountList.Add(-1);

            // -1 forces the score text to be built on the first Update.
            pScoreList.Add(-1);
            pScoreList.Add(-1);
            pScoreList.Add(-1);
            pScoreList.Add(-1);

            // Setup items

            for (int i = 0; i < 30; i++)
            {
                // Each item gets worldScale so its own drawing and movement match the screen size.
                Item item = new Item(game, worldScale);
                this.items.Add(item);
                // Registered with the game so each item updates itself; this class only starts
                // them and draws their text.
                game.Components.Add(item);
            }

            for (int i = 0; i < 30; i++)
            {
                // Thirty lightning effects ready for tower shots; an entry is reused only when its
                // active flag is false.
                lightningList.Add(new Lightning(game, spriteBatch));
            }

            healthBar = this.Game.Content.Load<Texture2D>("Textures/healthBar");
            healthBarBG = this.Game.Content.Load<Texture2D>("Textures/healthBarBG");
            gameOverScreen = this.Game.Content.Load<Texture2D>("Textures/gameOverImage");
            acidTexture = this.Game.Content.Load<Texture2D>("Textures/spitball_trail1");
            bacteriaSpitTexture = this.Game.Content.Load<Texture2D>("Textures/spitball");
            // Parked above the screen; Draw moves and resizes this rectangle for every acid ball
            // and spit ball.
            acidRect = new Rectangle(0, -100, acidTexture.Width, acidTexture.Height);
            dingPhysical = this.Game.Content.Load<Texture2D>("Textures/ding_physical");
            dingElectricity = this.Game.Content.Load<Texture2D>("Textures/ding_electricity");
            dingPoison = this.Game.Content.Load<Texture2D>("Textures/ding_poison");
            dingRadiation = this.Game.Content.Load<Texture2D>("Textures/ding_radiation");
            dingAbility = this.Game.Content.Load<Texture2D>("Textures/ability_gained");
            healthLowBubble = this.Game.Content.Load<Texture2D>("Textures/pratbubbla_spelare_health");
            notEnoughEnergyBubble = this.Game.Content.Load<Texture2D>("Textures/pratbubbla_spelare_energy");
            helpMeBubble = this.Game.Content.Load<Texture2D>("Textures/pratbubbla_spelare_helpMe");
            teleBubbleEnter = this.Game.Content.Load<Texture2D>("Textures/pratbubblaSpelareEnterTeleport");
            teleBubbleAllEnter = this.Game.Content.Load<Texture2D>("Textures/pratbubblaSpelareAllEnterTeleport");
            aToProceedBubble = this.Game.Content.Load<Texture2D>("Textures/pratbubblaAtoProceed");

            questPriAbility = this.Game.Content.Load<Texture2D>("Textures/quests/quest_pri_ability");
            questPriAbility2 = this.Game.Content.Load<Texture2D>("Textures/quests/quest_pri_ability2");
            questPriBac1 = this.Game.Content.Load<Texture2D>("Textures/quests/quest_pri_bac1");
            questPriBoss1 = this.Game.Content.Load<Texture2D>("Textures/quests/quest_pri_boss1");
            questPriBoss2 = this.Game.Content.Load<Texture2D>("Textures/quests/quest_pri_boss2");
            questPriBoss3 = this.Game.Content.Load<Texture2D>("Textures/quests/quest_pri_boss3");
            questPriHealth = this.Game.Content.Load<Texture2D>("Textures/quests/quest_pri_health");
            questPriLvl = this.Game.Content.Load<Texture2D>("Textures/quests/quest_pri_lvl");
            questPriBac2 = this.Game.Content.Load<Texture2D>("Textures/quests/quest_pri_bac2");
            questPriSecQuest = this.Game.Content.Load<Texture2D>("Textures/quests/quest_pri_quest");
            questSecBac1 = this.Game.Content.Load<Texture2D>("Textures/quests/quest_sec_bac1");
            questSecBac2 = this.Game.Content.Load<Texture2D>("Textures/quests/quest_sec_bac2");
            questSecCoins = this.Game.Content.Load<Texture2D>("Textures/quests/quest_sec_coins");
            questSecHealthpack = this.Game.Content.Load<Texture2D>("Textures/quests/quest_sec_health");
            questSecPowerPills = this.Game.Content.Load<Texture2D>("Textures/quests/quest_sec_power");
            questSecCollectFriendly = this.Game.Content.Load<Texture2D>("Textures/quests/quest_sec_bac3");

            sQuestGainedTex = this.Game.Content.Load<Texture2D>("Textures/quests/sec_questgained");
            sQuestCompleteTex = this.Game.Content.Load<Texture2D>("Textures/quests/sec_questcomplete");
            sQuestRewardTexture = this.Game.Content.Load<Texture2D>("Textures/quests/sec_experiencex2");

            pQuestGainedTex = this.Game.Content.Load<Texture2D>("Textures/quests/pri_questgained");
            pQuestCompleteTex = this.Game.Content.Load<Texture2D>("Textures/quests/pri_questcomplete");
            pQuestRewardTexture = this.Game.Content.Load<Texture2D>("Textures/quests/primary");
            pQuestReward2 = this.Game.Content.Load<Texture2D>("Textures/quests/pri_questcomplete_final");

            sQuestReward1 = this.Game.Content.Load<Texture2D>("Textures/quests/sec_friendlygiantbac");
            sQuestReward2 = this.Game.Content.Load<Texture2D>("Textures/quests/sec_experiencex2");
            sQuestReward3 = this.Game.Content.Load<Texture2D>("Textures/quests/sec_friendlybacteria");
            sQuestReward4 = this.Game.Content.Load<Texture2D>("Textures/quests/sec_boostbuff");
            sQuestReward5 = this.Game.Content.Load<Texture2D>("Textures/quests/sec_juicebuff");

            dPadBubble = this.Game.Content.Load<Texture2D>("Textures/quiz/pratbubbla_spelare_changeability");


            // The first number given to each DingBubble is the type that Update searches for: 7
            // energy, 6 low health, 1 to 4 damage-type level-ups, 5 ability gained.
            for (int i = 0; i < 4; i++)
            {
                dingBubbleList.Add(new DingBubble(7, notEnoughEnergyBubble, worldScale));
            }

            for (int i = 0; i < 4; i++)
            {
                dingBubbleList.Add(new DingBubble(6, healthLowBubble, worldScale));
            }

            for (int i = 0; i < 4; i++)
            {
                dingBubbleList.Add(new DingBubble(1, dingPhysical, worldScale));
            }

            for (int i = 0; i < 4; i++)
            {
                dingBubbleList.Add(new DingBubble(2, dingElectricity, worldScale));
            }

            for (int i = 0; i < 4; i++)
            {
                dingBubbleList.Add(new DingBubble(3, dingPoison, worldScale));
            }

            for (int i = 0; i < 4; i++)
            {
                dingBubbleList.Add(new DingBubble(4, dingRadiation, worldScale));
            }

            // Eight ability bubbles instead of four, so more ability dings can show at the same
            // time.
            for (int i = 0; i < 8; i++)
            {
                dingBubbleList.Add(new DingBubble(5, dingAbility, worldScale));
            }

            // Index i holds i.ToString(), so oneToForty[12] is "12".
            for (int i = 0; i < 41; i++ )
            {
                oneToForty[i] = i.ToString();
            }

            // 10001 entries cover every number from 0 up to and including 10000.
            for (int i = 0; i < 10001; i++ )
            {
                oneToTT[i] = i.ToString();
            }
        }

        // Set up NewGame when all players are ready to play
        public void NewGame()
        {
            levelNumber = 1;
            onGameOverScreen = false;
            gameOverTimer = 0;
            fontScale = fontScaleMax;

            for (int i = 0; i < items.Count; i++)
            {
                items[i].lifetime = 0;
            }

            // Player names
            strPlayer1 = playerManagerInterface.GetPlayers[0].playerName;
            // Names are copied into playerNames so Draw and DrawNewGui can index them by slot.
            strPlayer2 = playerManagerInterface.GetPlayers[1].playerName;
            strPlayer3 = playerManagerInterface.GetPlayers[2].playerName;
            strPlayer4 = playerManagerInterface.GetPlayers[3].playerName;

            playerNames[0] = strPlayer1;
            playerNames[1] = strPlayer2;
            playerNames[2] = strPlayer3;
            playerNames[3] = strPlayer4;

            // Half of each name's width scaled by worldScale. Draw subtracts this from the
            // projected X to centre the name above the player.
            moveNameArray[0] = (int)(playerScoreFont.MeasureString(playerNames[0]).X / 2 * worldScale);
            moveNameArray[1] = (int)(playerScoreFont.MeasureString(playerNames[1]).X / 2 * worldScale);
            moveNameArray[2] = (int)(playerScoreFont.MeasureString(playerNames[2]).X / 2 * worldScale);
            moveNameArray[3] = (int)(playerScoreFont.MeasureString(playerNames[3]).X / 2 * worldScale);
            // The same half-width offset for the STUNNED label.
            moveStunnedText = (int)(playerScoreFont.MeasureString(stunnedString).X / 2 * worldScale);
        }

        /// <summary>
        /// Turns game state into HUD state once per frame. It handles win, game-over and
        /// all-infected timers, score pop-ups, cached text, debug keys, boss landing effects,
        /// lightning, per-player feedback bubbles, damage numbers, bubble lifetimes and kill
        /// rewards, roughly in that order. The game-over branch can return early and skip
        /// everything after it.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Leaving before any timer is touched keeps every countdown frozen while paused.
            if (paused)
            {
                return;
            }

#region Winner - Last Player Standing Mode

            // In this mode the round ends as soon as the collision detector reports no bosses
            // left.
            if (collisionDetection.noMoreBosses)
            {
                playersDead = true;
            }

#endregion

#region Gameover
            // The win is detected once: state3 on level 10 with boss 0 at health below 1. Setting
            // gameWon stops this branch from matching again and turns the teleport on.
            // GetEnemyBoss[0] is read only after the state and level tests pass, because && stops
            // at the first false test.
            if (collisionDetection.state3 && collisionDetection.levelNumber == 10 && enemyManagerInterface.GetEnemyBoss[0].health < 1 && !collisionDetection.gameWon)
            {
                collisionDetection.gameWon = true;
                collisionDetection.teleportOn = true;
            }
            else if ((collisionDetection.gameWon && !collisionDetection.gameOver))
            {
                // While the win is showing, the camera's quizDist is pushed to its maximum. Every
                // time fireworksTimer passes 500 ms a firework starts at a random X from -100 up
                // to 99 at the bottom of the camera view, then the timer restarts.
                cameraInterface.GetCamera.quizDist = cameraInterface.GetCamera.maxZ;
                fireworksTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (fireworksTimer > 500)
                {
                    spriteEffect.ActivateFireworksEmitter(
                        new Vector3(rand.Next(-100, 100), cameraInterface.GetCamera.bottom, 0));
                    fireworksTimer = 0;
                }
            }
            else if (collisionDetection.gameOver)
            {
                // After game over the first 5000 ms are held: gameOverTimer stays at 0 and the
                // method returns, skipping everything below, including base.Update. fireworksTimer
                // keeps whatever it reached in the win phase, so the hold may be slightly shorter.
                fireworksTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (fireworksTimer < 5000)
                {
                    gameOverTimer = 0;
                    return;
                }

                // allPlayersInfected stays true only if no player in the list is uninfected;
                // allEnemiesInfected stays true only if no enemy in the list has infected set.
                bool allPlayersInfected = true;
                bool allEnemiesInfected = true;

                for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
                {
                    if (!playerManagerInterface.GetPlayers[i].isInfected)
                    {
                        allPlayersInfected = false;
                    }
                }

                for (int i = 0; i < enemyManagerInterface.GetEnemyBacList.Count; i++)
                {
                    if (enemyManagerInterface.GetEnemyBacList[i].infected)
                    {
                        allEnemiesInfected = false;
                    }
                }

                // Once either test holds, allOverTimer counts up; Draw shows the thank-you text
                // after 100 ms of it, and after 5000 ms playersDead is set.
                if (allPlayersInfected || allEnemiesInfected)
                {
                    allOverTimer += gameTime.ElapsedGameTime.Milliseconds;
                    if (allOverTimer > 5000)
                    {
                        playersDead = true;
                    }
                }
            }

            // Only one score event is handled per frame, in the order converted, collected,
            // healed; the others wait for a later frame. Each event awards 100 points, starts a "+
            // 100 points" message 15 units above the player in that player's colour rising 100
            // pixels, and resets its field to -1 so it fires once.
            if (collisionDetection.score.active)
            {
                if (collisionDetection.score.winnerConverted > -1)
                {
                    // The winner fields hold zero-based player indices, used directly for
                    // GetPlayers and Values.playerColors.
                    pos2D = Get2Dfrom3D(playerManagerInterface.GetPlayers[collisionDetection.score.winnerConverted].position, 15);
                    centerText = playerScoreFont.MeasureString(strPlusPoints).X / 2;

                    ActivateItem(0, 120, strPlusPoints, pos2D.X - centerText, pos2D.Y, pos2D.X - centerText, pos2D.Y - 100,
                        Values.playerColors[collisionDetection.score.winnerConverted], 0.01f, levelUpFont, false);
                    playerManagerInterface.GetPlayers[collisionDetection.score.winnerConverted].AddPoints(100);
                    collisionDetection.score.winnerConverted = -1;

                }
                else if (collisionDetection.score.winnerCollected > -1)
                {
                    pos2D = Get2Dfrom3D(playerManagerInterface.GetPlayers[collisionDetection.score.winnerCollected].position, 15);
                    centerText = playerScoreFont.MeasureString(strPlusPoints).X / 2;

                    ActivateItem(0, 120, strPlusPoints, pos2D.X - centerText, pos2D.Y, pos2D.X - centerText, pos2D.Y - 100,
                        Values.playerColors[collisionDetection.score.winnerCollected], 0.01f, levelUpFont, false);
                    playerManagerInterface.GetPlayers[collisionDetection.score.winnerCollected].AddPoints(100);
                    collisionDetection.score.winnerCollected = -1;
                    
                }
                else if (collisionDetection.score.winnerHealed > -1)
                {
                    pos2D = Get2Dfrom3D(playerManagerInterface.GetPlayers[collisionDetection.score.winnerHealed].position, 15);
                    centerText = playerScoreFont.MeasureString(strPlusPoints).X / 2;

                    ActivateItem(0, 120, strPlusPoints, pos2D.X - centerText, pos2D.Y, pos2D.X - centerText, pos2D.Y - 100,
                        Values.playerColors[collisionDetection.score.winnerHealed], 0.01f, levelUpFont, false);
                    playerManagerInterface.GetPlayers[collisionDetection.score.winnerHealed].AddPoints(100);
                    collisionDetection.score.winnerHealed = -1;

                }
            }
#endregion
            // Runs only when the collision detector's level differs from the cached one.
            // levelNumber is 1-based for the boss table, so level 3 reads bossNames[2]; the upper
            // bound stops reading past the array's end.
            if (levelNumber != collisionDetection.levelNumber)
            {
                levelNumber = collisionDetection.levelNumber;
                strLevelNumber = "LEVEL " + levelNumber.ToString();

                if (levelNumber > -1 && levelNumber <= enemyManagerInterface.GetEnemyManager.bossNames.Length)
                {
                    bossName = enemyManagerInterface.GetEnemyManager.bossNames[levelNumber - 1];
                }
            }

            // The boss text is rebuilt only when health changes. The raw value is cached before a
            // negative health is clamped to 0, so after the clamp the next frame sees 0 against
            // the cached negative and rebuilds once more with 0.
            if (enemyManagerInterface.GetEnemyBoss.Count > 0 && bossHealth != enemyManagerInterface.GetEnemyBoss[0].health)
            {
                bossHealth = enemyManagerInterface.GetEnemyBoss[0].health;
                if (enemyManagerInterface.GetEnemyBoss[0].health < 0)
                {
                    enemyManagerInterface.GetEnemyBoss[0].health = 0;
                }

                // In state2 and state3 the text shows the whole pool, health over maxHealth.
                if (collisionDetection.state2 || collisionDetection.state3)
                {
                    strBossHealth = "BOSS  " + enemyManagerInterface.GetEnemyBoss[0].health + " / " + enemyManagerInterface.GetEnemyBoss[0].maxHealth;
                }
                else
                {
                    // Outside state2 and state3 only the top initialHealth part of the pool is
                    // shown. With maxHealth 1500 and initialHealth 500, health 1200 prints "BOSS
                    // 200 / 500", and health 1000 prints 0 / 500.
                    strBossHealth = "BOSS  " + (enemyManagerInterface.GetEnemyBoss[0].health - ((float)enemyManagerInterface.GetEnemyBoss[0].maxHealth - (float)enemyManagerInterface.GetEnemyBoss[0].initialHealth)) +
                        " / " + enemyManagerInterface.GetEnemyBoss[0].initialHealth;
                }

            }


            // Refreshes the four cached player strings, each only when its source value has
            // changed since it was last built. GetPlayers must hold at least four players.
            for (int i = 0; i < 4; i++)
            {

                // Remove(0, Length) empties the buffer in place, so the same StringBuilder is
                // reused instead of allocating a new string each frame.
                if (pHealthList[i] != playerManagerInterface.GetPlayers[i].health)
                {
                    pStrHealthList[i].Remove(0, pStrHealthList[i].Length);
                    pStrHealthList[i].Append(playerManagerInterface.GetPlayers[i].health);
                    pStrHealthList[i].Append(" / ");
                    pStrHealthList[i].Append(playerManagerInterface.GetPlayers[i].maxHealth);
                    pHealthList[i] = playerManagerInterface.GetPlayers[i].health;
                }

                if (pPowerList[i] != playerManagerInterface.GetPlayers[i].power)
                {
                    pStrPowerList[i].Remove(0, pStrPowerList[i].Length);
                    pStrPowerList[i].Append(playerManagerInterface.GetPlayers[i].power);
                    pStrPowerList[i].Append(" / ");
                    pStrPowerList[i].Append(playerManagerInterface.GetPlayers[i].maxPower);
                    pPowerList[i] = playerManagerInterface.GetPlayers[i].power;

                }

                if (pPhysicalList[i] != playerManagerInterface.GetPlayers[i].levelPhysical)
                {
                    pStrPhysicalList[i] = playerManagerInterface.GetPlayers[i].levelPhysical.ToString();
                    pPhysicalList[i] = playerManagerInterface.GetPlayers[i].levelPhysical;
                }

                if (pElectricList[i] != playerManagerInterface.GetPlayers[i].levelElectric)
                {
                    pStrElectricList[i] = playerManagerInterface.GetPlayers[i].levelElectric.ToString();
                    pElectricList[i] = playerManagerInterface.GetPlayers[i].levelElectric;
                }

                if (pPoisonList[i] != playerManagerInterface.GetPlayers[i].levelPoison)
                {
                    pStrPoisonList[i] = playerManagerInterface.GetPlayers[i].levelPoison.ToString();
                    pPoisonList[i] = playerManagerInterface.GetPlayers[i].levelPoison;
                }

                if (pRadiationList[i] != playerManagerInterface.GetPlayers[i].levelRadiation)
                {
                    pStrRadiationList[i] = playerManagerInterface.GetPlayers[i].levelRadiation.ToString();
                    pRadiationList[i] = playerManagerInterface.GetPlayers[i].levelRadiation;
                }

                // A change in either score or convertedCount triggers a rebuild, but only the
                // score is written into the text.
                if (pScoreList[i] != playerManagerInterface.GetPlayers[i].score || pConvertedCountList[i] != playerManagerInterface.GetPlayers[i].convertedCount)
                {
                    pStrScoreConvertList[i].Remove(0, pStrScoreConvertList[i].Length);
                    pStrScoreConvertList[i].Append(playerManagerInterface.GetPlayers[i].score);
                    pScoreList[i] = playerManagerInterface.GetPlayers[i].score;
                    pConvertedCountList[i] = playerManagerInterface.GetPlayers[i].convertedCount;
                }
            }


            // allInfected starts true and the loop below clears it as soon as a playing,
            // uninfected player is found.
            allInfected = true;

            for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
            {
                // A playing player flagged gameOver, while the collision detector is not in game
                // over, runs gameOverTimer and shows the game over image; after 10000 ms
                // playersDead is set.
                if (playerManagerInterface.GetPlayers[i].isPlaying && playerManagerInterface.GetPlayers[i].gameOver && !collisionDetection.gameOver)
                {
                    gameOverTimer += gameTime.ElapsedGameTime.Milliseconds;
                    onGameOverScreen = true;

                    if (gameOverTimer > 10000)
                    {
                        playersDead = true;
                    }
                }

                // Finding one healthy playing player resets gameOverTimer to 0 and stops the loop,
                // so players after it are not checked this frame.
                if (playerManagerInterface.GetPlayers[i].isPlaying && !playerManagerInterface.GetPlayers[i].isInfected)
                {
                    allInfected = false;
                    gameOverTimer = 0;
                    break;
                }
            }

            // With everyone infected the timer runs through three phases. Below
            // allRunAsInfectedTime (10000 ms) Draw shows the countdown. From 10000 to 15000 ms the
            // game over image shows. Past 15000 ms playersDead is set.
            if (allInfected && gameOverTimer > allRunAsInfectedTime + showGameOverScreenTime)
            {
                playersDead = true;
            }
            else if (allInfected && gameOverTimer >= allRunAsInfectedTime)
            {
                // Keeps counting while the game over image is shown, until the first branch above
                // takes over.
                gameOverTimer += gameTime.ElapsedGameTime.Milliseconds;
                onGameOverScreen = true;
            }
            else if (allInfected && gameOverTimer < allRunAsInfectedTime)
            {
                // On the first frame of the countdown oldLoseInX is primed to the starting value,
                // 10000 / 1000 - 0 = 10, so Draw does not treat the first second as a change and
                // reset the digit size.
                if (gameOverTimer < 1)
                {
                    oldLoseInX = (int)(allRunAsInfectedTime) / 1000 - (int)(gameOverTimer) / 1000;
                }
                gameOverTimer += gameTime.ElapsedGameTime.Milliseconds;
            }
            // Keyboard edge detection: each key acts only on the frame it goes down. The else-if
            // chain means at most one of these keys acts per frame.
            kState = Keyboard.GetState();
            // Space deals 50 damage to boss 0 when a boss exists.
            if (kState.IsKeyDown(Keys.Space) && oldKState.IsKeyUp(Keys.Space) && enemyManagerInterface.GetEnemyBoss.Count > 0)
            {
                enemyManagerInterface.GetEnemyBoss[0].Injure(50);
            }
            else if (kState.IsKeyDown(Keys.V) && oldKState.IsKeyUp(Keys.V))
            {
                // V, B, N and M give player 1 one full xpNextLvl worth of physical, poison,
                // electric or radiation experience; dividing by 1 and casting to int truncates any
                // fraction.
                playerManagerInterface.GetPlayers[0].xpPhysical += (int)(playerManagerInterface.GetPlayers[0].xpNextLvl / 1);
            }
            else if (kState.IsKeyDown(Keys.B) && oldKState.IsKeyUp(Keys.B))
            {
                playerManagerInterface.GetPlayers[0].xpPoison += (int)(playerManagerInterface.GetPlayers[0].xpNextLvl / 1);
            }
            else if (kState.IsKeyDown(Keys.N) && oldKState.IsKeyUp(Keys.N))
            {
                playerManagerInterface.GetPlayers[0].xpElectric += (int)(playerManagerInterface.GetPlayers[0].xpNextLvl / 1);
            }
            else if (kState.IsKeyDown(Keys.M) && oldKState.IsKeyUp(Keys.M))
            {
                playerManagerInterface.GetPlayers[0].xpRadiation += (int)(playerManagerInterface.GetPlayers[0].xpNextLvl / 1);
            }
            // Stored after all key tests so the next frame can tell a new press from a held key.
            oldKState = kState;

            // Add Poison Puffs
            if (enemyManagerInterface.GetEnemyBoss.Count > 0 && enemyManagerInterface.GetEnemyBoss[0].justLanded)
            {
                // When the boss lands it puffs poison at its centre and 20 units to either side
                // and shakes the camera. justLanded is cleared so this happens once per landing.
                spriteEffect.ActivatePoisonPuff(enemyManagerInterface.GetEnemyBoss[0].position + moveSmokeLeft);
                spriteEffect.ActivatePoisonPuff(enemyManagerInterface.GetEnemyBoss[0].position);
                spriteEffect.ActivatePoisonPuff(enemyManagerInterface.GetEnemyBoss[0].position + moveSmokeRight);
                cameraInterface.GetCamera.shaking = true;
                enemyManagerInterface.GetEnemyBoss[0].justLanded = false;

                // Every one of the first four players who is on the ground and not in spikeBall or
                // berserk is stunned by the landing, whether or not they are playing or infected.
                for (int i = 0; i < 4; i++)
                {
                    if (!playerManagerInterface.GetPlayers[i].inAir && !playerManagerInterface.GetPlayers[i].spikeBall && !playerManagerInterface.GetPlayers[i].berserk)
                    {
                        playerManagerInterface.GetPlayers[i].stunned = true;
                    }
                }
            }

            // Add Lightning
            if (weaponManagerInterface.GetWeaponManager.player5Lightning)
            {
                // When the weapon manager signals a lightning shot, every active tower fires while
                // the shot flag is set. Both flags are cleared afterwards, so each signal fires
                // the towers once.
                for (int i = 0; i < weaponManagerInterface.GetWeaponManager.electricTower.towers.Count; i++)
                {
                    if (weaponManagerInterface.GetWeaponManager.electricTower.shot && weaponManagerInterface.GetWeaponManager.electricTower.towers[i].active)
                    {
                        AddLightning(weaponManagerInterface.GetWeaponManager.electricTower.towers[i], weaponManagerInterface.GetWeaponManager.electricTower.towers[i].playerNumber);
                    }
                }

                weaponManagerInterface.GetWeaponManager.player5Lightning = false;
                weaponManagerInterface.GetWeaponManager.electricTower.shot = false;
            }

            // ACTIVATE DING BUBBLES
            for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
            {
                // Each player flag below starts a message or bubble and is then cleared, so the
                // event is shown once; the exception is notEnoughEnergy, which is cleared only
                // when a bubble is free.
                float halfTextWidth = 1;

                // The regeneration text appears 10 units above the player and rises 200 pixels in
                // white.
                if (playerManagerInterface.GetPlayers[i].justRegenerated)
                {
                    pos2D = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, 10);

                    ActivateItem(0, 40, playerManagerInterface.GetPlayers[i].regeneration, pos2D.X, pos2D.Y, pos2D.X, pos2D.Y - 200,
                        Color.White, 0.02f, regenerationFont, false);
                    playerManagerInterface.GetPlayers[i].justRegenerated = false;
                }

                // The new ability's name is shown uppercased above the player and tinted by
                // family: player colour 0 for charge, berserk and spikeball; 1 for the support
                // abilities; 2 for the towers and toxic dash; 3 for the ranged and bomb abilities.
                // A name in none of these lists stays white.
                if (playerManagerInterface.GetPlayers[i].switchedAbility)
                {
                    pos2D = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, 15);
                    halfTextWidth = playerScoreFont.MeasureString(playerManagerInterface.GetPlayers[i].abilityList[playerManagerInterface.GetPlayers[i].currentAbility]).X / 2;
                    Color color = Color.White;
                    string ability = playerManagerInterface.GetPlayers[i].abilityList[playerManagerInterface.GetPlayers[i].currentAbility];
                    if (ability == "charge" || ability == "berserk" || ability == "spikeball")
                    {
                        color = Values.playerColors[0];
                    }
                    else if (ability == "heal" || ability == "jolt" || ability == "juice" || ability == "boost")
                    {
                        color = Values.playerColors[1];
                    }
                    else if (ability == "poison tower" || ability == "splash tower" || ability == "melee tower" || ability == "stun tower" || ability == "toxic dash")
                    {
                        color = Values.playerColors[2];
                    }
                    else if (ability == "dash" || ability == "stun bomb" || ability == "grenade" || ability == "poison bomb" || ability == "poison ammo" || ability == "stun ammo" ||
                        ability == "piercing ammo" || ability == "nuke")
                    {
                        color = Values.playerColors[3];
                    }

                    ActivateItem(0, 60, playerManagerInterface.GetPlayers[i].abilityList[playerManagerInterface.GetPlayers[i].currentAbility].ToUpper(),
                        pos2D.X - halfTextWidth, pos2D.Y, pos2D.X - halfTextWidth, pos2D.Y - 100, color, 0.01f, levelUpFont, false);
                    playerManagerInterface.GetPlayers[i].switchedAbility = false;
                }

                // gotPowerUp codes: 1 full health, 2 full energy, 3 plus 100 points, 4 new quest.
                // Each shows its text rising 100 pixels and then resets the code to 0.
                if (playerManagerInterface.GetPlayers[i].gotPowerUp == 1)
                {
                    pos2D = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, 15);
                    halfTextWidth = playerScoreFont.MeasureString(strFullHealth).X / 2;

                    ActivateItem(0, 60, strFullHealth, pos2D.X - halfTextWidth, pos2D.Y, pos2D.X - halfTextWidth, pos2D.Y - 100,
                        Color.White, 0.01f, levelUpFont, false);
                    playerManagerInterface.GetPlayers[i].gotPowerUp = 0;
                }
                else if (playerManagerInterface.GetPlayers[i].gotPowerUp == 2)
                {
                    pos2D = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, 15);
                    halfTextWidth = playerScoreFont.MeasureString(strFullEnergy).X / 2;

                    ActivateItem(0, 60, strFullEnergy, pos2D.X - halfTextWidth, pos2D.Y, pos2D.X - halfTextWidth, pos2D.Y - 100,
                        Color.White, 0.01f, levelUpFont, false);
                    playerManagerInterface.GetPlayers[i].gotPowerUp = 0;
                }
                else if (playerManagerInterface.GetPlayers[i].gotPowerUp == 3)
                {
                    pos2D = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, 15);
                    halfTextWidth = playerScoreFont.MeasureString(strPlusPoints).X / 2;

                    ActivateItem(0, 60, strPlusPoints, pos2D.X - halfTextWidth, pos2D.Y, pos2D.X - halfTextWidth, pos2D.Y - 100,
                        Color.White, 0.01f, levelUpFont, false);
                    playerManagerInterface.GetPlayers[i].gotPowerUp = 0;
                }
                else if (playerManagerInterface.GetPlayers[i].gotPowerUp == 4)
                {
                    pos2D = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, 15);
                    halfTextWidth = playerScoreFont.MeasureString(questItemPlusPoints).X / 2;

                    ActivateItem(0, 60, questItemPlusPoints, pos2D.X - halfTextWidth, pos2D.Y, pos2D.X - halfTextWidth, pos2D.Y - 100,
                        Color.White, 0.01f, levelUpFont, false);
                    playerManagerInterface.GetPlayers[i].gotPowerUp = 0;
                }


                // Uses the first free low-health bubble. The flag is cleared even when all four
                // are busy, so that warning is skipped.
                if (playerManagerInterface.GetPlayers[i].healthLow)
                {
                    for (int j = 0; j < dingBubbleList.Count; j++)
                    {
                        if (dingBubbleList[j].type == 6 && !dingBubbleList[j].active)
                        {
                            dingBubbleList[j].ShowBubble(playerManagerInterface.GetPlayers[i]);
                            break;
                        }
                    }

                    playerManagerInterface.GetPlayers[i].healthLow = false;
                }

                // The flag is cleared only when a bubble is found, so a warning that finds no free
                // bubble is retried next frame. showingNoEnergyBubble blocks a second bubble for
                // the same player until something clears it.
                if (playerManagerInterface.GetPlayers[i].notEnoughEnergy && !playerManagerInterface.GetPlayers[i].showingNoEnergyBubble)
                {
                    for (int j = 0; j < dingBubbleList.Count; j++)
                    {
                        if (dingBubbleList[j].type == 7 && !dingBubbleList[j].active)
                        {
                            dingBubbleList[j].ShowBubble(playerManagerInterface.GetPlayers[i]);
                            playerManagerInterface.GetPlayers[i].notEnoughEnergy = false;
                            playerManagerInterface.GetPlayers[i].showingNoEnergyBubble = true;
                            break;
                        }
                    }
                }

                if (playerManagerInterface.GetPlayers[i].usedSupportingAbility)
                {
                    playerManagerInterface.GetPlayers[i].usedSupportingAbility = false;
                    spriteEffect.ActivateBoostPuff(playerManagerInterface.GetPlayers[i].position);
                }

                // Handles a level-up: a damage-type ding, an ability ding if abilities were
                // gained, a timing value, the gained lists cleared, the panel texture changed, and
                // the health text moved.
                if (playerManagerInterface.GetPlayers[i].gainedLevel)
                {
                    playerManagerInterface.GetPlayers[i].gainedLevel = false;
                    pos2D = Get2Dfrom3D(
                        playerManagerInterface.GetPlayers[i].position, 10);

                    // Picks the PlayerManager field for slot i (player1 to player4) so the gained
                    // lists can be cleared on it.
                    pl = playerManagerInterface.GetPlayerManager.player1;

                    if (i == 1)
                    {
                        pl = playerManagerInterface.GetPlayerManager.player2;
                    }

                    if (i == 2)
                    {
                        pl = playerManagerInterface.GetPlayerManager.player3;
                    }

                    if (i == 3)
                    {
                        pl = playerManagerInterface.GetPlayerManager.player4;
                    }


                    // If several gainedLevel flags are set at once, the last one checked wins;
                    // physical and poison together give levelInt 3 and LightGreen.
                    color = Color.White;
                    level = 0;
                    int levelInt = 0;

                    if (playerManagerInterface.GetPlayers[i].gainedLevelPhysical)
                    {
                        levelInt = 1;
                        color = Color.Red;
                        level = playerManagerInterface.GetPlayers[i].levelPhysical;
                    }
                    if (playerManagerInterface.GetPlayers[i].gainedLevelElectric)
                    {
                        levelInt = 2;
                        color = Color.Blue;
                        level = playerManagerInterface.GetPlayers[i].levelElectric;
                    }
                    if (playerManagerInterface.GetPlayers[i].gainedLevelPoison)
                    {
                        levelInt = 3;
                        color = Color.LightGreen;
                        level = playerManagerInterface.GetPlayers[i].levelPoison;
                    }
                    if (playerManagerInterface.GetPlayers[i].gainedLevelRadiation)
                    {
                        levelInt = 4;
                        color = Color.Yellow;
                        level = playerManagerInterface.GetPlayers[i].levelRadiation;
                    }

                    // Shows the ding bubble whose type matches levelInt; with no gainedLevel flag
                    // levelInt stays 0, which matches no bubble.
                    for (int j = 0; j < dingBubbleList.Count; j++)
                    {
                        if (dingBubbleList[j].type == levelInt && !dingBubbleList[j].active)
                        {
                            dingBubbleList[j].ShowBubble(playerManagerInterface.GetPlayers[i]);
                            break;
                        }
                    }

                    // An extra ability bubble appears only when the player's gainedAbilitiesList
                    // is not empty at this point.
                    if (playerManagerInterface.GetPlayers[i].gainedAbilitiesList.Count > 0)
                    {
                        for (int j = 0; j < dingBubbleList.Count; j++)
                        {
                            if (dingBubbleList[j].type == 5 && !dingBubbleList[j].active)
                            {
                                dingBubbleList[j].ShowBubble(playerManagerInterface.GetPlayers[i]);

                                break;
                            }
                        }
                    }

                    // delay starts at 60 and grows by 30 per gained attribute and per gained
                    // ability; two attributes and one ability give 150.
                    gainedHealth = playerManagerInterface.GetPlayers[i].maxHealth - playerManagerInterface.GetPlayers[i].oldMaxHealth;
                    delay = 60;

                    for (int j = 0; j < pl.gainedAttributeList.Count; j++)
                    {
                        delay += 30;
                    }

                    // Both gained lists are cleared after counting so the next level-up starts
                    // empty.
                    pl.gainedAttributeList.Clear();

                    for (int j = 0; j < pl.gainedAbilitiesList.Count; j++)
                    {
                        delay += 30;
                    }

                    pl.gainedAbilitiesList.Clear();


                    // Change the level symbol when reaching level 13
                    if (playerManagerInterface.GetPlayers[i].highestState == 1)
                    {
                        // highestState picks the panel for the damage type: 1 physical, 2
                        // electricity, 3 poison, 4 radiation. A level above 12 in that type
                        // switches to the second texture of the pair. Any other state leaves the
                        // panel unchanged.
                        currentGui[i] = guiList[1];

                        if (playerManagerInterface.GetPlayers[i].levelPhysical > 12)
                        {
                            currentGui[i] = guiList[2];
                        }
                    }
                    else if (playerManagerInterface.GetPlayers[i].highestState == 2)
                    {
                        currentGui[i] = guiList[3];

                        if (playerManagerInterface.GetPlayers[i].levelElectric > 12)
                        {
                            currentGui[i] = guiList[4];
                        }
                    }
                    else if (playerManagerInterface.GetPlayers[i].highestState == 3)
                    {
                        currentGui[i] = guiList[5];

                        if (playerManagerInterface.GetPlayers[i].levelPoison > 12)
                        {
                            currentGui[i] = guiList[6];
                        }
                    }
                    else if (playerManagerInterface.GetPlayers[i].highestState == 4)
                    {
                        currentGui[i] = guiList[7];

                        if (playerManagerInterface.GetPlayers[i].levelRadiation > 12)
                        {
                            currentGui[i] = guiList[8];
                        }
                    }
                    // Builds "max/max" to measure the widest health text. The text's right edge is
                    // then placed 580 unscaled panel pixels from the panel's left, so a larger
                    // maxHealth moves the text left instead of spilling past the bar.
                    strBuilder.Remove(0, strBuilder.Length);
                    strBuilder.Append(playerManagerInterface.GetPlayers[i].maxHealth);
                    strBuilder.Append("/");
                    strBuilder.Append(playerManagerInterface.GetPlayers[i].maxHealth);
                    playerHealthPos[i] = guiPos[i] + new Vector2(580 * guiScale - guiFont.MeasureString(strBuilder).X * guiScale, 45 * guiScale);
                    // All four type flags are cleared together so the next level-up starts from a
                    // clean set.
                    playerManagerInterface.GetPlayers[i].gainedLevelPhysical = false;
                    playerManagerInterface.GetPlayers[i].gainedLevelElectric = false;
                    playerManagerInterface.GetPlayers[i].gainedLevelPoison = false;
                    playerManagerInterface.GetPlayers[i].gainedLevelRadiation = false;
                }
            }

            // Each pending damage number becomes a floating message that rises 200 pixels in its
            // own colour, showing the resisted text when boolResist is set.
            for (int i = 0; i < collisionDetection.damageItemList.Count; i++)
            {
                // The loop stops at the first inactive entry, so active damage items must sit at
                // the front of the list to be shown.
                if (!collisionDetection.damageItemList[i].active)
                {
                    break;
                }
                pos2D = Get2Dfrom3D(collisionDetection.damageItemList[i].position, 10);

                if (collisionDetection.damageItemList[i].active)
                {
                    if (!collisionDetection.damageItemList[i].boolResist)
                    {
                        ActivateItem(0, 60, collisionDetection.damageItemList[i].number,
                            pos2D.X, pos2D.Y, pos2D.X, pos2D.Y - 200, collisionDetection.damageItemList[i].color, 0.1f, guiFont, false);
                    }
                    else
                    {
                        ActivateItem(0, 60, collisionDetection.damageItemList[i].resisted,
                            pos2D.X, pos2D.Y, pos2D.X, pos2D.Y - 200, collisionDetection.damageItemList[i].color, 0.1f, guiFont, false);
                    }
                }
                // Marking the entry inactive makes each damage number show only once.
                collisionDetection.damageItemList[i].active = false;
            }

            // Active bolts update themselves; any bolt whose lifetime has dropped below 1 is
            // switched off, so its slot can be reused by AddLightning.
            for (int i = 0; i < lightningList.Count; i++)
            {
                if (lightningList[i].active)
                {
                    lightningList[i].Update();
                }

                if (lightningList[i].lifetime < 1)
                {
                    lightningList[i].active = false;
                }
            }

            int pCount = 0;
            int infectedCount = 0;

            for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
            {
                if (playerManagerInterface.GetPlayers[i].isPlaying)
                {
                    pCount++;
                }
                if (playerManagerInterface.GetPlayers[i].isInfected)
                {
                    infectedCount++;
                }
            }

            // Bubble lifecycle, counted in frames: startTime counts down first, then lifetime
            // counts down while the bubble shows, and the bubble switches off when lifetime drops
            // below 1.
            for (int i = 0; i < dingBubbleList.Count; i++)
            {
                if (dingBubbleList[i].active && dingBubbleList[i].startTime < 1)
                {
                    // A low-health bubble (type 6) stops ageing while the player's health is below
                    // one fifth of maxHealth; with maxHealth 100 it stays on screen until health
                    // reaches 20.
                    if (dingBubbleList[i].type != 6)
                    {
                        dingBubbleList[i].lifetime--;
                    }
                    else if (dingBubbleList[i].player.health >= dingBubbleList[i].player.maxHealth / 5)
                    {
                        dingBubbleList[i].lifetime--;
                    }
                    
                    if (dingBubbleList[i].lifetime < 1)
                    {
                        dingBubbleList[i].active = false;
                    }
                    else
                    {
                        // Scale bubbles
                        float bubbleScale = 1 - (cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ;

                        // The scale shrinks as the camera moves back and is floored at 0.5. With
                        // maxZ 400, camera Z 100 gives 1 and Z 300 gives 0.5.
                        if (bubbleScale < 0.5f)
                        {
                            bubbleScale = 0.5f;
                        }

                        // The camera scale is applied to each bubble's own starting scale.
                        dingBubbleList[i].scale = dingBubbleList[i].initialScale * bubbleScale;

                        // In the second half of its life a bubble shrinks linearly to zero. With
                        // initialLifetime 60 and lifetime 15, the scale drops by initialScale / 30
                        // * 15, which is half of initialScale.
                        if (dingBubbleList[i].lifetime < dingBubbleList[i].initialLifetime / 2)
                        {
                            dingBubbleList[i].scale -= (dingBubbleList[i].initialScale / (dingBubbleList[i].initialLifetime / 2) * (dingBubbleList[i].initialLifetime / 2 - dingBubbleList[i].lifetime));
                        }

                        // Clamped because the shrink term is based on initialScale, not the
                        // camera-scaled value, and could push the scale below zero.
                        if (dingBubbleList[i].scale < 0)
                        {
                            dingBubbleList[i].scale = 0;
                        }
                    }


                }
                else if (dingBubbleList[i].active && dingBubbleList[i].startTime > 0)
                {
                    // Bubbles still waiting count down their start delay and are neither drawn nor
                    // aged.
                    dingBubbleList[i].startTime--;
                }
            }
            // Kill rewards are processed after the rest of the frame's HUD work.
            CountPoints();

            // base.Update is not reached on the frames where the game-over hold returns early.
            base.Update(gameTime);
        }

        /// <summary>
        /// Creates and appends a new Lightning for a player shot and registers a hit box with the
        /// collision detector. The box is 100 units to the left for shootingDirection 1 or to the
        /// right for 2, 10 units high and 4 deep. Damage uses levelElectric + 1 and the box lasts
        /// for the new bolt's lifetime.
        /// </summary>
        private void AddLightning(Player player, int playerNumber)
        {
            Lightning lightning = new Lightning(this.Game, spriteBatch);
            lightningList.Add(lightning);

            if (player.shootingDirection == 1)
            {
                collisionDetection.AddElectricBB(playerNumber, lightning.lifetime,
                    player.levelElectric + 1, new Vector3(player.position.X - 100, player.position.Y, -2),
                    new Vector3(player.position.X, player.position.Y + 10, 2));
            }
            else if (player.shootingDirection == 2)
            {
                collisionDetection.AddElectricBB(playerNumber, lightning.lifetime,
                    player.levelElectric + 1, new Vector3(player.position.X, player.position.Y, -2),
                    new Vector3(player.position.X + 100, player.position.Y + 10, 2));
            }
            
        }

        /// <summary>
        /// Fires a pooled bolt from a tower. It takes the first inactive bolt, starts it 6 units
        /// above the tower in the tower's direction, and registers a 100 by 20 unit hit box on that
        /// side. playerNumber is 1-based, so player 1's electric level is read from GetPlayers[0].
        /// </summary>
        private void AddLightning(TowerObject playertower, int playerNumber)
        {
            // pos is declared outside the loop so the bolt it picks is still known for the hit box
            // lifetime below.
            int pos = 0;
            for (pos = 0; pos < lightningList.Count; pos++)
            {
                if (!lightningList[pos].active)
                {
                    lightningList[pos].Activate(playertower.position + new Vector3(0, 6, 0), playertower.direction);
                    break;
                }
            }
            
            // Direction 1 puts the box to the left of the tower and direction 2 to the right; any
            // other value registers no hit box.
            if (playertower.direction == 1)
            {
                collisionDetection.AddElectricBB(playerNumber, lightningList[pos].lifetime,
                    playerManagerInterface.GetPlayers[playerNumber - 1].levelElectric, new Vector3(playertower.position.X - 100, playertower.position.Y, -2),
                    new Vector3(playertower.position.X, playertower.position.Y + 20, 2));
            }
            else if (playertower.direction == 2)
            {
                collisionDetection.AddElectricBB(playerNumber, lightningList[pos].lifetime,
                    playerManagerInterface.GetPlayers[playerNumber - 1].levelElectric, new Vector3(playertower.position.X, playertower.position.Y, -2),
                    new Vector3(playertower.position.X + 100, playertower.position.Y + 20, 2));
            }
        }

        /// <summary>
        /// Turns the collision detector's kill list into rewards, then empties it so each kill is
        /// counted once. Uninfected kills credit each player's damage share, give every player the
        /// same XP, and give the killer one conversion and 5 points. Every entry, infected or not,
        /// leaves a smoke puff.
        /// </summary>
        private void CountPoints()
        {
            for (int i = 0; i < collisionDetection.killedList.Count; i++)
            {
                if (!collisionDetection.killedList[i].infected)
                {
                    // damageByPlayerOld is indexed 0 to 3 for players 1 to 4, so each player is
                    // credited with their own share.
                    playerManagerInterface.GetPlayerManager.player1.IncreaseDamageDone(collisionDetection.killedList[i].damageByPlayerOld[0]);
                    playerManagerInterface.GetPlayerManager.player2.IncreaseDamageDone(collisionDetection.killedList[i].damageByPlayerOld[1]);
                    playerManagerInterface.GetPlayerManager.player3.IncreaseDamageDone(collisionDetection.killedList[i].damageByPlayerOld[2]);
                    playerManagerInterface.GetPlayerManager.player4.IncreaseDamageDone(collisionDetection.killedList[i].damageByPlayerOld[3]);

                    // All four players receive the full rewardXpOld, whether or not they dealt
                    // damage.
                    playerManagerInterface.GetPlayerManager.player1.AddXP(collisionDetection.killedList[i].rewardXpOld);
                    playerManagerInterface.GetPlayerManager.player2.AddXP(collisionDetection.killedList[i].rewardXpOld);
                    playerManagerInterface.GetPlayerManager.player3.AddXP(collisionDetection.killedList[i].rewardXpOld);
                    playerManagerInterface.GetPlayerManager.player4.AddXP(collisionDetection.killedList[i].rewardXpOld);
                }

                position3D = viewport.Project(collisionDetection.killedList[i].oldPosition, cameraInterface.GetCamera.projection, cameraInterface.GetCamera.view, Matrix.Identity);


                // killedByPlayer is 1-based; a value outside 1 to 4 gives no conversion or points.
                if (!collisionDetection.killedList[i].infected)
                {
                    if (collisionDetection.killedList[i].killedByPlayer == 1)
                    {
                        playerManagerInterface.GetPlayers[0].convertedCount++;
                        playerManagerInterface.GetPlayerManager.player1.AddPoints(5);
                    }
                    else if (collisionDetection.killedList[i].killedByPlayer == 2)
                    {

                        playerManagerInterface.GetPlayers[1].convertedCount++;
                        playerManagerInterface.GetPlayerManager.player2.AddPoints(5);
                    }
                    else if (collisionDetection.killedList[i].killedByPlayer == 3)
                    {
                        playerManagerInterface.GetPlayers[2].convertedCount++;
                        playerManagerInterface.GetPlayerManager.player3.AddPoints(5);
                    }
                    else if (collisionDetection.killedList[i].killedByPlayer == 4)
                    {
                        playerManagerInterface.GetPlayers[3].convertedCount++;
                        playerManagerInterface.GetPlayerManager.player4.AddPoints(5);
                    }
                }
            }

            for (int i = 0; i < collisionDetection.killedList.Count; i++)
            {
                spriteEffect.ActivateSmokePuff(collisionDetection.killedList[i].oldPosition);
            }

            // Clearing here stops the next frame from awarding the same kills again.
            collisionDetection.killedList.Clear();
        }

        /// <summary>
        /// Counts how many of the four playing flags are set, giving 0 to 4. Draw uses it to tell
        /// single-player from multiplayer.
        /// </summary>
        private int CountPlayers()
        {
            int count = 0;

            if (playerManagerInterface.GetPlayerManager.player1Playing)
            {
                count++;
            }
            if (playerManagerInterface.GetPlayerManager.player2Playing)
            {
                count++;
            }
            if (playerManagerInterface.GetPlayerManager.player3Playing)
            {
                count++;
            }
            if (playerManagerInterface.GetPlayerManager.player4Playing)
            {
                count++;
            }

            return count;
        }

        /// <summary>
        /// Converts a world position raised by yPos to screen pixels using the camera's projection
        /// and view and an identity world matrix. Depth is dropped.
        /// </summary>
        private Vector2 Get2Dfrom3D(Vector3 modelPosition, float yPos)
        {
            // modelPosition is a struct parameter, so raising Y here does not move the caller's
            // vector.
            modelPosition.Y += yPos;
            position3D = viewport.Project(modelPosition, cameraInterface.GetCamera.projection, cameraInterface.GetCamera.view, Matrix.Identity);
            get2Dfrom3D.X = position3D.X;
            get2Dfrom3D.Y = position3D.Y;
            return get2Dfrom3D;
        }

        /// <summary>
        /// Same projection, with a full 3D offset instead of a height.
        /// </summary>
        private Vector2 Get2Dfrom3D(Vector3 modelPosition, Vector3 positionChange)
        {
            position3D = viewport.Project(modelPosition + positionChange, cameraInterface.GetCamera.projection, cameraInterface.GetCamera.view, Matrix.Identity);
            get2Dfrom3D.X = position3D.X;
            get2Dfrom3D.Y = position3D.Y;
            return get2Dfrom3D;
        }

        /// <summary>
        /// Draws the HUD in separate SpriteBatch passes. Game over gets its own short path.
        /// Otherwise the passes are: the win banner; panels, arrows, tower bars, names and stun
        /// labels; the boss bar and projectiles; bubbles, messages and prompts; lightning and
        /// effects; finally the game over or countdown overlay. Device states are restored at the
        /// end.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Nothing is drawn while paused.
            if (paused)
            {
                return;
            }
            
            if (collisionDetection.gameOver)
            {

                // At game over each infected enemy gets the credit bubble with its own index,
                // placed so the bubble's horizontal centre sits near the enemy and its bottom just
                // above it.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                for (int i = 0; i < enemyManagerInterface.GetEnemyBacList.Count; i++)
                {
                    if (enemyManagerInterface.GetEnemyBacList[i].infected)
                    {
                        get2Dfrom3D = Get2Dfrom3D(enemyManagerInterface.GetEnemyBacList[i].position, 0);
                        creditRect.X = (int)(get2Dfrom3D.X - creditRect.Width * 0.45f);
                        creditRect.Y = (int)(get2Dfrom3D.Y - creditRect.Height * 1.05f);

                        if (i < creditBubbles.Count)
                        {
                            spriteBatch.Draw(creditBubbles[i], creditRect, Color.White);
                        }
                    }
                }
                spriteBatch.End();

                // The thank-you text appears once allOverTimer passes 100 ms, which Update only
                // advances after the 5000 ms hold.
                if (allOverTimer > 100)
                {
                    spriteBatch.Begin();
                    spriteBatch.DrawString(playerScoreFont, thankYouStr, thankYouStrPos, Color.HotPink,
                        0f, new Vector2(0), thankScale, SpriteEffects.None, 0);

                    spriteBatch.DrawString(playerScoreFont, forPlayingStr, forPlayingStrPos, Color.HotPink,
                        0f, new Vector2(0), thankScale, SpriteEffects.None, 0);
                    spriteBatch.End();
                }

                // Returning here skips the normal HUD and the device state reset at the end of
                // this method.
                return;
            }

            base.Draw(gameTime);

            if (spriteBatch == null)
            {
                return;
            }

            // Additive blending makes the win banner brighten the scene behind it.
            if (collisionDetection.gameWon)
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
                spriteBatch.Draw(youWonTex, youWonRect, Color.White);
                spriteBatch.End();
            }

            // This pass draws panels, off-screen arrows, extra lives (single player only), tower
            // bars, names and stun labels.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            DrawNewGui();
            IsPlayerOutside();
            IsSecQuestItemOutside();
            IsPriQuestItemOutside();
            if (collisionDetection.areaCleared && !collisionDetection.state2)
            {
                // The first teleport arrow shows only after the area is cleared and before state2.
                IsTeleportOutside();
            }
            if (collisionDetection.state3 && !collisionDetection.quiz.questing && collisionDetection.quiz.done)
            {
                // The second teleport arrow shows in state3 once the quiz is done and not running.
                IsTeleport2Outside();
            }
            if (CountPlayers() == 1)
            {
                DrawExtraLives();
            }

            byte red = 100, blue = 100, green = 100;
            float barW = 0;

            if (barW > barWidthTower)
            {
                barW = barWidthTower;
            }

            // A tower loading bar appears above each playing player whose towerLoadingValue is
            // above 0. It shrinks with camera distance and is floored at 0.3 of full size.
            for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
            {
                if (playerManagerInterface.GetPlayers[i].isPlaying)
                {
                    if (playerManagerInterface.GetPlayers[i].towerLoadingValue > 0)
                    {
                        float barScale = 1 - (cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ;

                        if (barScale < 0.3f)
                        {
                            barScale = 0.3f;
                        }

                        pos2D = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, 15 * playerManagerInterface.GetPlayers[i].sizeBonus);
                        barBgRect.X = (int)(pos2D.X);
                        barBgRect.Y = (int)(pos2D.Y);
                        barBgRect.Width = (int)((barWidthTower + 2 * borderThicknessTower)*barScale);
                        barBgRect.Height = (int)((barHeightTower + 2 * borderThicknessTower)*barScale);
                        // Shifting by half the width centres the background on the player.
                        barBgRect.X -= barBgRect.Width / 2;

                        spriteBatch.Draw(healthBarBG, barBgRect, Color.White);

                        red = 255;
                        green = 255;
                        blue = 255;

                        // The bar starts white and the tower type sets which channels follow the
                        // loading value. Melee keeps red and raises green and blue, so it goes
                        // from red to white. Stun keeps blue (blue to white), poison keeps green
                        // (green to white), and splash keeps red and green (yellow to white).
                        if (playerManagerInterface.GetPlayers[i].abilityList[playerManagerInterface.GetPlayers[i].currentAbility] == "melee tower")
                        {
                            green = (byte)(playerManagerInterface.GetPlayers[i].towerLoadingValue * 255);
                            blue = (byte)(playerManagerInterface.GetPlayers[i].towerLoadingValue * 255);
                        }
                        else if (playerManagerInterface.GetPlayers[i].abilityList[playerManagerInterface.GetPlayers[i].currentAbility] == "stun tower")
                        {
                            red = (byte)(playerManagerInterface.GetPlayers[i].towerLoadingValue * 255);
                            green = (byte)(playerManagerInterface.GetPlayers[i].towerLoadingValue * 255);
                        }
                        else if (playerManagerInterface.GetPlayers[i].abilityList[playerManagerInterface.GetPlayers[i].currentAbility] == "poison tower")
                        {
                            red = (byte)(playerManagerInterface.GetPlayers[i].towerLoadingValue * 255);
                            blue = (byte)(playerManagerInterface.GetPlayers[i].towerLoadingValue * 255);
                        }
                        else if (playerManagerInterface.GetPlayers[i].abilityList[playerManagerInterface.GetPlayers[i].currentAbility] == "splash tower")
                        {
                            blue = (byte)(playerManagerInterface.GetPlayers[i].towerLoadingValue * 255);
                        }
                        if (red > 255)
                        {
                            red = 255;
                        }
                        if (green > 255)
                        {
                            green = 255;
                        }
                        if (blue > 255)
                        {
                            blue = 255;
                        }
                        barColor = new Color(red, green, blue);

                        // The fill width is the loading value times the full width, capped at the
                        // full width; a value of 0.5 fills half of barWidthTower before the camera
                        // scale.
                        barW = playerManagerInterface.GetPlayers[i].towerLoadingValue * barWidthTower;

                        if (barW > barWidthTower)
                        {
                            barW = barWidthTower;
                        }

                        barFrontRect.X = (int)pos2D.X + borderThicknessTower;
                        barFrontRect.Y = (int)pos2D.Y + borderThicknessTower;
                        barFrontRect.Width = (int)(barW * barScale);
                        barFrontRect.Height = (int)(barHeightTower * barScale);
                        // The fill uses the background's half-width, so it starts at the
                        // background's left edge plus the border.
                        barFrontRect.X -= barBgRect.Width / 2;

                        spriteBatch.Draw(healthBar, barFrontRect, barColor);
                    }

                    if (playerManagerInterface.GetPlayers[i].showName)
                    {
                        // The name is drawn twice: a black copy offset by (-2, 2) as a shadow,
                        // then the player's colour on top.
                        pos2D = Get2Dfrom3D(
                            playerManagerInterface.GetPlayers[i].position, 15 * playerManagerInterface.GetPlayers[i].sizeBonus);
                        pos2D.X -= moveNameArray[i];

                        spriteBatch.DrawString(playerScoreFont, playerNames[i], pos2D + new Vector2(-2, 2), Color.Black,
                            0, new Vector2(0), worldScale * 1.5f, SpriteEffects.None, 0);
                        spriteBatch.DrawString(playerScoreFont, playerNames[i], pos2D, playerColors[i], 0,
                            new Vector2(0), worldScale * 1.5f, SpriteEffects.None, 0);
                    }

                    // Stunned players who are not infected get a STUNNED label with a purple
                    // shadow.
                    if (playerManagerInterface.GetPlayers[i].stunned && !playerManagerInterface.GetPlayers[i].isInfected)
                    {
                        pos2D = Get2Dfrom3D(
                            playerManagerInterface.GetPlayers[i].position, 15 * playerManagerInterface.GetPlayers[i].sizeBonus);
                        pos2D.X -= moveStunnedText;

                        spriteBatch.DrawString(playerScoreFont, stunnedString, pos2D + new Vector2(-2, 2), Color.Purple,
                            0, new Vector2(0), worldScale * 1.5f, SpriteEffects.None, 0);
                        spriteBatch.DrawString(playerScoreFont, stunnedString, pos2D, Color.White, 0,
                            new Vector2(0), worldScale * 1.5f, SpriteEffects.None, 0);
                    }
                }
            }

            spriteBatch.End();

            // A default-blend pass for the boss bar, boss portrait and projectiles.
            spriteBatch.Begin();

            // Clamps a negative boss health before the bar width is worked out from it.
            if (enemyManagerInterface.GetEnemyBoss.Count > 0 && enemyManagerInterface.GetEnemyBoss[0].health < 0)
            {
                enemyManagerInterface.GetEnemyBoss[0].health = 0;

            }
            // The boss bar appears only when the camera is closer than Z 270 and a boss exists.
            if (cameraInterface.GetCamera.cameraPosition.Z < 270 && enemyManagerInterface.GetEnemyBoss.Count > 0)
            {
                // In state2 and state3 the bar fills by health over maxHealth. The colour starts
                // at full red and yellow at full health, and the yellow part fades toward red as
                // health drops.
                if (collisionDetection.state2 || collisionDetection.state3)
                {
                    blue = (byte)(250f * ((float)(enemyManagerInterface.GetEnemyBoss[0].health) / (float)(enemyManagerInterface.GetEnemyBoss[0].maxHealth)));
                    red = 250;
                    green = 0;
                    barW = (float)(enemyManagerInterface.GetEnemyBoss[0].health) / (float)(enemyManagerInterface.GetEnemyBoss[0].maxHealth) * bossBarMaxLength;

                    if (barW > bossBarMaxLength)
                    {
                        barW = bossBarMaxLength;
                    }
                }
                else
                {
                    // Outside state2 and state3 the bar measures only the top initialHealth of the
                    // pool at 400 * worldScale pixels. With maxHealth 1500, initialHealth 500 and
                    // health 1250 it fills half of that width, capped at bossBarMaxLength.
                    blue = 250;
                    red = (byte)(250 - (byte)(250f * ((enemyManagerInterface.GetEnemyBoss[0].health - ((float)(enemyManagerInterface.GetEnemyBoss[0].maxHealth) - (float)(enemyManagerInterface.GetEnemyBoss[0].initialHealth)))
                            / (enemyManagerInterface.GetEnemyBoss[0].initialHealth))));
                    green = 0;
                    barW = (enemyManagerInterface.GetEnemyBoss[0].health - ((float)(enemyManagerInterface.GetEnemyBoss[0].maxHealth) - (float)(enemyManagerInterface.GetEnemyBoss[0].initialHealth)))
                    / (enemyManagerInterface.GetEnemyBoss[0].initialHealth) * 400 * worldScale;
                    if (barW > bossBarMaxLength)
                    {
                        barW = bossBarMaxLength;
                    }
                }
                
                // Arguments are passed as (red, blue, green), so the value held in blue sets the
                // green channel.
                barColor = new Color(red, blue, green);
                barFrontRect.X = (int)bossBarPos.X;
                barFrontRect.Y = (int)bossBarPos.Y;
                barFrontRect.Height = bossBarHeight;

                // While the hurt-the-boss quest is active, bar and text show only in frames 31 to
                // 59, 91 to 119 and 151 to 179 of the quest blink timer, and from frame 211 on.
                // That gives three blinks and then a steady display.
                if (hurtTheBossQuest)
                {
                    if (guiPQuestBlinkTimer > 30 && guiPQuestBlinkTimer < 60 || (guiPQuestBlinkTimer > 90 && guiPQuestBlinkTimer < 120) || (guiPQuestBlinkTimer > 150 && guiPQuestBlinkTimer < 180) || guiPQuestBlinkTimer > 210)
                    {
                        barFrontRect.Width = bossBarMaxLength;
                        spriteBatch.Draw(healthBar, barFrontRect, Color.Gray);
                        barFrontRect.Width = (int)barW;
                        spriteBatch.Draw(healthBar, barFrontRect, barColor);

                        spriteBatch.DrawString(playerScoreFont, strBossHealth, new Vector2((int)bossBarPos.X + 30 * worldScale, (int)bossBarPos.Y + 5 * worldScale), mattBlack,
                            0, new Vector2(0), worldScale * 1.1f, SpriteEffects.None, 0);
                    }
                }
                else
                {
                    barFrontRect.Width = bossBarMaxLength;
                    spriteBatch.Draw(healthBar, barFrontRect, Color.Gray);
                    barFrontRect.Width = (int)barW;
                    spriteBatch.Draw(healthBar, barFrontRect, barColor);

                    spriteBatch.DrawString(playerScoreFont, strBossHealth, new Vector2((int)bossBarPos.X + 30 * worldScale, (int)bossBarPos.Y + 4*worldScale), mattBlack,
                        0, new Vector2(0), worldScale * 1.1f, SpriteEffects.None, 0);
                }

                // The portrait follows the same blink windows as the bar, and the boss name is
                // drawn over it.
                if (enemyManagerInterface.GetEnemyBoss.Count > 0)
                {
                    if (hurtTheBossQuest)
                    {
                        if (guiPQuestBlinkTimer > 30 && guiPQuestBlinkTimer < 60 || (guiPQuestBlinkTimer > 90 && guiPQuestBlinkTimer < 120) || (guiPQuestBlinkTimer > 150 && guiPQuestBlinkTimer < 180) || guiPQuestBlinkTimer > 210)
                        {
                            // Portrait choice: the dance image outside state2 and state3. In
                            // state2, full health above half of maxHealth and low health at or
                            // below half. In state3 the no-health image only for a dead boss on
                            // animation clip 10. The good image otherwise.
                            if (!collisionDetection.state2 && !collisionDetection.state3)
                            {
                                spriteBatch.Draw(guiBossList[0], guiBossRect, Color.White);
                            }
                            else if (collisionDetection.state2 && !collisionDetection.state3 && enemyManagerInterface.GetEnemyBoss[0].health > enemyManagerInterface.GetEnemyBoss[0].maxHealth / 2)
                            {
                                spriteBatch.Draw(guiBossList[1], guiBossRect, Color.White);
                            }
                            else if (collisionDetection.state2 && !collisionDetection.state3 && enemyManagerInterface.GetEnemyBoss[0].health <= enemyManagerInterface.GetEnemyBoss[0].maxHealth / 2)
                            {
                                spriteBatch.Draw(guiBossList[3], guiBossRect, Color.White);
                            }
                            else if (collisionDetection.state3 && enemyManagerInterface.GetEnemyBoss[0].health < 1 && enemyManagerInterface.GetEnemyBoss[0].activeAnimationClipIndex == 10)
                            {
                                spriteBatch.Draw(guiBossList[4], guiBossRect, Color.White);
                            }
                            else
                            {
                                spriteBatch.Draw(guiBossList[2], guiBossRect, Color.White);
                            }
                            spriteBatch.DrawString(playerScoreFont, bossName, levelNumberPos, Color.Black,
                                0, new Vector2(0), worldScale, SpriteEffects.None, 0);
                        }
                    }
                    else
                    {
                        if (!collisionDetection.state2 && !collisionDetection.state3)
                        {
                            spriteBatch.Draw(guiBossList[0], guiBossRect, Color.White);
                        }
                        else if (collisionDetection.state2 && !collisionDetection.state3 && enemyManagerInterface.GetEnemyBoss[0].health > enemyManagerInterface.GetEnemyBoss[0].maxHealth / 2)
                        {
                            spriteBatch.Draw(guiBossList[1], guiBossRect, Color.White);
                        }
                        else if (collisionDetection.state2 && !collisionDetection.state3 && enemyManagerInterface.GetEnemyBoss[0].health <= enemyManagerInterface.GetEnemyBoss[0].maxHealth / 2)
                        {
                            spriteBatch.Draw(guiBossList[3], guiBossRect, Color.White);
                        }
                        else if (collisionDetection.state3 && enemyManagerInterface.GetEnemyBoss[0].health < 1 && enemyManagerInterface.GetEnemyBoss[0].activeAnimationClipIndex == 10)
                        {
                            spriteBatch.Draw(guiBossList[4], guiBossRect, Color.White);
                        }
                        else 
                        {
                            spriteBatch.Draw(guiBossList[2], guiBossRect, Color.White);
                        }
                        spriteBatch.DrawString(playerScoreFont, bossName, levelNumberPos, Color.Black,
                            0, new Vector2(0), worldScale, SpriteEffects.None, 0);
                    }
                }
            }

            // Each active acid ball is drawn with its top-left at the projected point. Its size is
            // a third of the acid texture width times the camera scale (floored at 0.3) and
            // worldScale; both sides use Width, so the rectangle is square.
            for (int i = 0; i < collisionDetection.acidList.Count; i++)
            {
                if (collisionDetection.acidList[i].active)
                {
                    pos2D = Get2Dfrom3D(collisionDetection.acidList[i].position, new Vector3(0));
                    acidRect.X = (int)(pos2D.X);
                    acidRect.Y = (int)(pos2D.Y);
                    float scale = 1 - (cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ;

                    if (scale < 0.3f)
                    {
                        scale = 0.3f;
                    }
                    acidRect.Width = (int)(acidTexture.Width * scale / 3 * worldScale);
                    acidRect.Height = (int)(acidTexture.Width * scale / 3 * worldScale);
                    spriteBatch.Draw(acidTexture, acidRect, Color.White);
                }
            }

            // Spit balls reuse the acid rectangle and the acid texture's size but draw the spit
            // texture.
            for (int i = 0; i < collisionDetection.bacteriaSpitList.Count; i++)
            {
                if (collisionDetection.bacteriaSpitList[i].active)
                {
                    pos2D = Get2Dfrom3D(collisionDetection.bacteriaSpitList[i].position, new Vector3(0));
                    acidRect.X = (int)(pos2D.X);
                    acidRect.Y = (int)(pos2D.Y);
                    float scale = 1 - (cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ;

                    if (scale < 0.3f)
                    {
                        scale = 0.3f;
                    }
                    acidRect.Width = (int)(acidTexture.Width * scale / 3 * worldScale);
                    acidRect.Height = (int)(acidTexture.Width * scale / 3 * worldScale);
                    spriteBatch.Draw(bacteriaSpitTexture, acidRect, Color.White);
                }
            }
            spriteBatch.End();
            // A NonPremultiplied pass for feedback bubbles, floating messages and the speech
            // prompts.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            #region Draw Feedback Bubbles
            // Only active bubbles whose start delay has run out are drawn, matching the ageing
            // rule in Update.
            for (int i = 0; i < dingBubbleList.Count; i++)
            {
                if (dingBubbleList[i].active && dingBubbleList[i].startTime < 1) 
                {
                    pos2D = new Vector2();

                    // Ability bubbles sit 20 units above the player, scaled by sizeBonus; the
                    // others sit 25 units up and 5 to the right.
                    if (dingBubbleList[i].type == 5)
                    {
                        pos2D = Get2Dfrom3D(dingBubbleList[i].player.position, new Vector3(0,20*dingBubbleList[i].player.sizeBonus,0));
                    }
                    else
                    {
                        pos2D = Get2Dfrom3D(dingBubbleList[i].player.position, new Vector3(5, 25 * dingBubbleList[i].player.sizeBonus, 0));
                    }

                    // Moving by half the scaled texture size centres the bubble on the projected
                    // point.
                    pos2D.X -= (dingBubbleList[i].texture.Width / 2 * dingBubbleList[i].scale);
                    pos2D.Y -= (dingBubbleList[i].texture.Height / 2 * dingBubbleList[i].scale);

                    // As a low-health bubble shrinks it also moves up, by up to 50 pixels when its
                    // scale reaches 0.
                    if (dingBubbleList[i].type == 6)
                    {
                        pos2D.Y -= 50 * (1 - dingBubbleList[i].scale);
                    }
   
                    spriteBatch.Draw(dingBubbleList[i].texture, pos2D, null, Color.White,
                       0, new Vector2(0,0), dingBubbleList[i].scale, SpriteEffects.None, 0);
                }
            }
            #endregion

            #region Draw message items

            for (int i = 0; i < items.Count; i++)
            {
                // Items with lifetime 1 or less are not drawn, so an item stops showing one frame
                // before it becomes free for reuse.
                if (items[i].lifetime > 1)
                {
                    // An item with empty text shows its points from the cached number table;
                    // points of 10001 or more fall through and draw the empty text instead. Each
                    // message gets a black shadow offset by (2, 2).
                    if (items[i].text.Length == 0 && items[i].points < oneToTT.Length)
                    {
                        spriteBatch.DrawString(items[i].font, oneToTT[items[i].points], items[i].position + new Vector2(2, 2), Color.Black,
                    0, new Vector2(0), worldScale, SpriteEffects.None, 0);
                        spriteBatch.DrawString(items[i].font, oneToTT[items[i].points], items[i].position, items[i].color,
                            0, new Vector2(0), worldScale, SpriteEffects.None, 0);
                    }
                    else
                    {
                        spriteBatch.DrawString(items[i].font, items[i].text, items[i].position + new Vector2(2, 2), Color.Black,
                    0, new Vector2(0), worldScale, SpriteEffects.None, 0);
                        spriteBatch.DrawString(items[i].font, items[i].text, items[i].position, items[i].color,
                            0, new Vector2(0), worldScale, SpriteEffects.None, 0);
                    }
                }
            }

            #endregion

            #region Show bubbles
            // Teleport prompts in state3 after the quiz. The scale follows the camera, is floored
            // at 0.5, then multiplied by worldScale and bubbleScale.
            if (collisionDetection.state3 && !collisionDetection.quiz.questing && collisionDetection.quiz.done)
            {
                Vector2 pos = new Vector2(0);
                float scale = 1 - (cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ;

                if (scale < 0.5f)
                {
                    scale = 0.5f;
                }
                scale *= worldScale * bubbleScale;

                // With more than one player, while not all are in the teleport, the first playing
                // player standing in it asks the others to enter.
                if (CountPlayers() > 1 && !collisionDetection.allPlayersInTeleport && collisionDetection.teleportOn)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (playerManagerInterface.GetPlayers[i].isPlaying && collisionDetection.playersInTeleport[i])
                        {
                            pos = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, new Vector3(0, 10 * playerManagerInterface.GetPlayers[i].sizeBonus, 0));
                            pos.X -= (teleBubbleAllEnter.Width / 3 * scale);
                            pos.Y -= teleBubbleAllEnter.Height * scale;
                            spriteBatch.Draw(teleBubbleAllEnter, pos, null, Color.White,
                                0, new Vector2(0), scale, SpriteEffects.None, 0);
                            break;
                        }
                    }
                }
                else
                {
                    // Otherwise the counter runs: after 5 seconds the first playing player outside
                    // the teleport and not shopping gets the enter prompt, and at 10 seconds the
                    // counter wraps. The prompt therefore shows about 5 seconds in every 10.
                    teleBubbleCounter += gameTime.ElapsedGameTime.Milliseconds;
                    if (teleBubbleCounter > 5000)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            if (playerManagerInterface.GetPlayers[i].isPlaying && !collisionDetection.playersInTeleport[i] && !collisionDetection.weaponShop.playerShopping[i])
                            {
                                pos = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, new Vector3(0, 10 * playerManagerInterface.GetPlayers[i].sizeBonus, 0));
                                pos.X -= (teleBubbleEnter.Width / 3 * scale);
                                pos.Y -= teleBubbleEnter.Height * scale;
                                spriteBatch.Draw(teleBubbleEnter, pos, null, Color.White,
                                    0, new Vector2(0), scale, SpriteEffects.None, 0);
                                break;
                            }
                            else if (playerManagerInterface.GetPlayers[i].isPlaying && collisionDetection.weaponShop.playerShopping[i])
                            {
                                // A playing player in the shop restarts the 5 second wait, so
                                // prompts do not appear while anyone is shopping.
                                teleBubbleCounter = 0;
                            }
                        }
                    }

                    if (teleBubbleCounter > 10000)
                    {
                        teleBubbleCounter = 0;
                    }
                }
            }
            else if (collisionDetection.state1 && collisionDetection.areaCleared && collisionDetection.teleportOn)
            {
                // The same prompt rules in state1 once the area is cleared and the teleport is on,
                // except that the multiplayer branch does not also check teleportOn.
                Vector2 pos = new Vector2(0);
                float scale = 1 - (cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ;

                if (scale < 0.5f)
                {
                    scale = 0.5f;
                }
                scale *= worldScale * bubbleScale;
                if (CountPlayers() > 1 && !collisionDetection.allPlayersInTeleport)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (playerManagerInterface.GetPlayers[i].isPlaying && collisionDetection.playersInTeleport[i])
                        {
                            pos = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, new Vector3(0, 10 * playerManagerInterface.GetPlayers[i].sizeBonus, 0));
                            pos.X -= (teleBubbleAllEnter.Width / 3 * scale);
                            pos.Y -= teleBubbleAllEnter.Height * scale;
                            spriteBatch.Draw(teleBubbleAllEnter, pos, null, Color.White,
                                0, new Vector2(0), scale, SpriteEffects.None, 0);
                            break;
                        }
                    }
                }
                else
                {
                    teleBubbleCounter += gameTime.ElapsedGameTime.Milliseconds;
                    if (teleBubbleCounter > 5000)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            if (playerManagerInterface.GetPlayers[i].isPlaying && !collisionDetection.playersInTeleport[i] && !collisionDetection.weaponShop.playerShopping[i])
                            {
                                pos = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, new Vector3(0, 10 * playerManagerInterface.GetPlayers[i].sizeBonus, 0));
                                pos.X -= (teleBubbleEnter.Width / 3 * scale);
                                pos.Y -= teleBubbleEnter.Height * scale;
                                spriteBatch.Draw(teleBubbleEnter, pos, null, Color.White,
                                    0, new Vector2(0), scale, SpriteEffects.None, 0);
                                break;
                            }
                            else if (playerManagerInterface.GetPlayers[i].isPlaying && collisionDetection.weaponShop.playerShopping[i])
                            {
                                teleBubbleCounter = 0;
                            }
                        }
                    }
                    if (teleBubbleCounter > 10000)
                    {
                        teleBubbleCounter = 0;
                    }
                }
            }
            else
            {
                // Outside the teleport phases the counter resets, so the 5 second wait starts
                // fresh next time.
                teleBubbleCounter = 0;
            }

            // A single player standing in the teleport is shown the proceed bubble, in state3
            // after the quiz or in state1.
            if (collisionDetection.state3 && collisionDetection.allPlayersInTeleport && CountPlayers() == 1 && !collisionDetection.quiz.questing && collisionDetection.quiz.done)
            {
                Vector2 pos = new Vector2(0);
                float scale = 1 - (cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ;

                if (scale < 0.5f)
                {
                    scale = 0.5f;
                }
                scale *= worldScale * bubbleScale;
                for (int i = 0; i < 4; i++)
                {
                    if (playerManagerInterface.GetPlayers[i].isPlaying && collisionDetection.playersInTeleport[i] && collisionDetection.teleportOn)
                    {

                        pos = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, new Vector3(0, 10 * playerManagerInterface.GetPlayers[i].sizeBonus, 0));
                        pos.X -= (aToProceedBubble.Width / 3 * scale);
                        pos.Y -= aToProceedBubble.Height * scale;
                        spriteBatch.Draw(aToProceedBubble, pos, null, Color.White,
                            0, new Vector2(0), scale, SpriteEffects.None, 0);
                        break;
                    }
                }
            }
            else if (collisionDetection.state1 && collisionDetection.allPlayersInTeleport && CountPlayers() == 1)
            {
                Vector2 pos = new Vector2(0);
                float scale = 1 - (cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ;

                if (scale < 0.5f)
                {
                    scale = 0.5f;
                }
                scale *= worldScale * bubbleScale;
                for (int i = 0; i < 4; i++)
                {
                    if (playerManagerInterface.GetPlayers[i].isPlaying && collisionDetection.playersInTeleport[i] && collisionDetection.teleportOn)
                    {
                        pos = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, new Vector3(0, 10 * playerManagerInterface.GetPlayers[i].sizeBonus, 0));
                        pos.X -= (aToProceedBubble.Width / 3 * scale);
                        pos.Y -= aToProceedBubble.Height * scale;
                        spriteBatch.Draw(aToProceedBubble, pos, null, Color.White,
                            0, new Vector2(0), scale, SpriteEffects.None, 0);
                        break;
                    }
                }
            }


            // Help me bubbles when infected

            Vector2 pos2 = new Vector2(0);
            // One scale for the help and quest-hint bubbles: camera distance floored at 0.5, times
            // worldScale and bubbleScale.
            float bubScale = 1 - (cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ;
            
            if (bubScale < 0.5f)
            {
                bubScale = 0.5f;
            }
            bubScale *= worldScale * bubbleScale;

            for (int i = 0; i < 4; i++)
            {
                // In multiplayer every infected playing player asks for help.
                if (playerManagerInterface.GetPlayers[i].isPlaying && playerManagerInterface.GetPlayers[i].isInfected && CountPlayers() > 1)
                {
                    pos2 = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, new Vector3(0, 10 * playerManagerInterface.GetPlayers[i].sizeBonus, 0));
                    pos2.X -= (helpMeBubble.Width / 3 * bubScale);
                    pos2.Y -= helpMeBubble.Height * bubScale;
                    spriteBatch.Draw(helpMeBubble, pos2, null, Color.White,
                        0, new Vector2(0), bubScale, SpriteEffects.None, 0);
                }

                // Updating quest bubbles
                if (playerManagerInterface.GetPlayers[i].isPlaying && playerManagerInterface.GetPlayers[i].pQuest == 2 && !playerManagerInterface.GetPlayers[i].usedAbility && playerManagerInterface.GetPlayers[i].pQuestGained)
                {
                    // Quest hints for primary quests 2 and 5 show until the player uses an
                    // ability. Both are placed with the help bubble's size rather than their own
                    // texture size.
                    pos2 = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, new Vector3(0, 10 * playerManagerInterface.GetPlayers[i].sizeBonus, 0));
                    pos2.X -= (helpMeBubble.Width / 3 * bubScale);
                    pos2.Y -= helpMeBubble.Height * bubScale;
                    spriteBatch.Draw(collisionDetection.quiz.bubbleX, pos2, null, Color.White,
                        0, new Vector2(0), bubScale, SpriteEffects.None, 0);

                }

                // Updating quest bubbles
                if (playerManagerInterface.GetPlayers[i].isPlaying && playerManagerInterface.GetPlayers[i].pQuest == 5 && !playerManagerInterface.GetPlayers[i].usedAbility && playerManagerInterface.GetPlayers[i].pQuestGained)
                {
                    pos2 = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, new Vector3(0, 10 * playerManagerInterface.GetPlayers[i].sizeBonus, 0));
                    pos2.X -= (helpMeBubble.Width / 3 * bubScale);
                    pos2.Y -= helpMeBubble.Height * bubScale;
                    spriteBatch.Draw(dPadBubble, pos2, null, Color.White,
                        0, new Vector2(0), bubScale, SpriteEffects.None, 0);

                }
                
            }
            #endregion

            spriteBatch.End();

            #region Draw Lightning

            // Lightning and sprite effects are drawn after the batch has ended, because these
            // objects draw on their own.
            for (int i = 0; i < lightningList.Count; i++)
            {
                if (lightningList[i].active)
                {
                    lightningList[i].Draw();
                }
            }

            collisionDetection.DrawSpriteEffects(gameTime);

            #endregion
            // A final pass for the game over image or the all-infected countdown.
            spriteBatch.Begin();

            if (onGameOverScreen)
            {
                spriteBatch.Draw(gameOverScreen, fullViewportRect, Color.White);
            }
            else if (allInfected && gameOverTimer < allRunAsInfectedTime)
            {
                // In single player a remaining life replaces the countdown with a message that the
                // player still has lives; in multiplayer the countdown always shows.
                bool lifeLeft = false;

                if (CountPlayers() == 1)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (playerManagerInterface.GetPlayers[i].isPlaying && playerManagerInterface.GetPlayers[i].lives > 0)
                        {
                            lifeLeft = true;
                        }
                    }
                }

                if (!lifeLeft)
                {
                    spriteBatch.DrawString(allInfectedFont, strAllPlayersInfected1, new Vector2(viewport.Width / 2 - allInfectedFont.MeasureString(strAllPlayersInfected1).X / 2 * worldScale, viewport.Height / 2 - allInfectedFont.MeasureString(strAllPlayersInfected1).Y * 2 * worldScale), Color.GreenYellow,
                        0f, new Vector2(0), worldScale, SpriteEffects.None, 0);
                    spriteBatch.DrawString(allInfectedFont, strAllPlayersInfected2, new Vector2(viewport.Width / 2 - allInfectedFont.MeasureString(strAllPlayersInfected2).X / 2 * worldScale, viewport.Height / 2 - allInfectedFont.MeasureString(strAllPlayersInfected2).Y * worldScale), Color.GreenYellow,
                        0f, new Vector2(0), worldScale, SpriteEffects.None, 0);
                    spriteBatch.DrawString(allInfectedFont, strAllPlayersInfected3, new Vector2(viewport.Width / 2 - allInfectedFont.MeasureString(strAllPlayersInfected3).X / 2 * worldScale, viewport.Height / 2), Color.GreenYellow,
                        0f, new Vector2(0), worldScale, SpriteEffects.None, 0);

                    // Whole seconds left, using integer division: gameOverTimer 3500 gives 10 - 3
                    // = 7.
                    loseInX = (int)(allRunAsInfectedTime) / 1000 - (int)(gameOverTimer) / 1000;

                    // Each time the number changes the digit jumps back to full size.
                    if (oldLoseInX != loseInX)
                    {
                        fontScale = fontScaleMax;
                        oldLoseInX = loseInX;
                    }

                    string lostStr = "" + loseInX;
                    spriteBatch.DrawString(allInfectedFont, lostStr, new Vector2(viewport.Width / 2 - allInfectedFont.MeasureString(lostStr).X * fontScale / 2, viewport.Height / 2 +
                        allInfectedFont.MeasureString(lostStr).Y * worldScale * 1.5f - allInfectedFont.MeasureString(lostStr).Y * fontScale / 2), Color.Crimson,
                    0f, new Vector2(0f, 0f), fontScale, SpriteEffects.None, 0);

                    // The digit shrinks by fontScaleMax per second and stops at worldScale. From
                    // 20 * worldScale it reaches the floor in about 0.95 seconds, then holds until
                    // the next number.
                    fontScale -= fontScaleMax * gameTime.ElapsedGameTime.Milliseconds / 1000;

                    if (fontScale < 1 * worldScale)
                    {
                        fontScale = 1 * worldScale;
                    }

                    
                }
                else {
                    spriteBatch.DrawString(allInfectedFont, strLivesLeft1, new Vector2(viewport.Width / 2 - allInfectedFont.MeasureString(strLivesLeft1).X / 2 * worldScale, viewport.Height / 2 - allInfectedFont.MeasureString(strLivesLeft1).Y * 2 * worldScale), Color.GreenYellow,
                        0f, new Vector2(0), worldScale, SpriteEffects.None, 0);
                    spriteBatch.DrawString(allInfectedFont, strLivesLeft2, new Vector2(viewport.Width / 2 - allInfectedFont.MeasureString(strLivesLeft2).X / 2 * worldScale, viewport.Height / 2 - allInfectedFont.MeasureString(strLivesLeft2).Y * worldScale), Color.GreenYellow,
                        0f, new Vector2(0), worldScale, SpriteEffects.None, 0);
                    spriteBatch.DrawString(allInfectedFont, strLivesLeft3, new Vector2(viewport.Width / 2 - allInfectedFont.MeasureString(strLivesLeft3).X / 2 * worldScale, viewport.Height / 2), Color.GreenYellow,
                        0f, new Vector2(0), worldScale, SpriteEffects.None, 0);
                }
            }

            spriteBatch.End();

            // SpriteBatch changes the device's depth and blend states, so they are restored before
            // 3D drawing continues.
            game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            game.GraphicsDevice.BlendState = BlendState.Opaque;
        }

        /// <summary>
        /// Draws each playing player's panel (health and power bars, backing, panel texture, name,
        /// health and score text, and the damage-type level boxes when zoomed in), then the primary
        /// and secondary quest feedback for the first playing player. It must be called inside an
        /// open SpriteBatch.
        /// </summary>
        public void DrawNewGui()
        {
            for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
            {
                if (playerManagerInterface.GetPlayers[i].isPlaying)
                {
                    // After SetUpGui borderThickness is 0, so the background and fill start at the
                    // same corner.
                    barBgRect.X = (int)guiHealthBarPos[i].X;
                    barBgRect.Y = (int)guiHealthBarPos[i].Y;
                    barBgRect.Width = barWidth + 2 * borderThickness;
                    barBgRect.Height = barHeight + 2 * borderThickness;

                    spriteBatch.Draw(healthBar, barBgRect, Color.Gray);

                    byte red = 100, green = 100;
                    // Health ratio sets the colour: green is 250 times the ratio and red makes up
                    // the rest to 250. At 30 of 100 health that gives red 175 and green 75.
                    green = (byte)(250f * ((float)(playerManagerInterface.GetPlayers[i].health) / (float)(playerManagerInterface.GetPlayers[i].maxHealth)));
                    red = (byte)(250 - green);

                    float barW = (float)(playerManagerInterface.GetPlayers[i].health) / (float)(playerManagerInterface.GetPlayers[i].maxHealth) * barWidth;

                    if (barW > barWidth)
                    {
                        barW = barWidth;
                    }

                    barFrontRect.X = (int)guiHealthBarPos[i].X + borderThickness;
                    barFrontRect.Y = (int)guiHealthBarPos[i].Y + borderThickness;
                    barFrontRect.Width = (int)barW;
                    barFrontRect.Height = barHeight;
                    barColor = new Color(red, green, (byte)0);
                    spriteBatch.Draw(healthBar, barFrontRect, barColor);

                    // The power background is 3 pixels wider than the power fill's full width.
                    barBgRect.X = (int)playerPowerPos[i].X;
                    barBgRect.Y = (int)playerPowerPos[i].Y;
                    barBgRect.Width = barWidthPower + 3 + 2 * borderThickness;
                    barBgRect.Height = barHeight + 2 * borderThickness;

                    spriteBatch.Draw(healthBar, barBgRect, Color.Gray);

                    barW = (float)(playerManagerInterface.GetPlayers[i].power) / (float)(playerManagerInterface.GetPlayers[i].maxPower) * barWidthPower;

                    if (barW > barWidthPower)
                    {
                        barW = barWidthPower;
                    }

                    barFrontRect.X = (int)playerPowerPos[i].X + borderThickness;
                    barFrontRect.Y = (int)playerPowerPos[i].Y + borderThickness;
                    barFrontRect.Width = (int)barW;
                    barFrontRect.Height = barHeight;
                    spriteBatch.Draw(healthBar, barFrontRect, Color.CornflowerBlue);




                    guiBgColorRect.X = (int)guiBgColorPos[i].X;
                    guiBgColorRect.Y = (int)guiBgColorPos[i].Y;
                    spriteBatch.Draw(guiBgColorTex[i], guiBgColorRect, Color.White);

                    guiRect.X = (int)guiPos[i].X;
                    guiRect.Y = (int)guiPos[i].Y;

                    // Infected players get a green-tinted panel.
                    if (!playerManagerInterface.GetPlayers[i].isInfected)
                    {
                        spriteBatch.Draw(currentGui[i], guiRect, Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(currentGui[i], guiRect, Color.Green);
                    }

                    spriteBatch.DrawString(guiFont, playerNames[i], playerNamePos[i], mattBlack,
                        0, new Vector2(0), guiScale * 1.1f, SpriteEffects.None, 0);

                    spriteBatch.DrawString(guiFont, pStrHealthList[i], playerHealthPos[i], mattBlack,
                        0, new Vector2(0), guiScale * 1.1f, SpriteEffects.None, 0);

                    spriteBatch.DrawString(guiFont, pStrScoreConvertList[i], playerLevelPos[i], mattBlack,
                        0, new Vector2(0), guiScale * 1.1f, SpriteEffects.None, 0);

                    // Level boxes show only when the camera is closer than Z 270.
                    if (cameraInterface.GetCamera.cameraPosition.Z < 270)
                    {
                        weaponPos = guiPos[i] + guiWeaponPos;

                        guiWeaponRect.X = (int)weaponPos.X;
                        guiWeaponRect.Y = (int)weaponPos.Y;
                        height = 0;
                        level = 0;

                        // One box per damage type, laid left to right. The fill height is that
                        // type's XP over xpNextLvl, and the colours and level text follow the
                        // type.
                        for (int j = 0; j < guiWeapons.Count; j++)
                        {
                            if (j == 0)
                            {
                                height = playerManagerInterface.GetPlayers[i].xpPhysical / playerManagerInterface.GetPlayers[i].xpNextLvl;
                                guiWeaponColorBg = Color.LightPink;
                                guiWeaponColorFg = Color.Red;
                                level = playerManagerInterface.GetPlayers[i].levelPhysical;
                            }
                            else if (j == 1)
                            {
                                height = playerManagerInterface.GetPlayers[i].xpElectric / playerManagerInterface.GetPlayers[i].xpNextLvl;
                                guiWeaponColorBg = Color.LightBlue;
                                guiWeaponColorFg = Color.Blue;
                                level = playerManagerInterface.GetPlayers[i].levelElectric;
                            }
                            else if (j == 2)
                            {
                                height = playerManagerInterface.GetPlayers[i].xpPoison / playerManagerInterface.GetPlayers[i].xpNextLvl;
                                guiWeaponColorBg = Color.LightGreen;
                                guiWeaponColorFg = Color.Green;
                                level = playerManagerInterface.GetPlayers[i].levelPoison;
                            }
                            else if (j == 3)
                            {
                                height = playerManagerInterface.GetPlayers[i].xpRadiation / playerManagerInterface.GetPlayers[i].xpNextLvl;
                                guiWeaponColorBg = Color.LightYellow;
                                guiWeaponColorFg = Color.Gold;
                                level = playerManagerInterface.GetPlayers[i].levelRadiation;
                            }

                            // The ratio is clamped below at 0 and above at guiLevelbox.Height.
                            if (height < 0)
                            {
                                height = 0;
                            }
                            else if (height > guiLevelbox.Height)
                            {
                                height = guiLevelbox.Height;
                            }

                            // A type other than the current state draws at base size and moves the
                            // next box right by 70 percent of its width, so the boxes overlap.
                            if (playerManagerInterface.GetPlayers[i].currentState != j + 1)
                            {
                                spriteBatch.Draw(guiLevelbox, guiWeaponRect, guiWeaponColorBg);

                                // The fill is drawn from the bottom: both the source Y and the
                                // destination Y move down by the empty part. With a ratio of 0.25
                                // and a 200 pixel texture the source starts at 150.
                                guiWeaponCutOutRect.Y = (int)(guiLevelbox.Height - height * guiLevelbox.Height);

                                oldY = guiWeaponRect.Y;
                                guiWeaponRect.Y = guiWeaponRect.Y + (int)(guiWeaponRect.Height - height * guiWeaponRect.Height);
                                spriteBatch.Draw(guiLevelbox, guiWeaponRect, guiWeaponCutOutRect, guiWeaponColorFg);
                                guiWeaponRect.Y = oldY;

                                // Level text in the small boxes sits at three quarters of the
                                // level text offset's height.
                                v2levelPos = new Vector2(guiWeaponRect.X + guiLevelPos.X, guiWeaponRect.Y + guiLevelPos.Y * 0.75f);

                                if (j == 0)
                                {
                                    spriteBatch.DrawString(guiFont, pStrPhysicalList[i], v2levelPos + new Vector2(-1, 1), Color.Black,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                    spriteBatch.DrawString(guiFont, pStrPhysicalList[i], v2levelPos, Color.White,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                }
                                else if (j == 1)
                                {
                                    spriteBatch.DrawString(guiFont, pStrElectricList[i], v2levelPos + new Vector2(-1, 1), Color.Black,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                    spriteBatch.DrawString(guiFont, pStrElectricList[i], v2levelPos, Color.White,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                }
                                else if (j == 2)
                                {
                                    spriteBatch.DrawString(guiFont, pStrPoisonList[i], v2levelPos + new Vector2(-1, 1), Color.Black,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                    spriteBatch.DrawString(guiFont, pStrPoisonList[i], v2levelPos, Color.White,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                }
                                else if (j == 3)
                                {
                                    spriteBatch.DrawString(guiFont, pStrRadiationList[i], v2levelPos + new Vector2(-1, 1), Color.Black,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                    spriteBatch.DrawString(guiFont, pStrRadiationList[i], v2levelPos, Color.White,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                }

                                guiWeaponRect.X = guiWeaponRect.X + (int)(guiWeaponRect.Width * 0.7f);
                            }
                            else
                            {
                                // The current damage type's box is drawn 1.25 times larger with
                                // its overlay on top. The width and height are restored afterwards
                                // so the next box uses the base size.
                                origW = guiWeaponRect.Width;
                                origH = guiWeaponRect.Height;
                                guiWeaponRect.Width = (int)(guiWeaponRect.Width * 1.25f);
                                guiWeaponRect.Height = (int)(guiWeaponRect.Height * 1.25f);
                                spriteBatch.Draw(guiLevelbox, guiWeaponRect, guiWeaponColorBg);

                                guiWeaponCutOutRect.Y = (int)(guiLevelbox.Height - height * guiLevelbox.Height);

                                oldY = guiWeaponRect.Y;
                                guiWeaponRect.Y = guiWeaponRect.Y + (int)(guiWeaponRect.Height - height * guiWeaponRect.Height);
                                spriteBatch.Draw(guiLevelbox, guiWeaponRect, guiWeaponCutOutRect, guiWeaponColorFg);
                                guiWeaponRect.Y = oldY;
                                spriteBatch.Draw(guiWeapons[j], guiWeaponRect, Color.White);



                                v2levelPos = new Vector2(guiWeaponRect.X + guiLevelPos.X, guiWeaponRect.Y + guiLevelPos.Y);

                                if (playerManagerInterface.GetPlayers[i].currentState == 1)
                                {
                                    spriteBatch.DrawString(guiFont, pStrPhysicalList[i], v2levelPos + new Vector2(-1, 1), Color.Black,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                    spriteBatch.DrawString(guiFont, pStrPhysicalList[i], v2levelPos, Color.White,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                }
                                else if (playerManagerInterface.GetPlayers[i].currentState == 2)
                                {
                                    spriteBatch.DrawString(guiFont, pStrElectricList[i], v2levelPos + new Vector2(-1, 1), Color.Black,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                    spriteBatch.DrawString(guiFont, pStrElectricList[i], v2levelPos, Color.White,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                }
                                else if (playerManagerInterface.GetPlayers[i].currentState == 3)
                                {
                                    spriteBatch.DrawString(guiFont, pStrPoisonList[i], v2levelPos + new Vector2(-1, 1), Color.Black,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                    spriteBatch.DrawString(guiFont, pStrPoisonList[i], v2levelPos, Color.White,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                }
                                else if (playerManagerInterface.GetPlayers[i].currentState == 4)
                                {
                                    spriteBatch.DrawString(guiFont, pStrRadiationList[i], v2levelPos + new Vector2(-1, 1), Color.Black,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                    spriteBatch.DrawString(guiFont, pStrRadiationList[i], v2levelPos, Color.White,
                                        0, new Vector2(0), guiScale * 1.3f, SpriteEffects.None, 0);
                                }

                                guiWeaponRect.X = guiWeaponRect.X + (int)(guiWeaponRect.Width * 0.7f);
                                guiWeaponRect.Width = origW;
                                guiWeaponRect.Height = origH;
                            }
                        }
                    }
                }
            }
#region Quests

            // Quest state is taken from the first playing player in slot order; the break at the
            // end of the block stops the scan there. If no one is playing the flags keep their old
            // values.
            for (int i = 0; i < 4; i++)
            {
                if (playerManagerInterface.GetPlayers[i].isPlaying)
                {
                    if (playerManagerInterface.GetPlayers[i].sQuestGained)
                    {
                        sQuestGained = true;
                    }
                    else
                    {
                        sQuestGained = false;
                    }

                    if (playerManagerInterface.GetPlayers[i].sQuestFinished)
                    {
                        sQuestFinished = true;
                    }
                    else
                    {
                        sQuestFinished = false;
                    }

                    if (playerManagerInterface.GetPlayers[i].pQuestFinished)
                    {
                        pQuestFinished = true;
                    }
                    else
                    {
                        pQuestFinished = false;
                    }

                    // Primary quest ids 0 and 12 never count as gained for the HUD.
                    if (playerManagerInterface.GetPlayers[i].pQuestGained && playerManagerInterface.GetPlayers[i].pQuest != 0 && playerManagerInterface.GetPlayers[i].pQuest != 12)
                    {
                        pQuestGained = true;
                    }
                    else
                    {
                        pQuestGained = false;
                    }

                    if (playerManagerInterface.GetPlayers[i].pQuestGained && playerManagerInterface.GetPlayers[i].pQuest == 6)
                    {
                        hurtTheBossQuest = true;
                    }
                    else
                    {
                        hurtTheBossQuest = false;
                    }

                    // GetEnemyBoss[0] is read without a count check, so a boss must exist whenever
                    // a player is playing. A hurt boss hides the gained-quest display unless the
                    // primary quest is 7.
                    if (enemyManagerInterface.GetEnemyBoss[0].hurt && playerManagerInterface.GetPlayers[i].pQuest != 7)
                    {
                        bossHurt = true;
                    }
                    else
                    {
                        bossHurt = false;
                    }

                    // Copies the first playing player's progress and goals; the goals and progress
                    // are later indices into the 0 to 40 number table.
                    sQuestRewardFeedback = playerManagerInterface.GetPlayers[i].sQuestRewardFeedback;
                    pQuestRewardFeedback = playerManagerInterface.GetPlayers[i].pQuestRewardFeedback;
                    pQuestProgress = playerManagerInterface.GetPlayers[i].questConvertCount;
                    pQuestGoal = playerManagerInterface.GetPlayers[i].pQuestGoal;
                    sQuestProgress = playerManagerInterface.GetPlayers[i].sQuestConvertCount;
                    sQuestGoal = playerManagerInterface.GetPlayers[i].sQuestGoal;

                    // Maps primary quest ids 1 to 9 to their panel textures; any other id keeps
                    // the texture already in use.
                    if (playerManagerInterface.GetPlayers[i].pQuest == 1)
                    {
                        questGuiPri = questPriBac1;
                    }
                    else if (playerManagerInterface.GetPlayers[i].pQuest == 2)
                    {
                        questGuiPri = questPriAbility;
                    }
                    else if (playerManagerInterface.GetPlayers[i].pQuest == 3)
                    {
                        questGuiPri = questPriHealth;
                    }
                    else if (playerManagerInterface.GetPlayers[i].pQuest == 4)
                    {
                        questGuiPri = questPriLvl;
                    }
                    else if (playerManagerInterface.GetPlayers[i].pQuest == 5)
                    {
                        questGuiPri = questPriAbility2;
                    }
                    else if (playerManagerInterface.GetPlayers[i].pQuest == 6)
                    {
                        questGuiPri = questPriBoss3;
                    }
                    else if (playerManagerInterface.GetPlayers[i].pQuest == 7)
                    {
                        questGuiPri = questPriBac2;
                    }
                    else if (playerManagerInterface.GetPlayers[i].pQuest == 8)
                    {
                        questGuiPri = questPriBoss1;
                    }
                    else if (playerManagerInterface.GetPlayers[i].pQuest == 9)
                    {
                        questGuiPri = questPriSecQuest;
                    }

                    // Maps secondary quest ids 0 to 6; ids 0 and 2 share a texture.
                    if (playerManagerInterface.GetPlayers[i].sQuest == 0)
                    {
                        questGuiSec = questSecBac1;
                    }
                    else if (playerManagerInterface.GetPlayers[i].sQuest == 1)
                    {
                        questGuiSec = questSecCoins;
                    }
                    else if (playerManagerInterface.GetPlayers[i].sQuest == 2)
                    {
                        questGuiSec = questSecBac1;
                    }
                    else if (playerManagerInterface.GetPlayers[i].sQuest == 3)
                    {
                        questGuiSec = questSecCollectFriendly;
                    }
                    else if (playerManagerInterface.GetPlayers[i].sQuest == 4)
                    {
                        questGuiSec = questSecBac2;
                    }
                    else if (playerManagerInterface.GetPlayers[i].sQuest == 5)
                    {
                        questGuiSec = questSecPowerPills;
                    }
                    else if (playerManagerInterface.GetPlayers[i].sQuest == 6)
                    {
                        questGuiSec = questSecHealthpack;
                    }

                    // Feedback 12 overwrites pQuestCompleteTex, so from then on the completion
                    // splash shows the final texture.
                    if (playerManagerInterface.GetPlayers[i].pQuestRewardFeedback == 12)
                    {
                        pQuestCompleteTex = pQuestReward2;
                    }

                    // Maps secondary reward feedback 0 to 6 to a reward texture; 0 and 2 share
                    // one, and so do 3 and 4.
                    if (playerManagerInterface.GetPlayers[i].sQuestRewardFeedback == 0)
                    {
                        sQuestRewardTexture = sQuestReward1;
                    }
                    else if (playerManagerInterface.GetPlayers[i].sQuestRewardFeedback == 1)
                    {
                        sQuestRewardTexture = sQuestReward2;
                    }
                    else if (playerManagerInterface.GetPlayers[i].sQuestRewardFeedback == 2)
                    {
                        sQuestRewardTexture = sQuestReward1;
                    }
                    else if (playerManagerInterface.GetPlayers[i].sQuestRewardFeedback == 3)
                    {
                        sQuestRewardTexture = sQuestReward3;
                    }
                    else if (playerManagerInterface.GetPlayers[i].sQuestRewardFeedback == 4)
                    {
                        sQuestRewardTexture = sQuestReward3;
                    }
                    else if (playerManagerInterface.GetPlayers[i].sQuestRewardFeedback == 5)
                    {
                        sQuestRewardTexture = sQuestReward4;
                    }
                    else if (playerManagerInterface.GetPlayers[i].sQuestRewardFeedback == 6)
                    {
                        sQuestRewardTexture = sQuestReward5;
                    }

                    break;
                }
            }

            if (pQuestGained && !bossHurt)
            {
                // Gaining a primary quest advances both frame timers and resets the reward timer,
                // so a finish after this replays the completion splash.
                guiPQuestFeedbackTimer ++;
                guiPQuestBlinkTimer ++;
                guiPQuestRewardFeedbackTimer = 0;
                questFeedbackSpot = pQuestGainedTex;

                if (guiPQuestFeedbackTimer < 120f)
                {
                    spriteBatch.Draw(questFeedbackSpot, guiQuestFeedbackRec, Color.White);
                }

                float speed = 7;

                // For the first 7 frames the splash zooms in: scale = 7 - t / 7 * 6, so frame 0 is
                // 7 and frame 6 is about 1.86. On a 1080 pixel screen a 500 pixel wide texture
                // starts at 2100 pixels wide.
                if (guiPQuestFeedbackTimer < speed)
                {
                    float scale = 7 - (float)guiPQuestFeedbackTimer / speed * 6;

                    guiQuestFeedbackRec.Width = (int)(questFeedbackSpot.Width * scale * 0.6f * worldScale);
                    guiQuestFeedbackRec.Height = (int)(questFeedbackSpot.Height * scale * 0.6f * worldScale);

                    guiQuestFeedbackRec.X = viewport.Width / 2 - guiQuestFeedbackRec.Width / 2;
                    guiQuestFeedbackRec.Y = viewport.Height / 2 - guiQuestFeedbackRec.Height / 2;

                    spriteBatch.Draw(questFeedbackSpot, guiQuestFeedbackRec, Color.White);
                }
                else if (guiPQuestFeedbackTimer < 120f)
                {
                    // From frame 7 to 119 the scale holds at 4 - 6 / 7 * 3, about 1.43, roughly
                    // 429 pixels wide for the same texture; the splash is gone from frame 120.
                    float scale = 4 - (float)(speed - 1) / speed * 3;

                    guiQuestFeedbackRec.Width = (int)(questFeedbackSpot.Width * scale * 0.6f * worldScale);
                    guiQuestFeedbackRec.Height = (int)(questFeedbackSpot.Height * scale * 0.6f * worldScale);

                    guiQuestFeedbackRec.X = viewport.Width / 2 - guiQuestFeedbackRec.Width / 2;
                    guiQuestFeedbackRec.Y = viewport.Height / 2 - guiQuestFeedbackRec.Height / 2;

                    spriteBatch.Draw(questFeedbackSpot, guiQuestFeedbackRec, Color.White);
                }

                // The quest panel blinks in the same windows as the boss bar and then stays from
                // frame 211.
                if (guiPQuestBlinkTimer > 30 && guiPQuestBlinkTimer < 60 || (guiPQuestBlinkTimer > 90 && guiPQuestBlinkTimer < 120) || (guiPQuestBlinkTimer > 150 && guiPQuestBlinkTimer < 180) || guiPQuestBlinkTimer > 210)
                {


                    spriteBatch.Draw(questGuiPri, guiQuestRectPri, Color.White);

                    // The sound fires only on the first visible frame of each window: the lock is
                    // set to 1 while visible and reset to 0 while hidden. That gives four sounds,
                    // at frames 31, 91, 151 and 211.
                    if (pQuestSoundLock == 0)
                    {
                        collisionDetection.questSound = true;
                    }
                    else
                    {
                        collisionDetection.questSound = false;
                    }
                    pQuestSoundLock = 1;
                    pQuestAppearing = true;
                    // Progress, slash and goal are drawn with a white shadow offset by (2, 2),
                    // then in black. The slash follows the progress width times worldScale and the
                    // goal follows it by slashLength.
                    spriteBatch.DrawString(guiFont, oneToForty[pQuestProgress], questPriProgPos + new Vector2(2, 2), Color.White, 0,
                        new Vector2(0), guiScale * 1.4f, SpriteEffects.None, 0);

                    spriteBatch.DrawString(guiFont, slash, questPriProgPos + new Vector2(guiFont.MeasureString(oneToForty[pQuestProgress]).X * worldScale, 0) +
                        new Vector2(2, 2), Color.White, 0, new Vector2(0), guiScale * 1.4f, SpriteEffects.None, 0);

                    spriteBatch.DrawString(guiFont, oneToForty[pQuestGoal], questPriProgPos + new Vector2(guiFont.MeasureString(oneToForty[pQuestProgress]).X * worldScale + slashLength, 0) +
                        new Vector2(2, 2), Color.White, 0, new Vector2(0), guiScale * 1.4f, SpriteEffects.None, 0);

                    spriteBatch.DrawString(guiFont, oneToForty[pQuestProgress], questPriProgPos, Color.Black, 0,
                        new Vector2(0), guiScale * 1.4f, SpriteEffects.None, 0);

                    spriteBatch.DrawString(guiFont, slash, questPriProgPos + new Vector2(guiFont.MeasureString(oneToForty[pQuestProgress]).X * worldScale, 0),
                                    Color.Black, 0, new Vector2(0), guiScale * 1.4f, SpriteEffects.None, 0);

                    spriteBatch.DrawString(guiFont, oneToForty[pQuestGoal], questPriProgPos + new Vector2(guiFont.MeasureString(oneToForty[pQuestProgress]).X * worldScale + slashLength, 0),
                                    Color.Black, 0, new Vector2(0), guiScale * 1.4f, SpriteEffects.None, 0);
                }
                else
                {
                    pQuestSoundLock = 0;
                }
            }
            else if (pQuestFinished)
            {
                // After a finish the gained timers reset, so the next quest replays its intro and
                // blink.
                guiPQuestRewardFeedbackTimer ++;
                guiPQuestFeedbackTimer = 0;
                guiPQuestBlinkTimer = 0;

                // The completion splash shows for 120 frames, then the reward picture until frame
                // 360, then nothing.
                if (guiPQuestRewardFeedbackTimer < 120f)
                {
                    pQuestSoundLock = 0;
                    questFeedbackSpot = pQuestCompleteTex;

                    spriteBatch.Draw(questFeedbackSpot, guiQuestFeedbackRec2, Color.White);
                }
                else if (guiPQuestRewardFeedbackTimer < 360f)
                {
                    questRewardFeedbackspot = pQuestRewardTexture;

                    spriteBatch.Draw(questRewardFeedbackspot, guiQuestRewardRec, Color.White);
                }
            }

            if (sQuestGained && !bossHurt)
            {
                guiSQuestFeedbackTimer++;
                guiSQuestBlinkTimer++;
                // The secondary quest uses the same zoom, blink, sound lock and text layout as the
                // primary. Both share guiQuestFeedbackRec, so when both splashes run, this one
                // sets the rectangle last.
                guiSQuestRewardFeedbackTimer = 0;
                questFeedbackSpot = sQuestGainedTex;

                float speed = 7;

                if (guiSQuestFeedbackTimer < speed)
                {
                    float scale = 7 - (float)guiSQuestFeedbackTimer / speed * 6;

                    guiQuestFeedbackRec.Width = (int)(questFeedbackSpot.Width * scale * 0.6f * worldScale);
                    guiQuestFeedbackRec.Height = (int)(questFeedbackSpot.Height * scale * 0.6f * worldScale);

                    guiQuestFeedbackRec.X = viewport.Width / 2 - guiQuestFeedbackRec.Width / 2;
                    guiQuestFeedbackRec.Y = viewport.Height / 2 - guiQuestFeedbackRec.Height / 2;

                    spriteBatch.Draw(questFeedbackSpot, guiQuestFeedbackRec, Color.White);
                }
                else if (guiSQuestFeedbackTimer < 120f)
                {
                    float scale = 4 - (float)(speed - 1) / speed * 3;

                    guiQuestFeedbackRec.Width = (int)(questFeedbackSpot.Width * scale * 0.6f * worldScale);
                    guiQuestFeedbackRec.Height = (int)(questFeedbackSpot.Height * scale * 0.6f * worldScale);

                    guiQuestFeedbackRec.X = viewport.Width / 2 - guiQuestFeedbackRec.Width / 2;
                    guiQuestFeedbackRec.Y = viewport.Height / 2 - guiQuestFeedbackRec.Height / 2;

                    spriteBatch.Draw(questFeedbackSpot, guiQuestFeedbackRec, Color.White);
                }

                if (guiSQuestBlinkTimer > 30 && guiSQuestBlinkTimer < 60 || (guiSQuestBlinkTimer > 90 && guiSQuestBlinkTimer < 120) || (guiSQuestBlinkTimer > 150 && guiSQuestBlinkTimer < 180) || guiSQuestBlinkTimer > 210)
                {


                spriteBatch.Draw(questGuiSec, guiQuestRectSec, Color.White);

                if (sQuestSoundLock == 0)
                {
                    collisionDetection.questSound = true;
                }
                else
                {
                    collisionDetection.questSound = false;
                }
                sQuestSoundLock = 1;
                sQuestAppearing = true;
                spriteBatch.DrawString(guiFont, oneToForty[sQuestProgress], questSecProgPos + new Vector2(2, 2), Color.White, 0,
                    new Vector2(0), guiScale * 1.4f, SpriteEffects.None, 0);

                spriteBatch.DrawString(guiFont, slash, questSecProgPos + new Vector2(guiFont.MeasureString(oneToForty[sQuestProgress]).X * worldScale, 0) +
                    new Vector2(2, 2), Color.White, 0, new Vector2(0), guiScale * 1.4f, SpriteEffects.None, 0);

                spriteBatch.DrawString(guiFont, oneToForty[sQuestGoal], questSecProgPos + new Vector2(guiFont.MeasureString(oneToForty[sQuestProgress]).X * worldScale + slashLength, 0) +
                    new Vector2(2, 2), Color.White, 0, new Vector2(0), guiScale * 1.4f, SpriteEffects.None, 0);

                spriteBatch.DrawString(guiFont, oneToForty[sQuestProgress], questSecProgPos, Color.Black, 0,
                    new Vector2(0), guiScale * 1.4f, SpriteEffects.None, 0);

                spriteBatch.DrawString(guiFont, slash, questSecProgPos + new Vector2(guiFont.MeasureString(oneToForty[sQuestProgress]).X * worldScale, 0),
                                Color.Black, 0, new Vector2(0), guiScale * 1.4f, SpriteEffects.None, 0);

                spriteBatch.DrawString(guiFont, oneToForty[sQuestGoal], questSecProgPos + new Vector2(guiFont.MeasureString(oneToForty[sQuestProgress]).X * worldScale + slashLength, 0),
                                Color.Black, 0, new Vector2(0), guiScale * 1.4f, SpriteEffects.None, 0);
                }
                else
                {
                    sQuestSoundLock = 0;
                }
            }
            else if (sQuestFinished)
            {
                // Secondary finish timing matches the primary: 120 frames of completion splash,
                // then the reward picture until frame 360.
                guiSQuestRewardFeedbackTimer ++;
                guiSQuestFeedbackTimer = 0;
                guiSQuestBlinkTimer = 0;

                if (guiSQuestRewardFeedbackTimer < 120f)
                {
                    questFeedbackSpot = sQuestCompleteTex;

                    spriteBatch.Draw(questFeedbackSpot, guiQuestFeedbackRec2, Color.White);
                }
                else if (guiSQuestRewardFeedbackTimer < 360f)
                {
                    questRewardFeedbackspot = sQuestRewardTexture;

                    spriteBatch.Draw(questRewardFeedbackspot, guiQuestRewardRec, Color.White);
                }
            }
#endregion
        }

        /// <summary>
        /// A HUD drawn only with playerScoreFont and fixed-size bars: name, health, power, four
        /// damage-type segments and score per playing player. It reads playerSpecialPos, so that
        /// list must hold four positions before this is called.
        /// </summary>
        public void DrawOldGui()
        {
            for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
            {
                if (playerManagerInterface.GetPlayers[i].isPlaying)
                {
                    spriteBatch.DrawString(playerScoreFont, playerNames[i], playerNamePos[i] + new Vector2(-2, 2), Color.Black);
                    spriteBatch.DrawString(playerScoreFont, playerNames[i], playerNamePos[i], playerColors[i]);
                }

                if (playerManagerInterface.GetPlayers[i].isPlaying)
                {
                    // Draw health
                    spriteBatch.Draw(healthBarBG, new Rectangle((int)playerHealthPos[i].X, (int)playerHealthPos[i].Y,
                        barWidth + 2 * borderThickness, barHeight + 2 * borderThickness), Color.White);

                    byte red = 100, green = 100;
                    // Same colour rule as the new HUD: green is 250 times the health ratio and red
                    // is the rest.
                    green = (byte)(250f * ((float)(playerManagerInterface.GetPlayers[i].health) / (float)(playerManagerInterface.GetPlayers[i].maxHealth)));
                    red = (byte)(250 - green);

                    float barW = (float)(playerManagerInterface.GetPlayers[i].health) / (float)(playerManagerInterface.GetPlayers[i].maxHealth) * barWidth;

                    if (barW > barWidth)
                    {
                        barW = barWidth;
                    }
                    barColor = new Color(red, green, (byte)0);
                    spriteBatch.Draw(healthBar, new Rectangle((int)playerHealthPos[i].X + borderThickness, (int)playerHealthPos[i].Y + borderThickness, (int)barW, barHeight), barColor);
                    spriteBatch.DrawString(playerScoreFont, pStrHealthList[i], new Vector2((int)playerHealthPos[i].X + 10, (int)playerHealthPos[i].Y + moveTextYShadow), Color.Black);
                    spriteBatch.DrawString(playerScoreFont, pStrHealthList[i], new Vector2((int)playerHealthPos[i].X + 12, (int)playerHealthPos[i].Y + moveTextY), Color.White);

                    // Draw power
                    spriteBatch.Draw(healthBarBG, new Rectangle((int)playerPowerPos[i].X, (int)playerPowerPos[i].Y,
                        barWidth + 2 * borderThickness, barHeight + 2 * borderThickness), Color.White);

                    barW = (float)(playerManagerInterface.GetPlayers[i].power) / (float)(playerManagerInterface.GetPlayers[i].maxPower) * barWidth;

                    if (barW > barWidth)
                    {
                        barW = barWidth;
                    }

                    spriteBatch.Draw(healthBar, new Rectangle((int)playerPowerPos[i].X + borderThickness, (int)playerPowerPos[i].Y + borderThickness, (int)barW, barHeight), Color.CornflowerBlue);
                    spriteBatch.DrawString(playerScoreFont, pStrPowerList[i], new Vector2((int)playerPowerPos[i].X + 10, (int)playerPowerPos[i].Y + moveTextYShadow), Color.Black);
                    spriteBatch.DrawString(playerScoreFont, pStrPowerList[i], new Vector2((int)playerPowerPos[i].X + 12, (int)playerPowerPos[i].Y + moveTextY), Color.White);

                    // Draw special attributes

                    spriteBatch.Draw(healthBarBG, new Rectangle((int)playerSpecialPos[i].X, (int)playerSpecialPos[i].Y,
                        barWidth + 2 * borderThickness, barHeight + 2 * borderThickness), Color.White);

                    // The special bar is split into four equal segments. With barWidth 150 and
                    // border 2: 154 / 4 = 38 (integer division), minus 2 gives 36 pixels each.
                    int barW2 = (barWidth + 2 * borderThickness) / 4 - borderThickness;
                    int level = 0;

                    // Physical
                    level = (int)(playerManagerInterface.GetPlayers[i].xpPhysical / playerManagerInterface.GetPlayers[i].xpNextLvl * barW2);

                    // Each segment is clamped between 1 pixel and its full width, so an empty type
                    // still shows a 1 pixel sliver. The segments run physical, poison,
                    // electricity, radiation from left to right.
                    if (level < 1)
                    {
                        level = 1;
                    }
                    if (level > barW2)
                    {
                        level = barW2;
                    }

                    spriteBatch.Draw(healthBar, new Rectangle((int)playerSpecialPos[i].X + borderThickness, (int)playerSpecialPos[i].Y + 2, level, barHeight), Color.Red);
                    spriteBatch.DrawString(playerScoreFont, pStrPhysicalList[i], new Vector2((int)playerSpecialPos[i].X + borderThickness + 2, (int)playerSpecialPos[i].Y + moveTextYShadow), Color.Black);
                    spriteBatch.DrawString(playerScoreFont, pStrPhysicalList[i], new Vector2((int)playerSpecialPos[i].X + borderThickness + 4, (int)playerSpecialPos[i].Y + moveTextY), Color.White);

                    // Poison
                    level = (int)(playerManagerInterface.GetPlayers[i].xpPoison / playerManagerInterface.GetPlayers[i].xpNextLvl * barW2);

                    if (level < 1)
                    {
                        level = 1;
                    }
                    if (level > barW2)
                    {
                        level = barW2;
                    }

                    spriteBatch.Draw(healthBar, new Rectangle((int)playerSpecialPos[i].X + borderThickness * 2 + barW2, (int)playerSpecialPos[i].Y + 2, level, barHeight), Color.Green);
                    spriteBatch.DrawString(playerScoreFont, pStrPoisonList[i], new Vector2((int)playerSpecialPos[i].X + borderThickness * 2 + barW2 + 2, (int)playerSpecialPos[i].Y + moveTextYShadow), Color.Black);
                    spriteBatch.DrawString(playerScoreFont, pStrPoisonList[i], new Vector2((int)playerSpecialPos[i].X + borderThickness * 2 + barW2 + 4, (int)playerSpecialPos[i].Y + moveTextY), Color.White);

                    //Electricity
                    level = (int)(playerManagerInterface.GetPlayers[i].xpElectric / playerManagerInterface.GetPlayers[i].xpNextLvl * barW2);

                    if (level < 1)
                    {
                        level = 1;
                    }
                    if (level > barW2)
                    {
                        level = barW2;
                    }

                    spriteBatch.Draw(healthBar, new Rectangle((int)playerSpecialPos[i].X + borderThickness * 3 + barW2 * 2, (int)playerSpecialPos[i].Y + 2, level, barHeight), Color.CornflowerBlue);
                    spriteBatch.DrawString(playerScoreFont, pStrElectricList[i], new Vector2((int)playerSpecialPos[i].X + borderThickness * 3 + barW2 * 2 + 2, (int)playerSpecialPos[i].Y + moveTextYShadow), Color.Black);
                    spriteBatch.DrawString(playerScoreFont, pStrElectricList[i], new Vector2((int)playerSpecialPos[i].X + borderThickness * 3 + barW2 * 2 + 4, (int)playerSpecialPos[i].Y + moveTextY), Color.White);

                    //Radiation
                    level = (int)(playerManagerInterface.GetPlayers[i].xpRadiation / playerManagerInterface.GetPlayers[i].xpNextLvl * barW2);

                    if (level < 1)
                    {
                        level = 1;
                    }
                    if (level > barW2)
                    {
                        level = barW2;
                    }

                    spriteBatch.Draw(healthBar, new Rectangle((int)playerSpecialPos[i].X + borderThickness * 4 + barW2 * 3, (int)playerSpecialPos[i].Y + 2, level, barHeight), Color.Yellow);
                    spriteBatch.DrawString(playerScoreFont, pStrRadiationList[i], new Vector2((int)playerSpecialPos[i].X + borderThickness * 4 + barW2 * 3 + 2, (int)playerSpecialPos[i].Y + moveTextYShadow), Color.Black);
                    spriteBatch.DrawString(playerScoreFont, pStrRadiationList[i], new Vector2((int)playerSpecialPos[i].X + borderThickness * 4 + barW2 * 3 + 4, (int)playerSpecialPos[i].Y + moveTextY), Color.White);



                    // Draw score
                    spriteBatch.DrawString(playerScoreFont, pStrScoreConvertList[i], playerLevelPos[i] + new Vector2(-2, 22), Color.Black);

                    spriteBatch.DrawString(playerScoreFont, pStrScoreConvertList[i], playerLevelPos[i] + new Vector2(0, 20), Color.Yellow);
                    
                }

            }
        }

        /// <summary>
        /// Draws up to three extra-life icons beside slot 0's panel for the first playing player
        /// only, one for each life above 0, 1 and 2.
        /// </summary>
        public void DrawExtraLives()
        {
            for (int i = 0; i < 4; i++)
            {
                if (playerManagerInterface.GetPlayers[i].isPlaying)
                {
                    int lifeCount = playerManagerInterface.GetPlayers[i].lives;

                    if (lifeCount > 0)
                    {
                        xLifeRect.X = (int)xLifePosArray[0].X;
                        xLifeRect.Y = (int)xLifePosArray[0].Y;

                        spriteBatch.Draw(xLifeTex, xLifeRect, Color.White);
                    }
                    if (lifeCount > 1)
                    {
                        xLifeRect.X = (int)xLifePosArray[1].X;
                        xLifeRect.Y = (int)xLifePosArray[1].Y;

                        spriteBatch.Draw(xLifeTex, xLifeRect, Color.White);
                    }
                    if (lifeCount > 2)
                    {
                        xLifeRect.X = (int)xLifePosArray[2].X;
                        xLifeRect.Y = (int)xLifePosArray[2].Y;

                        spriteBatch.Draw(xLifeTex, xLifeRect, Color.White);
                    }

                    // Only the first playing player's lives are shown; Draw calls this only when
                    // exactly one player is playing.
                    break;
                }
            }
        }

        /// <summary>
        /// For each playing player whose projected point (7 * sizeBonus units above them) is off
        /// screen, draws an arrow at the screen edge. It is tinted green if the player is infected,
        /// otherwise in the player's colour.
        /// </summary>
        public void IsPlayerOutside()
        {
            Vector2 m = new Vector2(), pos = new Vector2();

            for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
            {
                if (playerManagerInterface.GetPlayers[i].isPlaying)
                {
                    m = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, new Vector3(0, 7 * playerManagerInterface.GetPlayers[i].sizeBonus, 0));

                    // A point is off screen if it lies outside 0 to Width or 0 to Height.
                    if (m.X < 0 || m.X > viewport.Width || m.Y > viewport.Height || m.Y < 0)
                    {
                        // Adjust target

                        if (m.X < lostArrow.Width)
                        {
                            // On each axis a point within one arrow length of an edge is pinned
                            // just inside safeRect on that side. Otherwise the arrow follows the
                            // point's coordinate, shifted by half the unscaled arrow size.
                            pos.X = safeRect.Left + (lostArrow.Width / 2 * arrowScale);
                        }
                        else if (m.X > viewport.Width - lostArrow.Width)
                        {
                            pos.X = safeRect.Right - (lostArrow.Width * arrowScale);
                        }
                        else
                        {
                            pos.X = (m.X - lostArrow.Width / 2);
                        }
                        if (m.Y < lostArrow.Height)
                        {
                            pos.Y = safeRect.Top + (lostArrow.Height / 2 * arrowScale);
                        }
                        else if (m.Y > viewport.Height - lostArrow.Height)
                        {
                            pos.Y = safeRect.Bottom - (lostArrow.Height * arrowScale);
                        }
                        else
                        {
                            pos.Y = (m.Y - lostArrow.Height / 2);
                        }

                        // The angle is taken from the off-screen point to the arrow's position,
                        // and the arrow rotates about its centre.
                        float angle = (float)Math.Atan2(pos.Y - m.Y, pos.X - m.X);
                        if (playerManagerInterface.GetPlayers[i].isInfected)
                        {
                            spriteBatch.Draw(lostArrow, pos, null, Color.Green,
                               angle, new Vector2(lostArrow.Width / 2, lostArrow.Height / 2), arrowScale, SpriteEffects.None, 0);
                        }
                        else
                        {
                            spriteBatch.Draw(lostArrow, pos, null, Values.playerColors[i],
                               angle, new Vector2(lostArrow.Width / 2, lostArrow.Height / 2), arrowScale, SpriteEffects.None, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Points an arrow at the first teleport's minimum corner, raised 10 units, when that point
        /// is off screen. It uses the same edge placement as the player arrows and a slate grey
        /// tint.
        /// </summary>
        public void IsTeleportOutside()
        {
            Vector2 m = new Vector2(), pos = new Vector2();

            m = Get2Dfrom3D(new Vector3(collisionDetection.bbTeleport1.Min.X, collisionDetection.bbTeleport1.Min.Y, 0), new Vector3(0, 10, 0));
            if (m.X < 0 || m.X > viewport.Width || m.Y > viewport.Height || m.Y < 0)
            {
                // Adjust target

                if (m.X < lostArrow.Width)
                {
                    pos.X = safeRect.Left + (lostArrow.Width / 2 * arrowScale);
                }
                else if (m.X > viewport.Width - lostArrow.Width)
                {
                    pos.X = safeRect.Right - (lostArrow.Width * arrowScale);
                }
                else
                {
                    pos.X = (m.X - lostArrow.Width / 2);
                }
                if (m.Y < lostArrow.Height)
                {
                    pos.Y = safeRect.Top + (lostArrow.Height / 2 * arrowScale);
                }
                else if (m.Y > viewport.Height - lostArrow.Height)
                {
                    pos.Y = safeRect.Bottom - (lostArrow.Height * arrowScale);
                }
                else
                {
                    pos.Y = (m.Y - lostArrow.Height / 2);
                }

                float angle = (float)Math.Atan2(pos.Y - m.Y, pos.X - m.X);
                spriteBatch.Draw(lostArrow, pos, null, Color.SlateGray,
                   angle, new Vector2(lostArrow.Width / 2, lostArrow.Height / 2), arrowScale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Same arrow for the second teleport's minimum corner.
        /// </summary>
        public void IsTeleport2Outside()
        {
            Vector2 m = new Vector2(), pos = new Vector2();

            m = Get2Dfrom3D(new Vector3(collisionDetection.bbTeleport2.Min.X, collisionDetection.bbTeleport2.Min.Y, 0), new Vector3(0, 10, 0));
            if (m.X < 0 || m.X > viewport.Width || m.Y > viewport.Height || m.Y < 0)
            {
                // Adjust target

                if (m.X < lostArrow.Width)
                {
                    pos.X = safeRect.Left + (lostArrow.Width / 2 * arrowScale);
                }
                else if (m.X > viewport.Width - lostArrow.Width)
                {
                    pos.X = safeRect.Right - (lostArrow.Width * arrowScale);
                }
                else
                {
                    pos.X = (m.X - lostArrow.Width / 2);
                }
                if (m.Y < lostArrow.Height)
                {
                    pos.Y = safeRect.Top + (lostArrow.Height / 2 * arrowScale);
                }
                else if (m.Y > viewport.Height - lostArrow.Height)
                {
                    pos.Y = safeRect.Bottom - (lostArrow.Height * arrowScale);
                }
                else
                {
                    pos.Y = (m.Y - lostArrow.Height / 2);
                }

                float angle = (float)Math.Atan2(pos.Y - m.Y, pos.X - m.X);
                spriteBatch.Draw(lostArrow, pos, null, Color.SlateGray,
                   angle, new Vector2(lostArrow.Width / 2, lostArrow.Height / 2), arrowScale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Points at the target of the first playing player's secondary quest. Quest 0 targets the
        /// first infected giant bacterium, 1 the coin, 5 the energy pack and 6 the med pack. If the
        /// target is missing the method returns without drawing.
        /// </summary>
        public void IsSecQuestItemOutside()
        {
            Vector2 m = new Vector2(), pos = new Vector2();

            int quest = -1;

            bool questPlayerExist = false;

            for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
            {
                if (playerManagerInterface.GetPlayers[i].isPlaying && playerManagerInterface.GetPlayers[i].sQuestGained)
                {
                    quest = playerManagerInterface.GetPlayers[i].sQuest;
                    questPlayerExist = true;

                    break;
                }
            }

            if (questPlayerExist)
            {
                // Other quest ids leave m at (0, 0), which counts as on screen, so no arrow is
                // drawn.
                if (quest == 0) // Infected giant bacteria
                {
                    bool giantBac = false;

                    for (int i = 0; i < enemyManagerInterface.GetEnemyBacList.Count; i++)
                    {
                        if (enemyManagerInterface.GetEnemyBacList[i].giantBacteria && enemyManagerInterface.GetEnemyBacList[i].infected)
                        {
                            m = Get2Dfrom3D(enemyManagerInterface.GetEnemyBacList[i].position, new Vector3(0, 5, 0));
                            giantBac = true;
                            break;
                        }
                    }

                    if (!giantBac)
                    {
                        return;
                    }
                }
                else if (quest == 1) // Collect coins
                {
                    if (collisionDetection.powerUps.coin.active)
                    {
                        m = Get2Dfrom3D(collisionDetection.powerUps.coin.position, new Vector3(0, 5, 0));
                    }
                    else
                    {
                        return;
                    }
                }
                else if (quest == 5) // Collect power pills
                {
                    if (collisionDetection.powerUps.energypack.active)
                    {
                        m = Get2Dfrom3D(collisionDetection.powerUps.energypack.position, new Vector3(0, 5, 0));
                    }
                    else
                    {
                        return;
                    }
                }
                else if (quest == 6) // Collect health packs
                {
                    if (collisionDetection.powerUps.medpack.active)
                    {
                        m = Get2Dfrom3D(collisionDetection.powerUps.medpack.position, new Vector3(0, 5, 0));
                    }
                    else
                    {
                        return;
                    }
                }

                // Placement matches the player arrows, but the secondary arrow texture is drawn
                // with the lost arrow's centre and scale.
                if (m.X < 0 || m.X > viewport.Width || m.Y > viewport.Height || m.Y < 0)
                {
                    // Adjust target

                    if (m.X < lostArrow.Width)
                    {
                        pos.X = safeRect.Left + (lostArrow.Width / 2 * arrowScale);
                    }
                    else if (m.X > viewport.Width - lostArrow.Width)
                    {
                        pos.X = safeRect.Right - (lostArrow.Width * arrowScale);
                    }
                    else
                    {
                        pos.X = (m.X - lostArrow.Width / 2);
                    }
                    if (m.Y < lostArrow.Height)
                    {
                        pos.Y = safeRect.Top + (lostArrow.Height / 2 * arrowScale);
                    }
                    else if (m.Y > viewport.Height - lostArrow.Height)
                    {
                        pos.Y = safeRect.Bottom - (lostArrow.Height * arrowScale);
                    }
                    else
                    {
                        pos.Y = (m.Y - lostArrow.Height / 2);
                    }

                    float angle = (float)Math.Atan2(pos.Y - m.Y, pos.X - m.X);
                    spriteBatch.Draw(sqArrow, pos, null, Color.White,
                       angle, new Vector2(lostArrow.Width / 2, lostArrow.Height / 2), arrowScale, SpriteEffects.None, 0);
                }
            }
        }

        /// <summary>
        /// Points at the target of the first playing player's primary quest: quest 3 targets the
        /// med pack, and quest 9 the quest pick-up, only on level 2. Other ids leave m at (0, 0)
        /// and no arrow is drawn.
        /// </summary>
        public void IsPriQuestItemOutside()
        {
            Vector2 m = new Vector2(), pos = new Vector2();

            int quest = -1;

            bool questPlayerExist = false;

            for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
            {
                if (playerManagerInterface.GetPlayers[i].isPlaying && playerManagerInterface.GetPlayers[i].pQuestGained)
                {
                    quest = playerManagerInterface.GetPlayers[i].pQuest;
                    questPlayerExist = true;

                    break;
                }
            }

            if (questPlayerExist)
            {
                if (quest == 3) // Collect health packs
                {
                    if (collisionDetection.powerUps.medpack.active)
                    {
                        m = Get2Dfrom3D(collisionDetection.powerUps.medpack.position, new Vector3(0, 5, 0));
                    }
                    else
                    {
                        return;
                    }
                }
                else if (quest == 9 && collisionDetection.levelNumber == 2) // Get sec quest
                {
                    if (collisionDetection.powerUps.quest.active)
                    {
                        m = Get2Dfrom3D(collisionDetection.powerUps.quest.position, new Vector3(0, 5, 0));
                    }
                    else
                    {
                        return;
                    }
                }

                // Placement matches the other arrows, using the primary quest arrow texture.
                if (m.X < 0 || m.X > viewport.Width || m.Y > viewport.Height || m.Y < 0)
                {
                    // Adjust target

                    if (m.X < lostArrow.Width)
                    {
                        pos.X = safeRect.Left + (lostArrow.Width / 2 * arrowScale);
                    }
                    else if (m.X > viewport.Width - lostArrow.Width)
                    {
                        pos.X = safeRect.Right - (lostArrow.Width * arrowScale);
                    }
                    else
                    {
                        pos.X = (m.X - lostArrow.Width / 2);
                    }
                    if (m.Y < lostArrow.Height)
                    {
                        pos.Y = safeRect.Top + (lostArrow.Height / 2 * arrowScale);
                    }
                    else if (m.Y > viewport.Height - lostArrow.Height)
                    {
                        pos.Y = safeRect.Bottom - (lostArrow.Height * arrowScale);
                    }
                    else
                    {
                        pos.Y = (m.Y - lostArrow.Height / 2);
                    }

                    float angle = (float)Math.Atan2(pos.Y - m.Y, pos.X - m.X);
                    spriteBatch.Draw(pqArrow, pos, null, Color.White,
                       angle, new Vector2(lostArrow.Width / 2, lostArrow.Height / 2), arrowScale, SpriteEffects.None, 0);
                }
            }
        }

        /// <summary>
        /// Starts the first free item (lifetime below 1) with text that follows a player and
        /// camera; if all 30 are busy the message is dropped.
        /// </summary>
        private void ActivateItem(int startTime, int lifetime, string text, Color color, float speed, SpriteFont font, Boolean fading,
            Player player, Camera camera, float centerText)
        {
            int i = 0;

            for (i = 0; i < items.Count; i++)
            {
                if (items[i].lifetime < 1)
                {
                    items[i].Activate(startTime, lifetime, text, color, speed, font, fading, player, camera, centerText);
                    break;
                }
            }
        }

        /// <summary>
        /// Starts the first free item with a number that moves from a start to an end position;
        /// Draw shows it through the cached number table.
        /// </summary>
        private void ActivateItem(int startTime, int lifetime, int points, float positionX, float positionY, float endPositionX, float endPositionY, Color color, float speed, SpriteFont font, Boolean fading)
        {
            int i = 0;

            for (i = 0; i < items.Count; i++)
            {
                if (items[i].lifetime < 1)
                {
                    items[i].Activate(startTime, lifetime, points, positionX, positionY, endPositionX, endPositionY, color, speed, font, fading);
                    break;
                }
            }
        }

        /// <summary>
        /// Starts the first free item with text that moves from a start to an end position; this is
        /// the form Update uses for every floating message.
        /// </summary>
        private void ActivateItem(int startTime, int lifetime, string text, float positionX, float positionY, float endPositionX, float endPositionY, Color color, float speed, SpriteFont font, Boolean fading)
        {
            int i = 0;

            for (i = 0; i < items.Count; i++)
            {
                if (items[i].lifetime < 1)
                {
                    items[i].Activate(startTime, lifetime, text, positionX, positionY, endPositionX, endPositionY, color, speed, font, fading);
                    break;
                }
            }
        }

        /// <summary>
        /// Works out the HUD scale and rebuilds every panel position, text offset, quest rectangle,
        /// boss bar size, extra-life slot and the score anchors. It reads which players are
        /// playing, so calling it again reflows the layout, and it resets every panel texture to
        /// the default.
        /// </summary>
        public void SetUpGui()
        {
            // Panels are sized for at least five slots across the safe width: players + 1, raised
            // to 5, so one to four players all get the same panel size.
            int count = CountPlayers() + 1;

            if (count < 5)
            {
                count = 5;
            }
            int count2 = 4;
            // guiScale is a fifth of the safe width divided by the panel texture width. With a
            // 1728 pixel safe width and a 700 pixel texture that is about 0.49. The quest panels
            // use a quarter of the width instead.
            guiScale = (float)safeRect.Width / count / guiList[0].Width;
            guiQuestScale = (float)safeRect.Width / count2 / guiList[0].Width;
            
            // Back buffers under 700 pixels wide get 1.5 times larger panels and a two-by-two
            // corner layout below.
            if (gdm.PreferredBackBufferWidth < 700)
            {
                guiScale *= 1.5f;
                guiQuestScale *= 1.5f;
            }
            // Rectangles start parked off-screen at -1000 and only their sizes matter here;
            // positions are set later.
            guiRect = new Rectangle(-1000, -1000, (int)(guiList[0].Width * guiScale), (int)(guiList[0].Height * guiScale));
            guiBgColorRect = new Rectangle(-1000, -1000, (int)(guiBgColorTex[0].Width * guiScale), (int)(guiBgColorTex[0].Height * guiScale));

            guiQuestRectPri = new Rectangle(-1000, -1000, (int)(questGuiPri.Width * guiQuestScale * 1.1f), (int)(questGuiPri.Height * guiQuestScale * 1.1f));
            guiQuestRectSec = new Rectangle(-1000, -1000, (int)(questGuiSec.Width * guiQuestScale * 1.1f), (int)(questGuiSec.Height * guiQuestScale * 1.1f));


            // Level boxes are drawn at 65 percent of the panel scale.
            guiWeaponRect.Width = (int)(guiLevelbox.Width * guiScale * 0.65f);
            guiWeaponRect.Height = (int)(guiLevelbox.Height * guiScale * 0.65f);

            // Offsets are in unscaled panel texture pixels, multiplied by guiScale to fit the
            // drawn panel.
            guiWeaponPos = new Vector2(245, 143) * guiScale;
            guiLevelPos = new Vector2(45, 100) * guiScale;

            // The boss portrait is drawn at half size times worldScale, centred horizontally and
            // resting on the bottom of the safe area.
            guiBossRect = new Rectangle(-1000, -1000, (int)(guiBossList[0].Width * guiBossScale * worldScale), (int)(guiBossList[0].Height * guiBossScale * worldScale));
            guiBossRect.X = viewport.Width / 2 - guiBossRect.Width / 2;
            guiBossRect.Y = safeRect.Bottom - guiBossRect.Height;

            // Both splash rectangles start centred on screen; DrawNewGui resizes and recentres
            // guiQuestFeedbackRec while a splash zooms.
            guiQuestFeedbackRec = new Rectangle(-1000, -1000, (int)(questFeedbackSpot.Width * guiQuestFeedbackScale * worldScale), (int)(questFeedbackSpot.Height * guiQuestFeedbackScale * worldScale));
            guiQuestFeedbackRec.X = viewport.Width / 2 - guiQuestFeedbackRec.Width / 2;
            guiQuestFeedbackRec.Y = viewport.Height / 2 - guiQuestFeedbackRec.Height / 2;

            guiQuestFeedbackRec2 = new Rectangle(-1000, -1000, (int)(questFeedbackSpot.Width * guiQuestFeedbackScale * worldScale), (int)(questFeedbackSpot.Height * guiQuestFeedbackScale * worldScale));
            guiQuestFeedbackRec2.X = viewport.Width / 2 - guiQuestFeedbackRec2.Width / 2;
            guiQuestFeedbackRec2.Y = viewport.Height / 2 - guiQuestFeedbackRec2.Height / 2;

            guiQuestRewardRec = new Rectangle(-1000, -1000, (int)(questRewardFeedbackspot.Width * guiQuestFeedbackScale * worldScale), (int)(questRewardFeedbackspot.Height * guiQuestFeedbackScale * worldScale));
            guiQuestRewardRec.X = viewport.Width / 2 - guiQuestRewardRec.Width / 2;
            guiQuestRewardRec.Y = viewport.Height / 2 - guiQuestRewardRec.Height / 2;

            // Bar position, length 595 and height 70 are in unscaled portrait pixels, scaled the
            // same way as the portrait so the bar lines up with its frame.
            bossBarPos = new Vector2(guiBossRect.X + 220 * guiBossScale * worldScale, guiBossRect.Y + 125 * guiBossScale * worldScale);
            bossBarMaxLength = (int)(595 * guiBossScale * worldScale);
            bossBarHeight = (int)(70 * guiBossScale * worldScale);
            levelNumberPos = new Vector2(guiBossRect.X + 230 * guiBossScale * worldScale, guiBossRect.Y + 60 * guiBossScale * worldScale);


            // Bar sizes follow the panel scale, and the border is set to 0.
            barWidth = (int)(425 * guiScale);
            barWidthPower = (int)(458 * guiScale);
            barHeight = (int)(60 * guiScale);
            borderThickness = 0;

            guiPos.Clear();

            // Small screens: slot 0 at top left with the quest panel beside it, slot 1 at top
            // right, and slots 2 and 3 along the bottom, 1.5 panel heights up.
            if (gdm.PreferredBackBufferWidth < 700)
            {
                guiPos.Add(new Vector2(safeRect.Left, safeRect.Top));
                questGuiPos = new Vector2(safeRect.Left + guiRect.Width, safeRect.Top);

                guiPos.Add(new Vector2(safeRect.Left + guiRect.Width * 2.2f, safeRect.Top));

                guiPos.Add(new Vector2(safeRect.Left, safeRect.Bottom - guiRect.Height * 1.5f));

                guiPos.Add(new Vector2(safeRect.Left + guiRect.Width * 2.2f, safeRect.Bottom - guiRect.Height * 1.5f));
            }
            else
            {
                // Wide screens: panels sit in one row. Each slot goes at the count of playing
                // slots before it, so playing panels pack left with no gaps. With players 1 and 3
                // playing, slot 0 is at position 0 and slot 2 at position 1. Non-playing slots
                // share a position with the next one.
                int count3 = 0;

                for (int i = 0; i < 4; i++)
                {
                    guiPos.Add(new Vector2(safeRect.Left + guiRect.Width * count3, safeRect.Top));
                    if (playerManagerInterface.GetPlayers[i].isPlaying)
                    {
                        count3++;
                    }
                }
                // The quest panel always sits four panel widths in, after room for four player
                // panels.
                questGuiPos = new Vector2(safeRect.Left + guiRect.Width * 4, safeRect.Top);

            }

            // The primary quest panel is raised by a seventh of its height and the secondary sits
            // just below the top, so the two overlap slightly.
            guiQuestRectPri.X = (int)questGuiPos.X;
            guiQuestRectPri.Y = (int)questGuiPos.Y - guiQuestRectPri.Height / 7;
            guiQuestRectSec.X = (int)questGuiPos.X;
            guiQuestRectSec.Y = (int)questGuiPos.Y + guiQuestRectPri.Height / 30;

            // Text and progress offsets are in unscaled quest panel pixels from the primary
            // panel's corner. The secondary positions are also measured from the primary panel.
            questPriTextPos = new Vector2(guiQuestRectPri.X + 100 * guiScale, guiQuestRectPri.Y + 260 * guiScale);
            questPriProgPos = new Vector2(guiQuestRectPri.X + 574 * guiScale, guiQuestRectPri.Y + 165 * guiScale);

            questSecTextPos = new Vector2(guiQuestRectPri.X + 100 * guiScale, guiQuestRectPri.Y + 300 * guiScale);
            questSecProgPos = new Vector2(guiQuestRectPri.X + 575 * guiScale, guiQuestRectPri.Y + 240 * guiScale);

            playerNamePos = new List<Vector2>();
            playerHealthPos = new List<Vector2>();
            guiHealthBarPos = new List<Vector2>();
            playerPowerPos = new List<Vector2>();
            playerLevelPos = new List<Vector2>();

            // Every slot goes back to the default panel texture, so a damage-type panel chosen by
            // an earlier level-up is lost when this runs.
            currentGui.Clear();
            playerNamePos.Clear();
            playerHealthPos.Clear();
            guiHealthBarPos.Clear();
            playerPowerPos.Clear();
            guiBgColorPos.Clear();
            playerLevelPos.Clear();

            for (int i = 0; i < 4; i++)
            {
                currentGui.Add(guiList[0]);

                // Offsets in unscaled panel pixels. The health text is right-aligned so a
                // "100/100" width ends 580 units in; Update moves it again after each level-up.
                playerNamePos.Add(guiPos[i] + new Vector2(250 * guiScale, 45 * guiScale));
                playerHealthPos.Add(guiPos[i] + new Vector2(580 * guiScale - guiFont.MeasureString("100/100").X * guiScale, 45 * guiScale));
                guiHealthBarPos.Add(guiPos[i] + new Vector2(225 * guiScale, 40 * guiScale));
                playerPowerPos.Add(guiPos[i] + new Vector2(225f * guiScale, 100 * guiScale));
                guiBgColorPos.Add(guiPos[i] + new Vector2(45 * guiScale, -10 * guiScale));
                playerLevelPos.Add(guiPos[i] + new Vector2(50 * guiScale, 170 * guiScale));
            }

            // Extra life rectangles
            xLifeRect = new Rectangle(-1000, -1000, (int)(guiRect.Width*0.15f), (int)(guiRect.Width * 0.15f));
            // Three extra-life icons, each 15 percent of the panel width and square, sit at 90
            // percent of slot 0's panel height and are spaced 0.8 icon widths apart so they
            // overlap.
            xLifePosArray[0] = new Vector2(guiPos[0].X + guiRect.Width * 0.01f, guiPos[0].Y + guiRect.Height * 0.9f);
            xLifePosArray[1] = new Vector2(guiPos[0].X + guiRect.Width * 0.01f + xLifeRect.Width * 0.8f, guiPos[0].Y + guiRect.Height * 0.9f);
            xLifePosArray[2] = new Vector2(guiPos[0].X + guiRect.Width * 0.01f + xLifeRect.Width*1.6f, guiPos[0].Y + guiRect.Height * 0.9f);


            // Zero-based player numbers of the playing players, in slot order, passed to the score
            // display.
            List<int> playerOrder = new List<int>();

            for (int i = 0; i < 4; i++)
            {
                if (playerManagerInterface.GetPlayers[i].isPlaying)
                {
                    playerOrder.Add(playerManagerInterface.GetPlayers[i].playerNumber - 1);
                }
            }

            // Gives the score display an anchor under the centre of each panel, the screen centre,
            // the gap between the panel area and the boss portrait, and the player count.
            collisionDetection.score.SetUpScore(new Vector2(guiPos[0].X + guiRect.Width / 2, guiWeaponPos.Y + guiWeaponRect.Height * 2), new Vector2(guiPos[1].X + guiRect.Width / 2, guiWeaponPos.Y + guiWeaponRect.Height * 2),
                new Vector2(guiPos[2].X + guiRect.Width / 2, guiWeaponPos.Y + guiWeaponRect.Height * 2), new Vector2(guiPos[3].X + guiRect.Width / 2, guiWeaponPos.Y + guiWeaponRect.Height * 2),
                viewport.Width / 2, guiBossRect.Top - (int)(guiWeaponPos.Y + guiWeaponRect.Height * 2), CountPlayers(), playerOrder);
        }
    }
}
