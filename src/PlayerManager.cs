/*
 * Owns the four player slots, their gamepad controllers and the camera framing for a level. The
 * constructor registers the manager as the PlayerManagerInterface service and builds placeholder
 * players, but controllers exist only after NewGame. NewGame rebuilds all four players in the same
 * list, marks the chosen ones as playing and tells every player the head count. Each unpaused
 * Update advances the playing players, clamps everyone to the camera's bottom, runs the
 * controllers and symbols, recentres the camera and raises playerDisconnected when a playing pad
 * drops out. Draw renders only the playing players, then the symbols.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SkinnedModel;

namespace Infected
{
    public class PlayerManager : DrawableGameComponent, PlayerManagerInterface
    {
        // References to various other managers
        private WeaponManagerInterface  weaponManagerInterface;
        private SoundInterface  soundInterface;
        private CameraInterface cameraInterface;

        Symbols                 symbols;
        Game game;

        // Player objects
        public Player           player1;
        public Player           player2;
        public Player           player3;
        public Player           player4;
        /// <summary>
        /// Players are kept in slot order, so index i is player i + 1; the clamping and camera
        /// loops rely on this order.
        /// </summary>
        public List<Player>     playerList                      = new List<Player>(4);
        public List<GamePadController>  controllers             = new List<GamePadController>();

        // Each player has a boolean representing their current status.
        // 'Playing' means they are playing this level.
        public bool             player1Playing;
        public bool             player2Playing;
        public bool             player3Playing;
        public bool             player4Playing;
  
        // Pausing the game freezes all players
        public bool             gamePaused                      = false;
        /// <summary>
        /// Set when a playing pad that had been seen connected reports disconnected; nothing in
        /// this class clears it.
        /// </summary>
        public bool             playerDisconnected              = false;
        /// <summary>
        /// Last connection state seen per slot, starting false, so a pad that never connects never
        /// raises playerDisconnected.
        /// </summary>
        private bool[]          connected                       = new bool[4];

        // This class determines where the camera is focused based on the position
        // of each active player
        public  float           x, y;
        /// <summary>
        /// Horizontal bounds of the healthy playing players as computed in moveCamera, with xDiff
        /// their spread; y1, y2 and yDiff are the vertical counterparts.
        /// </summary>
        public  float           x1, x2, xDiff;
        public  float           y1, y2, yDiff;
        KeyboardState           keyboardState                   = new KeyboardState();
        /// <summary>
        /// Number of players averaged into the centroid on the last moveCamera call.
        /// </summary>
        public  int             number                          = 0;
        /// <summary>
        /// Count of players activated by the last NewGame.
        /// </summary>
        public  int             playersPlaying                  = 0;
        public  Viewport        viewport;

        protected WeaponManager weaponManager;
        public GamePadController        gPC1, gPC2, gPC3, gPC4;

        /// <summary>
        /// Created once in the constructor and handed to the new controllers on every NewGame, so
        /// whatever they hold carries over between games.
        /// </summary>
        PlayerAbilities         pa1, pa2, pa3, pa4;

        public PlayerManager(
                    Game Game, int player1StartWeapon, int player2StartWeapon, int player3StartWeapon, int player4StartWeapon,
                    bool startPlayer1, bool startPlayer2, bool startPlayer3, bool startPlayer4)
            : base(Game)
        {
            // Get services for other managers
            game = Game;
            Game.Services.AddService(typeof(PlayerManagerInterface), this);
            // Other managers must already be registered: GetService returns null for a missing
            // service, and a null cameraInterface would make the Player constructions below throw.
            weaponManagerInterface  = (   WeaponManagerInterface)Game.Services.GetService(typeof(    WeaponManagerInterface));
            soundInterface          = (         SoundInterface)Game.Services.GetService(typeof(SoundInterface));
            cameraInterface         = (        CameraInterface)Game.Services.GetService(typeof(  CameraInterface));

            symbols                 = new Symbols(Game);

            // Create other abilities
            pa1                     = new PlayerAbilities(Game);
            pa2                     = new PlayerAbilities(Game);
            pa3                     = new PlayerAbilities(Game);
            pa4                     = new PlayerAbilities(Game);
            // Replaces the capacity-4 list from the field initializer; from here on this same list
            // object is cleared and refilled, never replaced. The players built below have fixed
            // names and no controllers until NewGame.
            playerList              = new List<Player>();

            // Create new player objects
            player1                 = new Player(Game, player1StartWeapon, 1, "Player 1", cameraInterface.GetCamera);
            player2                 = new Player(Game, player2StartWeapon, 2, "Player 2", cameraInterface.GetCamera);
            player3                 = new Player(Game, player3StartWeapon, 3, "Player 3", cameraInterface.GetCamera);
            player4                 = new Player(Game, player4StartWeapon, 4, "Player 4", cameraInterface.GetCamera);

            // Add players to the player list
            playerList.Add(player1);
            playerList.Add(player2);
            playerList.Add(player3);
            playerList.Add(player4);
        }

        PlayerManager PlayerManagerInterface.GetPlayerManager
        {
            get { return this; }
        }

        List<Player> PlayerManagerInterface.GetPlayers
        {
            // Returns the live list; because NewGame refills this same list, a reference obtained
            // earlier sees the new players.
            get { return playerList; }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            
        }

        // Used at the beginning of each new game
        public void NewGame(int player1StartWeapon, int player2StartWeapon, int player3StartWeapon, int player4StartWeapon,
                            bool startPlayer1,  bool startPlayer2,  bool startPlayer3,  bool startPlayer4, string p1Name, string p2Name,
                            string p3Name, string p4Name )
        {

            // Cleared rather than replaced, so references handed out by GetPlayers stay valid.
            playerList.Clear();

            // Create new player objects
            player1 = new Player(base.Game, player1StartWeapon, 1, p1Name, cameraInterface.GetCamera);
            player2 = new Player(base.Game, player2StartWeapon, 2, p2Name, cameraInterface.GetCamera);
            player3 = new Player(base.Game, player3StartWeapon, 3, p3Name, cameraInterface.GetCamera);
            player4 = new Player(base.Game, player4StartWeapon, 4, p4Name, cameraInterface.GetCamera);

            // Add players to the player list
            playerList.Add(player1);
            playerList.Add(player2);
            playerList.Add(player3);
            playerList.Add(player4);

            // currentState takes the same start weapon number that was passed to the Player
            // constructor.
            player1.currentState = player1StartWeapon;
            player2.currentState = player2StartWeapon;
            player3.currentState = player3StartWeapon;
            player4.currentState = player4StartWeapon;

            // New controllers are built each game, bound to the matching pad index and to the
            // reused PlayerAbilities objects.
            gPC1 = new GamePadController(PlayerIndex.One, player1, base.Game, pa1);
            gPC2 = new GamePadController(PlayerIndex.Two, player2, base.Game, pa2);
            gPC3 = new GamePadController(PlayerIndex.Three, player3, base.Game, pa3);
            gPC4 = new GamePadController(PlayerIndex.Four, player4, base.Game, pa4);

            controllers.Clear();
            controllers.Add(gPC1);
            controllers.Add(gPC2);
            controllers.Add(gPC3);
            controllers.Add(gPC4);

            // Every slot is first reset to not playing, so slots left out of this game stop
            // updating and drop their vibration index.
            InactivatePlayer1();
            InactivatePlayer2();
            InactivatePlayer3();
            InactivatePlayer4();

            playersPlaying = 0;
            // Example: with startPlayer1 and startPlayer3 true, playersPlaying becomes 2, and the
            // block below sets numberOfPlayers to 2 on all four players, playing or not.
            if (startPlayer1) { ActivatePlayer1(); playersPlaying++; }
            if (startPlayer2) { ActivatePlayer2(); playersPlaying++; }
            if (startPlayer3) { ActivatePlayer3(); playersPlaying++; }
            if (startPlayer4) { ActivatePlayer4(); playersPlaying++; }

            // With 0 or 1 players none of these branches runs, and numberOfPlayers keeps whatever
            // value the new Player objects start with.
            if(playersPlaying == 2)
                {
                    player1.numberOfPlayers = 2;
                    player2.numberOfPlayers = 2;
                    player3.numberOfPlayers = 2;
                    player4.numberOfPlayers = 2;
                }
            else if (playersPlaying == 3)
            {
                player1.numberOfPlayers = 3;
                player2.numberOfPlayers = 3;
                player3.numberOfPlayers = 3;
                player4.numberOfPlayers = 3;
            }
            else if (playersPlaying == 4)
            {
                player1.numberOfPlayers = 4;
                player2.numberOfPlayers = 4;
                player3.numberOfPlayers = 4;
                player4.numberOfPlayers = 4;
            }
        }

        // Methods for activating and inactivating us players
        public void ActivatePlayer1()
        {
            // vibrateIndex takes the player number 1 to 4 while playing and 0 once inactivated.
            player1Playing = true;
            player1.isPlaying = true;
            player1.vibrateIndex = 1;
        }

        public void ActivatePlayer2()
        {
            player2Playing = true;
            player2.isPlaying = true;
            player2.vibrateIndex = 2;
        }

        public void ActivatePlayer3()
        {
            player3Playing = true;
            player3.isPlaying = true;
            player3.vibrateIndex = 3;
        }

        public void ActivatePlayer4()
        {
            player4Playing = true;
            player4.isPlaying = true;
            player4.vibrateIndex = 4;
        }

        public void InactivatePlayer1()
        {
            player1Playing = false;
            player1.isPlaying = false;
            player1.vibrateIndex = 0;
        }

        public void InactivatePlayer2()
        {
            player2Playing = false;
            player2.isPlaying = false;
            player2.vibrateIndex = 0;
        }

        public void InactivatePlayer3()
        {
            player3Playing = false;
            player3.isPlaying = false;
            player3.vibrateIndex = 0;
        }

        public void InactivatePlayer4()
        {
            player4Playing = false;
            player4.isPlaying = false;
            player4.vibrateIndex = 0;
        }

        public override void Update(GameTime gameTime)
        {         
            // The keyboard is sampled even while paused, before the early return.
            keyboardState = Keyboard.GetState();
            
            // Don't bother doing anything with players if paused
            if (gamePaused)
                return;
 
            // Update all players
            if (player1Playing) player1.Update(gameTime);
            if (player2Playing) player2.Update(gameTime);
            if (player3Playing) player3.Update(gameTime);
            // Once the last player has moved, the loop below raises every slot's Y, playing or
            // not, up to the camera's bottom whenever it falls below it.
            if (player4Playing) player4.Update(gameTime);
            // make sure that nobody crosses y-boundary
            for (int i = 0; i < 4; i++) if (playerList[i].position.Y < cameraInterface.GetCamera.bottom) playerList[i].position.Y = cameraInterface.GetCamera.bottom;


            // Check for user input to update
            if (gPC1 != null) gPC1.Update(gameTime);
            // These controller calls and the gPC1 call above run all four controllers once NewGame
            // has created them, whether or not the slot is playing; before NewGame they are null
            // and skipped.
            if (gPC2 != null) gPC2.Update(gameTime);
            if (gPC3 != null) gPC3.Update(gameTime);
            if (gPC4 != null) gPC4.Update(gameTime);

            // Symbols update after the controllers and before the camera is moved.
            symbols.Update();
            // Move the camera to center on centroid of playing players
            moveCamera();

            // Check for disconnected controllers
            if (player1Playing && gPC1.gamePadState.IsConnected != connected[0])
            {
                // Example: a playing pad first reported as connected only sets connected[0] to
                // true. A later false reading then differs from that stored true and raises
                // playerDisconnected, while a pad that was never connected stays equal to the
                // initial false and raises nothing.
                if(gPC1.gamePadState.IsConnected == true) connected[0] = gPC1.gamePadState.IsConnected;
                else { playerDisconnected = true; connected[0] = gPC1.gamePadState.IsConnected; }
            }
            if (player2Playing && gPC2.gamePadState.IsConnected != connected[1])
            {
                if (gPC2.gamePadState.IsConnected == true) connected[1] = gPC2.gamePadState.IsConnected;
                else { playerDisconnected = true; connected[1] = gPC2.gamePadState.IsConnected; }
            }
            if (player3Playing && gPC3.gamePadState.IsConnected != connected[2])
            {
                if (gPC3.gamePadState.IsConnected == true) connected[2] = gPC3.gamePadState.IsConnected;
                else { playerDisconnected = true; connected[2] = gPC3.gamePadState.IsConnected; }
            }
            if (player4Playing && gPC4.gamePadState.IsConnected != connected[3])
            {
                if (gPC4.gamePadState.IsConnected == true) connected[3] = gPC4.gamePadState.IsConnected;
                else { playerDisconnected = true; connected[3] = gPC4.gamePadState.IsConnected; }
            }
        }

        // This moves the camera to center on the centroid of the playing players
        public void moveCamera()
        {
            // Get the centroid of all players
            x = 0;
            y = 0;
            number = 0;
            // Healthy players take priority: if any playing player is uninfected, the centroid
            // uses only those, otherwise it uses all playing players. The count is never negative,
            // so the second test acts as a plain else.
            if (CountNoninfectedPlayers() > 0)
            {
                // if anyone is still uninfected, we should following the healthy pack
                if (player1Playing && !playerList[0].isInfected)
                {
                    x += player1.position.X;
                    y += player1.position.Y;
                    number++;
                }
                if (player2Playing && !playerList[1].isInfected)
                {
                    x += player2.position.X;
                    y += player2.position.Y;
                    number++;
                }
                if (player3Playing && !playerList[2].isInfected)
                {
                    x += player3.position.X;
                    y += player3.position.Y;
                    number++;
                }
                if (player4Playing && !playerList[3].isInfected)
                {
                    x += player4.position.X;
                    y += player4.position.Y;
                    number++;
                }
            }
            else if (CountNoninfectedPlayers() == 0)
            {
                // otherwise, follow every viral pack
                if (player1Playing)
                {
                    x += player1.position.X;
                    y += player1.position.Y;
                    number++;
                }
                if (player2Playing)
                {
                    x += player2.position.X;
                    y += player2.position.Y;
                    number++;
                }
                if (player3Playing)
                {
                    x += player3.position.X;
                    y += player3.position.Y;
                    number++;
                }
                if (player4Playing)
                {
                    x += player4.position.X;
                    y += player4.position.Y;
                    number++;
                }
            }

            // calculate the centroid
            x /= number;
            // Dividing the sums by number gives the centroid; healthy players at (0, 10) and (200,
            // 50) give (100, 30).
            y /= number;

            // move the camera in a constrained manner
            x1 = -100;
            // Because x1 and x2 start at -100 and 100, the loop yields x1 = max(-100, largest
            // healthy X) and x2 = min(100, smallest healthy X). The ±1000000 start for y makes y1
            // and y2 effectively the plain largest and smallest healthy Y.
            x2 = 100;
            y1 = -1000000;
            y2 = 1000000;

            // Only playing, uninfected players count here, even when the centroid used infected
            // ones; with no healthy player the bounds keep their starting values, giving xDiff
            // -200 and yDiff -2000000.
            for (int i = 0; i < playerList.Count; i++)
            {
                if (playerList[i].isPlaying && !playerList[i].isInfected && playerList[i].position.X > x1)
                    x1 = playerList[i].position.X;
                if (playerList[i].isPlaying && !playerList[i].isInfected && playerList[i].position.X < x2)
                    x2 = playerList[i].position.X;
            }
            for (int i = 0; i < playerList.Count; i++)
            {
                if (playerList[i].isPlaying && !playerList[i].isInfected && playerList[i].position.Y > y1)
                    y1 = playerList[i].position.Y;
                if (playerList[i].isPlaying && !playerList[i].isInfected && playerList[i].position.Y < y2)
                    y2 = playerList[i].position.Y;
            }
            // Worked example: healthy players at (0, 10) and (200, 50) give x1 200, x2 0, xDiff
            // 200 and yDiff 40. A single healthy player at (30, 5) gives x1 = x2 = 30 and xDiff 0.
            xDiff         = x1 - x2;
            yDiff         = y1 - y2;
            
            // if the maximum difference is in the x direction:
            if (xDiff >= yDiff){
               // The larger spread goes to setPosition as its third argument, and a tie uses
               // xDiff; the two tests never both pass. In the example above 200 >= 40, so xDiff is
               // passed.
               cameraInterface.GetCamera.setPosition(x, y, xDiff);
            }
            // if the maximum difference is in the y direction:
            if (yDiff >  xDiff ) {
                cameraInterface.GetCamera.setPosition(x, y, yDiff);
            }
            
        }

        public override void Draw(GameTime gameTime)
        {
            // Draw players
            if (player1Playing) player1.Draw(gameTime, cameraInterface.GetCamera);
            // Only playing players are drawn, each with the shared camera, and the symbols draw
            // after them.
            if (player2Playing) player2.Draw(gameTime, cameraInterface.GetCamera);
            if (player3Playing) player3.Draw(gameTime, cameraInterface.GetCamera);
            if (player4Playing) player4.Draw(gameTime, cameraInterface.GetCamera);

            symbols.Draw();

            base.Draw(gameTime);
        }

        public int CountPlayers()
        {
            // Counts the playing flags, so players 1 and 4 active gives 2.
            int temp = 0;
            if (player1Playing) temp++;
            if (player2Playing) temp++;
            if (player3Playing) temp++;
            if (player4Playing) temp++;
            return temp;
        }

        public int CountNoninfectedPlayers()
        {
            int temp = 0;
            // A player counts only when playing and uninfected; moveCamera uses this count to
            // choose between following the healthy players and following everyone.
            if (player1Playing && !player1.isInfected) temp++;
            if (player2Playing && !player2.isInfected) temp++;
            if (player3Playing && !player3.isInfected) temp++;
            if (player4Playing && !player4.isInfected) temp++;
            return temp;
        }
        
    }
}
