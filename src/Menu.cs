/*
 * Runs every front-end screen of the game as one drawable component: a string-keyed state machine
 * in which `menuName` picks the current screen and `menuItems` holds the rows shown on it. Each
 * frame, `Update` reads the keyboard and all four gamepads. It detects button releases by
 * comparing each state with the one saved at the end of the previous frame. Then it moves between
 * screens by swapping `menuItems`, `menuName` and `selectedIndex`, calling `MeasureMenu` to
 * re-center the list. `Draw` renders whichever layout those fields and the `inNewStartMenu` /
 * `inPlayerStatsMenu` flags choose: plain list, ability browser, four-slot join lobby or stats
 * sheet. Outcomes leave through the `selected` string and public fields such as the start weapons,
 * which the owning game reads through `GetSelected` and clears with `SetSelected`.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
namespace Infected
{
    /// <summary>
    /// Depends on two game services, `PlayerManagerInterface` and `SoundInterface`, and on
    /// `LoadContent` having run before the first `Update`, because measuring and drawing need the
    /// loaded fonts.
    /// </summary>
    public class Menu : Microsoft.Xna.Framework.DrawableGameComponent
    {
        #region Variables
        // Main menu content
        private string[] menuItems = new String[] { "" };
        /// <summary>
        /// `Update` swaps this for a five-row copy with a buy entry while the game runs as a trial,
        /// and back to four rows when it does not. It detects which copy is showing by the array
        /// length.
        /// </summary>
        private string[] menuStart = new String[] { "New Game", "Abilities", "Help and Options", "Quit Game" };
        /// <summary>
        /// Like `menuStart`, this grows a sixth buy row in trial mode. When the constructor is told
        /// a player disconnected, it is replaced outright by a three-row version.
        /// </summary>
        private string[] menuPause = new String[] { "Return to Game", "New Game", "My Abilities", "Help and Options", "Main Menu" };
        /// <summary>
        /// Opened with `selectedIndex` 1, so the cursor starts on the row that goes back to the
        /// pause menu rather than on the one that leaves the game.
        /// </summary>
        private string[] menuReturnToMainMenu = new String[] { "Go to Main Menu", "Back to Pause Menu" };
        private string[] menuNewGameFromPause = new String[] { "Start a new game", "Back" };
        /// <summary>
        /// Also opened on index 1, the "Back" row, so one accidental confirm does not end the game.
        /// </summary>
        private string[] menuQuitGame = new String[] { "Really quit", "Back" };
        /// <summary>
        /// Rebuilt by `PlayerStatus`. The labels it produces are matched word for word in
        /// `Update`'s "players" branch.
        /// </summary>
        private string[] menuPlayers = new String[] { "Player 1  ", "Player 2", "Player 3", "Player 4", "Back" };
        private string[] menuOptions = new String[] { "Instructions", "Audio", "Credits", "Back" };
        private string[] menuGraphics = new String[] { "Brightness +", "Brightness -", "Back" };
        /// <summary>
        /// `Draw` tests the selected entry against these exact strings to pick which role caption
        /// to show below the list. A change to one entry here needs the same change in the credits
        /// drawing code.
        /// </summary>
        private string[] menuCredits = new String[] { "Alex Marsh", "Jamie Holt", "Chris Dale", "Morgan Frey", "Taylor Quinn", "Sam Rowe" };
        /// <summary>
        /// The fourth row doubles as a toggle whose label names the current sound-effect state. It
        /// is built in the constructor from `soundEffectVolume` and rebuilt whenever the toggle is
        /// chosen.
        /// </summary>
        private string[] menuAudio;
        private string[] menuPlayerStats;
        /// <summary>
        /// Always four names: the visible window into `menuAllAbilities` produced by
        /// `GetMenuAbilities`.
        /// </summary>
        private string[] menuAbilities;
        private string[] menuHighScore = new String[] { "HIGH SCORE", "You are all", "  WINNERS!!!", "Continue" };
        private string[] menuProfiles;
        /// <summary>
        /// A single empty row, shown while the separate `Instructions` component does the actual
        /// drawing.
        /// </summary>
        private string[] menuInstructions = new String[] { "" };
        /// <summary>
        /// Master list of 24 ability names in scroll order. The ability browser indexes it through
        /// `selectedIndexLong`. `Draw` picks element marks and preview images by these exact
        /// strings, and the lock test compares them against `allAbilities`.
        /// </summary>
        private string[] menuAllAbilities = new String[] { "poison tower", "dash", "charge", "heal", "stun bomb", "splash tower", "melee tower", "jolt", "grenade", "stun tower", "toxic dash", "poison bomb", "juice", "berserk", "poison ammo", "stun ammo", "piercing ammo", "spikeball", "boost", "nuke"  , "ultimate phys", "ultimate elec", "ultimate pois", "ultimate radi" };
        private string[][] menuAllAbilitiesX = new String[8][];
        /// <summary>
        /// Filled by `GetProfilesMenu` with one signed-in gamertag, or with a placeholder line when
        /// nobody is signed in.
        /// </summary>
        private string[] gamertags;
        /// <summary>
        /// Its first row embeds the current count, so it is rebuilt as a new array every time the
        /// count changes.
        /// </summary>
        private string[] menuSelectNumberOfPlayers;
        private string[] menuSelectPlayerStartWeapon;

        /// <summary>
        /// Child component added to `Game.Components` in the constructor. It stays idle until
        /// "Instructions" calls `Activate`, and backing out calls `Inactivate`.
        /// </summary>
        private Instructions instructions;
        /// <summary>
        /// `selectedIndex` is the highlighted row within `menuItems`. `selectedIndexLong` is used
        /// only by the ability browser, as the position of that row within the full 24-entry
        /// `menuAllAbilities` list.
        /// </summary>
        int selectedIndex, selectedIndexLong;
        string[] menuGameOver;
        /// <summary>
        /// Name-entry screens. Row 0 is a header, rows 1 to 3 hold one letter each, and the rows
        /// after them are "Continue" and, in the constructor's version, "Back".
        /// </summary>
        string[] menuPlayer1Name, menuPlayer2Name, menuPlayer3Name, menuPlayer4Name;

        /// <summary>
        /// Which context opened the menu: "start", "pause" or "gameOver". Back actions return to
        /// the matching root screen, and `CheckPad` only reacts while it holds one of those three
        /// values.
        /// </summary>
        public string startMenu;
        /// <summary>
        /// Kept in the range 1 to 4. Choosing the count row adds one and wraps from 4 back to 1.
        /// </summary>
        public int selectedNumberOfPlayers = 1;

        /// <summary>
        /// Current and previous frame. `CheckKeys` reports a key only on the frame it goes from
        /// down to up.
        /// </summary>
        KeyboardState keyboardState, oldKeyboardState;
        GamePadState gamePadState, oldGamePadState;
        /// <summary>
        /// Per-pad states read by `CheckPad`. The old copies are written at the very end of
        /// `Update`.
        /// </summary>
        GamePadState gamePadState1, oldGamePadState1;
        GamePadState gamePadState2, oldGamePadState2;
        GamePadState gamePadState3, oldGamePadState3;
        GamePadState gamePadState4, oldGamePadState4;
        /// <summary>
        /// `GamePadState` is a struct, so these lists hold their own copies rather than references
        /// to the fields above. `Update` overwrites each element by index, which requires all four
        /// elements to exist first; the constructor adds them.
        /// </summary>
        List<GamePadState> gamePadStates = new List<GamePadState>();
        List<GamePadState> oldGamePadStates = new List<GamePadState>();
        /// <summary>
        /// One flag per visible ability row, set by `GetMenuAbilities` when that row's name is
        /// missing from `allAbilities`. `Draw` shows "Locked" in place of such a name.
        /// </summary>
        bool[] strLocked = new bool[4];

        SpriteBatch spriteBatch;
        SpriteFont spriteFont;
        SpriteFont spriteFontSmall;
        SpriteFont spriteFontBig, tbpBig, abilityMarkFont, ajBigFont;
        /// <summary>
        /// Glyph heights measured once in `LoadContent` from a capital "H". They feed the text
        /// offsets in the lobby and sign-in notice layouts.
        /// </summary>
        float smallFontHeight, spriteFontHeight, tbpBigHeight;

        /// <summary>
        /// Captured once at construction. All safe-area and centering math uses this size, not a
        /// live one.
        /// </summary>
        Viewport viewport;
        /// <summary>
        /// `position` is the top-left of the centered list block, set by `MeasureMenu`.
        /// `abilityMarkOffset` places the element icons to the right of each ability name.
        /// </summary>
        Vector2 position, abilityMarkOffset;
        Vector2 abilityDescriptionPos;
        /// <summary>
        /// Pixel extent of the current list: width of its widest row, and total height of all rows
        /// with spacing.
        /// </summary>
        int width, height;
        Texture2D background, backgroundNoLogo, loadingImage;
        Texture2D physicalMark, electricMark, poisonMark, radiationMark;

        Texture2D instructionImage;
        Vector2 signInPos, toBuyPos;
        Vector2 creditPosR, creditPosW, creditPosL, creditPosK, creditPosP, creditPosS;

        /// <summary>
        /// `playerIndex` is the controller the menu was created for, used to fetch that player's
        /// unlocked abilities. `playerIndexNow` is set by `CheckPad` to whichever pad produced the
        /// last detected press, and the buy option uses it.
        /// </summary>
        PlayerIndex playerIndex, playerIndexNow;
        /// <summary>
        /// Gamma offset applied through `SetGamma`. Starts at 0, which gives an unchanged linear
        /// ramp.
        /// </summary>
        float brightness;
        /// <summary>
        /// Horizontal offset of the first element mark from a row's left edge: the width of
        /// "Piercing Ammo" in the list font plus 50 px, scaled by `menuScale`.
        /// </summary>
        float markX;

        private GraphicsDeviceManager graphics;

        // Values for screen size, help to draw in the middle
        int screenWidth, screenHeight;
        /// <summary>
        /// Fetched from `Game.Services` in the constructor. The player manager supplies scores,
        /// stats, ability lists and player activation; the sound interface supplies every menu
        /// sound and the volume settings.
        /// </summary>
        PlayerManagerInterface playerManagerInterface;
        SoundInterface soundInterface;

        string stringLocked = "Locked";
        string strGainLevels = "Gain levels to unlock";
        string abilitiesHeader = "Level and State required:";
        
        /// <summary>
        /// Copied in `GetGameOverMenu`. The name-entry chain visits only players whose copied score
        /// is above zero.
        /// </summary>
        int player1Score, player2Score, player3Score, player4Score;

        /// <summary>
        /// When set, `Draw` replaces the list with the four-column stats sheet.
        /// </summary>
        bool inPlayerStatsMenu;
        /// <summary>
        /// While set, `Draw` skips the logo background so the `Instructions` component's own
        /// drawing is not covered.
        /// </summary>
        bool inInstructionsMenu;

        /// <summary>
        /// Per-frame measurements of the pulsing text or image at its current scale. They are
        /// compared with `origItemLength` / `origItemHeight` to keep it centered.
        /// </summary>
        float scaledItemLength, scaledItemHeight;
        /// <summary>
        /// Milliseconds during which the lobby has continuously been all-ready. It resets to 0 on
        /// any frame where that stops being true.
        /// </summary>
        float playersReadyTimer;
        /// <summary>
        /// Captions above each lobby slot. When a pad joins, its slot is overwritten with that
        /// pad's gamertag, cut to 8 characters.
        /// </summary>
        public string[] playerNames = new string[4];
        Color normal = Color.White, hilite = Color.Green;
        Color bgColor = Color.White;
        Texture2D profileImage;
        /// <summary>
        /// Pulse scale per lobby slot. The list and ability screens use only element 0.
        /// `scaleUpArray` holds each pulse's current direction.
        /// </summary>
        float[] scaleArray = new float[] { 1.0f, 1.0f, 1.0f, 1.0f };
        bool[] scaleUpArray = new bool[] { true, true, true, true };
        /// <summary>
        /// Area for the selected ability's preview image, recomputed every `Draw` from the row
        /// position and the safe area.
        /// </summary>
        Rectangle abilityBubbleRec;
        /// <summary>
        /// Size of the pulsing element at scale 1. Half the difference between this and the scaled
        /// size is the offset that keeps the pulse centered on the same spot.
        /// </summary>
        float[] origItemLength = new float[10];
        float[] origItemHeight = new float[10];
        /// <summary>
        /// Set by ability scrolling so `Draw` resets the pulse when a locked row becomes selected.
        /// </summary>
        bool changedItem;
        Texture2D weaponPhysical, weaponElectric, weaponPoison, weaponRadiation;
        /// <summary>
        /// One-shot flags set by the lobby logic and cleared by `Draw` after it resets that slot's
        /// pulse for the newly shown element.
        /// </summary>
        bool[] becameReady = new bool[] { false, false, false, false };
        bool[] becameJoined = new bool[] { false, false, false, false };
        bool[] becameUnjoined = new bool[] { false, false, false, false };

        Texture2D abilityBubbleBerserk, abilityBubbleBoost, abilityBubbleCharge, abilityBubbleDash, abilityBubbleHeal, abilityBubbleJolt, abilityBubbleJuice, abilityBubbleMeleeTower,
            abilityBubbleNuke, abilityBubblePiercingAmmo, abilityBubblePoisonAmmo, abilityBubblePoisonBomb, abilityBubblePoisonTower, abilityBubbleSpikeball, abilityBubbleSplashTower,
            abilityBubbleStunAmmo, abilityBubbleStunBomb, abilityBubbleStunTower, abilityBubbleToxicDash, abilityBubbleGrenade, abilityBubbleUltimateElectricity, abilityBubbleUltimatePhysical,
            abilityBubbleUltimatePoison, abilityBubbleUltimateRadiation;
        /// <summary>
        /// `safeRect` is the viewport inset by `safeAreaBorder` on every side. `padLockRect` and
        /// `abilityArrowRec` are fixed layout rectangles for the ability screen.
        /// </summary>
        Rectangle padLockRect, safeRect, abilityArrowRec;
        Texture2D aToJoin, arrows, aButton, bButton;
        /// <summary>
        /// Per-slot lobby positions computed in `LoadContent`. They are copied into the position
        /// lists below, which `Draw` indexes by slot.
        /// </summary>
        Vector2 aToJoinPos1, aToJoinPos2, aToJoinPos3, aToJoinPos4;
        Vector2 arrowsPos1, arrowsPos2, arrowsPos3, arrowsPos4;
        Vector2 weaponPos1, weaponPos2, weaponPos3, weaponPos4;
        Vector2 readyPos1, readyPos2, readyPos3, readyPos4;
        Vector2 playerPos1, playerPos2, playerPos3, playerPos4;
        Vector2 aButtonPos, bButtonPos, bButtonMyAbPos;
        string readyStr = "READY!";

        /// <summary>
        /// Lobby state per slot. A slot is idle, joined (choosing a weapon) or ready; joined and
        /// ready are never both true after a lobby frame. `justJoined` asks the next `Update` to
        /// fetch that pad's gamertag.
        /// </summary>
        List<bool> playerJoined = new List<bool>();
        public List<bool> playerReady = new List<bool>();
        List<bool> justJoined = new List<bool>();
        /// <summary>
        /// Weapon index per slot, from 0 to 3, indexing `weaponImages`. It is converted to the
        /// 1-based start weapons when the lobby completes.
        /// </summary>
        List<int> playerWeapon = new List<int>();
        /// <summary>
        /// Milliseconds the lobby must stay ready before it reports "new".
        /// </summary>
        float waitWhenReady = 1000f;
        /// <summary>
        /// Center point of each of the four lobby columns. The other position lists are derived
        /// from the same centers.
        /// </summary>
        List<Vector2> pPosList = new List<Vector2>();
        List<Vector2> aToJoinPosList = new List<Vector2>();
        List<Vector2> arrowsPosList = new List<Vector2>();
        List<Vector2> weaponPosList = new List<Vector2>();
        List<Vector2> readyPosList = new List<Vector2>();
        List<Vector2> playerPosList = new List<Vector2>();
        /// <summary>
        /// Order is physical, electric, poison, radiation. A slot's index plus one becomes that
        /// player's start weapon number.
        /// </summary>
        List<Texture2D> weaponImages = new List<Texture2D>();
        /// <summary>
        /// Recomputed at the start of every lobby frame from the per-slot lists.
        /// </summary>
        bool noPlayerJoined = true, playersReady = true;
        public bool gameReady;

        /// <summary>
        /// Millisecond countdowns for the "You must be signed in to buy" notice. They are set to
        /// 5000 when a buyer is not signed in to Live, decremented in `Draw`, and zeroed when the
        /// screen changes.
        /// </summary>
        float signToBuyTimerStart, signToBuyTimerPause;
        string signInStr = "You must be signed in";
        string toBuyStr = "to buy the game";
        /// <summary>
        /// Names the browsing player has unlocked. A row whose name is absent from this list is
        /// drawn as locked.
        /// </summary>
        List<string> allAbilities = new List<string>();
        string disclaimerStr = "The quiz quests in this game may be correct, may not";
        /// <summary>
        /// `previousString` remembers which item last started a pulse, so the pulse restarts only
        /// when the highlighted text changes. `selected` is the outcome the owner reads: "new",
        /// "return" or "end".
        /// </summary>
        string previousString = "", selected = "";
        /// <summary>
        /// True while the join lobby is showing. `Draw` uses it to choose the lobby layout.
        /// </summary>
        bool inNewStartMenu = false;
        /// <summary>
        /// Set when the pause context starts or the lobby is left. While set,
        /// `backedFromPauseTimer` accumulates elapsed milliseconds.
        /// </summary>
        public bool backedFromNewStart = false;
        float backedFromPauseTimer;
        /// <summary>
        /// Marks a lobby frame in which some slot un-joined with B. That same B press must not also
        /// count as leaving the lobby.
        /// </summary>
        bool justBacked = false;
        /// <summary>
        /// True when the menu was opened because a controller disconnected. It selects the reduced
        /// pause menu and is cleared on any non-pause screen.
        /// </summary>
        public bool pDisconn = false;

        /// <summary>
        /// Start weapons numbered 1 to 4, written either by the lobby or by the weapon-select
        /// screen.
        /// </summary>
        public int player1StartWeapon = 1;
        public int player2StartWeapon = 1;
        public int player3StartWeapon = 1;
        public int player4StartWeapon = 1;

        public string player1Name = "Player 1", player2Name = "Player 2", player3Name = "Player 3", player4Name = "Player 4";

        /// <summary>
        /// Maps slot number 0 to 3 to the `PlayerIndex` used for gamertag lookups.
        /// </summary>
        PlayerIndex[] playerIndexes = new PlayerIndex[4];

        private string HighScoresFilename = "..HighScores";
        /// <summary>
        /// The three letters being edited on the name-entry screens. They are reset to "A" each
        /// time the chain moves to another player.
        /// </summary>
        public string letter1 = "A", letter2 = "A", letter3 = "A";

        /// <summary>
        /// Lets the first `Update` run `MeasureMenu`. Measuring needs the font, which exists only
        /// after `LoadContent`, and that runs after the constructor.
        /// </summary>
        bool menuJustCreated = true;

        /// <summary>
        /// Extra scale applied to every lobby graphic and caption on top of `menuScale`.
        /// </summary>
        float scaleNewStartGui = 0.7f;

        /// <summary>
        /// Fraction cut from each side of the viewport for the safe rectangle. At 0.05 a 1280×720
        /// viewport gives a 1152×648 area starting at (64, 36).
        /// </summary>
        float safeAreaBorder = 0.05f;
        /// <summary>
        /// Resolution factor relative to a 1080-pixel-high layout. At 720 pixels high it is about
        /// 0.667, so every text and image scaled by it shrinks to two thirds.
        /// </summary>
        float menuScale = 1.0f;

        /// <summary>
        /// Role captions shown under the credits list, one per credit entry, in the same order as
        /// `menuCredits`.
        /// </summary>
        string creditR = "Project Leader";
        string creditW = "Digital Artist";
        string creditL = "Programming";
        string creditK = "Programming";
        string creditP = "Graphics";
        string creditS = "Sound";
        /// <summary>
        /// Clamps on write. With 4 rows, setting 7 stores 3 and setting -2 stores 0. Code inside
        /// this class writes the field directly and does its own wrapping or clamping.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;

                if (selectedIndex < 0)
                    selectedIndex = 0;

                if (selectedIndex >= menuItems.Length)
                    selectedIndex = menuItems.Length - 1;
            }
        }
        /// <summary>
        /// Key of the screen on view. Nearly every branch in `Update` and `Draw` tests it, so a new
        /// screen needs a unique name and matching branches in both.
        /// </summary>
        public string menuName = "";

        #endregion

        #region General functions

        /// <summary>
        /// Builds all fixed menus, picks the first screen from `startMenu`, and sets up the four
        /// lobby slots. Fonts are not loaded yet, so measuring waits for the first `Update`.
        /// </summary>
        public Menu(Game game, string startMenu, GraphicsDeviceManager graphics, SpriteBatch spriteBatch, PlayerIndex playerIndex, bool playerDisconnected)
            : base(game)
        {
            // Both services are cast straight from the container. `soundInterface` is dereferenced
            // a few lines later, so the sound service must be registered before a `Menu` is
            // created.
            playerManagerInterface = (PlayerManagerInterface)game.Services.GetService(
                      typeof(PlayerManagerInterface));

            soundInterface = (SoundInterface)game.Services.GetService(
                      typeof(SoundInterface));

            this.graphics = graphics;
            this.spriteBatch = spriteBatch;
            this.startMenu = startMenu;
            this.playerIndex = playerIndex;
            this.viewport = game.GraphicsDevice.Viewport;
            this.abilityBubbleRec = new Rectangle();
            // Everything drawn later is multiplied by this factor so the layout keeps its
            // 1080-line proportions at any height.
            this.menuScale = this.viewport.Height / 1080f;
            this.pDisconn = playerDisconnected;

            // Example: an 800×600 viewport at (0,0) gives X=40, Y=30, Width=720, Height=540.
            this.safeRect = new Rectangle((int)(this.viewport.X + this.viewport.Width * safeAreaBorder),
                                        (int)(this.viewport.Y + this.viewport.Height * safeAreaBorder),
                                        (int)(this.viewport.Width * (1 - safeAreaBorder * 2)),
                                        (int)(this.viewport.Height * (1 - safeAreaBorder * 2)));

            // The instructions component shares the sprite batch and safe area and is registered
            // as a game component, so it receives its own `Update` and `Draw` calls independently
            // of this menu.
            instructions = new Instructions(game, spriteBatch, safeRect);
            game.Components.Add(instructions);

            // Initial labels embed the default values: one player, weapon 1.
            this.menuSelectNumberOfPlayers = new String[] { "Number of Players: " + selectedNumberOfPlayers, "Continue", "Back" };
            this.menuSelectPlayerStartWeapon = new String[] { "Player 1 Weapon: " + player1StartWeapon, "Continue", "Back" };

            // Chooses the toggle label from the current effect volume, so the audio menu opens
            // showing the real state.
            if (soundInterface.GetSounds.soundEffectVolume > 0)
            {
                this.menuAudio = new String[] { "Music Volume +", "Music Volume -", "Mute Music", "Sound FX On", "Back" };
            }
            else
            {
                this.menuAudio = new String[] { "Music Volume +", "Music Volume -", "Mute Music", "Sound FX Off", "Back" };
            }

            // Starting versions have six rows including "Back". Every rebuild inside `Update` uses
            // five rows ending at "Continue", keeping indexes 1 to 3 as the letter rows.
            this.menuPlayer1Name = new String[] { "Player 1 Name: " + player1Name, letter1, letter2, letter3, "Continue", "Back" };
            this.menuPlayer2Name = new String[] { "Player 2 Name: " + player2Name, letter1, letter2, letter3, "Continue", "Back" };
            this.menuPlayer3Name = new String[] { "Player 3 Name: " + player3Name, letter1, letter2, letter3, "Continue", "Back" };
            this.menuPlayer4Name = new String[] { "Player 4 Name: " + player4Name, letter1, letter2, letter3, "Continue", "Back" };

            // Default slot captions. A pad that joins replaces its caption with a gamertag.
            this.playerNames[0] = this.player1Name;
            this.playerNames[1] = this.player2Name;
            this.playerNames[2] = this.player3Name;
            this.playerNames[3] = this.player4Name;

            this.playerIndexes[0] = PlayerIndex.One;
            this.playerIndexes[1] = PlayerIndex.Two;
            this.playerIndexes[2] = PlayerIndex.Three;
            this.playerIndexes[3] = PlayerIndex.Four;

            // An unrecognised `startMenu` matches none of the three tests and leaves the single
            // empty row in place.
            if (startMenu == "start")
            {
                this.menuItems = menuStart;
                this.menuName = "start";
            }

            // The pause menu starts the back-out timer at once, so a B press must wait 1000 ms
            // before it resumes the game.
            if (startMenu == "pause" && !pDisconn)
            {
                this.menuItems = menuPause;
                this.menuName = "pause";
                this.backedFromNewStart = true;
                this.selectedIndex = 0;
            }

            //Player disconnected from game showing "Player Disconnected" in menu
            else if (startMenu == "pause" && pDisconn)
            {
                // The first row is a header with no handler in `Update`. Only "Return to Game" and
                // "New Game" do anything here, and the trial-mode buy row is never added because
                // the length is 3.
                menuPause = new string[] { "Player Disconnected", "Return to Game", "New Game" };
                this.menuItems = menuPause;
                this.menuName = "pause";
                this.backedFromNewStart = true;
                this.selectedIndex = 0;
            }

            // `GetGameOverMenu` returns six rows, so index 5 is "Continue". Up and down are
            // ignored on this screen, so the cursor stays there.
            if (startMenu == "gameOver")
            {
                this.menuGameOver = GetGameOverMenu();
                this.menuItems = menuGameOver;
                this.menuName = "gameOver";
                this.selectedIndex = 5;
            }

            // The file name is resolved against the title's storage location. When no file is
            // found there, a five-row default table is filled, ranked from 100 points down to 32.
            string filepath = Path.Combine(StorageContainer.TitleLocation, HighScoresFilename);
            if (!File.Exists(filepath))
            {
                HighScoreData data = new HighScoreData(5);
                data.PlayerName[0] = "LAB";
                data.Level[0] = 10;
                data.Score[0] = 100;
                data.PlayerName[1] = "APA";
                data.Level[1] = 10;
                data.Score[1] = 85;
                data.PlayerName[2] = "KOR";
                data.Level[2] = 9;
                data.Score[2] = 79;
                data.PlayerName[3] = "BIL";
                data.Level[3] = 7;
                data.Score[3] = 61;
                data.PlayerName[4] = "BRA";
                data.Level[4] = 1;
                data.Score[4] = 32;
            }

            // Each per-slot list gets exactly four entries because `Update` and `Draw` index them
            // 0 to 3 without bounds checks.
            brightness = 0;
            for (int i = 0; i < 4; i++)
            {
                playerJoined.Add(false);
                playerReady.Add(false);
                justJoined.Add(false);
                playerWeapon.Add(0);
                strLocked[i] = false;
            }
            // Copies the default pad states so the lists have slots for `Update` to overwrite.
            // Later writes to the fields do not reach these copies.
            gamePadStates.Add(gamePadState1);
            gamePadStates.Add(gamePadState2);
            gamePadStates.Add(gamePadState3);
            gamePadStates.Add(gamePadState4);

            oldGamePadStates.Add(oldGamePadState1);
            oldGamePadStates.Add(oldGamePadState2);
            oldGamePadStates.Add(oldGamePadState3);
            oldGamePadStates.Add(oldGamePadState4);
        }

        /// <summary>
        /// Sizes and centers the current list. Width is the widest scaled row; height adds one
        /// scaled `LineSpacing + 5` per row. Example: three rows, `LineSpacing` 40, scale 1 and
        /// widest row 300 give height 135; in a 1280×720 window the block's top-left is
        /// ((1280−300)/2, (720−135)/2) = (490, 292) in integer division.
        /// </summary>
        private void MeasureMenu()
        {
            height = 0;
            width = 0;

            for (int i = 0; i < menuItems.Length; i++)
            {
                //measure the menu so I can work out where to centre it. Chose the width of the menu by measuring the
                //widest item. Height is the sum of the hieghts of the items plus a little space in-between
                Vector2 size = spriteFont.MeasureString(menuItems[i]) * new Vector2(this.menuScale, this.menuScale);
                //Width
                if (size.X > width) width = (int)size.X;
                //Height. spriteFOnt.LineSpcae returns the height of a line of text in pixels
                height += (int)((spriteFont.LineSpacing + 5) * this.menuScale);
            }

            //Where do I draw the menu? In the middle of the screen horizontally and vertically
            position = new Vector2(
                (base.Game.Window.ClientBounds.Width - width) / 2,
                (base.Game.Window.ClientBounds.Height - height) / 2
                );

            // The ability screen sits at one third instead of one half, leaving room on the right
            // for element marks and below for the preview image.
            if (this.menuName == "abilities")
            { position = new Vector2((base.Game.Window.ClientBounds.Width - width) / 3, (base.Game.Window.ClientBounds.Height - height) / 3); }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Loads every font and texture, then precomputes the layout that depends on their sizes.
        /// The lobby positions and button positions are all fixed here.
        /// </summary>
        protected override void LoadContent()
        {
            // Both fields hold the same font asset. The pulsing highlight and the plain rows are
            // therefore drawn with identical glyphs, only at different scales.
            spriteFont = base.Game.Content.Load<SpriteFont>("Fonts/AJ");
            spriteFontBig = base.Game.Content.Load<SpriteFont>("Fonts/AJ");
            ajBigFont = base.Game.Content.Load<SpriteFont>("Fonts/AJBig");
            spriteFontSmall = base.Game.Content.Load<SpriteFont>("Fonts/TBP");
            tbpBig = base.Game.Content.Load<SpriteFont>("Fonts/TBPBig");
            abilityMarkFont = base.Game.Content.Load<SpriteFont>("Fonts/TBPLarge");
            // Heights are measured from a single capital letter, which gives a cap height rather
            // than full line spacing.
            smallFontHeight = spriteFontSmall.MeasureString("H").Y;
            spriteFontHeight = spriteFontSmall.MeasureString("H").Y;
            tbpBigHeight = tbpBig.MeasureString("H").Y;
            background = base.Game.Content.Load<Texture2D>("Textures/menuscreen");
            backgroundNoLogo = base.Game.Content.Load<Texture2D>("Textures/Weaponmenu_nologo");
            loadingImage = base.Game.Content.Load<Texture2D>("Textures/Loading_new3");
            physicalMark = base.Game.Content.Load<Texture2D>("Textures/physical_button");
            electricMark = base.Game.Content.Load<Texture2D>("Textures/electricity_button");
            poisonMark = base.Game.Content.Load<Texture2D>("Textures/poison_button");
            radiationMark = base.Game.Content.Load<Texture2D>("Textures/radiation_button");
            instructionImage = base.Game.Content.Load<Texture2D>("Textures/controls");

            aToJoin = base.Game.Content.Load<Texture2D>("Textures/playerSelect/Join");
            arrows = base.Game.Content.Load<Texture2D>("Textures/playerSelect/weaponmenu_arrows");
            aButton = base.Game.Content.Load<Texture2D>("Textures/playerSelect/Abutton");
            bButton = base.Game.Content.Load<Texture2D>("Textures/playerSelect/Bbutton");
            weaponPhysical = base.Game.Content.Load<Texture2D>("Textures/playerSelect/weaponmenu_physical");
            weaponElectric = base.Game.Content.Load<Texture2D>("Textures/playerSelect/weaponmenu_electricity");
            weaponPoison = base.Game.Content.Load<Texture2D>("Textures/playerSelect/weaponmenu_poison");
            weaponRadiation = base.Game.Content.Load<Texture2D>("Textures/playerSelect/weaponmenu_radiation");

            abilityBubbleBerserk = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_berserk");
            abilityBubbleBoost = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_boost");
            abilityBubbleCharge = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_charge");
            abilityBubbleDash = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_dash");
            abilityBubbleGrenade = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_grenade");
            abilityBubbleHeal = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_heal");
            abilityBubbleJolt = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_jolt");
            abilityBubbleJuice = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_juice");
            abilityBubbleMeleeTower = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_meleetower");
            abilityBubbleNuke = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_nuke");
            abilityBubblePiercingAmmo = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_piercingammo");
            abilityBubblePoisonAmmo = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_poisonammo");
            abilityBubblePoisonBomb = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_poisonbomb");
            abilityBubblePoisonTower = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_poisontower");
            abilityBubbleSpikeball = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_spikeball");
            abilityBubbleSplashTower = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_splashtower");
            abilityBubbleStunAmmo = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_stunammo");
            abilityBubbleStunBomb = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_stunbomb");
            abilityBubbleStunTower = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_stuntower");
            abilityBubbleToxicDash = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_toxicdash");
            abilityBubbleUltimateElectricity = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_ultimateelectricity");
            abilityBubbleUltimatePhysical = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_ultimatephysical");
            abilityBubbleUltimatePoison = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_ultimatepoison");
            abilityBubbleUltimateRadiation = base.Game.Content.Load<Texture2D>("Textures/abilities/Ability_ultimateradiation");

            weaponImages.Add(weaponPhysical);
            weaponImages.Add(weaponElectric);
            weaponImages.Add(weaponPoison);
            weaponImages.Add(weaponRadiation);

            // The full-screen rectangle that every background texture is stretched over in `Draw`.
            screenWidth = base.Game.GraphicsDevice.Viewport.Width;
            screenHeight = base.Game.GraphicsDevice.Viewport.Height;

            // Arrow graphic on the left edge of the safe area, vertically centered on the
            // viewport, at 75 % of its scaled size.
            abilityArrowRec = new Rectangle(safeRect.Left, (int)(viewport.Height / 2 - arrows.Height / 2 * this.menuScale), (int)(arrows.Width * this.menuScale * 0.75f), (int)(arrows.Height * this.menuScale * 0.75f));
            // Anchor for the "Gain levels to unlock" line: one fifth across the screen and six
            // small-font lines above the bottom.
            abilityDescriptionPos = new Vector2(screenWidth / 5, screenHeight - smallFontHeight * this.menuScale * 6);

            // Anchored to one of the longest ability names, so marks line up in one column for
            // every row.
            markX = (spriteFont.MeasureString("Piercing Ammo").X + 50) * this.menuScale;
            abilityMarkOffset = new Vector2(markX, physicalMark.Height / 2);
            base.LoadContent();



            // Each size is a half extent, so subtracting it from a column center centers the image
            // there. The join prompt includes the same extra 1.2 factor `Draw` uses. The weapon
            // uses 0.65 of its height, which raises it above center, and the arrows use 0.425,
            // which lowers them slightly.
            Vector2 sizeAToJoin = new Vector2(aToJoin.Width * this.scaleNewStartGui * 1.2f * this.menuScale / 2, aToJoin.Height * this.scaleNewStartGui * 1.2f * this.menuScale / 2);
            Vector2 sizeArrows = new Vector2(arrows.Width * this.scaleNewStartGui * this.menuScale / 2, arrows.Height * this.scaleNewStartGui * this.menuScale / 2 * 0.85f);
            Vector2 sizeWeapon = new Vector2(weaponPhysical.Width * this.scaleNewStartGui * this.menuScale / 2, weaponPhysical.Height * this.scaleNewStartGui * this.menuScale * 0.65f);
            Vector2 sizeReady = new Vector2(spriteFontBig.MeasureString(readyStr).X * this.scaleNewStartGui * this.menuScale / 2, spriteFontBig.MeasureString("R").Y * this.scaleNewStartGui * this.menuScale / 2);

            Vector2 tempPos;

            // Columns sit at 1/5, 2/5, 3/5 and 4/5 of the safe width. With a safe area of left 64
            // and width 1152, integer division gives x = 294, 524, 754 and 984, all at y = 648/2 =
            // 324.
            tempPos = new Vector2(safeRect.Left + safeRect.Width / 5, safeRect.Height / 2);
            aToJoinPos1 = tempPos - sizeAToJoin;
            arrowsPos1 = tempPos - sizeArrows;
            weaponPos1 = tempPos - sizeWeapon;
            readyPos1 = tempPos - sizeReady;
            // Caption position: centered on the column and lifted above it by half the join
            // prompt's height plus one big-font line.
            playerPos1 = tempPos - new Vector2(tbpBig.MeasureString("Player 1").X * this.menuScale / 2, aToJoin.Height * this.menuScale / 2 + tbpBigHeight);

            tempPos = new Vector2(safeRect.Left + safeRect.Width / 5 + safeRect.Width / 5, safeRect.Height / 2);
            aToJoinPos2 = tempPos - sizeAToJoin;
            arrowsPos2 = tempPos - sizeArrows;
            weaponPos2 = tempPos - sizeWeapon;
            readyPos2 = tempPos - sizeReady;
            playerPos2 = tempPos - new Vector2(tbpBig.MeasureString("Player 2").X * this.menuScale / 2, aToJoin.Height * this.menuScale / 2 + tbpBigHeight);

            tempPos = new Vector2(safeRect.Left + safeRect.Width / 5 + safeRect.Width / 5 * 2, safeRect.Height / 2);
            aToJoinPos3 = tempPos - sizeAToJoin;
            arrowsPos3 = tempPos - sizeArrows;
            weaponPos3 = tempPos - sizeWeapon;
            readyPos3 = tempPos - sizeReady;
            playerPos3 = tempPos - new Vector2(tbpBig.MeasureString("Player 3").X * this.menuScale / 2, aToJoin.Height * this.menuScale / 2 + tbpBigHeight);

            tempPos = new Vector2(safeRect.Left + safeRect.Width / 5 + safeRect.Width / 5 * 3, safeRect.Height / 2);
            aToJoinPos4 = tempPos - sizeAToJoin;
            arrowsPos4 = tempPos - sizeArrows;
            weaponPos4 = tempPos - sizeWeapon;
            readyPos4 = tempPos - sizeReady;
            playerPos4 = tempPos - new Vector2(tbpBig.MeasureString("Player 4").X * this.menuScale / 2, aToJoin.Height * this.menuScale / 2 + tbpBigHeight);

            // The same four centers, kept so `Draw` can lay out gamertag captions whose width is
            // known only at draw time.
            pPosList.Add((new Vector2(safeRect.Left + safeRect.Width / 5, safeRect.Height / 2)));
            pPosList.Add((new Vector2(safeRect.Left + safeRect.Width / 5 + safeRect.Width / 5, safeRect.Height / 2)));
            pPosList.Add((new Vector2(safeRect.Left + safeRect.Width / 5 + safeRect.Width / 5 * 2, safeRect.Height / 2)));
            pPosList.Add((new Vector2(safeRect.Left + safeRect.Width / 5 + safeRect.Width / 5 * 3, safeRect.Height / 2)));

            aToJoinPosList.Add(aToJoinPos1);
            aToJoinPosList.Add(aToJoinPos2);
            aToJoinPosList.Add(aToJoinPos3);
            aToJoinPosList.Add(aToJoinPos4);

            arrowsPosList.Add(arrowsPos1);
            arrowsPosList.Add(arrowsPos2);
            arrowsPosList.Add(arrowsPos3);
            arrowsPosList.Add(arrowsPos4);

            weaponPosList.Add(weaponPos1);
            weaponPosList.Add(weaponPos2);
            weaponPosList.Add(weaponPos3);
            weaponPosList.Add(weaponPos4);

            readyPosList.Add(readyPos1);
            readyPosList.Add(readyPos2);
            readyPosList.Add(readyPos3);
            readyPosList.Add(readyPos4);

            playerPosList.Add(playerPos1);
            playerPosList.Add(playerPos2);
            playerPosList.Add(playerPos3);
            playerPosList.Add(playerPos4);

            // A button hint sits under the first column. The B hint reuses `tempPos`, which still
            // holds the fourth column's center, so it sits under the last column.
            aButtonPos = new Vector2(pPosList[0].X - aButton.Width / 2, safeRect.Height - aButton.Height);
            bButtonPos = new Vector2(tempPos.X - bButton.Width / 2, safeRect.Height - bButton.Height);
            bButtonMyAbPos = new Vector2(safeRect.Right - bButton.Width, safeRect.Height - bButton.Height);

            // The sign-in notice's two lines are centered horizontally: the first two big-font
            // lines above the bottom of the title-safe area, the second one line above it.
            signInPos = new Vector2(viewport.Width / 2 - tbpBig.MeasureString(signInStr).X / 2, viewport.TitleSafeArea.Bottom - tbpBigHeight * 2);
            toBuyPos = new Vector2(viewport.Width / 2 - tbpBig.MeasureString(toBuyStr).X / 2, viewport.TitleSafeArea.Bottom - tbpBigHeight * 1);

            // `Draw` uses only the X of the credit positions, which centers each caption. Their
            // heights are recomputed there from the row positions.
            float tempCreditPosY = position.Y + spriteFontBig.MeasureString("A").Y * 6 * this.menuScale;

            creditPosR = new Vector2(viewport.Width / 2 - tbpBig.MeasureString(creditR).X / 2, tempCreditPosY);
            creditPosW = new Vector2(viewport.Width / 2 - tbpBig.MeasureString(creditW).X / 2, tempCreditPosY);
            creditPosL = new Vector2(viewport.Width / 2 - tbpBig.MeasureString(creditL).X / 2, tempCreditPosY);
            creditPosK = new Vector2(viewport.Width / 2 - tbpBig.MeasureString(creditK).X / 2, tempCreditPosY);
            creditPosP = new Vector2(viewport.Width / 2 - tbpBig.MeasureString(creditP).X / 2, tempCreditPosY);
            creditPosS = new Vector2(viewport.Width / 2 - tbpBig.MeasureString(creditS).X / 2, tempCreditPosY);
        }

        /// <summary>
        /// True only on the frame a key is released. Holding a key never repeats. This depends on
        /// `oldKeyboardState` being stored at the end of every `Update`.
        /// </summary>
        bool CheckKeys(Keys theKey)
        {
            if (keyboardState.IsKeyUp(theKey) &&
                oldKeyboardState.IsKeyDown(theKey))
                return true;
            return false;
        }

        /// <summary>
        /// Tests pads One to Four in order and stops at the first whose button was released this
        /// frame, recording that pad in `playerIndexNow`. If two pads release together, only the
        /// lower-numbered one is reported for that call.
        /// </summary>
        bool CheckPad(Buttons theButton)
        {
            if (startMenu == "start" || startMenu == "gameOver" || startMenu == "pause")
                if (gamePadState1.IsButtonUp(theButton) &&
                      oldGamePadState1.IsButtonDown(theButton))
                {
                    playerIndexNow = PlayerIndex.One;
                    return true;
                }
            if (startMenu == "start" || startMenu == "gameOver" || startMenu == "pause")
                if (gamePadState2.IsButtonUp(theButton) &&
                      oldGamePadState2.IsButtonDown(theButton))
                {
                    playerIndexNow = PlayerIndex.Two;
                    return true;
                }
            if (startMenu == "start" || startMenu == "gameOver" || startMenu == "pause")
                if (gamePadState3.IsButtonUp(theButton) &&
                      oldGamePadState3.IsButtonDown(theButton))
                {
                    playerIndexNow = PlayerIndex.Three;
                    return true;
                }
            if (startMenu == "start" || startMenu == "gameOver" || startMenu == "pause")
                if (gamePadState4.IsButtonUp(theButton) &&
                      oldGamePadState4.IsButtonDown(theButton))
                {
                    playerIndexNow = PlayerIndex.Four;
                    return true;
                }
            return false;
        }

        /// <summary>
        /// Release test for a single pad, using the lists refreshed at the top of `Update`. The
        /// lobby uses it so each slot responds only to its own controller.
        /// </summary>
        bool CheckIndividualPad(int playerNumber, Buttons theButton)
        {
            GamePadState tempGamePadState = gamePadStates[playerNumber];

            if (tempGamePadState.IsButtonUp(theButton))
                if (oldGamePadStates[playerNumber].IsButtonDown(theButton))
                {
                    return true;
                }
            return false;
        }

        /// <summary>
        /// One frame of menu logic. The order is: poll input, handle lobby joins, adjust trial
        /// rows, run per-screen navigation, handle confirm and back, scroll abilities, then store
        /// input for next frame's edge detection.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Runs here rather than in the constructor because `MeasureMenu` needs the font loaded
            // in `LoadContent`.
            if (this.menuJustCreated)
            {
                this.MeasureMenu();
                this.menuJustCreated = false;
            }

            this.keyboardState = Keyboard.GetState();
            this.gamePadState = GamePad.GetState(playerIndex);
            this.gamePadState1 = GamePad.GetState(PlayerIndex.One);
            this.gamePadState2 = GamePad.GetState(PlayerIndex.Two);
            this.gamePadState3 = GamePad.GetState(PlayerIndex.Three);
            this.gamePadState4 = GamePad.GetState(PlayerIndex.Four);

            // Casting 0 to 3 to `PlayerIndex` yields One to Four, so list element i always belongs
            // to pad i+1.
            for (int i = 0; i < 4; i++)
                this.gamePadStates[i] = GamePad.GetState((PlayerIndex)i);

            // Counts from zero after the lobby is left or the pause menu opens. The B handler
            // compares it against 1000 ms.
            if (backedFromNewStart)
                backedFromPauseTimer += gameTime.ElapsedGameTime.Milliseconds;

            // Runs one frame after a slot joins. It takes the pad's gamertag if it is signed in,
            // otherwise opens the sign-in guide unless the guide is already showing. The name is
            // then cut to its first 8 characters, so "ABCDEFGHIJ" becomes "ABCDEFGH".
            for (int i = 0; i < 4; i++)
                if (justJoined[i])
                {
                    if (Gamer.SignedInGamers[(PlayerIndex)this.playerIndexes[i]] != null)
                        playerNames[i] = Gamer.SignedInGamers[(PlayerIndex)this.playerIndexes[i]].Gamertag;
                    
                    else if (!Guide.IsVisible)
                            Guide.ShowSignIn(4, false);

                    // Checks again after the sign-in call, so a gamer signed in by then still gets
                    // named this frame. Otherwise the slot keeps its previous caption.
                    if (Gamer.SignedInGamers[(PlayerIndex)this.playerIndexes[i]] != null)
                        playerNames[i] = Gamer.SignedInGamers[(PlayerIndex)this.playerIndexes[i]].Gamertag;
                    if (playerNames[i].Length > 8)
                    {
                        string tempString = "";
                        for (int j = 0; j < 8; j++)
                            tempString += playerNames[i][j];
                        playerNames[i] = tempString;

                    }
                    justJoined[i] = false;
                }

            if (menuName == "start")
            {
                // The row count tells which version is showing: 4 means the full-game list is
                // present, 5 means the buy row is present. The list is swapped only when the trial
                // state no longer matches it, and then re-centered.
                if (Guide.IsTrialMode && menuItems.Length == 4)
                {
                    this.menuStart = new String[] { "New Game", "Abilities", "Help and Options", "Quit Game", "Buy Full Version" };
                    this.menuItems = menuStart;
                    this.MeasureMenu();
                }
                else if (!Guide.IsTrialMode && menuItems.Length == 5)
                {
                    this.menuStart = new String[] { "New Game", "Abilities", "Help and Options", "Quit Game" };
                    this.menuItems = menuStart;
                    this.MeasureMenu();
                }
                // Keeps the cursor valid after the buy row is removed. If it was on row 4 and only
                // 4 rows remain, it moves to row 3.
                if (selectedIndex > (menuItems.Length - 1))
                { selectedIndex = (menuItems.Length - 1); }
            }
            else if (menuName == "pause" && !pDisconn)
            {
                //If in trial mode, add "Buy full version"
                if (Guide.IsTrialMode && menuItems.Length == 5)
                {
                    this.menuPause = new String[] { "Return to Game", "New Game", "My Abilities", "Help and Options", "Main Menu", "Buy Full Version" };
                    this.menuItems = menuPause;
                    this.MeasureMenu();
                }
                //If not in trial mode, and it contains 6 options, i.e. trial version, remove buy version!
                else if (!Guide.IsTrialMode && menuItems.Length == 6)
                {
                    this.menuPause = new String[] { "Return to Game", "New Game", "My Abilities", "Help and Options", "Main Menu" };
                    this.menuItems = menuPause;
                    this.MeasureMenu();
                }
                if (selectedIndex > (menuItems.Length - 1))
                { selectedIndex = (menuItems.Length - 1); }
            }
            else if (menuName != "pause")
            {
                this.pDisconn = false;
            }

            // Join lobby. Each pad drives its own slot through the states idle, joined and ready
            // using A, B and up/down. The tests form an else-if chain, so one button release
            // causes at most one transition per slot per frame.
            if (menuName == "newStartMenu")
            {
                noPlayerJoined = true;
                playersReady = false;
                justBacked = false;
                for (int i = 0; i < 4; i++)
                {
                    // Only an idle slot can join. The same A press cannot also make it ready,
                    // because the readying test lives in a later branch of this chain.
                    if (!playerJoined[i] && !playerReady[i] && CheckIndividualPad(i, Buttons.A))
                    {
                        playerJoined[i] = true;
                        becameJoined[i] = true;
                        becameUnjoined[i] = false;
                        justJoined[i] = true;

                    }
                    else if (playerJoined[i] && CheckIndividualPad(i, Buttons.B))
                    {
                        playerJoined[i] = false;
                        becameJoined[i] = false;
                        becameUnjoined[i] = true;
                        justBacked = true;


                    }
                    else if (playerJoined[i])
                    {
                        // Weapon choice wraps in both directions over the four images: up from 3
                        // goes to 0, down from 0 goes to 3.
                        if (CheckIndividualPad(i, Buttons.DPadUp) || CheckIndividualPad(i, Buttons.LeftThumbstickUp))
                        {
                            playerWeapon[i]++;
                            if (playerWeapon[i] > (weaponImages.Count - 1))
                            { playerWeapon[i] = 0; }
                        }
                        else if (CheckIndividualPad(i, Buttons.DPadDown) || CheckIndividualPad(i, Buttons.LeftThumbstickDown))
                        {
                            playerWeapon[i]--;
                            if (playerWeapon[i] < 0)
                            { playerWeapon[i] = (weaponImages.Count - 1); }
                        }
                        else if (CheckIndividualPad(i, Buttons.A))
                        {
                            playerJoined[i] = false;
                            becameJoined[i] = false;
                            playerReady[i] = true;
                            becameReady[i] = true;

                        }
                    }
                    else if (playerReady[i] && CheckIndividualPad(i, Buttons.B))
                    {
                        playerJoined[i] = true;
                        becameJoined[i] = true;
                        playerReady[i] = false;
                        becameReady[i] = false;

                    }

                    // After the loop, `playersReady` is true when at least one slot is ready. The
                    // next loop clears it if any slot is still choosing, so idle slots never block
                    // the start.
                    if (playerReady[i])
                        playersReady = true;

                    if (playerJoined[i] || playerReady[i])
                        noPlayerJoined = false;
                }
                // If player moves out his Joined-state, player should not be regised as a ready player.
                for (int i = 0; i < 4; i++)
                {
                    if (playerJoined[i])
                        playersReady = false;
                }
                // Leaving the lobby needs B from any pad while every slot is idle, and no slot may
                // have un-joined this frame. Otherwise the B that removes the last player would
                // also close the lobby.
                if (!justBacked)
                    for (int i = 0; i < 4; i++)
                    {
                        if (noPlayerJoined && CheckIndividualPad(i, Buttons.B))
                        {
                            inNewStartMenu = false;
                            // Returns to the root of the context the lobby was opened from, and
                            // arms the pause back-out delay again.
                            if (startMenu == "pause")
                            {
                                this.menuItems = menuPause;
                                this.menuName = "pause";
                            }
                            else if (startMenu == "start")
                            {
                                this.menuItems = menuStart;
                                this.menuName = "start";
                                previousString = "";
                            }
                            selectedIndex = 0;
                            this.MeasureMenu();
                            this.backedFromNewStart = true;
                        }


                    }

                // The ready condition must hold without a break. At about 16 ms per frame that is
                // roughly 63 consecutive frames before the 1000 ms limit is passed.
                if (playersReady)
                { playersReadyTimer += gameTime.ElapsedGameTime.Milliseconds; }
                else
                { playersReadyTimer = 0; }

                if (playersReadyTimer > waitWhenReady)
                {
                    // Converts 0-based choices to the 1-based numbering. A slot that never joined
                    // still holds 0, so its start weapon becomes 1.
                    player1StartWeapon = playerWeapon[0] + 1;
                    player2StartWeapon = playerWeapon[1] + 1;
                    player3StartWeapon = playerWeapon[2] + 1;
                    player4StartWeapon = playerWeapon[3] + 1;
                    playersReadyTimer = 0;
                    // Tells the owner to start a game. From now on `Draw` paints only the plain
                    // background until the owner acts.
                    selected = "new";
                }


            }
            else if (menuName != "abilities" && menuName != "gameOver")
            {
                if (CheckKeys(Keys.Down) || CheckPad(Buttons.DPadDown) || CheckPad(Buttons.LeftThumbstickDown))
                {
                    this.selectedIndex++;

                    // Wraps from the last row to row 0. With 4 rows, down from index 3 lands on 0,
                    // and up from 0 lands on 3.
                    if (this.selectedIndex == menuItems.Length)
                    {
                        this.selectedIndex = 0;
                    }
                    this.soundInterface.GetSounds.menuMove.Play(this.soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                }


                if (CheckKeys(Keys.Up) || CheckPad(Buttons.DPadUp) || CheckPad(Buttons.LeftThumbstickUp))
                {
                    this.selectedIndex--;
                    if (this.selectedIndex < 0)
                    {
                        this.selectedIndex = menuItems.Length - 1;
                    }
                    this.soundInterface.GetSounds.menuMove.Play(this.soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                }


            }

            // Confirm handling. Each screen compares the selected row's text with fixed labels, so
            // renaming a label in an array above needs the same change here.
            if (CheckKeys(Keys.Enter) || CheckPad(Buttons.A))
            {
                // The lobby and quit screens skip the forward sound. The lobby handles its A
                // presses itself, and none of the branches below matches "newStartMenu".
                if (menuName != "newStartMenu" && menuName != "quit")
                    soundInterface.GetSounds.menuForward.Play(soundInterface.GetSounds.soundEffectVolume, 0, 0);

                if (menuName == "start")
                {
                    // Clears every slot before opening the lobby. `becameUnjoined` is set so
                    // `Draw` restarts each join prompt's pulse from scale 1.
                    if (menuItems[selectedIndex] == "New Game")
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            playerJoined[i] = false;
                            playerReady[i] = false;
                            playerWeapon[i] = 0;
                            becameReady[i] = false;
                            becameJoined[i] = false;
                            becameUnjoined[i] = true;
                        }
                        inNewStartMenu = true;
                        menuName = "newStartMenu";
                        this.backedFromNewStart = false;
                        this.backedFromPauseTimer = 000f;
                    }

                    else if (menuItems[selectedIndex] == "Quit Game")
                    {
                        this.menuItems = menuQuitGame;
                        this.menuName = "quit";
                        this.selectedIndex = 1;
                        this.MeasureMenu();
                    }
                    else if (menuItems[selectedIndex] == "Abilities")
                    {
                        // From the start screen the unlocked list is the full master list, so
                        // nothing is shown as locked. The window opens on the first four
                        // abilities.
                        this.allAbilities = menuAllAbilities.ToList();
                        this.menuAbilities = GetMenuAbilities(0, 1, 2, 3, "");
                        this.menuItems = menuAbilities;
                        this.menuName = "abilities";
                        this.selectedIndex = 0;
                        this.selectedIndexLong = 0;
                        this.MeasureMenu();
                        this.changedItem = true;
                    }
                    else if (menuItems[selectedIndex] == "Help and Options")
                    {
                        this.menuItems = menuOptions;
                        this.menuName = "options";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                    }
                    else if (menuItems[selectedIndex] == "Profile")
                    {
                        this.menuProfiles = GetProfilesMenu();
                        this.menuItems = menuProfiles;
                        this.menuName = "profiles";
                        this.selectedIndex = 0;
                        this.selectedIndexLong = 0;
                        this.MeasureMenu();
                    }
                    else if (menuItems[selectedIndex] == "Buy Full Version")
                    {
                        bool signedInToLive = false;
                        foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                        {
                            if (gamer.PlayerIndex == playerIndexNow && gamer.IsSignedInToLive)
                            {
                                signedInToLive = true;
                                break;
                            }
                        }
                        if (signedInToLive)
                        {
                            signToBuyTimerStart = 0f;
                            Guide.ShowMarketplace((PlayerIndex)playerIndexNow);
                        }
                        else { signToBuyTimerStart = 5000f; }

                    }
                }
                else if (menuName == "profiles")
                {
                    if (gamertags[0] != "No Gamers Signed In")
                        for (int i = 0; gamertags.Length > i; i++)
                        {
                            if (menuItems[selectedIndex] == gamertags[i])
                            {
                                SetUnlockedAbilities(gamertags[i]);
                                this.menuAbilities = GetMenuAbilities(0, 1, 2, 3, gamertags[i]);
                                this.menuItems = menuAbilities;
                                this.menuName = "abilities";
                                this.selectedIndex = 0;
                                this.selectedIndexLong = 0;
                                this.MeasureMenu();
                            }
                        }
                }
                else if (menuName == "pause")
                {
                    if (menuItems[selectedIndex] == "Return to Game")
                    {
                        // The owner reads "return" through `GetSelected` and resumes play.
                        selected = "return";
                    }
                    else if (menuItems[selectedIndex] == "New Game")
                    {
                        // Marks the context as pause so that backing out of the lobby returns to
                        // the pause menu.
                        startMenu = "pause";
                        for (int i = 0; i < 4; i++)
                        {
                            playerJoined[i] = false;
                            playerReady[i] = false;
                            playerWeapon[i] = 0;
                            becameReady[i] = false;
                            becameJoined[i] = false;
                            becameUnjoined[i] = true;
                        }
                        inNewStartMenu = true;
                        menuName = "newStartMenu";
                        this.backedFromNewStart = false;
                        this.backedFromPauseTimer = 000f;
                    }
                    else if (menuItems[selectedIndex] == "Main Menu")
                    {
                        // Opens with index 1 selected, the row that goes back to the pause menu.
                        this.menuItems = menuReturnToMainMenu;
                        this.menuName = "returnToMainMenu";
                        this.selectedIndex = 1;
                        this.MeasureMenu();
                    }

                    else if (menuItems[selectedIndex] == "Help and Options")
                    {
                        this.menuItems = menuOptions;
                        this.menuName = "options";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                    }
                    else if (menuItems[selectedIndex] == "Players")
                    {
                        this.menuItems = PlayerStatus();
                        this.menuName = "players";
                        this.selectedIndex = 0;
                        this.MeasureMenu();

                    }
                    else if (menuItems[selectedIndex] == "PlayerStats")
                    {
                        this.menuPlayerStats = new string[] { "" };
                        this.menuItems = menuPlayerStats;
                        this.menuName = "playerStats";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                        this.inPlayerStatsMenu = true;
                    }
                    else if (menuItems[selectedIndex] == "My Abilities")
                    {
                        // Unlike the start-screen path, this loads the real unlocked list of the
                        // player who opened the menu, so rows that player lacks show as locked.
                        SetUnlockedAbilities("");
                        this.menuAbilities = GetMenuAbilities(0, 1, 2, 3, "");
                        this.menuItems = menuAbilities;
                        this.menuName = "abilities";
                        this.selectedIndex = 0;
                        this.selectedIndexLong = 0;
                        this.MeasureMenu();
                        this.changedItem = true;
                    }
                    else if (menuItems[selectedIndex] == "Buy Full Version")
                    {
                        bool signedInToLive = false;
                        foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                        {
                            if (gamer.PlayerIndex == playerIndexNow && gamer.IsSignedInToLive)
                            {
                                signedInToLive = true;
                                break;
                            }
                        }
                        if (signedInToLive)
                        {
                            // Same purchase flow as on the start screen, but it drives the pause
                            // menu's own notice timer.
                            signToBuyTimerPause = 0f;
                            Guide.ShowMarketplace((PlayerIndex)playerIndexNow);
                        }
                        else { signToBuyTimerPause = 5000f; }
                    }
                }
                else if (menuName == "returnToMainMenu")
                {
                    // Switches the whole menu to the start context and music track 1. The
                    // following test is a separate if, but after the switch row 0 reads "New
                    // Game", so it cannot also fire.
                    if (menuItems[selectedIndex] == "Go to Main Menu")
                    {
                        this.menuItems = menuStart;
                        this.menuName = "start";
                        this.startMenu = "start";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                        soundInterface.GetSounds.SetMusic(1);
                    }

                    if (menuItems[selectedIndex] == "Back to Pause Menu")
                    {
                        this.menuItems = menuPause;
                        this.menuName = "pause";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                    }

                }

                else if (menuName == "playerStats")
                {
                    if (menuItems[selectedIndex] == "Back")
                    {
                        this.menuItems = menuPause;
                        this.menuName = "pause";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                        this.inPlayerStatsMenu = false;
                    }

                }
                else if (menuName == "gameOver")
                {
                    // The score rows are not actionable. Only "Continue" leads anywhere, back to
                    // the start context with music track 1.
                    if (menuItems[selectedIndex] == "Continue")
                    {
                        this.menuItems = menuStart;
                        this.menuName = "start";
                        this.startMenu = "start";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                        soundInterface.GetSounds.SetMusic(1);
                    }
                }
                else if (menuName == "highScore")
                {
                    if (menuItems[selectedIndex] == "Continue")
                    {
                        this.menuItems = menuStart;
                        this.menuName = "start";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                    }
                }
                else if (menuName == "quit")
                {
                    if (menuItems[selectedIndex] == "Really quit")
                    {
                        // The owner reads "end" and closes the game.
                        selected = "end";
                    }
                    else if (menuItems[selectedIndex] == "Back")
                    {
                        if (startMenu == "pause")
                        {
                            this.menuItems = menuPause;
                            this.menuName = "pause";
                        }
                        else if (startMenu == "start")
                        {
                            this.menuItems = menuStart;
                            this.menuName = "start";
                        }
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                    }
                }
                else if (menuName == "options")
                {
                    if (menuItems[selectedIndex] == "Instructions")
                    {
                        // Hands the screen to the `Instructions` component. The one empty row
                        // keeps the list logic harmless, and `inInstructionsMenu` stops `Draw`
                        // from painting the logo background over it.
                        instructions.Activate();
                        this.menuItems = menuInstructions;
                        this.menuName = "instructions";
                        inInstructionsMenu = true;
                    }

                    else if (menuItems[selectedIndex] == "Graphics")
                    {
                        this.menuItems = menuGraphics;
                        this.menuName = "graphics";
                        this.selectedIndex = 0;
                    }
                    else if (menuItems[selectedIndex] == "Audio")
                    {
                        this.menuItems = menuAudio;
                        this.menuName = "audio";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                    }
                    else if (menuItems[selectedIndex] == "Credits")
                    {
                        this.menuItems = menuCredits;
                        this.menuName = "credits";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                    }
                    else if (menuItems[selectedIndex] == "Back")
                    {
                        if (startMenu == "pause")
                        {
                            this.menuItems = menuPause;
                            this.menuName = "pause";
                        }
                        else if (startMenu == "start")
                        {
                            this.menuItems = menuStart;
                            this.menuName = "start";
                        }
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                    }

                }
                else if (menuName == "graphics")
                {
                    if (menuItems[selectedIndex] == "Fullscreen (only on PC)")
                    {
                        graphics.ToggleFullScreen();
                    }
                    else if (menuItems[selectedIndex] == "Brightness + (only in fullscreen)")
                    {
                        brightness += 0.1f;
                        SetGamma(true, brightness);
                        if (brightness > 1.0f)
                        {
                            brightness = 1.0f;
                        }
                    }
                    else if (menuItems[selectedIndex] == "Brightness - (only in fullscreen)")
                    {
                        brightness -= 0.1f;
                        SetGamma(true, brightness);
                        if (brightness < 0.0f)
                        {
                            brightness = 0.0f;
                        }
                    }
                    else if (menuItems[selectedIndex] == "Back")
                    {
                        this.menuItems = menuOptions;
                        this.menuName = "options";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                    }
                }
                else if (menuName == "audio")
                {
                    // Volume changes go to the sound service in steps of 0.02.
                    if (menuItems[selectedIndex] == "Music Volume +")
                    {
                        this.soundInterface.GetSounds.SetMusicVolume(0.02f);
                    }
                    else if (menuItems[selectedIndex] == "Music Volume -")
                    {
                        this.soundInterface.GetSounds.SetMusicVolume(-0.02f);
                    }
                    else if (menuItems[selectedIndex] == "Mute Music")
                    {
                        this.soundInterface.GetSounds.MuteMusic();
                    }
                    else if (menuItems[selectedIndex] == "Sound FX On")
                    {
                        this.soundInterface.GetSounds.soundEffectVolume = 0f;

                        this.menuAudio = new String[] { "Music Volume +", "Music Volume -", "Mute Music", "Sound FX Off", "Back" };
                        this.menuItems = menuAudio;
                    }
                    else if (menuItems[selectedIndex] == "Sound FX Off")
                    {
                        soundInterface.GetSounds.soundEffectVolume = 1f;
                        this.soundInterface.GetSounds.bonusCoin.Play(this.soundInterface.GetSounds.soundEffectVolume, 0f, 0f);


                        this.menuAudio = new String[] { "Music Volume +", "Music Volume -", "Mute Music", "Sound FX On", "Back" };
                        this.menuItems = menuAudio;
                    }
                    else if (menuItems[selectedIndex] == "Back")
                    {
                        this.menuItems = menuOptions;
                        this.menuName = "options";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                    }

                }
                else if (menuName == "players")
                {
                    // A player can be deactivated only while more than one is playing, so at least
                    // one player always stays active. After every change the camera is
                    // repositioned and the labels are rebuilt from the player manager.
                    if (menuItems[selectedIndex] == "Player 1 is Playing" && CountPlayers() > 1)
                    {
                        this.playerManagerInterface.GetPlayerManager.InactivatePlayer1();
                        this.playerManagerInterface.GetPlayerManager.moveCamera();
                        this.menuItems = PlayerStatus();
                    }
                    else if (menuItems[selectedIndex] == "Player 1 is Not Playing")
                    {
                        this.playerManagerInterface.GetPlayerManager.ActivatePlayer1();
                        this.playerManagerInterface.GetPlayerManager.moveCamera();
                        this.menuItems = PlayerStatus();
                    }
                    else if (menuItems[selectedIndex] == "Player 2 is Playing" && CountPlayers() > 1)
                    {
                        this.playerManagerInterface.GetPlayerManager.InactivatePlayer2();
                        this.playerManagerInterface.GetPlayerManager.moveCamera();
                        this.menuItems = PlayerStatus();
                    }
                    else if (menuItems[selectedIndex] == "Player 2 is Not Playing")
                    {
                        this.playerManagerInterface.GetPlayerManager.ActivatePlayer2();
                        this.playerManagerInterface.GetPlayerManager.moveCamera();
                        this.menuItems = PlayerStatus();
                    }
                    else if (menuItems[selectedIndex] == "Player 3 is Playing" && CountPlayers() > 1)
                    {
                        this.playerManagerInterface.GetPlayerManager.InactivatePlayer3();
                        this.playerManagerInterface.GetPlayerManager.moveCamera();
                        this.menuItems = PlayerStatus();
                    }
                    else if (menuItems[selectedIndex] == "Player 3 is Not Playing")
                    {
                        this.playerManagerInterface.GetPlayerManager.ActivatePlayer3();
                        this.playerManagerInterface.GetPlayerManager.moveCamera();
                        this.menuItems = PlayerStatus();
                    }
                    else if (menuItems[selectedIndex] == "Player 4 is Playing" && CountPlayers() > 1)
                    {
                        this.playerManagerInterface.GetPlayerManager.InactivatePlayer4();
                        this.playerManagerInterface.GetPlayerManager.moveCamera();
                        this.menuItems = PlayerStatus();
                    }
                    else if (menuItems[selectedIndex] == "Player 4 is Not Playing")
                    {
                        this.playerManagerInterface.GetPlayerManager.ActivatePlayer4();
                        this.playerManagerInterface.GetPlayerManager.moveCamera();
                        this.menuItems = PlayerStatus();
                    }
                    else if (menuItems[selectedIndex] == "Back")
                    {
                        this.menuItems = menuPause;
                        this.menuName = "pause";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                    }
                }
                else if (menuName == "selectNumberOfPlayers")
                {
                    // Any row other than "Continue" and "Back" is the count row, and confirming it
                    // cycles 1, 2, 3, 4, 1. "Continue" builds a weapon screen with one row per
                    // chosen player.
                    if (menuItems[selectedIndex] == "Continue")
                    {
                        this.menuSelectPlayerStartWeapon = GetWeaponSelectMenu();
                        this.menuItems = menuSelectPlayerStartWeapon;
                        this.menuName = "";
                        this.menuName = "selectPlayerStartWeapon";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                    }
                    else if (menuItems[selectedIndex] == "Back")
                    {
                        selectedNumberOfPlayers = 1;
                        if (startMenu == "pause")
                        {
                            selectedNumberOfPlayers = 1;
                            this.menuItems = menuPause;
                            this.menuName = "pause";
                        }
                        else if (startMenu == "start")
                        {
                            selectedNumberOfPlayers = 1;
                            this.menuItems = menuStart;
                            this.menuName = "start";
                        }
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                    }
                    else
                    {
                        selectedNumberOfPlayers++;
                        if (selectedNumberOfPlayers > 4)
                        { selectedNumberOfPlayers = 1; }
                        this.menuSelectNumberOfPlayers = new String[] { "Number of Players: " + selectedNumberOfPlayers, "Continue", "Back" };
                        this.menuItems = menuSelectNumberOfPlayers;
                    }
                }
                else if (menuName == "selectPlayerStartWeapon")
                {
                    // Rows are identified by their current label, which embeds the weapon number,
                    // so each test rebuilds the expected text from the field. Each confirm
                    // advances that player's weapon 1→2→3→4→1 and rebuilds the screen.
                    if (menuItems[selectedIndex] == "Player 1 Weapon: " + player1StartWeapon)
                    {
                        this.player1StartWeapon = ChangeStartWeapon(this.player1StartWeapon);
                        this.menuSelectPlayerStartWeapon = GetWeaponSelectMenu();
                        this.menuItems = menuSelectPlayerStartWeapon;
                    }
                    else if (menuItems[selectedIndex] == "Player 2 Weapon: " + player2StartWeapon)
                    {
                        this.player2StartWeapon = ChangeStartWeapon(this.player2StartWeapon);
                        this.menuSelectPlayerStartWeapon = GetWeaponSelectMenu();
                        this.menuItems = menuSelectPlayerStartWeapon;
                    }
                    else if (menuItems[selectedIndex] == "Player 3 Weapon: " + player3StartWeapon)
                    {
                        this.player3StartWeapon = ChangeStartWeapon(this.player3StartWeapon);
                        this.menuSelectPlayerStartWeapon = GetWeaponSelectMenu();
                        this.menuItems = menuSelectPlayerStartWeapon;
                    }
                    else if (menuItems[selectedIndex] == "Player 4 Weapon: " + player4StartWeapon)
                    {
                        this.player4StartWeapon = ChangeStartWeapon(this.player4StartWeapon);
                        this.menuSelectPlayerStartWeapon = GetWeaponSelectMenu();
                        this.menuItems = menuSelectPlayerStartWeapon;
                    }
                    else if (menuItems[selectedIndex] == "Continue")
                    {
                        // Signals the owner to start a game with the weapons chosen here.
                        this.selected = "new";
                    }
                    else if (menuItems[selectedIndex] == "Back")
                    {
                        this.selectedNumberOfPlayers = 1;
                        this.menuSelectNumberOfPlayers = new String[] { "Number of Players: " + selectedNumberOfPlayers, "Continue", "Back" };
                        this.menuItems = menuSelectNumberOfPlayers;
                        this.menuName = "selectNumberOfPlayers";
                        this.selectedIndex = 0;
                        this.MeasureMenu();
                    }
                }
                else if (menuName == "player1Name")
                {
                    
                    {
                        // Row 0 is the header and changes nothing. Rows 1 to 3 each edit one
                        // letter. "Continue" at index 4 falls through to the test below.
                        if (menuItems[selectedIndex] != "Player 1 Name: " + player1Name)
                        {
                            if (selectedIndex == 1)
                            {
                                letter1 = GetNextLetter(letter1);
                                player1Name = letter1 + letter2 + letter3;
                            }
                            else if (selectedIndex == 2)
                            {
                                letter2 = GetNextLetter(letter2);
                                player1Name = letter1 + letter2 + letter3;
                            }
                            else if (selectedIndex == 3)
                            {
                                letter3 = GetNextLetter(letter3);
                                player1Name = letter1 + letter2 + letter3;
                            }
                        }

                        // The rebuilt array has the same row order, so `selectedIndex` still
                        // points at the same row and the cursor stays on the edited letter.
                        this.menuPlayer1Name = new String[] { "Player 1 Name: " + player1Name, letter1, letter2, letter3, "Continue" };
                        this.menuItems = menuPlayer1Name;
                        if (menuItems[selectedIndex] == "Continue")
                        {
                            // Moves to the next player who scored, skipping anyone whose score is
                            // 0, and resets the letters to "A" for that player. With no later
                            // scorer, "Continue" leaves this screen as it is.
                            if (player2Score > 0)
                            {
                                letter1 = "A";
                                letter2 = "A";
                                letter3 = "A";
                                this.menuPlayer2Name = new String[] { "Player 2 Name: " + player2Name, letter1, letter2, letter3, "Continue" };
                                this.menuItems = menuPlayer2Name;
                                this.menuName = "player2Name";
                                this.selectedIndex = 0;
                                this.MeasureMenu();
                            }
                            else if (player3Score > 0)
                            {
                                letter1 = "A";
                                letter2 = "A";
                                letter3 = "A";
                                this.menuPlayer3Name = new String[] { "Player 3 Name: " + player3Name, letter1, letter2, letter3, "Continue" };
                                this.menuItems = menuPlayer3Name;
                                this.menuName = "player3Name";
                                this.selectedIndex = 0;
                            }
                            else if (player4Score > 0)
                            {
                                letter1 = "A";
                                letter2 = "A";
                                letter3 = "A";
                                this.menuPlayer4Name = new String[] { "Player 4 Name: " + player4Name, letter1, letter2, letter3, "Continue" };
                                this.menuItems = menuPlayer4Name;
                                this.menuName = "player4Name";
                                this.selectedIndex = 0;
                            }
                        }
                        else if (menuItems[selectedIndex] == "Back")
                        {
                            this.menuItems = menuSelectPlayerStartWeapon;
                            this.menuName = "selectPlayerStartWeapon";
                            this.selectedIndex = 0;
                            this.MeasureMenu();
                        }

                    }
                }
                else if (menuName == "player2Name")
                {
                    
                    {
                        // Same editing rules as player 1, applied to `player2Name`.
                        if (menuItems[selectedIndex] != "Player 2 Name: " + player2Name)
                        {
                            if (selectedIndex == 1)
                            {
                                letter1 = GetNextLetter(letter1);
                                player2Name = letter1 + letter2 + letter3;
                            }
                            else if (selectedIndex == 2)
                            {
                                letter2 = GetNextLetter(letter2);
                                player2Name = letter1 + letter2 + letter3;
                            }
                            else if (selectedIndex == 3)
                            {
                                letter3 = GetNextLetter(letter3);
                                player2Name = letter1 + letter2 + letter3;
                            }
                        }

                        this.menuPlayer2Name = new String[] { "Player 2 Name: " + player2Name, letter1, letter2, letter3, "Continue" };
                        this.menuItems = menuPlayer2Name;
                        if (menuItems[selectedIndex] == "Continue")
                        {
                            // Continues the chain with player 3 or 4, whichever comes first with a
                            // positive score.
                            if (player3Score > 0)
                            {
                                letter1 = "A";
                                letter2 = "A";
                                letter3 = "A";
                                this.menuPlayer3Name = new String[] { "Player 3 Name: " + player3Name, letter1, letter2, letter3, "Continue" };
                                this.menuItems = menuPlayer3Name;
                                this.menuName = "player3Name";
                                this.selectedIndex = 0;
                            }
                            else if (player4Score > 0)
                            {
                                letter1 = "A";
                                letter2 = "A";
                                letter3 = "A";
                                this.menuPlayer4Name = new String[] { "Player 4 Name: " + player4Name, letter1, letter2, letter3, "Continue" };
                                this.menuItems = menuPlayer4Name;
                                this.menuName = "player4Name";
                                this.selectedIndex = 0;
                            }
                        }
                        else if (menuItems[selectedIndex] == "Back")
                        {
                            letter1 = "A";
                            letter2 = "A";
                            letter3 = "A";
                            this.menuPlayer1Name = new String[] { "Player 1 Name: " + player1Name, letter1, letter2, letter3, "Continue" };
                            this.menuItems = menuPlayer1Name;
                            this.menuName = "player1Name";
                            this.selectedIndex = 0;
                        }
                    }

                }

                else if (menuName == "player3Name")
                {
                    
                    {
                        // Same editing rules, applied to `player3Name`. "Continue" moves on only
                        // if player 4 scored.
                        if (menuItems[selectedIndex] != "Player 3 Name: " + player3Name)
                        {
                            if (selectedIndex == 1)
                            {
                                letter1 = GetNextLetter(letter1);
                                player3Name = letter1 + letter2 + letter3;
                            }
                            else if (selectedIndex == 2)
                            {
                                letter2 = GetNextLetter(letter2);
                                player3Name = letter1 + letter2 + letter3;
                            }
                            else if (selectedIndex == 3)
                            {
                                letter3 = GetNextLetter(letter3);
                                player3Name = letter1 + letter2 + letter3;
                            }
                        }

                        this.menuPlayer3Name = new String[] { "Player 3 Name: " + player3Name, letter1, letter2, letter3, "Continue" };
                        this.menuItems = menuPlayer3Name;
                        if (menuItems[selectedIndex] == "Continue")
                        {
                            if (player4Score > 0)
                            {
                                letter1 = "A";
                                letter2 = "A";
                                letter3 = "A";
                                this.menuPlayer4Name = new String[] { "Player 4 Name: " + player4Name, letter1, letter2, letter3, "Continue" };
                                this.menuItems = menuPlayer4Name;
                                this.menuName = "player4Name";
                                this.selectedIndex = 0;
                            }

                        }
                        else if (menuItems[selectedIndex] == "Back")
                        {
                            letter1 = "A";
                            letter2 = "A";
                            letter3 = "A";
                            this.menuPlayer2Name = new String[] { "Player 2 Name: " + player2Name, letter1, letter2, letter3, "Continue" };
                            this.menuItems = menuPlayer2Name;
                            this.menuName = "player2Name";
                            this.selectedIndex = 0;
                        }

                    }
                }
                else if (menuName == "player4Name")
                {
                    
                    {
                        // Last screen in the chain. Letter editing works as for the other players.
                        if (menuItems[selectedIndex] != "Player 4 Name: " + player4Name)
                        {
                            if (selectedIndex == 1)
                            {
                                letter1 = GetNextLetter(letter1);
                                player4Name = letter1 + letter2 + letter3;
                            }
                            else if (selectedIndex == 2)
                            {
                                letter2 = GetNextLetter(letter2);
                                player4Name = letter1 + letter2 + letter3;
                            }
                            else if (selectedIndex == 3)
                            {
                                letter3 = GetNextLetter(letter3);
                                player4Name = letter1 + letter2 + letter3;
                            }
                        }

                        this.menuPlayer4Name = new String[] { "Player 4 Name: " + player4Name, letter1, letter2, letter3, "Continue" };
                        this.menuItems = menuPlayer4Name;
                        if (menuItems[selectedIndex] != "Continue" && menuItems[selectedIndex] == "Back")
                        {
                            letter1 = "A";
                            letter2 = "A";
                            letter3 = "A";
                            this.menuPlayer3Name = new String[] { "Player 3 Name: " + player3Name, letter1, letter2, letter3, "Continue" };
                            this.menuItems = menuPlayer3Name;
                            this.menuName = "player3Name";
                            this.selectedIndex = 0;
                        }
                    }
                }



            }

            // Back handling for Escape, B or the pad's Back button. Most screens return one level;
            // the name-entry screens use B to step a letter backward instead.
            if (CheckKeys(Keys.Escape) || CheckPad(Buttons.B) || CheckPad(Buttons.Back))
            {
                // The lobby is silent here because its own B logic decides whether the press
                // un-joins a slot or leaves the lobby.
                if (menuName != "newStartMenu")
                    soundInterface.GetSounds.menuBack.Play(soundInterface.GetSounds.soundEffectVolume, 0, 0);

                // Resumes play only after the pause context has been open for over 1000 ms. A B
                // press at 600 ms is ignored; one at 1200 ms returns to the game.
                if (menuName == "pause" && backedFromPauseTimer > 1000f)
                {
                    selected = "return";
                }
                else if (menuName == "quit" || menuName == "options" || menuName == "returnToMainMenu")
                {
                    if (startMenu == "pause")
                    {
                        this.menuItems = menuPause;
                        this.menuName = "pause";
                    }
                    else if (startMenu == "start")
                    {
                        this.menuItems = menuStart;
                        this.menuName = "start";
                    }
                    this.selectedIndex = 0;
                    this.MeasureMenu();
                }
                else if (menuName == "graphics" || menuName == "audio" || menuName == "credits")
                {
                    this.menuItems = menuOptions;
                    this.menuName = "options";
                    this.selectedIndex = 0;
                    this.MeasureMenu();
                }
                else if (menuName == "players")
                {
                    this.menuItems = menuPause;
                    this.menuName = "pause";
                    this.selectedIndex = 0;
                    this.MeasureMenu();
                }
                else if (menuName == "instructions")
                {
                    // Stops the instructions component before the options list comes back, so both
                    // are never drawn at once.
                    instructions.Inactivate();
                    inInstructionsMenu = false;
                    this.menuItems = menuOptions;
                    this.menuName = "options";
                    this.selectedIndex = 0;
                    this.MeasureMenu();
                }
                else if (menuName == "selectNumberOfPlayers")
                {
                    // Backing out discards the chosen count, so the next visit starts at one
                    // player.
                    selectedNumberOfPlayers = 1;
                    if (startMenu == "pause")
                    {
                        selectedNumberOfPlayers = 1;
                        this.menuItems = menuPause;
                        this.menuName = "pause";
                    }
                    else if (startMenu == "start")
                    {
                        selectedNumberOfPlayers = 1;
                        this.menuItems = menuStart;
                        this.menuName = "start";
                    }
                    this.selectedIndex = 0;
                    this.MeasureMenu();
                }
                else if (menuName == "abilities")
                {
                    if (startMenu == "pause")
                    {
                        this.menuItems = menuPause;
                        this.menuName = "pause";
                    }
                    else if (startMenu == "start")
                    {
                        this.menuItems = menuStart;
                        this.menuName = "start";
                    }
                    this.selectedIndex = 0;
                    this.MeasureMenu();
                }
                else if (menuName == "profiles")
                {
                    this.menuItems = menuStart;
                    this.menuName = "start";
                    this.selectedIndex = 0;
                    this.MeasureMenu();
                }
                else if (menuName == "selectPlayerStartWeapon")
                {
                    // Going back to the count screen resets the count to 1 and rebuilds its label.
                    this.selectedNumberOfPlayers = 1;
                    this.menuSelectNumberOfPlayers = new String[] { "Number of Players: " + selectedNumberOfPlayers, "Continue", "Back" };
                    this.menuItems = menuSelectNumberOfPlayers;
                    this.menuName = "selectNumberOfPlayers";
                    this.selectedIndex = 0;
                    this.MeasureMenu();
                }
                else if (menuName == "player1Name")
                {
                    // Steps the selected letter backward through the same 27-symbol cycle that
                    // confirm walks forward, e.g. "A" to a space and a space to "Z".
                    if (selectedIndex == 1)
                    {
                        letter1 = GetPreviousLetter(letter1);
                        player1Name = letter1 + letter2 + letter3;
                    }
                    else if (selectedIndex == 2)
                    {
                        letter2 = GetPreviousLetter(letter2);
                        player1Name = letter1 + letter2 + letter3;
                    }
                    else if (selectedIndex == 3)
                    {
                        letter3 = GetPreviousLetter(letter3);
                        player1Name = letter1 + letter2 + letter3;
                    }
                    this.menuPlayer1Name = new String[] { "Player 1 Name: " + player1Name, letter1, letter2, letter3, "Continue" };
                    this.menuItems = menuPlayer1Name;
                }
                else if (menuName == "player2Name")
                {
                    if (selectedIndex == 1)
                    {
                        letter1 = GetPreviousLetter(letter1);
                        player2Name = letter1 + letter2 + letter3;
                    }
                    else if (selectedIndex == 2)
                    {
                        letter2 = GetPreviousLetter(letter2);
                        player2Name = letter1 + letter2 + letter3;
                    }
                    else if (selectedIndex == 3)
                    {
                        letter3 = GetPreviousLetter(letter3);
                        player2Name = letter1 + letter2 + letter3;
                    }
                    this.menuPlayer2Name = new String[] { "Player 2 Name: " + player2Name, letter1, letter2, letter3, "Continue" };
                    this.menuItems = menuPlayer2Name;
                }
                else if (menuName == "player3Name")
                {
                    if (selectedIndex == 1)
                    {
                        letter1 = GetPreviousLetter(letter1);
                        player3Name = letter1 + letter2 + letter3;
                    }
                    else if (selectedIndex == 2)
                    {
                        letter2 = GetPreviousLetter(letter2);
                        player3Name = letter1 + letter2 + letter3;
                    }
                    else if (selectedIndex == 3)
                    {
                        letter3 = GetPreviousLetter(letter3);
                        player3Name = letter1 + letter2 + letter3;
                    }
                    this.menuPlayer3Name = new String[] { "Player 3 Name: " + player3Name, letter1, letter2, letter3, "Continue" };
                    this.menuItems = menuPlayer3Name;
                }
                else if (menuName == "player4Name")
                {
                    if (selectedIndex == 1)
                    {
                        letter1 = GetPreviousLetter(letter1);
                        player4Name = letter1 + letter2 + letter3;
                    }
                    else if (selectedIndex == 2)
                    {
                        letter2 = GetPreviousLetter(letter2);
                        player4Name = letter1 + letter2 + letter3;
                    }
                    else if (selectedIndex == 3)
                    {
                        letter3 = GetPreviousLetter(letter3);
                        player4Name = letter1 + letter2 + letter3;
                    }
                    this.menuPlayer4Name = new String[] { "Player 4 Name: " + player4Name, letter1, letter2, letter3, "Continue" };
                    this.menuItems = menuPlayer4Name;
                }
                else if (menuName == "playerStats")
                {
                    this.menuItems = menuPause;
                    this.menuName = "pause";
                    this.selectedIndex = 0;
                    this.MeasureMenu();
                    // Clears the flag so `Draw` stops rendering the stats sheet and shows the
                    // pause list again.
                    this.inPlayerStatsMenu = false;
                }

            }

            // Scrolls a four-row window over the 24 abilities. `selectedIndexLong` is clamped to
            // 0..23, and the window shifts whenever the row index would leave 0..3. Example: rows
            // show items 0 to 3 with the cursor on row 3; pressing down makes the long index 4,
            // the window becomes items 1 to 4, and the cursor stays on row 3.
            if (menuName == "abilities" && menuItems.Length > 1)
            {
                if (CheckKeys(Keys.Down) || CheckPad(Buttons.DPadDown) || CheckPad(Buttons.LeftThumbstickDown))
                {
                    this.selectedIndex++;
                    selectedIndexLong++;
                    // At the last ability, down is clamped back to 23, with no sound and no pulse
                    // reset. The window is rebuilt on items 20 to 23, so the view does not change.
                    if (selectedIndexLong > menuAllAbilities.Length - 1)
                    { selectedIndexLong = menuAllAbilities.Length - 1; }
                    else
                    {
                        this.soundInterface.GetSounds.menuMove.Play(this.soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        changedItem = true;
                    }

                    if (this.selectedIndex > 3)
                    {
                        this.menuAbilities = GetMenuAbilities(selectedIndexLong - 3, selectedIndexLong - 2, selectedIndexLong - 1, selectedIndexLong, "");
                        this.menuItems = menuAbilities;
                        this.selectedIndex = 3;
                    }
                }


                if (CheckKeys(Keys.Up) || CheckPad(Buttons.DPadUp) || CheckPad(Buttons.LeftThumbstickUp))
                {
                    this.selectedIndex--;
                    selectedIndexLong--;
                    if (selectedIndexLong < 0)
                    { selectedIndexLong = 0; }
                    else
                    {
                        this.soundInterface.GetSounds.menuMove.Play(this.soundInterface.GetSounds.soundEffectVolume, 0, 0);
                        changedItem = true;
                    }

                    // Scrolling above row 0 rebuilds the window so the new first item is
                    // `selectedIndexLong`. At index 0 the window stays on items 0 to 3.
                    if (this.selectedIndex < 0)
                    {
                        this.menuAbilities = GetMenuAbilities(selectedIndexLong, selectedIndexLong + 1, selectedIndexLong + 2, selectedIndexLong + 3, "");
                        this.menuItems = menuAbilities;
                        this.selectedIndex = 0;
                    }
                }

            }
            // The pause list is re-centered every frame, so its position follows any change in its
            // rows.
            if (menuName == "pause")
            {
                MeasureMenu();
            }

            // Must be the final step. Storing this frame's input here is what lets the next
            // frame's release tests see a down-then-up change.
            this.oldKeyboardState = keyboardState;
            this.oldGamePadState = gamePadState;
            for (int i = 0; i < 4; i++)
                this.oldGamePadStates[i] = gamePadStates[i];
            this.oldGamePadState1 = gamePadState1;
            this.oldGamePadState2 = gamePadState2;
            this.oldGamePadState3 = gamePadState3;
            this.oldGamePadState4 = gamePadState4;

            base.Update(gameTime);
        }


        // Create an array of strings that makes up the menuPlayers
        private string[] PlayerStatus()
        {
            string player1;
            if (this.playerManagerInterface.GetPlayerManager.player1Playing == true)
            { player1 = "Playing"; }
            else
            { player1 = "Not Playing"; }

            string player2;
            if (this.playerManagerInterface.GetPlayerManager.player2Playing == true)
            { player2 = "Playing"; }
            else
            { player2 = "Not Playing"; }

            string player3;
            if (this.playerManagerInterface.GetPlayerManager.player3Playing == true)
            { player3 = "Playing"; }
            else
            { player3 = "Not Playing"; }

            string player4;
            if (this.playerManagerInterface.GetPlayerManager.player4Playing == true)
            { player4 = "Playing"; }
            else
            { player4 = "Not Playing"; }


            this.menuPlayers = new string[] { "Player 1 is " + player1, "Player 2 is " + player2, "Player 3 is " + player3, "Player 4 is " + player4, "Back" };
            return menuPlayers;
        }

        /// <summary>
        /// Cycles 1→2→3→4→1. Any value outside 1 to 4 returns 0.
        /// </summary>
        private int ChangeStartWeapon(int weapon)
        {
            if (weapon == 1) { return 2; }
            else if (weapon == 2) { return 3; }
            else if (weapon == 3) { return 4; }
            else if (weapon == 4) { return 1; }

            return 0;
        }

        /// <summary>
        /// One weapon row per chosen player, followed by "Continue" and "Back". For two players
        /// with weapons 3 and 1 it yields "Player 1 Weapon: 3", "Player 2 Weapon: 1", "Continue",
        /// "Back". A count outside 1 to 4 yields one empty row.
        /// </summary>
        private string[] GetWeaponSelectMenu()
        {
            if (selectedNumberOfPlayers == 1)
            { return new string[] { "Player 1 Weapon: " + player1StartWeapon, "Continue", "Back" }; }
            if (selectedNumberOfPlayers == 2)
            { return menuSelectPlayerStartWeapon = new string[] { "Player 1 Weapon: " + player1StartWeapon, "Player 2 Weapon: " + player2StartWeapon, "Continue", "Back" }; }
            if (selectedNumberOfPlayers == 3)
            { return menuSelectPlayerStartWeapon = new string[] { "Player 1 Weapon: " + player1StartWeapon, "Player 2 Weapon: " + player2StartWeapon, "Player 3 Weapon: " + player3StartWeapon, "Continue", "Back" }; }
            if (selectedNumberOfPlayers == 4)
            { return menuSelectPlayerStartWeapon = new string[] { "Player 1 Weapon: " + player1StartWeapon, "Player 2 Weapon: " + player2StartWeapon, "Player 3 Weapon: " + player3StartWeapon, "Player 4 Weapon: " + player4StartWeapon, "Continue", "Back" }; }
            else
                return new string[] { "" };
        }

        /// <summary>
        /// Copies the four scores into fields, which the name-entry chain later tests, then builds
        /// six rows: a header, one "name Score: n" row per player, and "Continue" at index 5.
        /// </summary>
        private string[] GetGameOverMenu()
        {
            player1Score = this.playerManagerInterface.GetPlayerManager.player1.score;
            player2Score = this.playerManagerInterface.GetPlayerManager.player2.score;
            player3Score = this.playerManagerInterface.GetPlayerManager.player3.score;
            player4Score = this.playerManagerInterface.GetPlayerManager.player4.score;

            return menuGameOver = new String[] { "GAME OVER ", this.playerManagerInterface.GetPlayers[0].playerName + " Score: " + player1Score, this.playerManagerInterface.GetPlayers[1].playerName + " Score: " + player2Score, this.playerManagerInterface.GetPlayers[2].playerName + " Score: " + player3Score, this.playerManagerInterface.GetPlayers[3].playerName + " Score: " + player4Score, "Continue" };
        }

        /// <summary>
        /// Returns the four names at the given indexes of `menuAllAbilities` and sets `strLocked`
        /// for each name not found in `allAbilities`. Every index must lie in 0..23, otherwise the
        /// array access throws. The gamertag argument is not read.
        /// </summary>
        private string[] GetMenuAbilities(int i1, int i2, int i3, int i4, string gamertag)
        {
            string item1 = menuAllAbilities[i1];
            string item2 = menuAllAbilities[i2];
            string item3 = menuAllAbilities[i3];
            string item4 = menuAllAbilities[i4];
            strLocked[0] = false; strLocked[1] = false; strLocked[2] = false; strLocked[3] = false;

            if (!allAbilities.Contains(item1))
            { strLocked[0] = true; }

            if (!allAbilities.Contains(item2))
            { strLocked[1] = true; }

            if (!allAbilities.Contains(item3))
            { strLocked[2] = true; }

            if (!allAbilities.Contains(item4))
            { strLocked[3] = true; }

            return new String[] { item1, item2, item3, item4 };
        }
        /// <summary>
        /// Lists only the gamertag and gamer picture of the profile at `PlayerIndex.One`. When
        /// nobody is signed in, it returns a single placeholder row and clears the picture so
        /// `Draw` shows none.
        /// </summary>
        public string[] GetProfilesMenu()
        {
            gamertags = new string[1];
            profileImage = null;
            if (Gamer.SignedInGamers.Count > 0)
            {
                gamertags[0] = Gamer.SignedInGamers[PlayerIndex.One].Gamertag;
                profileImage = (Gamer.SignedInGamers[PlayerIndex.One].GetProfile().GamerPicture);
                return gamertags;
            }
            else
            {
                this.gamertags = new string[] { "No Gamers Signed In" };
                return gamertags;
            }
        }



        /// <summary>
        /// In both the pause and start contexts this takes the ability list of the player at
        /// `playerIndex`. The list reference itself is stored, not a copy. Other contexts leave
        /// `allAbilities` as it was, and the gamertag argument is not read.
        /// </summary>
        public void SetUnlockedAbilities(string gamertag)
        {

            if (startMenu == "pause")
            {
                this.allAbilities = this.playerManagerInterface.GetPlayers[(int)this.playerIndex].abilityList;
            }
            if (startMenu == "start")
            {
                this.allAbilities = this.playerManagerInterface.GetPlayers[(int)this.playerIndex].abilityList;
            }

        }
        /// <summary>
        /// Returns four fixed words as separate rows.
        /// </summary>
        private string[] GetInstructions()
        {
            string line1 = "Play";
            string line2 = "like";
            string line3 = "this";
            string line4 = "dude!";

            return new String[] { line1, line2, line3, line4 };
        }

        /// <summary>
        /// Steps forward through a 27-symbol cycle: A to Z, then a space, then back to A. Any other
        /// input returns a space.
        /// </summary>
        private string GetNextLetter(string letter)
        {
            if (letter == "A") { return "B"; }
            else if (letter == "B") { return "C"; }
            else if (letter == "C") { return "D"; }
            else if (letter == "D") { return "E"; }
            else if (letter == "E") { return "F"; }
            else if (letter == "F") { return "G"; }
            else if (letter == "G") { return "H"; }
            else if (letter == "H") { return "I"; }
            else if (letter == "I") { return "J"; }
            else if (letter == "J") { return "K"; }
            else if (letter == "K") { return "L"; }
            else if (letter == "L") { return "M"; }
            else if (letter == "M") { return "N"; }
            else if (letter == "N") { return "O"; }
            else if (letter == "O") { return "P"; }
            else if (letter == "P") { return "Q"; }
            else if (letter == "Q") { return "R"; }
            else if (letter == "R") { return "S"; }
            else if (letter == "S") { return "T"; }
            else if (letter == "T") { return "U"; }
            else if (letter == "U") { return "V"; }
            else if (letter == "V") { return "W"; }
            else if (letter == "W") { return "X"; }
            else if (letter == "X") { return "Y"; }
            else if (letter == "Y") { return "Z"; }
            else if (letter == "Z") { return " "; }
            else if (letter == " ") { return "A"; }
            else return " ";
        }
        /// <summary>
        /// Inverse of `GetNextLetter`: a space steps back to "Z" and "A" steps back to a space. Any
        /// other input returns a space.
        /// </summary>
        private string GetPreviousLetter(string letter)
        {
            if (letter == " ") { return "Z"; }
            else if (letter == "A") { return " "; }
            else if (letter == "B") { return "A"; }
            else if (letter == "C") { return "B"; }
            else if (letter == "D") { return "C"; }
            else if (letter == "E") { return "D"; }
            else if (letter == "F") { return "E"; }
            else if (letter == "G") { return "F"; }
            else if (letter == "H") { return "G"; }
            else if (letter == "I") { return "H"; }
            else if (letter == "J") { return "I"; }
            else if (letter == "K") { return "J"; }
            else if (letter == "L") { return "K"; }
            else if (letter == "M") { return "L"; }
            else if (letter == "N") { return "M"; }
            else if (letter == "O") { return "N"; }
            else if (letter == "P") { return "O"; }
            else if (letter == "Q") { return "P"; }
            else if (letter == "R") { return "Q"; }
            else if (letter == "S") { return "R"; }
            else if (letter == "T") { return "S"; }
            else if (letter == "U") { return "T"; }
            else if (letter == "V") { return "U"; }
            else if (letter == "W") { return "V"; }
            else if (letter == "X") { return "W"; }
            else if (letter == "Y") { return "X"; }
            else if (letter == "Z") { return "Y"; }
            else return " ";
        }

        /// <summary>
        /// Polled by the owner each frame. It returns "" until a screen sets "new", "return" or
        /// "end", and stays set until `SetSelected` overwrites it.
        /// </summary>
        public string GetSelected()
        {
            return selected;
        }

        public void SetSelected(string str)
        {
            selected = str;
        }
        #endregion

        #region Draw Related Functions
        /// <summary>
        /// Paints a background chosen by the current screen, then draws exactly one layout: ability
        /// browser, lobby, plain list or stats sheet. The sign-in notice timers also count down
        /// here, so they advance with frames drawn.
        /// </summary>
        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        {
            base.Draw(gameTime);

            Vector2 ajposition = this.position;
            Color tint;
            Rectangle r = new Rectangle(0, 0, screenWidth, screenHeight);

            // Once a new game has been chosen, only the plain background is painted while the
            // owner loads the game.
            if (selected == "new")
            {
                spriteBatch.Begin();
                spriteBatch.Draw(backgroundNoLogo, r, bgColor);
                spriteBatch.End();
                return;
            }
            else
            {
                // The lobby, game over and ability screens use the background without a logo.
                // Other screens use the logo version, except instructions, which gets no
                // background from here.
                if (inNewStartMenu || menuItems == menuGameOver)
                {
                    spriteBatch.Begin();
                    spriteBatch.Draw(backgroundNoLogo, r, bgColor);
                    spriteBatch.End();
                }
                else if (menuName != "abilities" && !inInstructionsMenu)
                {
                    spriteBatch.Begin();
                    spriteBatch.Draw(background, r, bgColor);
                    spriteBatch.End();
                }
                else if (menuName == "abilities")
                {
                    spriteBatch.Begin();
                    spriteBatch.Draw(backgroundNoLogo, r, bgColor);
                    spriteBatch.End();
                }
            }
            spriteBatch.Begin();

            if (menuName == "profiles" && profileImage != null)
                spriteBatch.Draw(profileImage, new Rectangle(safeRect.Left, safeRect.Top, profileImage.Width, profileImage.Height), Color.White);


            // The notice is drawn for as long as the countdown is positive, about 5 seconds from
            // 5000. Leaving the screen zeroes the timer, so the notice does not reappear on
            // return.
            if (menuName == "start")
            {
                if (signToBuyTimerStart > 0f)
                {
                    signToBuyTimerStart -= gameTime.ElapsedGameTime.Milliseconds;
                    spriteBatch.DrawString(tbpBig, signInStr, signInPos, Color.Black, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F);
                    spriteBatch.DrawString(tbpBig, signInStr, signInPos, Color.Orange, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F);
                    spriteBatch.DrawString(tbpBig, toBuyStr, toBuyPos, Color.Black, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F);
                    spriteBatch.DrawString(tbpBig, toBuyStr, toBuyPos, Color.Orange, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F);
                }
            }
            else { signToBuyTimerStart = 0f; }

            if (menuName == "pause")
            {
                if (signToBuyTimerPause > 0f)
                {
                    signToBuyTimerPause -= gameTime.ElapsedGameTime.Milliseconds;
                    spriteBatch.DrawString(tbpBig, signInStr, signInPos, Color.Black, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F);
                    spriteBatch.DrawString(tbpBig, signInStr, signInPos, Color.Orange, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F);
                    spriteBatch.DrawString(tbpBig, toBuyStr, toBuyPos, Color.Black, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F);
                    spriteBatch.DrawString(tbpBig, toBuyStr, toBuyPos, Color.Orange, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F);
                }
            }
            else { signToBuyTimerPause = 0f; }

            // The preview area starts just below the four ability rows and reaches down to
            // `safeRect.Height`. Its width keeps the berserk image's aspect ratio; for a 400×300
            // texture and an area 300 px tall, the width is 400. It is centered horizontally.
            if (menuName == "abilities")
            {
                abilityBubbleRec.Y = (int)(ajposition.Y + ((spriteFont.LineSpacing * 4 + 20) * this.menuScale));
                abilityBubbleRec.Height = safeRect.Height - abilityBubbleRec.Y;
                abilityBubbleRec.Width = (int)(abilityBubbleBerserk.Width * ((float)abilityBubbleRec.Height / (float)abilityBubbleBerserk.Height));

                abilityBubbleRec.X = viewport.Width / 2 - abilityBubbleRec.Width / 2;

                // The header is drawn twice, first in black offset by 2 px, then in orange, to
                // give it a drop shadow. Both are at 1.5 times the menu scale.
                spriteBatch.DrawString(spriteFontSmall, abilitiesHeader, ajposition + new Vector2(viewport.Width * 0.2f + 2f, -(spriteFontSmall.MeasureString("A").Y * 3 * this.menuScale + 2f)), Color.Black, 0F, new Vector2(0.0F), this.menuScale * 1.5f, SpriteEffects.None, 0.0F);
                spriteBatch.DrawString(spriteFontSmall, abilitiesHeader, ajposition + new Vector2(viewport.Width * 0.2f, -(spriteFontSmall.MeasureString("A").Y * 3 * this.menuScale)), Color.Orange, 0F, new Vector2(0.0F), this.menuScale * 1.5f, SpriteEffects.None, 0.0F);

                spriteBatch.Draw(arrows, abilityArrowRec, Color.White);
                // Each row takes one of four forms: an unselected name, an unselected "Locked", or
                // the pulsing selected row showing either "Locked" or the name.
                for (int i = 0; i < menuItems.Length; i++)
                {
                    //Choose whether the menu option is selected
                    if (i == selectedIndex)
                        tint = hilite;
                    else
                        tint = normal;

                    if (i != selectedIndex && !strLocked[i])
                    {
                        spriteBatch.DrawString(spriteFont, menuItems[i], ajposition + new Vector2(2, 2), Color.Black, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F);
                        spriteBatch.DrawString(spriteFont, menuItems[i], ajposition, Color.White, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F);
                    }
                    else if (i != selectedIndex && strLocked[i])
                    {
                        spriteBatch.DrawString(spriteFont, stringLocked, ajposition + new Vector2(2, 2), Color.Black, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F);
                        spriteBatch.DrawString(spriteFont, stringLocked, ajposition, Color.White, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F);
                    }
                    else if (i == selectedIndex && strLocked[i])
                    {
                        // Pulse step of 0.005 per frame, reversing above 1.2 and below 0.8. A full
                        // swing from 0.8 to 1.2 takes 80 frames.
                        if (scaleUpArray[0]) scaleArray[0] += .005f;
                        else scaleArray[0] -= .005f;
                        if (scaleArray[0] > 1.2f)
                            scaleUpArray[0] = false;
                        else if (scaleArray[0] < .8f)
                            scaleUpArray[0] = true;

                        // Restarts the pulse at scale 1 and records the unscaled size of "Locked"
                        // once per selection change. `changedItem` is set by the scrolling code.
                        if (changedItem)
                        {
                            previousString = menuItems[selectedIndex];
                            this.origItemLength[i] = spriteFontBig.MeasureString(stringLocked).X * this.menuScale;
                            this.origItemHeight[i] = spriteFontBig.MeasureString(stringLocked).Y * this.menuScale;
                            scaleArray[0] = 1f;
                            scaleUpArray[0] = true;
                            changedItem = false;
                        }

                        // Draws one character at a time. Each glyph's x offset is the summed
                        // scaled width of the glyphs before it. `makeItFitx` and `makeItFity`
                        // center the scaled word on its unscaled box; with `menuScale` 1, a 200 px
                        // word drawn at scale 1.1 measures 220 px and shifts left by 10 px.
                        char[] itemChars;
                        itemChars = stringLocked.ToCharArray();
                        scaledItemLength = 0;
                        float makeItFitx = 0, makeItFity = 0;
                        for (int j = 0; j < itemChars.Length; j++)
                            this.scaledItemLength += spriteFontBig.MeasureString(itemChars[j].ToString()).X * this.scaleArray[0] * this.menuScale;

                        if (itemChars.Length > 0)
                            this.scaledItemHeight = spriteFontBig.MeasureString("A").Y * this.scaleArray[0] * this.menuScale;

                        makeItFitx = (this.origItemLength[i] - scaledItemLength) / 2 * this.menuScale;
                        makeItFity = (this.origItemHeight[i] - scaledItemHeight) / 2 * this.menuScale;

                        for (int j = 0; j < itemChars.Length; j++)
                        {
                            if (j == 0)
                                spriteBatch.DrawString(spriteFontBig, itemChars[j].ToString(), ajposition + new Vector2(makeItFitx, makeItFity), tint, 0F, new Vector2(0.0F), scaleArray[0] * this.menuScale, SpriteEffects.None, 0.0F);
                            else if (j > 0)
                            {
                                float tempXPos = 0;
                                for (int j2 = 0; j2 < j; j2++)
                                {
                                    tempXPos += spriteFontBig.MeasureString(itemChars[j2].ToString()).X * scaleArray[0] * this.menuScale;
                                }

                                spriteBatch.DrawString(spriteFontBig, itemChars[j].ToString(), ajposition + new Vector2(makeItFitx, makeItFity) + new Vector2(tempXPos, 0), tint, 0F, new Vector2(0.0F), scaleArray[0] * this.menuScale, SpriteEffects.None, 0.0F);
                            }
                        }
                    }
                    else if (i == selectedIndex && !strLocked[i])
                    {
                        if (scaleUpArray[0]) scaleArray[0] += .005f;
                        else scaleArray[0] -= .005f;
                        if (scaleArray[0] > 1.2f)
                            scaleUpArray[0] = false;
                        else if (scaleArray[0] < .8f)
                            scaleUpArray[0] = true;

                        // For an unlocked row, the pulse restarts only when the highlighted text
                        // differs from the last pulsed text.
                        if (menuItems[selectedIndex] != previousString)
                        {
                            previousString = menuItems[selectedIndex];
                            this.origItemLength[i] = spriteFontBig.MeasureString(menuItems[selectedIndex]).X * menuScale;
                            this.origItemHeight[i] = spriteFontBig.MeasureString("A").Y * menuScale;
                            scaleArray[0] = 1f;
                            scaleUpArray[0] = true;
                        }



                        char[] itemChars;
                        itemChars = menuItems[selectedIndex].ToCharArray();
                        scaledItemLength = 0;
                        float makeItFitx = 0, makeItFity = 0;
                        for (int j = 0; j < itemChars.Length; j++)
                            this.scaledItemLength += spriteFontBig.MeasureString(itemChars[j].ToString()).X * this.scaleArray[0] * this.menuScale;

                        if (itemChars.Length > 0)
                            this.scaledItemHeight = spriteFontBig.MeasureString("A").Y * this.scaleArray[0] * this.menuScale;

                        makeItFitx = (this.origItemLength[i] - scaledItemLength) / 2 * this.menuScale;
                        makeItFity = (this.origItemHeight[i] - scaledItemHeight) / 2 * this.menuScale;

                        for (int j = 0; j < itemChars.Length; j++)
                        {
                            if (j == 0)
                                spriteBatch.DrawString(spriteFontBig, itemChars[j].ToString(), ajposition + new Vector2(makeItFitx, makeItFity), tint, 0F, new Vector2(0.0F), scaleArray[0] * this.menuScale, SpriteEffects.None, 0.0F);
                            else if (j > 0)
                            {
                                float tempXPos = 0;
                                for (int j2 = 0; j2 < j; j2++)
                                {
                                    tempXPos += spriteFontBig.MeasureString(itemChars[j2].ToString()).X * scaleArray[0] * this.menuScale;
                                }

                                spriteBatch.DrawString(spriteFontBig, itemChars[j].ToString(), ajposition + new Vector2(makeItFitx, makeItFity) + new Vector2(tempXPos, 0), tint, 0F, new Vector2(0.0F), scaleArray[0] * this.menuScale, SpriteEffects.None, 0.0F);
                            }
                        }
                    }



                    {

                        // Element marks are drawn for every row, locked or not, because
                        // `menuItems` still holds the real names. Each mark is a square of 100 ×
                        // `menuScale`, placed `markX + 10` to the right and a quarter of its
                        // height up. The required level is printed a third of the way into it.
                        Color tint2 = Color.Black;
                        Rectangle abilityMarkRectangle = new Rectangle(0, 0, (int)(100 * menuScale), (int)(100 * menuScale));
                        this.abilityMarkOffset.Y = -abilityMarkRectangle.Height / 4;
                        this.abilityMarkOffset.X = markX + 10;
                        Vector2 abilityMarkTextOffset = new Vector2(abilityMarkRectangle.Width / 3, abilityMarkRectangle.Height / 3);
                        #region Poison
                        // Poison-group names get the poison mark. The level numbers are fixed per
                        // name; the ultimate row shows `Player.ultimateWeaponAtLevel` instead.
                        if (menuItems[i] == "poison tower" || menuItems[i] == "poison" || menuItems[i] == "towers" || menuItems[i] == "splash tower" || menuItems[i] == "stun tower" || menuItems[i] == "melee tower"
                            || menuItems[i] == "toxic dash" || menuItems[i] == "poison bomb" || menuItems[i] == "poison ammo" || menuItems[i] == "armor" || menuItems[i] == "sticky bomb" ||
                             menuItems[i] == "ultimate pois")
                        {
                            abilityMarkRectangle.X = (int)(ajposition + abilityMarkOffset).X;
                            abilityMarkRectangle.Y = (int)(ajposition + abilityMarkOffset).Y;
                            spriteBatch.Draw(poisonMark, abilityMarkRectangle, Color.White);


                            if (menuItems[i] == "toxic dash")
                            { spriteBatch.DrawString(abilityMarkFont, "1", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "poison tower")
                            { spriteBatch.DrawString(abilityMarkFont, "4", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "splash tower" || menuItems[i] == "melee tower" || menuItems[i] == "stun tower")
                            { spriteBatch.DrawString(abilityMarkFont, "4", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "poison bomb")
                            { spriteBatch.DrawString(abilityMarkFont, "4", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "poison ammo" || menuItems[i] == "armor")
                            { spriteBatch.DrawString(abilityMarkFont, "7", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "sticky bomb")
                            { spriteBatch.DrawString(abilityMarkFont, "4", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "ultimate pois")
                            { spriteBatch.DrawString(abilityMarkFont, Player.ultimateWeaponAtLevel.ToString(), ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }


                            // Abilities that need two states get a second mark 70 × `menuScale` to
                            // the right, with its own level number.
                            if (menuItems[i] == "splash tower" || menuItems[i] == "poison bomb" || menuItems[i] == "poison ammo" || menuItems[i] == "sticky bomb")
                            {
                                abilityMarkRectangle.X = (int)(ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0)).X;
                                abilityMarkRectangle.Y = (int)(ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0)).Y;
                                spriteBatch.Draw(radiationMark, abilityMarkRectangle, Color.White);

                                if (menuItems[i] == "splash tower" || menuItems[i] == "poison bomb")
                                { spriteBatch.DrawString(abilityMarkFont, "4", ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0) + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                                if (menuItems[i] == "poison ammo")
                                { spriteBatch.DrawString(abilityMarkFont, "7", ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0) + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                                if (menuItems[i] == "sticky bomb")
                                { spriteBatch.DrawString(abilityMarkFont, "4", ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0) + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            }
                            else if (menuItems[i] == "melee tower" || menuItems[i] == "armor")
                            {
                                abilityMarkRectangle.X = (int)(ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0)).X;
                                abilityMarkRectangle.Y = (int)(ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0)).Y;
                                spriteBatch.Draw(physicalMark, abilityMarkRectangle, Color.White);
                            }

                            if (menuItems[i] == "melee tower")
                            { spriteBatch.DrawString(abilityMarkFont, "4", ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0) + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "armor")
                            { spriteBatch.DrawString(abilityMarkFont, "17", ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0) + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            else if (menuItems[i] == "stun tower")
                            {
                                abilityMarkRectangle.X = (int)(ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0)).X;
                                abilityMarkRectangle.Y = (int)(ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0)).Y;
                                spriteBatch.Draw(electricMark, abilityMarkRectangle, Color.White);
                            }

                            if (menuItems[i] == "stun tower")
                            { spriteBatch.DrawString(abilityMarkFont, "4", ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0) + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }

                        }
                        #endregion

                        #region Physical
                        // Physical-group names. The same layout rules apply, with a radiation mark
                        // as the second icon where two are needed.
                        if (menuItems[i] == "charge" || menuItems[i] == "resistance" || menuItems[i] == "double jump" || menuItems[i] == "growth" || menuItems[i] == "clone"
                             || menuItems[i] == "berserk" || menuItems[i] == "spikeball" || menuItems[i] == "dual wield" || menuItems[i] == "ultimate phys"
                            || menuItems[i] == "cluster bomb" || menuItems[i] == "piercing ammo")
                        {
                            abilityMarkRectangle.X = (int)(ajposition + abilityMarkOffset).X;
                            abilityMarkRectangle.Y = (int)(ajposition + abilityMarkOffset).Y;
                            spriteBatch.Draw(physicalMark, abilityMarkRectangle, Color.White);

                            if (menuItems[i] == "charge")
                            { spriteBatch.DrawString(abilityMarkFont, "1", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "clone")
                            { spriteBatch.DrawString(abilityMarkFont, "10", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "berserk")
                            { spriteBatch.DrawString(abilityMarkFont, "10", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "piercing ammo")
                            { spriteBatch.DrawString(abilityMarkFont, "7", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "spikeball")
                            { spriteBatch.DrawString(abilityMarkFont, "4", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "dual wield")
                            { spriteBatch.DrawString(abilityMarkFont, "30", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "ultimate phys")
                            { spriteBatch.DrawString(abilityMarkFont, Player.ultimateWeaponAtLevel.ToString(), ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "cluster bomb" || menuItems[i] == "piercing ammo")
                            {
                                abilityMarkRectangle.X = (int)(ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0)).X;
                                abilityMarkRectangle.Y = (int)(ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0)).Y;
                                spriteBatch.Draw(radiationMark, abilityMarkRectangle, Color.White);
                            }
                            if (menuItems[i] == "cluster bomb")
                            { spriteBatch.DrawString(abilityMarkFont, "4", ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0) + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "piercing ammo")
                            { spriteBatch.DrawString(abilityMarkFont, "7", ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0) + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                        }
                        #endregion

                        #region Electricity
                        // Electricity-group names. The stun bomb and stun ammo rows also get a
                        // radiation mark.
                        if (menuItems[i] == "heal" || menuItems[i] == "speed" || menuItems[i] == "stun" || menuItems[i] == "regeneration" || menuItems[i] == "stun bomb"
                            || menuItems[i] == "jolt" || menuItems[i] == "juice" || menuItems[i] == "stun ammo" || menuItems[i] == "boost" || menuItems[i] == "ultimate elec")
                        {
                            abilityMarkRectangle.X = (int)(ajposition + abilityMarkOffset).X;
                            abilityMarkRectangle.Y = (int)(ajposition + abilityMarkOffset).Y;
                            spriteBatch.Draw(electricMark, abilityMarkRectangle, Color.White);

                            if (menuItems[i] == "heal")
                            { spriteBatch.DrawString(abilityMarkFont, "4", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "stun bomb")
                            { spriteBatch.DrawString(abilityMarkFont, "4", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "jolt" || menuItems[i] == "stun ammo")
                            { spriteBatch.DrawString(abilityMarkFont, "7", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "juice")
                            { spriteBatch.DrawString(abilityMarkFont, "10", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "boost")
                            { spriteBatch.DrawString(abilityMarkFont, "15", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "ultimate elec")
                            { spriteBatch.DrawString(abilityMarkFont, Player.ultimateWeaponAtLevel.ToString(), ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "stun bomb" || menuItems[i] == "stun ammo")
                            {
                                abilityMarkRectangle.X = (int)(ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0)).X;
                                abilityMarkRectangle.Y = (int)(ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0)).Y;
                                spriteBatch.Draw(radiationMark, abilityMarkRectangle, Color.White);
                            }
                            if (menuItems[i] == "stun bomb")
                            { spriteBatch.DrawString(abilityMarkFont, "4", ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0) + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                            if (menuItems[i] == "stun ammo")
                            { spriteBatch.DrawString(abilityMarkFont, "7", ajposition + abilityMarkOffset + new Vector2(70 * menuScale, 0) + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                        }
                        #endregion

                        #region Radiation
                        // Radiation-group names get a single radiation mark. The level text for
                        // each name is drawn right after it.
                        if (menuItems[i] == "dash" || menuItems[i] == "nuke" || menuItems[i] == "ultimate radi" || menuItems[i] == "grenade")
                        {
                            abilityMarkRectangle.X = (int)(ajposition + abilityMarkOffset).X;
                            abilityMarkRectangle.Y = (int)(ajposition + abilityMarkOffset).Y;
                            spriteBatch.Draw(radiationMark, abilityMarkRectangle, Color.White);
                        }
                        if (menuItems[i] == "dash")
                        { spriteBatch.DrawString(abilityMarkFont, "1", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                        if (menuItems[i] == "nuke")
                        { spriteBatch.DrawString(abilityMarkFont, "15", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                        if (menuItems[i] == "ultimate radi")
                        { spriteBatch.DrawString(abilityMarkFont, Player.ultimateWeaponAtLevel.ToString(), ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                        if (menuItems[i] == "grenade")
                        { spriteBatch.DrawString(abilityMarkFont, "3", ajposition + abilityMarkOffset + abilityMarkTextOffset, tint2, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F); }
                        #endregion
                    }


                    // Advances by the same per-row height `MeasureMenu` used for the block height,
                    // so the rows fill exactly the measured area.
                    ajposition.Y += (spriteFont.LineSpacing + 5) * this.menuScale;
                }

                // Below the list: a locked selection shows the "gain levels" hint; otherwise the
                // preview image matching the selected name is drawn in the bubble area.
                if (strLocked[selectedIndex])
                {
                    spriteBatch.DrawString(spriteFontSmall, strGainLevels, abilityDescriptionPos + new Vector2(-4, 4), Color.Black, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F);
                    spriteBatch.DrawString(spriteFontSmall, strGainLevels, abilityDescriptionPos, Color.White, 0F, new Vector2(0.0F), this.menuScale, SpriteEffects.None, 0.0F);
                }
                else if (menuItems[selectedIndex] == "jolt")
                {
                    spriteBatch.Draw(abilityBubbleJolt, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "boost")
                {
                    spriteBatch.Draw(abilityBubbleBoost, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "heal")
                {
                    spriteBatch.Draw(abilityBubbleHeal, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "juice")
                {
                    spriteBatch.Draw(abilityBubbleJuice, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "toxic dash")
                {
                    spriteBatch.Draw(abilityBubbleToxicDash, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "stun tower")
                {
                    spriteBatch.Draw(abilityBubbleStunTower, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "melee tower")
                {
                    spriteBatch.Draw(abilityBubbleMeleeTower, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "poison tower")
                {
                    spriteBatch.Draw(abilityBubblePoisonTower, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "splash tower")
                {
                    spriteBatch.Draw(abilityBubbleSplashTower, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "charge")
                {
                    spriteBatch.Draw(abilityBubbleCharge, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "spikeball")
                {
                    spriteBatch.Draw(abilityBubbleSpikeball, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "berserk")
                {
                    spriteBatch.Draw(abilityBubbleBerserk, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "dash")
                {
                    spriteBatch.Draw(abilityBubbleDash, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "poison bomb")
                {
                    spriteBatch.Draw(abilityBubblePoisonBomb, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "stun bomb")
                {
                    spriteBatch.Draw(abilityBubbleStunBomb, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "nuke")
                {
                    spriteBatch.Draw(abilityBubbleNuke, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "stun ammo")
                {
                    spriteBatch.Draw(abilityBubbleStunAmmo, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "poison ammo")
                {
                    spriteBatch.Draw(abilityBubblePoisonAmmo, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "piercing ammo")
                {
                    spriteBatch.Draw(abilityBubblePiercingAmmo, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "ultimate phys")
                {
                    spriteBatch.Draw(abilityBubbleUltimatePhysical, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "ultimate elec")
                {
                    spriteBatch.Draw(abilityBubbleUltimateElectricity, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "ultimate pois")
                {
                    spriteBatch.Draw(abilityBubbleUltimatePoison, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "ultimate radi")
                {
                    spriteBatch.Draw(abilityBubbleUltimateRadiation, abilityBubbleRec, Color.White);
                }
                else if (menuItems[selectedIndex] == "grenade")
                {
                    spriteBatch.Draw(abilityBubbleGrenade, abilityBubbleRec, Color.White);
                }



            }
            else if (inNewStartMenu)
            {
                // The four lobby slots pulse independently, by 0.004 per frame between 0.9 and
                // 1.1.
                Vector2 temppos = new Vector2();
                for (int i = 0; i < scaleArray.Length; i++)
                {
                    if (scaleUpArray[i]) scaleArray[i] += .004f;
                    else scaleArray[i] -= .004f;
                    if (scaleArray[i] > 1.1f)
                        scaleUpArray[i] = false;
                    else if (scaleArray[i] < .9f)
                        scaleUpArray[i] = true;
                }
                for (int i = 0; i < 4; i++)
                {
                    // A ready slot shows "READY!" in its player color over a 2 px black shadow.
                    // `becameReady` restarts its pulse once, at the moment the slot becomes ready.
                    if (playerReady[i])
                    {


                        if (becameReady[i])
                        {
                            previousString = menuItems[selectedIndex];
                            this.origItemLength[i] = spriteFontBig.MeasureString(readyStr).X * this.scaleNewStartGui * this.menuScale;
                            this.origItemHeight[i] = spriteFontBig.MeasureString("A").Y * this.scaleNewStartGui * this.menuScale;
                            scaleArray[i] = 1f;
                            scaleUpArray[i] = true;
                            becameReady[i] = false;
                        }
                        scaledItemLength = 0;
                        float makeItFitx = 0, makeItFity = 0;
                        this.scaledItemHeight = spriteFontBig.MeasureString("A").Y * this.scaleArray[i] * this.scaleNewStartGui * this.menuScale;

                        this.scaledItemLength += spriteFontBig.MeasureString(readyStr).X * this.scaleArray[i] * this.scaleNewStartGui * this.menuScale;

                        makeItFitx = (this.origItemLength[i] - scaledItemLength) / 2;
                        makeItFity = (this.origItemHeight[i] - scaledItemHeight) / 2;

                        spriteBatch.DrawString(spriteFontBig, readyStr, readyPosList[i] + new Vector2(makeItFitx, makeItFity) + new Vector2(2, 2), Color.Black, 0F, new Vector2(0.0F), this.scaleArray[i] * this.scaleNewStartGui * this.menuScale, SpriteEffects.None, 0.0F);
                        spriteBatch.DrawString(spriteFontBig, readyStr, readyPosList[i] + new Vector2(makeItFitx, makeItFity), Values.playerColors[i], 0F, new Vector2(0.0F), this.scaleArray[i] * this.scaleNewStartGui * this.menuScale, SpriteEffects.None, 0.0F);
                    }
                    else if (!playerJoined[i])
                    {
                        temppos = pPosList[i] - new Vector2(tbpBig.MeasureString(playerNames[i]).X * this.scaleNewStartGui * this.menuScale / 2, aToJoin.Height * this.scaleNewStartGui * this.menuScale / 2 + tbpBigHeight * this.scaleNewStartGui * this.menuScale);

                        spriteBatch.DrawString(tbpBig, playerNames[i], temppos + new Vector2(2, 2), Color.Black, 0F, new Vector2(0.0F), this.scaleNewStartGui * this.menuScale, SpriteEffects.None, 0.0F);
                        spriteBatch.DrawString(tbpBig, playerNames[i], temppos, Values.playerColors[i], 0F, new Vector2(0.0F), this.scaleNewStartGui * this.menuScale, SpriteEffects.None, 0.0F);

                        if (becameUnjoined[i])
                        {
                            previousString = menuItems[selectedIndex];
                            this.origItemLength[i] = this.aToJoin.Width * this.scaleNewStartGui * this.menuScale;
                            this.origItemHeight[i] = this.aToJoin.Height * scaleNewStartGui * this.menuScale;
                            scaleArray[i] = 1f;
                            scaleUpArray[i] = true;
                            becameUnjoined[i] = false;
                        }
                        float makeItFitx = 0, makeItFity = 0;
                        this.scaledItemLength = aToJoin.Width * scaleArray[i] * this.scaleNewStartGui * this.menuScale;
                        scaledItemHeight = aToJoin.Height * scaleArray[i] * this.scaleNewStartGui * this.menuScale;
                        makeItFitx = (this.origItemLength[i] - scaledItemLength) / 2;
                        makeItFity = (this.origItemHeight[i] - scaledItemHeight) / 2;

                        spriteBatch.Draw(aToJoin, aToJoinPosList[i] + new Vector2(makeItFitx, makeItFity), null, Color.White, 0, new Vector2(0.0F), this.scaleArray[i] * this.scaleNewStartGui * 1.2f * this.menuScale, SpriteEffects.None, 0.0F);



                    }
                    else if (playerJoined[i])
                    {
                        if (becameJoined[i])
                        {
                            previousString = menuItems[selectedIndex];
                            this.origItemLength[i] = arrows.Width * this.scaleNewStartGui * this.menuScale;
                            this.origItemHeight[i] = arrows.Height * scaleNewStartGui * this.menuScale;
                            scaleArray[i] = 1f;
                            scaleUpArray[i] = true;
                            becameJoined[i] = false;
                        }
                        float makeItFitx = 0, makeItFity = 0;
                        this.scaledItemLength = arrows.Width * scaleArray[i] * this.scaleNewStartGui * this.menuScale;
                        scaledItemHeight = arrows.Height * scaleArray[i] * this.scaleNewStartGui * this.menuScale;
                        makeItFitx = (this.origItemLength[i] - scaledItemLength) / 2;
                        makeItFity = (this.origItemHeight[i] - scaledItemHeight) / 2;

                        spriteBatch.Draw(arrows, arrowsPosList[i] + new Vector2(makeItFitx, makeItFity), null, Color.White, 0, new Vector2(0.0F), this.scaleArray[i] * this.scaleNewStartGui * this.menuScale, SpriteEffects.None, 0.0F);
                        spriteBatch.Draw(weaponImages[playerWeapon[i]], weaponPosList[i], null, Color.White, 0, new Vector2(0.0F), this.scaleNewStartGui * this.menuScale, SpriteEffects.None, 0.0F);



                    }

                }

            }
            else if (!inPlayerStatsMenu)
            {
                if (scaleUpArray[0]) scaleArray[0] += .005f;
                else scaleArray[0] -= .005f;
                if (scaleArray[0] > 1.2f)
                    scaleUpArray[0] = false;
                else if (scaleArray[0] < .8f)
                    scaleUpArray[0] = true;

                //Draw each menu item one after the other
                for (int i = 0; i < menuItems.Length; i++)
                {
                    //Choose whether the menu option is selected
                    if (i == selectedIndex)
                        tint = hilite;
                    else
                        tint = normal;

                    if (i == selectedIndex)
                    {
                        if (menuItems[selectedIndex] != previousString)
                        {
                            previousString = menuItems[selectedIndex];
                            this.origItemLength[i] = spriteFontBig.MeasureString(menuItems[selectedIndex]).X * menuScale;
                            this.origItemHeight[i] = spriteFontBig.MeasureString("A").Y * menuScale;
                            scaleArray[0] = 1f;
                            scaleUpArray[0] = true;
                        }
                        char[] itemChars;
                        itemChars = menuItems[selectedIndex].ToCharArray();
                        scaledItemLength = 0;
                        float makeItFitx = 0, makeItFity = 0;
                        for (int j = 0; j < itemChars.Length; j++)
                            this.scaledItemLength += spriteFontBig.MeasureString(itemChars[j].ToString()).X * this.scaleArray[0] * menuScale;

                        if (itemChars.Length > 0)
                            this.scaledItemHeight = spriteFontBig.MeasureString("A").Y * this.scaleArray[0] * menuScale;

                        makeItFitx = (this.origItemLength[i] - scaledItemLength) / 2;
                        makeItFity = (this.origItemHeight[i] - scaledItemHeight) / 2;

                        for (int j = 0; j < itemChars.Length; j++)
                        {
                            if (j == 0)
                            {
                                spriteBatch.DrawString(spriteFontBig, itemChars[j].ToString(), ajposition + new Vector2(makeItFitx + 2, makeItFity + 2), Color.Black, 0F, new Vector2(0.0F), scaleArray[0] * menuScale, SpriteEffects.None, 0.0F);
                                spriteBatch.DrawString(spriteFontBig, itemChars[j].ToString(), ajposition + new Vector2(makeItFitx, makeItFity), Color.White, 0F, new Vector2(0.0F), scaleArray[0] * menuScale, SpriteEffects.None, 0.0F);
                            }
                            else if (j > 0)
                            {
                                float tempXPos = 0;
                                for (int j2 = 0; j2 < j; j2++)
                                {
                                    tempXPos += spriteFontBig.MeasureString(itemChars[j2].ToString()).X * scaleArray[0] * menuScale;
                                }
                                spriteBatch.DrawString(spriteFontBig, itemChars[j].ToString(), ajposition + new Vector2(makeItFitx, makeItFity) + new Vector2(tempXPos + 2, 2), Color.Black, 0F, new Vector2(0.0F), scaleArray[0] * menuScale, SpriteEffects.None, 0.0F);
                                spriteBatch.DrawString(spriteFontBig, itemChars[j].ToString(), ajposition + new Vector2(makeItFitx, makeItFity) + new Vector2(tempXPos, 0), Color.White, 0F, new Vector2(0.0F), scaleArray[0] * menuScale, SpriteEffects.None, 0.0F);
                            }
                        }

                        // Each role caption is drawn (6 − k) rows below the selected entry, where
                        // k is the entry's 0-based position. Since the selected row is k rows
                        // below the first, every caption lands on the same line, one row below the
                        // sixth entry.
                        if (menuName == "credits")
                        {
                            if (menuItems[selectedIndex] == "Alex Marsh")
                            {
                                spriteBatch.DrawString(tbpBig, creditR, new Vector2(creditPosR.X + 3, ajposition.Y + ((spriteFont.LineSpacing + 5) * menuScale) * 6 + 3), Color.Black, 0F, new Vector2(0.0F), menuScale, SpriteEffects.None, 0.0F);
                                spriteBatch.DrawString(tbpBig, creditR, new Vector2(creditPosR.X, ajposition.Y + ((spriteFont.LineSpacing + 5) * menuScale) * 6), Color.Orange, 0F, new Vector2(0.0F), menuScale, SpriteEffects.None, 0.0F);
                            }
                            if (menuItems[selectedIndex] == "Jamie Holt")
                            {
                                spriteBatch.DrawString(tbpBig, creditW, new Vector2(creditPosW.X + 3, ajposition.Y + ((spriteFont.LineSpacing + 5) * menuScale) * 5 + 3), Color.Black, 0F, new Vector2(0.0F), menuScale, SpriteEffects.None, 0.0F);
                                spriteBatch.DrawString(tbpBig, creditW, new Vector2(creditPosW.X, ajposition.Y + ((spriteFont.LineSpacing + 5) * menuScale) * 5), Color.Orange, 0F, new Vector2(0.0F), menuScale, SpriteEffects.None, 0.0F);
                            }
                            if (menuItems[selectedIndex] == "Chris Dale")
                            {
                                spriteBatch.DrawString(tbpBig, creditL, new Vector2(creditPosL.X + 3, ajposition.Y + ((spriteFont.LineSpacing + 5) * menuScale) * 4 + 3), Color.Black, 0F, new Vector2(0.0F), menuScale, SpriteEffects.None, 0.0F);
                                spriteBatch.DrawString(tbpBig, creditL, new Vector2(creditPosL.X, ajposition.Y + ((spriteFont.LineSpacing + 5) * menuScale) * 4), Color.Orange, 0F, new Vector2(0.0F), menuScale, SpriteEffects.None, 0.0F);
                            }
                            if (menuItems[selectedIndex] == "Morgan Frey")
                            {
                                spriteBatch.DrawString(tbpBig, creditK, new Vector2(creditPosK.X + 3, ajposition.Y + ((spriteFont.LineSpacing + 5) * menuScale) * 3 + 3), Color.Black, 0F, new Vector2(0.0F), menuScale, SpriteEffects.None, 0.0F);
                                spriteBatch.DrawString(tbpBig, creditK, new Vector2(creditPosK.X, ajposition.Y + ((spriteFont.LineSpacing + 5) * menuScale) * 3), Color.Orange, 0F, new Vector2(0.0F), menuScale, SpriteEffects.None, 0.0F);
                            }
                            if (menuItems[selectedIndex] == "Taylor Quinn")
                            {
                                spriteBatch.DrawString(tbpBig, creditP, new Vector2(creditPosP.X + 3, ajposition.Y + ((spriteFont.LineSpacing + 5) * menuScale) * 2 + 3), Color.Black, 0F, new Vector2(0.0F), menuScale, SpriteEffects.None, 0.0F);
                                spriteBatch.DrawString(tbpBig, creditP, new Vector2(creditPosP.X, ajposition.Y + ((spriteFont.LineSpacing + 5) * menuScale) * 2), Color.Orange, 0F, new Vector2(0.0F), menuScale, SpriteEffects.None, 0.0F);
                            }
                            if (menuItems[selectedIndex] == "Sam Rowe")
                            {
                                spriteBatch.DrawString(tbpBig, creditS, new Vector2(creditPosS.X + 3, ajposition.Y + ((spriteFont.LineSpacing + 5) * menuScale) * 1 + 3), Color.Black, 0F, new Vector2(0.0F), menuScale, SpriteEffects.None, 0.0F);
                                spriteBatch.DrawString(tbpBig, creditS, new Vector2(creditPosS.X, ajposition.Y + ((spriteFont.LineSpacing + 5) * menuScale) * 1), Color.Orange, 0F, new Vector2(0.0F), menuScale, SpriteEffects.None, 0.0F);
                            }
                        }
                    }
                    else
                    {
                        spriteBatch.DrawString(spriteFont, menuItems[i], ajposition + new Vector2(2, 2), Color.White, 0F, new Vector2(0.0F), menuScale, SpriteEffects.None, 0.0F);
                        spriteBatch.DrawString(spriteFont, menuItems[i], ajposition, Color.Black, 0F, new Vector2(0.0F), menuScale, SpriteEffects.None, 0.0F);
                    }

                    ajposition.Y += (int)((spriteFont.LineSpacing + 5) * menuScale);
                }
            }
            else if (inPlayerStatsMenu)
            {
                string player = "";
                Color playerColor = Color.White;
                for (int j = 0; j < 4; j++)
                {
                    //Draw each player state
                    if (j == 0) { ajposition.X = safeRect.X + 12; ajposition.Y = safeRect.Y + 22; player = "Player 1"; playerColor = Color.Black; }
                    if (j == 1) { ajposition.X = safeRect.X + safeRect.Width / 4 + 7; ajposition.Y = safeRect.Y + 22; player = "Player 2"; playerColor = Color.Black; }
                    if (j == 2) { ajposition.X = safeRect.X + safeRect.Width / 4 * 2 + 2; ajposition.Y = safeRect.Y + 22; player = "Player 3"; playerColor = Color.Black; }
                    if (j == 3) { ajposition.X = safeRect.X + safeRect.Width / 4 * 3 + 2; ajposition.Y = safeRect.Y + 22; player = "Player 4"; playerColor = Color.Black; }

                    this.menuPlayerStats = new string[] { player, "health = " + this.playerManagerInterface.GetPlayers[j].health, "power = " + this.playerManagerInterface.GetPlayers[j].power, "score = " + this.playerManagerInterface.GetPlayers[j].score
                        ,"converted = "+this.playerManagerInterface.GetPlayers[j].convertedCount, "resistance = "+this.playerManagerInterface.GetPlayers[j].resistance, "prim dmg = "+this.playerManagerInterface.GetPlayers[j].primaryDamage
                        ,"sec dmg = "+this.playerManagerInterface.GetPlayers[j].secondaryDamage, "speed = "+this.playerManagerInterface.GetPlayers[j].speed, "poison dmg = "+this.playerManagerInterface.GetPlayers[j].poisonDamage
                        ,"stun chance = "+this.playerManagerInterface.GetPlayers[j].stunChance, "regeneration = "+this.playerManagerInterface.GetPlayers[j].regeneration};



                    //Draw each player list of properties
                    {
                        // `menuItems` is overwritten with the stats rows each frame. Leaving this
                        // screen therefore always reassigns `menuItems` to the pause list.
                        this.menuItems = menuPlayerStats;
                        for (int i = 0; i < this.menuItems.Length; i++)
                        {
                            spriteBatch.DrawString(spriteFontSmall, this.menuItems[i], ajposition, playerColor);

                            ajposition.Y += spriteFontSmall.LineSpacing + 5;
                        }
                    }
                }
                for (int j = 0; j < 4; j++)
                {
                    //Draw each player state
                    if (j == 0) { ajposition.X = safeRect.X + 10; ajposition.Y = safeRect.Y + 20; player = "Player 1"; playerColor = Values.playerColors[0]; }
                    if (j == 1) { ajposition.X = safeRect.X + safeRect.Width / 4 + 5; ajposition.Y = safeRect.Y + 20; player = "Player 2"; playerColor = Values.playerColors[1]; }
                    if (j == 2) { ajposition.X = safeRect.X + safeRect.Width / 4 * 2; ajposition.Y = safeRect.Y + 20; player = "Player 3"; playerColor = Values.playerColors[2]; }
                    if (j == 3) { ajposition.X = safeRect.X + safeRect.Width / 4 * 3; ajposition.Y = safeRect.Y + 20; player = "Player 4"; playerColor = Values.playerColors[3]; }

                    this.menuPlayerStats = new string[] { player, "health = " + this.playerManagerInterface.GetPlayers[j].health, "power = " + this.playerManagerInterface.GetPlayers[j].power, "score = " + this.playerManagerInterface.GetPlayers[j].score
                        ,"converted = "+this.playerManagerInterface.GetPlayers[j].convertedCount, "resistance = "+this.playerManagerInterface.GetPlayers[j].resistance, "prim dmg = "+this.playerManagerInterface.GetPlayers[j].primaryDamage
                        ,"sec dmg = "+this.playerManagerInterface.GetPlayers[j].secondaryDamage, "speed = "+this.playerManagerInterface.GetPlayers[j].speed, "poison dmg = "+this.playerManagerInterface.GetPlayers[j].poisonDamage
                        ,"stun chance = "+this.playerManagerInterface.GetPlayers[j].stunChance, "regeneration = "+this.playerManagerInterface.GetPlayers[j].regeneration};



                    //Draw each player list of properties
                    {
                        this.menuItems = menuPlayerStats;
                        for (int i = 0; i < this.menuItems.Length; i++)
                        {
                            spriteBatch.DrawString(spriteFontSmall, this.menuItems[i], ajposition, playerColor);

                            ajposition.Y += spriteFontSmall.LineSpacing + 5;
                        }
                    }
                }
            }

            // `SpriteBatch` leaves its own blend and depth states on the device, so these two
            // lines restore opaque blending and depth testing for any 3D drawing that follows.
            spriteBatch.End();

            base.Game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            base.Game.GraphicsDevice.BlendState = BlendState.Opaque;
        }

        /// <summary>
        /// Draws a full-screen loading image and a centered "LOADING" with a 2 px black shadow. It
        /// opens and closes its own sprite batch, so it can be called outside `Draw`.
        /// </summary>
        public void DrawLoadScreen(int state)
        {
            Rectangle tempRec = new Rectangle(0, 0, screenWidth, screenHeight);

            spriteBatch.Begin();
            spriteBatch.Draw(loadingImage, tempRec, bgColor);
            spriteBatch.DrawString(ajBigFont, "LOADING", new Vector2(viewport.Width / 2 - ajBigFont.MeasureString("LOADING").X / 2 + 2, viewport.Height / 2 - ajBigFont.MeasureString("L").Y / 2 + 2), Color.Black);
            spriteBatch.DrawString(ajBigFont, "LOADING", new Vector2(viewport.Width / 2 - ajBigFont.MeasureString("LOADING").X / 2, viewport.Height / 2 - ajBigFont.MeasureString("L").Y / 2), Color.Red);
            spriteBatch.End();
        }

        /// <summary>
        /// Builds a linear gamma ramp: entry j becomes min(255, j × (value + 1)) moved into the
        /// high byte. With value 0 the ramp is unchanged (j &lt;&lt; 8). With value 0.5, entry 100
        /// becomes 150 &lt;&lt; 8. Value is clamped to −1..1, and −1 gives an all-black ramp.
        /// Results above 32767 wrap to negative shorts but keep the same 16-bit pattern.
        /// </summary>
        private void SetGamma(bool calibrate, float value)
        {
            GammaRamp ramp = graphics.GraphicsDevice.GetGammaRamp();

            value = MathHelper.Clamp(value, -1f, 1f);
            short[] red = new short[256];
            short[] green = new short[256];
            short[] blue = new short[256];

            for (int j = 255; j >= 0; j--)
            {
                red[j] = green[j] = blue[j] = (short)((int)Math.Min(255f, j * (value + 1)) << 8);
            }

            ramp.SetRed(red);
            ramp.SetGreen(green);
            ramp.SetBlue(blue);

            graphics.GraphicsDevice.SetGammaRamp(calibrate, ramp);
        }

        // Count the number of players in game
        private int CountPlayers()
        {
            int playersInGame = 0;
            if (this.playerManagerInterface.GetPlayerManager.player1Playing == true)
            { playersInGame++; }

            if (this.playerManagerInterface.GetPlayerManager.player2Playing == true)
            { playersInGame++; }

            if (this.playerManagerInterface.GetPlayerManager.player3Playing == true)
            { playersInGame++; }

            if (this.playerManagerInterface.GetPlayerManager.player4Playing == true)
            { playersInGame++; }

            return playersInGame;
        }
        #endregion
    }
}
