/*
 * Runs a shop overlay in which each of four players, while flagged in playerShopping, can spend
 * price points to switch weapon state by pressing A, B, X or Y. Per-player state lives in parallel
 * lists indexed 0 to 3, each paired with the same index in the player manager's player list.
 * Update must run before Draw each frame. It recomputes whether anyone is shopping, lays out
 * button and weapon positions from the public alt positions, applies purchases after a 2 second
 * delay, and clears a player's flags 4 seconds after a purchase or a failed attempt. Draw then
 * shows the shop panel and, above each such player, a bubble with the chosen button or a failure
 * image.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Infected
{
    //used to shop for a new weapon

    public class WeaponShop
    {
        private Game game;

        private EnemyManagerInterface enemyManagerInterface;
        private PlayerManagerInterface playerManagerInterface;
        private CameraInterface cameraInterface;

        private SpriteBatch spriteBatch;
        private Viewport viewport;

        private Rectangle rec, recWeapon, recCutout;

        private Texture2D bubblePlayer, buttonA, buttonB, buttonX, buttonY, buttonASmall, buttonBSmall, buttonXSmall, buttonYSmall, buyFail;
        private Texture2D weaponPhysical, weaponElectric, weaponPoison, weaponRadiation;

        //bubble
        private Texture2D buyBubble;

        private GamePadController gPC1, gPC2, gPC3, gPC4;
        public bool shopping;

        public bool p1Shopping, p2Shopping, p3Shopping, p4Shopping;
        public bool p1Pressed, p2Pressed, p3Pressed, p4Pressed;

        //player bought a new weapon
        public bool p1Bought, p2Bought, p3Bought, p4Bought;
        private float p1BoughtTimer, p2BoughtTimer, p3BoughtTimer, p4BoughtTimer;

        public bool p1BuyFailed, p2BuyFailed, p3BuyFailed, p4BuyFailed;
        
        public Vector2 alt1pos, alt2pos, alt3pos, alt4pos, bubbleBossPos, playerBubblePos;
        public Vector2 p1BubblePos, p2BubblePos, p3BubblePos, p4BubblePos;
        public Vector2 buttonAPos, buttonBPos, buttonXPos, buttonYPos;
        public Vector2 weapon1pos, weapon2pos, weapon3pos, weapon4pos;

        /// <summary>
        /// The constructor copies the p1 to p4 fields into these lists by value, so afterwards the
        /// lists alone hold per-player state; writing p1Shopping and the like changes nothing that
        /// Update or Draw reads.
        /// </summary>
        private List<GamePadController> gpcList = new List<GamePadController>(4);
        private List<bool> pressedList = new List<bool>(4);

        public List<bool> playerShopping = new List<bool>(4);
        public List<bool> playerBought = new List<bool>(4);
        public List<bool> playerBuyFailed = new List<bool>(4);
        private List<float> playerBoughtTimer = new List<float>(4);

        public Vector2 get2Dfrom3D = new Vector2();

        /// <summary>
        /// The constructor replaces this 1080-line value with one scaled by worldScale.
        /// </summary>
        private Vector2 movePlayerButton = new Vector2(80, 85); // where the buttons should be over the bubble
        private Vector2 rightWrongPos = new Vector2(50, 50), trueFalsePos = new Vector2(100, 125);
        
        private Vector2 movePlayerText = new Vector2(70, 100);

               
        private SpriteFont font;
        private SpriteFont ajFont;
        private float fontHeight, fontWidth;

        /// <summary>
        /// price is baked into the menu strings once in the constructor, so changing it later
        /// alters the charge but not those strings.
        /// </summary>
        public int moveAltLeft, price = 1000;
        private int moveWeaponPosRight;
        private float buyDelayTimer; // no player can buy a weapon until the shop has been open for a short while

        private string buyWeaponPhysical = "", buyWeaponElectric = "", buyWeaponPoison = "", buyWeaponRadiation = "";

        private string p1ButtonPressed = "", p2ButtonPressed = "", p3ButtonPressed = "", p4ButtonPressed = "";
        private List<string> playerButtonPressed = new List<string>(4);

        private float worldScale;

        public WeaponShop(Game game, SpriteBatch spriteBatch)
        {
            this.game = game;
            // GetService returns null for an unregistered service. The player manager service in
            // particular must be registered before construction, because its controllers are read
            // a few lines below.
            enemyManagerInterface = (EnemyManagerInterface)game.Services.GetService(typeof(EnemyManagerInterface));
            playerManagerInterface = (PlayerManagerInterface)game.Services.GetService(typeof(PlayerManagerInterface));
            cameraInterface = (CameraInterface)game.Services.GetService(typeof(CameraInterface));

            this.spriteBatch = spriteBatch;

            viewport = game.GraphicsDevice.Viewport;

            // Scales values laid out for 1080 lines: a 720 pixel tall viewport gives 0.667, which
            // makes movePlayerButton about (53.3, 56.7).
            worldScale = viewport.Height / 1080.0f;
            movePlayerButton = new Vector2(80 * worldScale, 85 * worldScale);
            
            //Reference to gamepad controllers
            gPC1 = playerManagerInterface.GetPlayerManager.gPC1;
            gPC2 = playerManagerInterface.GetPlayerManager.gPC2;
            gPC3 = playerManagerInterface.GetPlayerManager.gPC3;
            gPC4 = playerManagerInterface.GetPlayerManager.gPC4;

            gpcList.Add(gPC1);
            gpcList.Add(gPC2);
            gpcList.Add(gPC3);
            gpcList.Add(gPC4);

            pressedList.Add(p1Pressed);
            pressedList.Add(p2Pressed);
            pressedList.Add(p3Pressed);
            pressedList.Add(p4Pressed);

            playerShopping.Add(p1Shopping);
            playerShopping.Add(p2Shopping);
            playerShopping.Add(p3Shopping);
            playerShopping.Add(p4Shopping);

            playerBought.Add(p1Bought);
            playerBought.Add(p2Bought);
            playerBought.Add(p3Bought);
            playerBought.Add(p4Bought);

            playerBoughtTimer.Add(p1BoughtTimer);
            playerBoughtTimer.Add(p2BoughtTimer);
            playerBoughtTimer.Add(p3BoughtTimer);
            playerBoughtTimer.Add(p4BoughtTimer);

            playerBuyFailed.Add(p1BuyFailed);
            playerBuyFailed.Add(p2BuyFailed);
            playerBuyFailed.Add(p3BuyFailed);
            playerBuyFailed.Add(p4BuyFailed);

            playerButtonPressed.Add(p1ButtonPressed);
            playerButtonPressed.Add(p2ButtonPressed);
            playerButtonPressed.Add(p3ButtonPressed);
            playerButtonPressed.Add(p4ButtonPressed);

            // These title-safe dimensions, not the full viewport, size the shop panel below.
            float screenWidth = game.GraphicsDevice.Viewport.TitleSafeArea.Width;
            float screenHeight = game.GraphicsDevice.Viewport.TitleSafeArea.Height;

            //textures
            bubblePlayer = game.Content.Load<Texture2D>("Textures/pratbubbla_spelare");

            buttonA = game.Content.Load<Texture2D>("Textures/button_a");
            buttonB = game.Content.Load<Texture2D>("Textures/button_b");
            buttonX = game.Content.Load<Texture2D>("Textures/button_x");
            buttonY = game.Content.Load<Texture2D>("Textures/button_y");

            buttonASmall = game.Content.Load<Texture2D>("Textures/button_a_small");
            buttonBSmall = game.Content.Load<Texture2D>("Textures/button_b_small");
            buttonXSmall = game.Content.Load<Texture2D>("Textures/button_x_small");
            buttonYSmall = game.Content.Load<Texture2D>("Textures/button_y_small");
            buyFail = game.Content.Load<Texture2D>("Textures/pratbubbla_spelare_buyfailed");

            weaponPhysical = game.Content.Load<Texture2D>("Textures/playerSelect/Physical");
            weaponElectric = game.Content.Load<Texture2D>("Textures/playerSelect/Electricity");
            weaponPoison = game.Content.Load<Texture2D>("Textures/playerSelect/Poison");
            weaponRadiation = game.Content.Load<Texture2D>("Textures/playerSelect/Radiation");

            //text--------------------------------------------------------
            buyBubble = game.Content.Load<Texture2D>("Textures/gui/changeweapon");

            font = game.Content.Load<SpriteFont>("Fonts/QuizFont"); // for the answer text     
            fontHeight = font.MeasureString("HEJ").Y;
            fontWidth = font.MeasureString("Answer this Question.").X;

            ajFont = game.Content.Load<SpriteFont>("Fonts/AJsmall");

            buyWeaponPhysical = "Buy Physical Weapon: " + price + " points.";
            buyWeaponElectric = "Buy Electric Weapon: " + price + " points.";
            buyWeaponPoison = "Buy Poison Weapon: " + price + " points.";
            buyWeaponRadiation = "Buy Radiation Weapon: " + price + " points.";

            // Traced through Update, weapon1pos.X = alt1pos.X - 1.5w + textWidth + 1.5w =
            // alt1pos.X + textWidth. So each weapon icon starts where a radiation-length line
            // beginning at its alt position would end.
            moveWeaponPosRight = (int)(font.MeasureString(buyWeaponRadiation).X + buttonASmall.Width * 1.5f);

            // These stay far off screen until other code assigns the public fields, so everything
            // laid out from them stays off screen too.
            alt1pos = new Vector2(-10000, -10000);
            alt2pos = new Vector2(-10000, -10000);
            alt3pos = new Vector2(-10000, -10000);
            alt4pos = new Vector2(-10000, -10000);

            bubbleBossPos = new Vector2(-10000, -10000);

            // This is half the width of the literal 1000 points line, which matches
            // buyWeaponRadiation only while price is 1000.
            moveAltLeft = (int)font.MeasureString("Buy Radiation Weapon: 1000 points.").X / 2;

            recWeapon = new Rectangle(-1000, -1000, buttonASmall.Width * 2, (int)(buttonASmall.Height * 3.5f));
            recCutout = new Rectangle(0, weaponPhysical.Height / 2, weaponPhysical.Width, weaponPhysical.Height);

            float percentage = 1.1f;
            // Panel height is 1.1 times the title-safe height, and the width keeps the texture's
            // aspect ratio. The top sits 11% of the safe height above the safe area, so the panel
            // overhangs it. A 648 pixel safe height gives height 712 and a top 71.28 pixels above,
            // truncated by the int cast.
            rec = new Rectangle(viewport.TitleSafeArea.Left, (int)((viewport.TitleSafeArea.Top) - (screenHeight * percentage / 10.0f)), (int)(buyBubble.Width * ((screenHeight * percentage) / buyBubble.Height)), (int)(screenHeight * percentage));
            // Recenters horizontally on the full viewport width, overriding the title-safe left
            // edge set above.
            rec.X = viewport.Width / 2 - rec.Width / 2;

        } //end constructor

        #region Public
        //reload
        public void NewGame()
        {
            // Takes whatever controller objects the player manager holds now and rebuilds gpcList
            // in pad order. The other per-player lists keep their state.
            gPC1 = playerManagerInterface.GetPlayerManager.gPC1;
            gPC2 = playerManagerInterface.GetPlayerManager.gPC2;
            gPC3 = playerManagerInterface.GetPlayerManager.gPC3;
            gPC4 = playerManagerInterface.GetPlayerManager.gPC4;

            gpcList.Clear();

            gpcList.Add(gPC1);
            gpcList.Add(gPC2);
            gpcList.Add(gPC3);
            gpcList.Add(gPC4);
        }

        public void Update(GameTime gameTime)
        {
            // Recomputed each frame from the per-player flags. Draw reads this result, so Update
            // has to run first.
            shopping = false;
            for (int i = 0; i < playerShopping.Count; i++)
            {
                if (playerShopping[i])
                {
                    shopping = true;
                    break;
                }
            }

            if (!shopping)
            {
                // Resetting here makes every reopening of the shop wait the full 2000 ms again.
                buyDelayTimer = 0;
                return;
            }


            buttonAPos = alt1pos;
            // Each button sits 1.5 of its widths left of its alt position and is raised by half
            // its height (integer division), which centers it vertically on that line.
            buttonAPos.X -= buttonASmall.Width * 1.5f;
            buttonAPos.Y -= buttonASmall.Height / 2;

            buttonBPos = alt2pos;
            buttonBPos.X -= buttonBSmall.Width * 1.5f;
            buttonBPos.Y -= buttonBSmall.Height / 2;
            
            buttonXPos = alt3pos;
            buttonXPos.X -= buttonXSmall.Width * 1.5f;
            buttonXPos.Y -= buttonXSmall.Height / 2;
            
            buttonYPos = alt4pos;
            buttonYPos.X -= buttonYSmall.Width * 1.5f;
            buttonYPos.Y -= buttonYSmall.Height / 2;


            weapon1pos = buttonAPos;
            weapon1pos.X += moveWeaponPosRight;
        
            weapon2pos = buttonBPos;
            weapon2pos.X += moveWeaponPosRight;           

            weapon3pos = buttonXPos;
            weapon3pos.X += moveWeaponPosRight;
           
            weapon4pos = buttonYPos;
            weapon4pos.X += moveWeaponPosRight;

            //-----------------
            buyDelayTimer += gameTime.ElapsedGameTime.Milliseconds;
            // ElapsedGameTime.Milliseconds is the whole-millisecond part of the frame time. At 60
            // frames a second about 16 is added each frame, so input opens after roughly 125
            // frames.
            if (buyDelayTimer > 2000)
            {
                for (int i = 0; i < 4; i++)  // check through all Gamepad states
                {
                    if (playerShopping[i])  //check if a player bubble is active
                    {
                        // A purchase needs all of these: the button down, no press already
                        // consumed in pressedList, a target state different from the current
                        // weapon state, a score of at least price, and no purchase pending. A is
                        // tested first, so pressing A and B together sets state 1.
                        if (gpcList[i].gamePadState.IsButtonDown(Buttons.A) && !pressedList[i] && playerManagerInterface.GetPlayers[i].currentState != 1 && playerManagerInterface.GetPlayers[i].score >= price && !playerBought[i])
                        {
                            playerManagerInterface.GetPlayers[i].currentState = 1;
                            playerManagerInterface.GetPlayers[i].points -= price;
                            // pressedList and playerBought together block a second purchase until
                            // the 4 second reset below clears playerBought.
                            pressedList[i] = true;
                            playerBought[i] = true;
                            playerButtonPressed[i] = "A";
                        }
                        else if (gpcList[i].gamePadState.IsButtonDown(Buttons.B) && !pressedList[i] && playerManagerInterface.GetPlayers[i].currentState != 2 && playerManagerInterface.GetPlayers[i].score >= price && !playerBought[i])
                        {
                            playerManagerInterface.GetPlayers[i].currentState = 2;
                            playerManagerInterface.GetPlayers[i].points -= price;
                            pressedList[i] = true;
                            playerBought[i] = true;
                            playerButtonPressed[i] = "B";
                        }
                        else if (gpcList[i].gamePadState.IsButtonDown(Buttons.X) && !pressedList[i] && playerManagerInterface.GetPlayers[i].currentState != 3 && playerManagerInterface.GetPlayers[i].score >= price && !playerBought[i])
                        {
                            playerManagerInterface.GetPlayers[i].currentState = 3;
                            playerManagerInterface.GetPlayers[i].points -= price;
                            pressedList[i] = true;
                            playerBought[i] = true;
                            playerButtonPressed[i] = "X";
                        }
                        else if (gpcList[i].gamePadState.IsButtonDown(Buttons.Y) && !pressedList[i] && playerManagerInterface.GetPlayers[i].currentState != 4 && playerManagerInterface.GetPlayers[i].score >= price && !playerBought[i])
                        {
                            playerManagerInterface.GetPlayers[i].currentState = 4;
                            playerManagerInterface.GetPlayers[i].points -= price;
                            pressedList[i] = true;
                            playerBought[i] = true;
                            playerButtonPressed[i] = "Y";
                        }
                        else
                        {
                            // Reached when no purchase branch applies. A face button pressed with
                            // a score below price marks a failed attempt and skips the pressedList
                            // reset. Any other case, including a button for the weapon already
                            // held, just clears pressedList.
                            if (gpcList[i].gamePadState.IsButtonDown(Buttons.A) || gpcList[i].gamePadState.IsButtonDown(Buttons.B) || gpcList[i].gamePadState.IsButtonDown(Buttons.X) || gpcList[i].gamePadState.IsButtonDown(Buttons.Y))
                            {
                                if (playerManagerInterface.GetPlayers[i].score < price)
                                {
                                    playerBuyFailed[i] = true;
                                    continue;
                                }
                            }
                            pressedList[i] = false;
                        }
                    }
                }
            }

            // Runs whether or not input is open yet. The timer grows only while a purchase or
            // failure is shown. Past 4000 ms it clears that player's flags, including
            // playerShopping, so once every player is cleared, Update returns early and Draw stops
            // drawing.
            for (int i = 0; i < 4; i++)
            {
                if (playerBought[i] || playerBuyFailed[i])
                {
                    playerBoughtTimer[i] += gameTime.ElapsedGameTime.Milliseconds;
                }
                if (playerBoughtTimer[i] > 4000)
                {
                    playerBought[i] = false;
                    playerBuyFailed[i] = false;
                    playerShopping[i] = false;
                    playerBoughtTimer[i] = 0;
                }
            }
        }

        public void Draw()
        {
            if (!shopping)
                return;

            // Begins and ends its own SpriteBatch pass, so it must not be called between another
            // Begin and End on the same batch.
            spriteBatch.Begin();

            spriteBatch.Draw(buyBubble, rec, Color.White);

           

            for (int i = 0; i < 4; i++)
            {
                // Because of the else-if, playerBought wins over playerBuyFailed, and a player
                // with both set gets only the purchase bubble.
                if (playerBought[i])
                {
                    //player
                    playerBubblePos = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, new Vector3(0, 10, 0));
                    // Projects a point 10 world units above the player, then shifts left by half
                    // and up by the full scaled bubble size, so the bubble's bottom center sits on
                    // that point. Width / 2 is integer division done first, so a 301 pixel bubble
                    // shifts by 150 * worldScale.
                    playerBubblePos.X -= bubblePlayer.Width /2 * worldScale;
                    playerBubblePos.Y -= bubblePlayer.Height * worldScale;

                    spriteBatch.Draw(bubblePlayer, playerBubblePos, null, Color.White, 0, new Vector2(0), worldScale, SpriteEffects.None, 0);

                    // An empty letter, as set at construction, matches none of these tests, so no
                    // button icon is drawn.
                    if (playerButtonPressed[i] == "A")
                    {
                        spriteBatch.Draw(buttonA, playerBubblePos + movePlayerButton, null, Color.White, 0, new Vector2(0), worldScale, SpriteEffects.None, 0);
                    }
                    if (playerButtonPressed[i] == "B")
                    {
                        spriteBatch.Draw(buttonB, playerBubblePos + movePlayerButton, null, Color.White, 0, new Vector2(0), worldScale, SpriteEffects.None, 0);
                    }
                    if (playerButtonPressed[i] == "X")
                    {
                        spriteBatch.Draw(buttonX, playerBubblePos + movePlayerButton, null, Color.White, 0, new Vector2(0), worldScale, SpriteEffects.None, 0);
                    }
                    if (playerButtonPressed[i] == "Y")
                    {
                        spriteBatch.Draw(buttonY, playerBubblePos + movePlayerButton, null, Color.White, 0, new Vector2(0), worldScale, SpriteEffects.None, 0);
                    }
                }
                else if(playerBuyFailed[i])
                {
                    //player 
                    playerBubblePos = Get2Dfrom3D(playerManagerInterface.GetPlayers[i].position, new Vector3(0, 10, 0));
                    playerBubblePos.X -= bubblePlayer.Width /2 * worldScale;
                    playerBubblePos.Y -= bubblePlayer.Height * worldScale;

                    spriteBatch.Draw(buyFail, playerBubblePos, null, Color.White, 0, new Vector2(0), worldScale, SpriteEffects.None, 0);
                }
            }      
         
            spriteBatch.End();

        } //end draw

        #endregion

        #region Private

        private Vector2 Get2Dfrom3D(Vector3 modelPosition, Vector3 positionChange)
        {
            // Reads the camera from the service on every call, so bubbles follow the current view.
            // The world matrix is identity, so modelPosition must be in world space.
            Vector3 position = viewport.Project(modelPosition + positionChange, cameraInterface.GetCamera.projection, cameraInterface.GetCamera.view, Matrix.Identity);
            get2Dfrom3D.X = position.X;
            get2Dfrom3D.Y = position.Y;

            return get2Dfrom3D;
        }

        #endregion
    }
}
