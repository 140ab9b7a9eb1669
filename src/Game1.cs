using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Infected
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>

    public class Game1 : Microsoft.Xna.Framework.Game
    {
        // General Objects
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        GamerServicesComponent gsc;

        /// <summary>
        /// The thread is created but not started, so IsAlive is false in the first Update and Draw.
        /// </summary>
        Thread newGameThread;
        GameTime threadGT;
        bool runThread = false;
        float threadWait = 0;

        private Matrix worldTranslation = Matrix.Identity;
        private Matrix worldRotation = Matrix.Identity;

        // Manager Objects
        static PlayerManager playerManager;
        static LevelManager levelManager;
        static WeaponManager weaponManager;
        static EnemyManager enemyManager;
        static CollisionDetection collisionDetektion;
        static GameManager gameManager;
        static SpriteEffect spriteEffect;
        static Camera camera;
        static ReadyToPlayMenu readyMenu;

        // Font
        SpriteFont arialFont;
        SpriteFont newFont;

        // Input device states
        KeyboardState keyboardState;
        KeyboardState oldKeyboardState;
        PlayerIndex playerIndex;

        // Boolean variables
        bool paused = false;

        // Menu
        Menu menu;

        // Sounds
        Sounds sound;

        //Start weapons in game
        int player1StartWeapon = 0;
        int player2StartWeapon = 0;
        int player3StartWeapon = 0;
        int player4StartWeapon = 0;

        //Start each player presence to true/false
        bool startPlayer1 = false;
        bool startPlayer2 = false;
        bool startPlayer3 = false;
        bool startPlayer4 = false;

        bool justStarted = true;
        bool onGameScreen = true;

        string player1Name = "Player 1";
        string player2Name = "Player 2";
        string player3Name = "Player 3";
        string player4Name = "Player 4";

        //Title screen info
        float titleScreenTimer = 0;
        float titleScreenLifetime = 10000;
        Texture2D titleImage;
        Rectangle titleRec;
        Color titleScreenColor = new Color(new Vector3(0));

        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        public Game1()
        {
            IsFixedTimeStep = true;
            graphics = new GraphicsDeviceManager(this);

            Content.RootDirectory = "Content";

            gsc = new GamerServicesComponent(this);
            Components.Add(gsc);

            newGameThread = new Thread(RestartGame);

            // The game runs full screen at the desktop's current resolution.
            graphics.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            graphics.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            graphics.IsFullScreen = true;
        }

        protected override void Initialize()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            //Title screen loading
            titleImage = Content.Load<Texture2D>("Textures/Elsatra");
            titleRec = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);

            // The camera is added before the managers that read CameraInterface from Services in
            // their constructors.
            camera = new Camera(this, new Vector3(0, 0, 5), Vector3.Zero, Vector3.Up);
            Components.Add(camera);
            camera.setCameraStartPosition(0, 0, 5);

            sound = new Sounds(this);
            Components.Add(sound);

            levelManager = new LevelManager(this);
            Components.Add(levelManager);

            //Note, only one instance of the weapon manager can be used, because otherwise
            //no weapons can be added to it since the player manager with have another servicekey.
            weaponManager = new WeaponManager(this, spriteBatch, camera);
            Components.Add(weaponManager);

            // This first EnemyManager is built before any PlayerManager exists. RestartGame
            // replaces it.
            enemyManager = new EnemyManager(this, spriteBatch);
            Components.Add(enemyManager);

            spriteEffect = new SpriteEffect(this, spriteBatch);
            Components.Add(spriteEffect);

            //Loading ready menu
            readyMenu = new ReadyToPlayMenu(this, spriteBatch);
            Components.Add(readyMenu);

            PlayerPresence pp = new PlayerPresence(this);
            Components.Add(pp);

            paused = false;

            base.Initialize();
        }

        /// <summary>
        /// Loading runs on a new thread while the ready menu shows. A finished Thread cannot be
        /// started again, so a fresh one is made each time.
        /// </summary>
        void NewGame(GameTime gameTime)
        {
            Components.Remove(menu);
            sound.changed = false;
            sound.state = 10;
            readyMenu.Activate();

            readyMenu.loadingFinished = false;
            newGameThread = new Thread(RestartGame);
            newGameThread.Start();
        }

        /// <summary>
        /// This runs on newGameThread. Update and Draw only run the sound and the ready menu while
        /// it is alive.
        /// </summary>
        void RestartGame()
        {
            camera.NewGame();

            Components.Remove(levelManager);
            Components.Remove(playerManager);
            Components.Remove(enemyManager);
            Components.Remove(spriteEffect);
            Components.Remove(collisionDetektion);
            Components.Remove(gameManager);
            Components.Remove(weaponManager);

            // The old components are collected before the new level loads.
            GC.Collect();

            levelManager = new LevelManager(this);
            Components.Add(levelManager);
            levelManager.NewGame();

            // Each RemoveService must come before the matching constructor, because the
            // constructors register their interfaces and AddService throws on a duplicate.
            Services.RemoveService(typeof(WeaponManagerInterface));
            weaponManager = new WeaponManager(this, spriteBatch, camera);
            Components.Add(weaponManager);

            Services.RemoveService(typeof(PlayerManagerInterface));
            playerManager = new PlayerManager(this, player1StartWeapon, player2StartWeapon,
                player3StartWeapon, player4StartWeapon, startPlayer1, startPlayer2, startPlayer3, startPlayer4);
            Components.Add(playerManager);
            // Every new manager starts paused. Nothing runs until readyMenu.start leads to
            // UnpauseGameFromNewGame.
            playerManager.gamePaused = true;
            playerManager.NewGame(player1StartWeapon, player2StartWeapon, player3StartWeapon,
                player4StartWeapon, startPlayer1, startPlayer2, startPlayer3, startPlayer4, player1Name, player2Name, player3Name, player4Name);

            // PlayerManager is registered before this, because the EnemyManager constructor reads
            // PlayerManagerInterface.
            Services.RemoveService(typeof(EnemyManagerInterface));
            enemyManager = new EnemyManager(this, spriteBatch);
            Components.Add(enemyManager);
            enemyManager.gamePaused = true;
            // This runs before enemyManager.collisionDetectionInterface is assigned below, so the
            // bacteria spots here skip the platform check.
            enemyManager.NewGame();

            spriteEffect = new SpriteEffect(this, spriteBatch);
            Components.Add(spriteEffect);

            Services.RemoveService(typeof(CollisionDetectionInterface));
            collisionDetektion = new CollisionDetection(this, levelManager, spriteBatch, spriteEffect);
            Components.Add(collisionDetektion);
            collisionDetektion.gamePaused = true;
            collisionDetektion.NewGame();

            gameManager = new GameManager(this, spriteBatch, levelManager, collisionDetektion, spriteEffect, graphics);
            Components.Add(gameManager);
            gameManager.paused = true;
            gameManager.NewGame();

            // The cross-links are set only after CollisionDetection and EnemyManager have both
            // been registered above.
            playerManager.gPC1.collisionDetectionInterface = (CollisionDetectionInterface)Services.GetService(typeof(CollisionDetectionInterface));
            playerManager.gPC1.enemyManagerInterface = (EnemyManagerInterface)Services.GetService(typeof(EnemyManagerInterface));

            playerManager.gPC2.collisionDetectionInterface = (CollisionDetectionInterface)Services.GetService(typeof(CollisionDetectionInterface));
            playerManager.gPC2.enemyManagerInterface = (EnemyManagerInterface)Services.GetService(typeof(EnemyManagerInterface));

            playerManager.gPC3.collisionDetectionInterface = (CollisionDetectionInterface)Services.GetService(typeof(CollisionDetectionInterface));
            playerManager.gPC3.enemyManagerInterface = (EnemyManagerInterface)Services.GetService(typeof(EnemyManagerInterface));

            playerManager.gPC4.collisionDetectionInterface = (CollisionDetectionInterface)Services.GetService(typeof(CollisionDetectionInterface));
            playerManager.gPC4.enemyManagerInterface = (EnemyManagerInterface)Services.GetService(typeof(EnemyManagerInterface));

            enemyManager.collisionDetectionInterface = (CollisionDetectionInterface)Services.GetService(typeof(CollisionDetectionInterface));

            GC.Collect();

            // This is set last, so the ready menu reports loading finished only once every
            // component is wired.
            readyMenu.loadingFinished = true;
            sound.bonusCoin.Play(sound.soundEffectVolume, 0.0f, 0.0f);

            runThread = false;
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            arialFont = Content.Load<SpriteFont>("Fonts/Arial");
            newFont = Content.Load<SpriteFont>("Fonts/New");
       }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            threadGT = gameTime;
            runThread = true;

            // The title runs for 10000 ms: black until 2000, fading in from 2000 to 5000, full
            // from 5000 to 7000, fading out from 7000 to 10000, then it ends. At 3500 ms, for
            // example, each channel is 255 × 1500 / 3000 = 127.
            if (onGameScreen)
            {
                titleScreenTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (titleScreenTimer < titleScreenLifetime * 0.2f)
                {
                    return;
                }
                if (titleScreenTimer < titleScreenLifetime * 0.5f)
                {
                    titleScreenColor.R = (byte)(255 * ((titleScreenTimer - (titleScreenLifetime * 0.2f)) / (titleScreenLifetime * 0.3f)));
                    titleScreenColor.G = (byte)(255 * ((titleScreenTimer - (titleScreenLifetime * 0.2f)) / (titleScreenLifetime * 0.3f)));
                    titleScreenColor.B = (byte)(255 * ((titleScreenTimer - (titleScreenLifetime * 0.2f)) / (titleScreenLifetime * 0.3f)));

                    if (titleScreenColor.R > 255)
                    {
                        titleScreenColor.R = 255;
                    }
                    if (titleScreenColor.G > 255)
                    {
                        titleScreenColor.G = 255;
                    }
                    if (titleScreenColor.B > 255)
                    {
                        titleScreenColor.B = 255;
                    }
                }
                else if (titleScreenTimer > titleScreenLifetime)
                {
                    onGameScreen = false;
                }

                if (titleScreenTimer > titleScreenLifetime * 0.7f)
                {
                    titleScreenColor.R = (byte)(255 - (255 * ((titleScreenTimer - (titleScreenLifetime * 0.7f)) / (titleScreenLifetime * 0.3f))));
                    titleScreenColor.G = (byte)(255 - (255 * ((titleScreenTimer - (titleScreenLifetime * 0.7f)) / (titleScreenLifetime * 0.3f))));
                    titleScreenColor.B = (byte)(255 - (255 * ((titleScreenTimer - (titleScreenLifetime * 0.7f)) / (titleScreenLifetime * 0.3f))));

                    if (titleScreenColor.R < 0)
                    {
                        titleScreenColor.R = 0;
                    }
                    if (titleScreenColor.G < 0)
                    {
                        titleScreenColor.G = 0;
                    }
                    if (titleScreenColor.B < 0)
                    {
                        titleScreenColor.B = 0;
                    }
                }

                return;
            }

            // PauseGame runs while justStarted is still true, so it skips the managers, which do
            // not exist yet. The flag is cleared only afterwards.
            if (justStarted)
            {
                PauseGame("start");
                justStarted = false;
            }

            if (readyMenu.start)
            {
                sound.songNumber++;
                sound.changed = false;
                sound.state = 2;
                readyMenu.start = false;
                readyMenu.Inactivate();

                camera.ZoomOut();

                UnpauseGameFromNewGame();
            }

            //Check the gamepads for a pressed start button
            playerIndex = PlayerIndex.One;
            // The first pad with Start pressed owns the menu. If the game is already paused, the
            // rest of the frame is skipped.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (GamePad.GetState(i).Buttons.Start == ButtonState.Pressed)
                {
                    playerIndex = i;

                    if (!paused)
                    {
                        PauseGame("pause");
                        break;
                    }

                    return;
                }
            }


            // The flag is cleared first so game over triggers only once.
            if (!paused && gameManager != null && gameManager.playersDead)
            {
                gameManager.playersDead = false;
                paused = true;
                PauseGame("gameOver");
            }

            //-->Sjekker om vi skal pausem eller lage et nytt spill eller avslutte
            if (paused)
            {
                // Each selection is reset to "" before it is acted on, so it is handled only once.
                if (menu.GetSelected() == "return")
                {
                    menu.SetSelected("");
                    UnpauseGame();
                }
                if (menu.GetSelected() == "new")
                {
                    menu.SetSelected("");
                    player1StartWeapon = menu.player1StartWeapon;
                    player2StartWeapon = menu.player2StartWeapon;
                    player3StartWeapon = menu.player3StartWeapon;
                    player4StartWeapon = menu.player4StartWeapon;

                    player1Name = menu.playerNames[0];
                    player2Name = menu.playerNames[1];
                    player3Name = menu.playerNames[2];
                    player4Name = menu.playerNames[3];

                    if (menu.playerReady[0])
                    {
                        startPlayer1 = true;
                    }
                    else if (!menu.playerReady[0])
                    {
                        startPlayer1 = false;
                    }

                    if (menu.playerReady[1])
                    {
                        startPlayer2 = true;
                    }
                    else if (!menu.playerReady[1])
                    {
                        startPlayer2 = false;
                    }

                    if (menu.playerReady[2])
                    {
                        startPlayer3 = true;
                    }
                    else if (!menu.playerReady[2])
                    {
                        startPlayer3 = false;
                    }

                    if (menu.playerReady[3])
                    {
                        startPlayer4 = true;
                    }
                    else if (!menu.playerReady[3])
                    {
                        startPlayer4 = false;
                    }
                    NewGame(gameTime);
                }

                if (menu.GetSelected() == "end")
                {
                    menu.SetSelected("");
                    Exit();
                }
            }
            // Losing window focus pauses the game.
            if (!IsActive && !paused)
            {
                paused = true;
                PauseGame("pause");
            }

            keyboardState = Keyboard.GetState();

            if (!paused)
            {
                // Only change the state when it differs from the current one. Each change clears
                // sound.changed, and moving back to 2 also advances songNumber.
                if (collisionDetektion.state2 && sound.state != 3 && !collisionDetektion.state3)
                {
                    sound.changed = false;
                    sound.state = 3;
                }

                if (collisionDetektion.state3 && sound.state != 4)
                {
                    sound.changed = false;
                    sound.state = 4;
                }
                else if (!paused && sound.state != 2 && !collisionDetektion.state3 &&
                        !collisionDetektion.state2 && sound.state != 1)
                {
                    sound.songNumber++;
                    sound.changed = false;
                    sound.state = 2;
                }
            }

            oldKeyboardState = keyboardState;

            // While RestartGame builds the new game on its thread, only the loading screen and its song run
            if (newGameThread.IsAlive)
            {
                sound.Update(gameTime);
                readyMenu.Update(gameTime);
                return;
            }

            // This is checked only after loading is done, when playerManager refers to the new
            // game.
            if (playerManager != null && playerManager.playerDisconnected)
            {
                playerManager.playerDisconnected = false;
                PauseGameWhenDisconnected("pause");
            }

            base.Update(gameTime);
        }

        // Funksjon for å pausemenyen, pauser alle komponentene som trengs
        private void PauseGame(string startMenu)
        {
                paused = true;
                // The managers are touched only after the first game exists, because before that
                // they are null.
                if (!justStarted)
                {
                    playerManager.gamePaused = true;
                    enemyManager.gamePaused = true;
                    weaponManager.gamePaused = true;
                    collisionDetektion.gamePaused = true;
                    gameManager.paused = true;
                    spriteEffect.gamePaused = true;
                }

                // The last argument separates this menu from the disconnect pause, which passes
                // true.
                menu = new Menu(this, startMenu, graphics, spriteBatch, playerIndex,false);
                Components.Add(menu);

                if (startMenu == "gameOver" && gameManager != null)
                {
                    gameManager.onGameOverScreen = false;
                }

                if (sound != null && startMenu == "start")
                {
                    sound.SetMusic(1);
                }

        }

        // Funksjon fo å pause spillet når en spiller blir koblet fra
        private void PauseGameWhenDisconnected(string startMenu)
        {
            paused = true;
            if (!justStarted)
            {
                playerManager.gamePaused = true;
                enemyManager.gamePaused = true;
                weaponManager.gamePaused = true;
                collisionDetektion.gamePaused = true;
                gameManager.paused = true;
                spriteEffect.gamePaused = true;
            }

            menu = new Menu(this, startMenu, graphics, spriteBatch, playerIndex, true);
            Components.Add(menu);

            if (sound != null && startMenu == "start")
            {
                sound.SetMusic(1);
            }
        }

        // Funksjon for å ta bort pausemenyen og avpause alle komponentene
        private void UnpauseGame()
        {
            GC.Collect();
            paused = false;
            playerManager.gamePaused = false;
            enemyManager.gamePaused = false;
            weaponManager.gamePaused = false;
            collisionDetektion.gamePaused = false;
            gameManager.paused = false;
            spriteEffect.gamePaused = false;
            Components.Remove(menu);

            if (sound != null)
            {
                sound.SetMusic(2);
            }
        }

        /// <summary>
        /// Unlike UnpauseGame, this does not remove the menu, because NewGame already removed it.
        /// </summary>
        private void UnpauseGameFromNewGame()
        {
            paused = false;
            playerManager.gamePaused = false;
            enemyManager.gamePaused = false;
            weaponManager.gamePaused = false;
            collisionDetektion.gamePaused = false;
            gameManager.paused = false;
            spriteEffect.gamePaused = false;

            if (sound != null)
            {
                sound.SetMusic(2);
            }
        }

        int frames;

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            frames++;
            GraphicsDevice.Clear(Color.Black);

            // Draw both front and back facing polygons
            GraphicsDevice.RasterizerState = RasterizerState.CullNone;

            // This is set every frame because EnemyManager.Draw leaves BlendState.Opaque on the
            // device.
            GraphicsDevice.BlendState = BlendState.NonPremultiplied;

            //Title screen drawing
            if (onGameScreen)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(titleImage, titleRec, titleScreenColor);
                spriteBatch.End();
            }

            // While loading, only the ready menu is drawn over the cleared screen.
            if (newGameThread.IsAlive)
            {
                readyMenu.Draw(gameTime);
                return;
            }
            
            base.Draw(gameTime);

        }
        void RunReadyToPlayMenu()
        {
            while (readyMenu.active)
            {
                readyMenu.UpdateManually();
                readyMenu.DrawManually();
            }
        }
    }

}
