/*
 * Loading screen component: it draws a background, a tip message that fades out and in when it
 * changes, and either an animated LOADING label or PRESS A once another part of the game sets
 * loadingFinished. Update and Draw do nothing until Activate sets active. Input comes from all
 * four gamepads, compared against the states saved at the end of the previous Update, so each
 * press counts once. Releasing A on any pad after loading has finished sets start, which nothing
 * in this class clears.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Threading;

namespace Infected
{
    class ReadyToPlayMenu : DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        Viewport viewport;
        float border = 0.1f;
        List<Texture2D> tutorialImageList = new List<Texture2D>();
        List<int> imagePosList = new List<int>();
        Thread thread;
        public bool start;
        public bool active;
        public bool loadingFinished;
        Texture2D background;

        string strReady = "READY";
        string strPressA = "PRESS A";

        /// <summary>
        /// Both timers count milliseconds: changeTextTimer drives the automatic tip change,
        /// addDotTimer the dot animation.
        /// </summary>
        float changeTextTimer;
        float addDotTimer;

        /// <summary>
        /// Index of the tip being faded toward; currentString is the one on screen, and the two
        /// differ only during the first half of a fade.
        /// </summary>
        int nextString = 1;
        string strLoading = "LOADING";
        /// <summary>
        /// Cycled once a second while loading; index 3 wraps back to 0.
        /// </summary>
        string[] strArrLoading = new string[] { "LOADING", "LOADING.", "LOADING..", "LOADING..." };
        List<string> messages = new List<string>();
        List<Vector2> textPosList = new List<Vector2>();
        /// <summary>
        /// Starts black; the fade moves R, G and B together, so the text only ever shows shades of
        /// grey between black and white.
        /// </summary>
        Color textColor = Color.Black;

        bool scrollingLeft;
        bool scrollingRight;
        bool changingText;
        int currentString;
        int currentLoadingStr;

        Vector2 readyPos;
        Vector2 pressPos;
        Vector2 loadingPos;

        Rectangle screenRec;
        SpriteFont tbpBigFont;

        float menuScale = 1.0f;

        /// <summary>
        /// Current and previous state for each pad; the previous ones keep their defaults (no
        /// buttons held) until the first active Update stores real states.
        /// </summary>
        GamePadState gamePadState1;
        GamePadState oldGamePadState1;
        GamePadState gamePadState2;
        GamePadState oldGamePadState2;
        GamePadState gamePadState3;
        GamePadState oldGamePadState3;
        GamePadState gamePadState4;
        GamePadState oldGamePadState4;

        public ReadyToPlayMenu(Game game, SpriteBatch spriteBatch)
            :base(game)
        {

            this.spriteBatch = new SpriteBatch(game.GraphicsDevice);
            viewport = game.GraphicsDevice.Viewport;
            // Text is scaled against a 1080-pixel-high layout: a 720-pixel screen gives 0.667, a
            // 1080-pixel screen gives 1.0.
            menuScale = (float)viewport.Height / 1080;

            thread = new Thread(RunMenu);
            background = game.Content.Load<Texture2D>("Textures/Loading_new3");


            
            for (int i = 0; i < tutorialImageList.Count; i++)
            {
                imagePosList.Add(viewport.TitleSafeArea.Left + (int)(viewport.TitleSafeArea.Width * border) + viewport.Width * i);
            }
            
            screenRec = new Rectangle(0, 0, viewport.Width, viewport.Height);
            tbpBigFont = base.Game.Content.Load<SpriteFont>("Fonts/TBPBig");
            readyPos = new Vector2(viewport.Width - tbpBigFont.MeasureString(strReady).X * menuScale * 1.5f,viewport.Height -  tbpBigFont.MeasureString(strReady).Y * 1.5f * menuScale);
            // Placed two scaled text widths from the right edge, so for a width w the text covers
            // from Width − 2w to Width − w, leaving a gap of one text width at the right.
            pressPos = new Vector2(viewport.Width - tbpBigFont.MeasureString(strPressA).X * menuScale * 2,viewport.Height -  tbpBigFont.MeasureString(strPressA).Y * 3 * menuScale);
            // Measured with the longest variant, LOADING..., so the left edge stays fixed while
            // the dots grow.
            loadingPos = new Vector2(viewport.Width - tbpBigFont.MeasureString("LOADING...").X * menuScale * 2, viewport.Height - tbpBigFont.MeasureString(strLoading).Y * 3 * menuScale);

            messages.Add("Press jump two times to double jump!");
            messages.Add("Save your friends if they get infected!");
            messages.Add("Always listen to the wise macrophage");
            messages.Add("Try charging the macrophage");
            messages.Add("Bacteria builds resistance");

            // All tips share one baseline, two scaled line heights above the bottom of the screen.
            float y = viewport.Height - tbpBigFont.MeasureString("A").Y * 2 * menuScale;

            for(int i = 0; i < messages.Count; i++)
            {
                // Centres each tip: x = Width/2 − scaled width/2, computed once per message so
                // Draw only has to look up the position.
                textPosList.Add(new Vector2(viewport.Width / 2 - tbpBigFont.MeasureString(messages[i]).X * menuScale / 2, y));
            }

            // Initial reads only; Update overwrites these before any comparison.
            gamePadState1 = GamePad.GetState(PlayerIndex.One);
            gamePadState2 = GamePad.GetState(PlayerIndex.Two);
            gamePadState3 = GamePad.GetState(PlayerIndex.Three);
            gamePadState4 = GamePad.GetState(PlayerIndex.Four);
        }

        public override void Update(GameTime gameTime)
        {
            if (!active)
                return;

            gamePadState1 = GamePad.GetState(PlayerIndex.One);
            gamePadState2 = GamePad.GetState(PlayerIndex.Two);
            gamePadState3 = GamePad.GetState(PlayerIndex.Three);
            gamePadState4 = GamePad.GetState(PlayerIndex.Four);
            if (loadingFinished)
            {
                // Starting needs A to go from held to released on any pad, not just to be pressed,
                // and it is ignored until loadingFinished is set.
                if (oldGamePadState1.IsButtonDown(Buttons.A) && gamePadState1.IsButtonUp(Buttons.A) || 
                    oldGamePadState2.IsButtonDown(Buttons.A) && gamePadState2.IsButtonUp(Buttons.A) ||
                    oldGamePadState3.IsButtonDown(Buttons.A) && gamePadState3.IsButtonUp(Buttons.A) ||
                    oldGamePadState4.IsButtonDown(Buttons.A) && gamePadState4.IsButtonUp(Buttons.A))
                {
                    if (!scrollingRight && !scrollingLeft)
                        start = true;
                }
            }

            // Down or right moves to the next tip, wrapping after the last: with five messages,
            // index 4 goes to 0.
            if (CheckButton(Buttons.DPadDown) ||
                CheckButton(Buttons.LeftThumbstickDown) ||
                CheckButton(Buttons.DPadRight) ||
                CheckButton(Buttons.LeftThumbstickRight))
            {
                // Input is ignored while a fade is running, so one fade finishes before another
                // choice is taken.
                if (!changingText)
                {
                    nextString = currentString + 1;

                    if (nextString > messages.Count - 1)
                    {
                        nextString = 0;
                    }

                    changingText = true;                   
                }
            }

            if (CheckButton(Buttons.DPadUp) ||
                CheckButton(Buttons.LeftThumbstickUp) ||
                CheckButton(Buttons.DPadLeft) ||
                CheckButton(Buttons.LeftThumbstickLeft))
            {
                if (!changingText)
                {
                    // Up or left moves to the previous tip, wrapping from index 0 to the last one
                    // (4 with five messages).
                    nextString = currentString - 1;

                    if (nextString < 0)
                    {
                        nextString = messages.Count - 1;                        
                    }

                    changingText = true;
                   
                }
            }

            // Saved only after every edge check in this frame, so CheckButton and the A test
            // compare this frame with the previous one; moving these earlier would make every edge
            // check false.
            oldGamePadState1 = gamePadState1;
            oldGamePadState2 = gamePadState2;
            oldGamePadState3 = gamePadState3;
            oldGamePadState4 = gamePadState4;

            // After more than 10 seconds the tip advances on its own; the timer is reset even if a
            // fade is already running, so that automatic step is skipped rather than queued.
            changeTextTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (changeTextTimer > 10000)
            {
                if (!changingText)
                {
                    nextString = currentString + 1;

                    if (nextString > messages.Count - 1)
                    {
                        nextString = 0;
                    }

                    changingText = true;                    
                }
                changeTextTimer = 0;
            }
            
            if (changingText)
            {
                // Fade in steps of 2 per Update. While the target differs, the colour rises 0, 2,
                // … 254; at 254 (> 253) the new tip is switched in and set to white after 127
                // steps. The darkening branch then goes 255, 253, … 1, and at 1 (< 2) it snaps to
                // black and ends the fade after another 127 steps. The bounds keep the byte from
                // wrapping past 255 or below 0.
                byte change = 2;

                if (currentString != nextString)
                {
                    textColor.R += change;
                    textColor.G += change;
                    textColor.B += change;

                    if (textColor.R > 255 - change)
                    {
                        currentString = nextString;

                        textColor = Color.White;
                    }                    
                }

                else
                {
                    textColor.R -= change;
                    textColor.G -= change;
                    textColor.B -= change;

                    if (textColor.R < change)
                    {
                        textColor = Color.Black;
                        changingText = false;
                    }
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (!active)
                return;

            // Background is stretched over the whole screen first, then the current tip is drawn
            // on top in the fading colour.
            spriteBatch.Begin();
            
            spriteBatch.Draw(background, screenRec, Color.White);
            spriteBatch.DrawString(tbpBigFont, messages[currentString], textPosList[currentString], textColor, 0, new Vector2(0, 0), menuScale, SpriteEffects.None, 0);

            if (loadingFinished)
            {
                // Black copy drawn 2 pixels down-right before the coloured text, so it shows as a
                // drop shadow; reversing the order would hide the text.
                spriteBatch.DrawString(tbpBigFont, strPressA, pressPos + new Vector2(2, 2), Color.Black, 0, new Vector2(0, 0), menuScale, SpriteEffects.None, 0);
                spriteBatch.DrawString(tbpBigFont, strPressA, pressPos, Color.LimeGreen, 0, new Vector2(0, 0), menuScale, SpriteEffects.None, 0);                
            }
            else
            {
                // The dot animation runs on Draw's elapsed time, not Update's; each time more than
                // a second has built up, the next variant is shown: LOADING, LOADING., LOADING..,
                // LOADING..., then back.
                addDotTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (addDotTimer > 1000)
                {
                    currentLoadingStr++;
                    if (currentLoadingStr > strArrLoading.Length - 1)
                    {
                        currentLoadingStr = 0;
                    }

                    strLoading = strArrLoading[currentLoadingStr];                    
                    
                    addDotTimer = 0;
                }

                spriteBatch.DrawString(tbpBigFont, strLoading, loadingPos + new Vector2(2, 2), Color.Black, 0, new Vector2(0, 0), menuScale, SpriteEffects.None, 0);
                spriteBatch.DrawString(tbpBigFont, strLoading, loadingPos, Color.Red, 0, new Vector2(0, 0), menuScale, SpriteEffects.None, 0);    
            }

            spriteBatch.End();
            
            base.Draw(gameTime);
        }

        /// <summary>
        /// True when any of the four pads has the button down now and up in the state saved by the
        /// previous Update, so holding a button counts once.
        /// </summary>
        private bool CheckButton(Buttons button)
        {
            if (gamePadState1.IsButtonDown(button) && oldGamePadState1.IsButtonUp(button) ||
                    gamePadState2.IsButtonDown(button) && oldGamePadState2.IsButtonUp(button) ||
                    gamePadState3.IsButtonDown(button) && oldGamePadState3.IsButtonUp(button) ||
                    gamePadState4.IsButtonDown(button) && oldGamePadState4.IsButtonUp(button))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Turns the screen on and restarts both timers and the loading animation; currentString,
        /// textColor, start and loadingFinished keep their values, so the last tip and any fade in
        /// progress carry over.
        /// </summary>
        public void Activate()
        {
            active = true;
            scrollingLeft = false;
            scrollingRight = false;
            for (int i = 0; i < tutorialImageList.Count; i++)
            {
                imagePosList[i] = viewport.TitleSafeArea.Left + (int)(viewport.TitleSafeArea.Width * border) + viewport.Width * i;
            }

            changeTextTimer = 0;
            addDotTimer = 0;
            currentLoadingStr = 0;
        }
        /// <summary>
        /// Only clears active, which makes Update and Draw return at once.
        /// </summary>
        public void Inactivate()
        { 
            active = false;
        }
        public void RunMenu()
        {
            GameTime gameTime = new GameTime();

            float time = 0;
            while (active)
            {
                time += gameTime.ElapsedGameTime.Milliseconds;

                if (time > 20)
                {
                    UpdateManually();
                    DrawManually();
                    time = 0;
                }

            }
        }

        public void UpdateManually()
        {
        }

        public void DrawManually()
        {
        }
    }
}
