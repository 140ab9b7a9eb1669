/*
 * Shows a paged tutorial screen: a full-screen background with one of four page images drawn over
 * the safe area, plus arrow hints toward whichever neighbouring pages exist. Activate turns the
 * screen on at the first page and Inactivate turns it off; while it is off, Update and Draw return
 * at once. Each active Update reads all four gamepads and moves the page index by one on a fresh
 * left or right press from any pad. Draw renders whatever page that index selects.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Infected
{
    class Instructions : DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        Texture2D background;
        Texture2D emptyImage;
        Texture2D tutorialImage1;
        Texture2D tutorialImage2;
        Texture2D tutorialImage3;
        Texture2D arrowRight;
        Texture2D arrowLeft;

        Viewport viewport;
        Rectangle screenRec;
        Rectangle arrowLeftRect;
        Rectangle arrowRightRect;
        Rectangle saferect;

        bool scrollingLeft = false;
        bool scrollingRight = false;
        /// <summary>
        /// Index into tutorialImageList, kept between 0 and Count - 1 (0 to 3) by the bounds checks
        /// in Update and reset to 0 by Activate.
        /// </summary>
        int currentImage;

        // Used for uniform scaling of text
        float menuScale = 1.0f;

        /// <summary>
        /// The active flag below gates both Update and Draw, so the screen neither reads input nor
        /// renders while it is false.
        /// </summary>
        public bool start = false;
        public bool active = false;

        // Gamepad states
        GamePadState gamePadState1 = GamePad.GetState(PlayerIndex.One);
        /// <summary>
        /// Last frame's state for pad one, compared with the current state in CheckButton so that a
        /// held button counts only once; refreshed only while the screen is active.
        /// </summary>
        GamePadState oldGamePadState1;

        GamePadState gamePadState2 = GamePad.GetState(PlayerIndex.Two);
        GamePadState oldGamePadState2;

        GamePadState gamePadState3 = GamePad.GetState(PlayerIndex.Three);
        GamePadState oldGamePadState3;

        GamePadState gamePadState4 = GamePad.GetState(PlayerIndex.Four);
        GamePadState oldGamePadState4;

        string[] strArrLoading = {"LOADING",
                                  "LOADING.",
                                  "LOADING..",
                                  "LOADING..."};


        List<string>            messages                         = new List<string>();
        List<Texture2D>         tutorialImageList                = new List<Texture2D>();
        List<int>               imagePosList                     = new List<int>();
        List<Vector2>           textPosList                      = new List<Vector2>();

        Color textColor =       new Color(0, 0, 0);
        Color currentColor =    new Color(255, 255, 255);
        Color nextColor =       new Color(0, 0, 0);

        public bool loadingFinished = false;

        
        public Instructions(Game game, SpriteBatch spriteBatch, Rectangle saferect)
            : base(game)
        {
            this.spriteBatch = new SpriteBatch(game.GraphicsDevice);
            viewport = game.GraphicsDevice.Viewport;
            // Scale relative to a 1080-pixel-high screen: a 720-pixel viewport gives 0.667, so the
            // 50-pixel arrows come out about 33 pixels wide.
            menuScale = viewport.Height / 1080.0f;    
            this.saferect = saferect;

            background = game.Content.Load<Texture2D>("Textures/tutorial/infectpedia_ram");
            arrowRight = game.Content.Load<Texture2D>("Textures/tutorialArrowRight");
            arrowLeft = game.Content.Load<Texture2D>("Textures/tutorialArrowLeft");
            emptyImage = game.Content.Load<Texture2D>("Textures/controls");
            tutorialImage1 = game.Content.Load<Texture2D>("Textures/tutorial/infectpedia_1");
            tutorialImage2 = game.Content.Load<Texture2D>("Textures/tutorial/infectpedia_2");
            tutorialImage3 = game.Content.Load<Texture2D>("Textures/tutorial/infectpedia_3");

            // Insertion order sets page order: index 0 is the controls image, followed by the
            // three tutorial pages.
            tutorialImageList.Add(emptyImage);
            tutorialImageList.Add(tutorialImage1);
            tutorialImageList.Add(tutorialImage2);
            tutorialImageList.Add(tutorialImage3);

            // Create a rectangle to represent the entire screen
            screenRec = new Rectangle(
                0, 0, viewport.Width, viewport.Height
                );

            int height = 50;
            int width = 50;

            // Right arrow sits 100 scaled pixels left of the safe area's right edge, centred
            // vertically; at 1080 height that is Y = 540 - 25 = 515 with a 50 by 50 size. height /
            // 2 is integer division before scaling.
            arrowRightRect = new Rectangle((int)(saferect.Right - 100 * menuScale), (int)(viewport.Height/2 - (height / 2 * menuScale)), (int)(width * menuScale), (int)(height * menuScale));
            // Left arrow sits flush with the safe area's left edge at the same height as the right
            // one.
            arrowLeftRect = new Rectangle(saferect.Left, (int)(viewport.Height / 2 - (height / 2 * menuScale)), (int)(width * menuScale), (int)(height * menuScale));
            
        }

        public override void Update(GameTime gameTime)
        {
            if (!active) return;

            // set game padstates
            gamePadState1 = GamePad.GetState(PlayerIndex.One);
            gamePadState2 = GamePad.GetState(PlayerIndex.Two);
            gamePadState3 = GamePad.GetState(PlayerIndex.Three);
            gamePadState4 = GamePad.GetState(PlayerIndex.Four);

            // Right is tested first, so if right and left are both freshly pressed on one frame
            // only the step right happens; the page moves at most one step per frame.
            if ( (CheckButton(Buttons.DPadRight) || CheckButton(Buttons.LeftThumbstickRight)) && currentImage < tutorialImageList.Count -1)
            {
                currentImage++;
            }
            else if ( (CheckButton(Buttons.DPadLeft) || CheckButton(Buttons.LeftThumbstickLeft)) && currentImage > 0)
            {
                currentImage--;
            }

            // Saving the states after the checks makes the next frame's CheckButton compare
            // against this frame; taking them before the checks would make every press look held,
            // and no page would turn.
            oldGamePadState1 = gamePadState1;
            oldGamePadState2 = gamePadState2;
            oldGamePadState3 = gamePadState3;
            oldGamePadState4 = gamePadState4;

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (!active) return;

            // The default batch draws the background first and then the page stretched to the safe
            // rectangle, so the page lies on top.
            spriteBatch.Begin();
            spriteBatch.Draw(background, screenRec, Color.White);
            spriteBatch.Draw(tutorialImageList[currentImage], saferect, Color.White);
            spriteBatch.End();

            // Arrows use additive blending, and each shows only when a page exists in that
            // direction: page 0 shows only the right arrow and page 3 only the left.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            if (currentImage < tutorialImageList.Count - 1 && !scrollingLeft && !scrollingRight)
                spriteBatch.Draw(arrowRight, arrowRightRect, Color.White);
            if (currentImage > 0 && !scrollingLeft && !scrollingRight)
                spriteBatch.Draw(arrowLeft, arrowLeftRect, Color.White);

            spriteBatch.End();

            base.Draw(gameTime);
        }

        bool CheckButton(Buttons button)
        {
            // True when any of the four pads has the button down now and up on the previous frame,
            // meaning a new press rather than a hold.
            if (gamePadState1.IsButtonDown(button) && oldGamePadState1.IsButtonUp(button) ||
                gamePadState2.IsButtonDown(button) && oldGamePadState2.IsButtonUp(button) ||
                gamePadState3.IsButtonDown(button) && oldGamePadState3.IsButtonUp(button) ||
                gamePadState4.IsButtonDown(button) && oldGamePadState4.IsButtonUp(button))
                return true;

            return false;

        }

        public void Activate()
        {
            active = true;
            // Always reopens at the controls page, whichever page was showing when the screen was
            // last closed.
            currentImage = 0;
        }

        public void Inactivate()
        {
            active = false;
        }

    }
}
