/*
 * Runs the end-of-level scoreboard: it snapshots each of four player slots' conversions, coins and
 * health packs, then reveals them step by step and marks who led each category. Activate copies
 * the counts from the player manager service and starts an 8-second wait. Update, called once per
 * frame, then walks an integer state through header, count-up and winner-pick steps, one step per
 * delay. Draw reads that state to decide which headers, numbers and win or fail badges are
 * visible. SetUpScore must run before Draw, since it sizes the rectangles and computes every
 * screen position from the texture sizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Infected
{
    /// <summary>
    /// Per-player arrays here are indexed by slot 0 to 3, and every loop assumes exactly four slots
    /// whether or not all are playing; only slots listed in playerOrder get a board and can win.
    /// </summary>
    public class Score
    {
        /// <summary>
        /// Public results for other code: -1 until Update decides the category, then the slot of
        /// the first player with the highest count, or -1 if no slot in playerOrder was found.
        /// </summary>
        public int winnerConverted = -1;
        public int winnerCollected = -1;
        public int winnerHealed = -1;
        /// <summary>
        /// Milliseconds each step of the reveal waits before advancing; count-up steps wait this
        /// long once and then run every frame.
        /// </summary>
        float delay = 500;
        /// <summary>
        /// winner and converts are scratch values reused by all three winner picks, with converts
        /// holding the best count seen so far in the current pick.
        /// </summary>
        int state = 0, winner = 0, converts = 0, stateArrayPointer = 0, numberOfPlayers = 0;

        /// <summary>
        /// startScore marks the pre-display wait begun by Activate; active makes Update run the
        /// sequence and Draw render; done is set near the end and lets Update clear active once the
        /// timer passes 5000 ms.
        /// </summary>
        public bool active = false, done = false, startScore = false;
        bool draw = false;

        /// <summary>
        /// Text scale relative to a 1080-pixel-high screen, set in the constructor.
        /// </summary>
        float scale = 1.0f;

        SpriteBatch spriteBatch;
        Viewport viewport;
        PlayerManagerInterface playerManagerInterface;

        /// <summary>
        /// Milliseconds accumulated since the last step change; reset to 0 on each advance.
        /// </summary>
        float timer = 0;
        float fontHeight = 0;

        Color frontColor = Color.White, shadowColor = Color.Black;
        /// <summary>
        /// Shared colour table indexed by player slot; each count is drawn in its player's colour.
        /// </summary>
        Color[] playerColors = Values.playerColors;

        SpriteFont font;
        Texture2D scoreboard, scoreboardFail, scoreboardWin;

        /// <summary>
        /// scoreboardRect, winRect and failRect get their sizes from SetUpScore, and Draw
        /// overwrites their X and Y before each use, so one rectangle serves all four slots.
        /// </summary>
        Rectangle rect, scoreboardRect, winRect, failRect;

        /// <summary>
        /// SetUpScore replaces this with the caller's list object rather than a copy, so later
        /// changes to that list change who is drawn and who can win.
        /// </summary>
        public List<int> playerOrder = new List<int>();
        /// <summary>
        /// Scratch list of slots tied with the current leader during a winner pick; cleared after
        /// every pick.
        /// </summary>
        List<int> winnersList = new List<int>();

        int[] damageDone = new int[4];
        int[] damageDoneEnd = new int[4];

        /// <summary>
        /// For each category, the shown value (converted, collected, healed) counts up by one per
        /// step toward its End target captured in Activate.
        /// </summary>
        int[] converted = new int[4];
        int[] convertedEnd = new int[4];
        int[] score = new int[4];

        int[] collected = new int[4];
        int[] healed = new int[4];
        int[] collectedEnd = new int[4];
        int[] healedEnd = new int[4];

        /// <summary>
        /// Set by the winner picks: true for the leader and every slot tied with it; Draw shows the
        /// win badge for true and the fail badge for false.
        /// </summary>
        bool[] arrayConvertedWinner = new bool[4];
        bool[] arrayCollectedWinner = new bool[4];
        bool[] arrayHealedWinner = new bool[4];

        /// <summary>
        /// Activate starts state from the first entry here, which is 0.
        /// </summary>
        int[] states = { 0, 1, 2, 3, 4,
                          5, 6, 7, 8, 9,
                          10, 11 };

        string[] names = { "Player 1", "Player 2", "Player 3", "Player 4" };
        /// <summary>
        /// strEnemiesConverted is only measured to centre the first header while
        /// strMostEnemiesConverted is what gets drawn, so the two must keep the same text for that
        /// header to stay centred.
        /// </summary>
        string strEnemiesConverted = "Bacteria Cured", strMostEnemiesConverted = "Bacteria Cured";
        string strMostCollected = "Coins Collected";
        string strMostHealed = "Health Packs Collected";
        string strPressA = "Press A to Continue";

        /// <summary>
        /// Offset of each drop shadow: every string is drawn twice, shadow first at this offset,
        /// then the front colour over it.
        /// </summary>
        Vector2 shadowPos = new Vector2(2, 2);
        Vector2 headerConvertedPos, headerCollectedPos, headerHealedPos, aToContinuePos;
        Vector2[] playerPos = new Vector2[4];
        Vector2[] damageDonePos = new Vector2[4];
        Vector2[] convertedPosArray = new Vector2[4];
        Vector2[] scorePos = new Vector2[4];

        Vector2[] scoreboardPos = new Vector2[4];
        Vector2[] collectedPosArray = new Vector2[4];
        Vector2[] healedPosArray = new Vector2[4];

        /// <summary>
        /// Win and fail badges have different sizes and anchor points, so each category keeps
        /// separate position tables for them.
        /// </summary>
        Vector2[] convertedWinPos = new Vector2[4];
        Vector2[] collectedWinPos = new Vector2[4];
        Vector2[] healedWinPos = new Vector2[4];

        Vector2[] convertedFailPos = new Vector2[4];
        Vector2[] collectedFailPos = new Vector2[4];
        Vector2[] healedFailPos = new Vector2[4];

        /// <summary>
        /// Must run after the graphics device exists and after the player manager interface has
        /// been added to game.Services; if it is missing, GetService returns null and Activate
        /// fails on its first player lookup.
        /// </summary>
        public Score(Game game, SpriteBatch spriteBatch)
        {
            viewport = game.GraphicsDevice.Viewport;
            // E.g. a 720-pixel-high viewport gives a scale of 0.667, shrinking all text by a
            // third.
            scale = viewport.Height / 1080f;

            this.spriteBatch = spriteBatch;
            this.playerManagerInterface = (PlayerManagerInterface)game.Services.GetService(typeof(PlayerManagerInterface));

            font = game.Content.Load<SpriteFont>("Fonts/TBPScoreMenu");
            fontHeight = font.MeasureString("A").Y;

            scoreboard = game.Content.Load<Texture2D>("Textures/scoreboard/scoreboard");
            scoreboardFail = game.Content.Load<Texture2D>("Textures/scoreboard/scoreboard_fail");
            scoreboardWin = game.Content.Load<Texture2D>("Textures/scoreboard/scoreboard_win");

            // Title-safe area with its height cut to 90%; e.g. a safe height of 1000 gives 900.
            rect = new Rectangle(viewport.TitleSafeArea.X, viewport.TitleSafeArea.Y, 
                                viewport.TitleSafeArea.Width, (int)(viewport.TitleSafeArea.Height * 0.9f));
            
        }

        /// <summary>
        /// Starts a new scoreboard: resets the sequence and copies each slot's results, but shows
        /// nothing yet, because Update waits 8 seconds before setting active. GetPlayers must hold
        /// at least four players.
        /// </summary>
        public void Activate(string p1Name, string p2Name, string p3Name, string p4Name, int levelNumber)
        {
            startScore = true;
            done = false;
            timer = 0;
            stateArrayPointer = 0;
            state = states[stateArrayPointer];
            draw = false;

            names[0] = p1Name;
            names[1] = p2Name;
            names[2] = p3Name;
            names[3] = p4Name;

            // Reset so readers see -1 until each category is decided again.
            winnerConverted = -1;
            winnerCollected = -1;
            winnerHealed = -1;

            for (int i = 0; i < 4; i++)
            {
                converted[i] = 0;
                // Only conversions made since oldConverted count, so the target is the difference;
                // e.g. 42 total with 30 old gives a target of 12.
                convertedEnd[i] = playerManagerInterface.GetPlayers[i].convertedCount - playerManagerInterface.GetPlayers[i].oldConverted;

                collected[i] = 0;
                collectedEnd[i] = playerManagerInterface.GetPlayers[i].coinsCollected;

                healed[i] = 0;
                healedEnd[i] = playerManagerInterface.GetPlayers[i].healthpacksCollected;

                score[i] = playerManagerInterface.GetPlayers[i].score;
            }
        }

        /// <summary>
        /// Advances the reveal by at most one step per call: the state checks run in order in one
        /// call, but advancing resets timer to 0, so the next state's timer test fails until a
        /// later frame.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            #region Delays & States 

            //wait til game finished fade
            if (startScore)
            {
                // ElapsedGameTime.Milliseconds is the whole-millisecond part of the frame time;
                // once more than 8000 have built up, the board becomes active with a fresh timer.
                timer += gameTime.ElapsedGameTime.Milliseconds;
                if (timer > 8000)
                {
                    active = true;
                    timer = 0;
                    startScore = false;
                }
            }

            // Nothing below runs until the board is active.
            if (!active) return;

            timer += gameTime.ElapsedGameTime.Milliseconds;
            // Ends the board once done has been set and more than 5000 ms have built up since the
            // last step change.
            if (timer > 5000 && done) active = false;

            //CONVERSIONS
            if (state == 0) if (timer > delay) { state++; timer = 0; }
            // States 0 and 1 are plain waits; Draw shows the first header from state 1 and the
            // counts from state 2.
            if (state == 1) if (timer > delay) { state++; timer = 0; }
            // Count-up: once delay has passed, every slot below its target gains one per call, and
            // timer is only reset when all have arrived, so counting then runs at one per frame.
            // E.g. targets 3 and 1 are reached on the third call and the state advances on the
            // fourth.
            if (state == 2) if (timer > delay)
            {
                bool incDone = true;
                for (int i = 0; i < 4; i++)
                {
                    if (converted[i] < convertedEnd[i])
                    {
                        converted[i]++;
                        incDone = false;
                    }
                    
                }
                if (incDone) { state++; timer = 0; }                                
            }

            // Picks the conversion leader among playing slots. converts starts at -1, so the first
            // playing slot always leads; a larger count later replaces the leader and clears ties,
            // an equal one joins winnersList. E.g. counts 3,5,5,2 with all playing: slot 1 leads,
            // slot 2 ties, both are flagged, and winnerConverted is 1.
            if (state == 3) if (timer > delay) 
            { 
                state++;
                timer = 0;

                winner = -1;
                converts = -1;

                // Slot 0 is checked first, so winnersList is still empty here and needs no
                // clearing.
                if (converted[0] > converts && playerOrder.Contains(0)) { converts = converted[0]; winner = 0; draw = false; }
                else if (converted[0] == converts && playerOrder.Contains(0)) { draw = true; winnersList.Add(0); }

                if (converted[1] > converts && playerOrder.Contains(1)) { converts = converted[1]; winner = 1; draw = false; winnersList.Clear(); } 
                else if (converted[1] == converts && playerOrder.Contains(1)) { draw = true; winnersList.Add(1); }

                if (converted[2] > converts && playerOrder.Contains(2)) { converts = converted[2]; winner = 2; draw = false; winnersList.Clear(); } 
                else if (converted[2] == converts && playerOrder.Contains(2)) { draw = true; winnersList.Add(2); }
                    
                if (converted[3] > converts && playerOrder.Contains(3)) { converts = converted[3]; winner = 3; draw = false; winnersList.Clear(); } 
                else if (converted[3] == converts && playerOrder.Contains(3)) { draw = true; winnersList.Add(3); }

                // Slots outside playerOrder are never flagged, since they never become winner or
                // join the list.
                for (int i = 0; i < 4; i++)
                {
                    if (i == winner || winnersList.Contains(i)) arrayConvertedWinner[i] = true;
                    else arrayConvertedWinner[i] = false;
                }
                winnerConverted = winner;
                winnersList.Clear();
                // winner is set back to 0 only after winnerConverted has been copied, so the
                // public field still reports -1 when no slot plays.
                if (winner == -1) winner = 0;
            }

            //COLLECTS
            if (state == 4) if (timer > delay) { state++; timer = 0; }
            // States 4 to 6 are waits; Draw adds the conversion badges from state 5 and the coins
            // header from state 6.
            if (state == 5) if (timer > delay) { state++; timer = 0; }
            if (state == 6) if (timer > delay) { state++; timer = 0; }
            // Same count-up as for conversions, over coins collected, with counts shown from state
            // 7.
            if (state == 7) if (timer > delay)
            {
                bool incDone = true;
                for (int i = 0; i < 4; i++)
                {
                    if (collected[i] < collectedEnd[i])
                    {
                        collected[i]++;
                        incDone = false;
                    }
                }

                if (incDone) { state++; timer = 0; }
            }

            // Same leader pick as for conversions, over coin counts, filling arrayCollectedWinner
            // and winnerCollected; converts is reused as the best count.
            if (state == 8) if (timer > delay)
            {
                state++;
                timer = 0;

                winner = -1;
                converts = -1;

                if (collected[0] > converts && playerOrder.Contains(0)) { converts = collected[0]; winner = 0; draw = false; }
                else if (collected[0] == converts && playerOrder.Contains(0)) { draw = true; winnersList.Add(0); }

                if (collected[1] > converts && playerOrder.Contains(1)) { converts = collected[1]; winner = 1; draw = false; winnersList.Clear(); }
                else if (collected[1] == converts && playerOrder.Contains(1)) { draw = true; winnersList.Add(1); }

                if (collected[2] > converts && playerOrder.Contains(2)) { converts = collected[2]; winner = 2; draw = false; winnersList.Clear(); }
                else if (collected[2] == converts && playerOrder.Contains(2)) { draw = true; winnersList.Add(2); }

                if (collected[3] > converts && playerOrder.Contains(3)) { converts = collected[3]; winner = 3; draw = false; winnersList.Clear(); }
                else if (collected[3] == converts && playerOrder.Contains(3)) { draw = true; winnersList.Add(3); }

                for (int i = 0; i < 4; i++)
                {
                    if (i == winner || winnersList.Contains(i)) arrayCollectedWinner[i] = true;
                    else arrayCollectedWinner[i] = false;
                }
                winnerCollected = winner;
                winnersList.Clear();
                if (winner == -1) winner = 0;
            }

            //HEALS
            if (state == 9) if (timer > delay) { state++; timer = 0; }
            // States 9 to 11 are waits; from state 10 Draw shows the coin badges and the health
            // header, and from state 12 the health counts.
            if (state == 10) if (timer > delay) { state++; timer = 0; }
            if (state == 11) if (timer > delay) { state++; timer = 0; }
            // Same count-up as the other categories, over health packs collected.
            if (state == 12) if (timer > delay)
            {
                bool incDone = true;
                for (int i = 0; i < 4; i++)
                {
                    if (healed[i] < healedEnd[i])
                    {
                        healed[i]++;
                        incDone = false;
                    }
                }

                if (incDone) { state++; timer = 0; }
            }

            // Same leader pick again, over health pack counts, filling arrayHealedWinner and
            // winnerHealed.
            if (state == 13) if (timer > delay)
                {
                    state++;
                    timer = 0;

                    winner = -1;
                    converts = -1;

                    if (healed[0] > converts && playerOrder.Contains(0)) { converts = healed[0]; winner = 0; draw = false; }
                    else if (healed[0] == converts && playerOrder.Contains(0)) { draw = true; winnersList.Add(0); }

                    if (healed[1] > converts && playerOrder.Contains(1)) { converts = healed[1]; winner = 1; draw = false; winnersList.Clear(); }
                    else if (healed[1] == converts && playerOrder.Contains(1)) { draw = true; winnersList.Add(1); }

                    if (healed[2] > converts && playerOrder.Contains(2)) { converts = healed[2]; winner = 2; draw = false; winnersList.Clear(); }
                    else if (healed[2] == converts && playerOrder.Contains(2)) { draw = true; winnersList.Add(2); }

                    if (healed[3] > converts && playerOrder.Contains(3)) { converts = healed[3]; winner = 3; draw = false; winnersList.Clear(); }
                    else if (healed[3] == converts && playerOrder.Contains(3)) { draw = true; winnersList.Add(3); }

                    for (int i = 0; i < 4; i++)
                    {
                        if (i == winner || winnersList.Contains(i)) arrayHealedWinner[i] = true;
                        else arrayHealedWinner[i] = false;
                    }
                    winnerHealed = winner;
                    winnersList.Clear();
                    if (winner == -1) winner = 0;
                }
            //IDLE
            if (state == 14)
                if (timer > delay)
                {
                    // State 14 is a wait; from state 15 Draw shows the health badges and from
                    // state 16 the continue prompt.
                    state++;
                    timer = 0;
                }

            if (state == 15)
                if (timer > delay)
                {
                    state++;
                    timer = 0;
                }

            if (state == 16)
                if (timer > delay)
                {
                    state++;
                    timer = 0;
                }

            if (state == 17)
                if (timer > 1000)
                {
                    // Once state 17 has lasted 1000 ms, done is set; timer keeps growing, so the
                    // check near the top clears active after it passes 5000 ms, about four seconds
                    // later.
                    done = true;
                }

            if (state == 18)
                if (timer > 20000)
                {
                    active = false;
                }
            
            #endregion
        }

        /// <summary>
        /// Chooses a count-up step from the current value and the remainder: 1000 when the counter
        /// is past 9999 with more than 1000 left, 100 past 999 with over 100 left, 10 past 99 with
        /// over 10 left, else 1. E.g. (12000, 500) fails the first test and returns 100; (150, 5)
        /// returns 1.
        /// </summary>
        int GetCountStep(int counterOn, int scoreLeft)
        {
            if (counterOn > 9999 && scoreLeft > 1000) return 1000;
            if (counterOn > 999 && scoreLeft > 100) return 100;
            if (counterOn > 99 && scoreLeft > 10) return 10;
            if (counterOn < 100) return 1;
            return 1;
        }

        /// <summary>
        /// Draws nothing unless active; otherwise, inside one sprite batch, it shows the board
        /// backgrounds for playing slots and whatever headers, counts and badges the current state
        /// has reached. SetUpScore must have run first, or the rectangles have zero size.
        /// </summary>
        public void Draw()
        {
            if (!active) return;

            spriteBatch.Begin();
            for (int i = 0; i < 4; i++)
            {
                // Moves the shared rectangle onto this slot's board before drawing.
                scoreboardRect.X = (int)scoreboardPos[i].X;
                scoreboardRect.Y = (int)scoreboardPos[i].Y;

                if (playerOrder.Contains(i))
                    spriteBatch.Draw(scoreboard, scoreboardRect, Color.White);
            }
            
            // Header thresholds: conversions from state 1, coins from 6, health packs from 10.
            if (state > 0) spriteBatch.DrawString(font, strMostEnemiesConverted, headerConvertedPos + shadowPos, shadowColor, 0, new Vector2(0), scale, SpriteEffects.None, 0);
            if (state > 0) spriteBatch.DrawString(font, strMostEnemiesConverted, headerConvertedPos, frontColor, 0, new Vector2(0), scale, SpriteEffects.None, 0);
            if (state > 5) spriteBatch.DrawString(font, strMostCollected, headerCollectedPos + shadowPos, shadowColor, 0, new Vector2(0), scale, SpriteEffects.None, 0);
            if (state > 5) spriteBatch.DrawString(font, strMostCollected, headerCollectedPos, frontColor, 0, new Vector2(0), scale, SpriteEffects.None, 0);
            if (state > 9) spriteBatch.DrawString(font, strMostHealed, headerHealedPos + shadowPos, shadowColor, 0, new Vector2(0), scale, SpriteEffects.None, 0);
            if (state > 9) spriteBatch.DrawString(font, strMostHealed, headerHealedPos, frontColor, 0, new Vector2(0), scale, SpriteEffects.None, 0);

            // The continue prompt appears from state 16, in red rather than the front colour.
            if (state > 15) spriteBatch.DrawString(font, strPressA, aToContinuePos + shadowPos, shadowColor, 0, new Vector2(0), scale, SpriteEffects.None, 0);
            if (state > 15) spriteBatch.DrawString(font, strPressA, aToContinuePos, Color.Red, 0, new Vector2(0), scale, SpriteEffects.None, 0);

            for (int i = 0; i < 4; i++)
            {
                if (playerOrder.Contains(i))
                {
                    int p = i;
                    // Counts show the live counting value, so they visibly climb during the
                    // count-up states.
                    if (state > 1) spriteBatch.DrawString(font, converted[p].ToString(), convertedPosArray[i] + shadowPos, shadowColor, 0, new Vector2(0), scale, SpriteEffects.None, 0);
                    if (state > 1) spriteBatch.DrawString(font, converted[p].ToString(), convertedPosArray[i], playerColors[p], 0, new Vector2(0), scale, SpriteEffects.None, 0);

                    // Badges appear only after that category's winner pick has run, and only when
                    // the player manager counts more than one player.
                    if (state > 4 && playerManagerInterface.GetPlayerManager.CountPlayers() > 1)
                    {
                        winRect.X = (int)convertedWinPos[i].X;
                        winRect.Y = (int)convertedWinPos[i].Y;

                        failRect.X = (int)convertedFailPos[i].X;
                        failRect.Y = (int)convertedFailPos[i].Y;

                        // Slots flagged as leader or tied get the win badge; every other playing
                        // slot gets the fail badge.
                        if (!arrayConvertedWinner[p])
                            spriteBatch.Draw(scoreboardFail, failRect, Color.White);

                        else
                            spriteBatch.Draw(scoreboardWin, winRect, Color.White);
                    }
                    
                    if (state > 6) spriteBatch.DrawString(font, collected[p].ToString(), collectedPosArray[i] + shadowPos, shadowColor, 0, new Vector2(0), scale, SpriteEffects.None, 0);
                    if (state > 6) spriteBatch.DrawString(font, collected[p].ToString(), collectedPosArray[i], playerColors[p], 0, new Vector2(0), scale, SpriteEffects.None, 0);

                    // Coin badges start at state 10, after the pick in state 8 has filled
                    // arrayCollectedWinner.
                    if (state > 9 && playerManagerInterface.GetPlayerManager.CountPlayers() > 1)
                    {
                        winRect.X = (int)collectedWinPos[i].X;
                        winRect.Y = (int)collectedWinPos[i].Y;

                        failRect.X = (int)collectedFailPos[i].X;
                        failRect.Y = (int)collectedFailPos[i].Y;

                        if (!arrayCollectedWinner[p])
                            spriteBatch.Draw(scoreboardFail, failRect, Color.White);

                        else
                            spriteBatch.Draw(scoreboardWin, winRect, Color.White);
                    }
                    
                    if (state > 11) spriteBatch.DrawString(font, healed[p].ToString(), healedPosArray[i] + shadowPos, shadowColor, 0, new Vector2(0), scale, SpriteEffects.None, 0);
                    if (state > 11) spriteBatch.DrawString(font, healed[p].ToString(), healedPosArray[i], playerColors[p], 0, new Vector2(0), scale, SpriteEffects.None, 0);

                    // Health badges start at state 15, after the pick in state 13 has filled
                    // arrayHealedWinner.
                    if (state > 14 && playerManagerInterface.GetPlayerManager.CountPlayers() > 1)
                    {
                        winRect.X = (int)healedWinPos[i].X;
                        winRect.Y = (int)healedWinPos[i].Y;

                        failRect.X = (int)healedFailPos[i].X;
                        failRect.Y = (int)healedFailPos[i].Y;

                        if (!arrayHealedWinner[p])
                            spriteBatch.Draw(scoreboardFail, failRect, Color.White);

                        else
                            spriteBatch.Draw(scoreboardWin, winRect, Color.White);
                    }
                }
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Lays out every string and badge relative to the four anchor points, each giving a
        /// board's top centre. All rows use the first board's Y, so the boards sit on one line.
        /// </summary>
        public void SetUpScore(Vector2 pos1, Vector2 pos2, Vector2 pos3, Vector2 pos4,
                            int headerPosX, int scoreboardHeight, int numberOfPlayers,
                            List<int> playerOrder)
        {
            // Board width keeps the texture's aspect at the requested height; e.g. a 400 by 800
            // texture at height 540 gives width 270. X and Y start at -1000 until Draw places
            // them.
            scoreboardRect = new Rectangle(-1000, -1000,
                                        (int)(scoreboardHeight / (float)scoreboard.Height * scoreboard.Width),
                                        scoreboardHeight);
            // The win badge is 75% of the board width and the fail badge the full width, each with
            // its height scaled to keep its own texture's aspect.
            winRect = new Rectangle(-1000, -1000, (int)(scoreboardRect.Width * 0.75f), 0);
            winRect.Height = (int)((float)winRect.Width / scoreboardWin.Width * scoreboardWin.Height);

            failRect = new Rectangle(-1000, -1000, (int)(scoreboardRect.Width * 1.0f), 0);
            failRect.Height = (int)((float)failRect.Width / scoreboardFail.Width * scoreboardFail.Height);

            //calculate render positions
            this.numberOfPlayers = numberOfPlayers;
            this.playerOrder = playerOrder;

            // Shifting left by half the width centres each board on its pos X.
            scoreboardPos[0] = pos1 - new Vector2(scoreboardRect.Width / 2, 0);
            scoreboardPos[1] = pos2 - new Vector2(scoreboardRect.Width / 2, 0);
            scoreboardPos[2] = pos3 - new Vector2(scoreboardRect.Width / 2, 0);
            scoreboardPos[3] = pos4 - new Vector2(scoreboardRect.Width / 2, 0);

            // Headers are centred on headerPosX using the scaled text width, at fixed fractions of
            // board height: 0.1 for conversions, 0.4 for coins, 0.75 for health packs.
            headerConvertedPos = new Vector2(headerPosX - font.MeasureString(strEnemiesConverted).X * scale / 2,
                                    scoreboardPos[0].Y + scoreboardRect.Height * 0.1f);

            // Counts are drawn from their left edge at the slot's centre X, 22% down the board;
            // coins use 55% and health packs 89%.
            convertedPosArray[0] = new Vector2(pos1.X,
                                        scoreboardPos[0].Y + scoreboardRect.Height * 0.22f);
            convertedPosArray[1] = new Vector2(pos2.X,
                                        scoreboardPos[0].Y + scoreboardRect.Height * 0.22f);
            convertedPosArray[2] = new Vector2(pos3.X,
                                        scoreboardPos[0].Y + scoreboardRect.Height * 0.22f);
            convertedPosArray[3] = new Vector2(pos4.X,
                                        scoreboardPos[0].Y + scoreboardRect.Height * 0.22f);

            // Win badges sit with 40% of their width left of the slot centre, and fail badges are
            // centred. The Y factor marks where the badge's vertical middle falls; e.g. height 540
            // and factor 0.1 put it 54 pixels below the board top.
            float winXFactor = 0.4f;
            float winYFactor = 0.1f;
            convertedWinPos[0] = new Vector2(pos1.X - winRect.Width * winXFactor, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - winRect.Height / 2);
            convertedWinPos[1] = new Vector2(pos2.X - winRect.Width * winXFactor, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - winRect.Height / 2);
            convertedWinPos[2] = new Vector2(pos3.X - winRect.Width * winXFactor, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - winRect.Height / 2);
            convertedWinPos[3] = new Vector2(pos4.X - winRect.Width * winXFactor, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - winRect.Height / 2);

            // winYFactor is reused for each row, so each assignment must come before the row it
            // belongs to.
            winYFactor = 0.17f;
            convertedFailPos[0] = new Vector2(pos1.X - failRect.Width / 2, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - failRect.Height / 2);
            convertedFailPos[1] = new Vector2(pos2.X - failRect.Width / 2, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - failRect.Height / 2);
            convertedFailPos[2] = new Vector2(pos3.X - failRect.Width / 2, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - failRect.Height / 2);
            convertedFailPos[3] = new Vector2(pos4.X - failRect.Width / 2, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - failRect.Height / 2);

            headerCollectedPos = new Vector2(headerPosX - font.MeasureString(strMostCollected).X * scale / 2,
                                    scoreboardPos[0].Y + scoreboardRect.Height * 0.4f);

            collectedPosArray[0] = new Vector2(pos1.X,
                                        scoreboardPos[0].Y + scoreboardRect.Height * 0.55f);
            collectedPosArray[1] = new Vector2(pos2.X,
                                        scoreboardPos[0].Y + scoreboardRect.Height * 0.55f);
            collectedPosArray[2] = new Vector2(pos3.X,
                                        scoreboardPos[0].Y + scoreboardRect.Height * 0.55f);
            collectedPosArray[3] = new Vector2(pos4.X,
                                        scoreboardPos[0].Y + scoreboardRect.Height * 0.55f);

            winYFactor = 0.43f;
            collectedWinPos[0] = new Vector2(pos1.X - winRect.Width * winXFactor, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - winRect.Height / 2);
            collectedWinPos[1] = new Vector2(pos2.X - winRect.Width * winXFactor, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - winRect.Height / 2);
            collectedWinPos[2] = new Vector2(pos3.X - winRect.Width * winXFactor, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - winRect.Height / 2);
            collectedWinPos[3] = new Vector2(pos4.X - winRect.Width * winXFactor, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - winRect.Height / 2);

            winYFactor = 0.5f;
            collectedFailPos[0] = new Vector2(pos1.X - failRect.Width / 2, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - failRect.Height / 2);
            collectedFailPos[1] = new Vector2(pos2.X - failRect.Width / 2, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - failRect.Height / 2);
            collectedFailPos[2] = new Vector2(pos3.X - failRect.Width / 2, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - failRect.Height / 2);
            collectedFailPos[3] = new Vector2(pos4.X - failRect.Width / 2, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - failRect.Height / 2);
                        

            headerHealedPos = new Vector2(headerPosX - font.MeasureString(strMostHealed).X * scale / 2,
                                    scoreboardPos[0].Y + scoreboardRect.Height * 0.75f);

            healedPosArray[0] = new Vector2(pos1.X,
                                        scoreboardPos[0].Y + scoreboardRect.Height * 0.89f);
            healedPosArray[1] = new Vector2(pos2.X,
                                        scoreboardPos[0].Y + scoreboardRect.Height * 0.89f);
            healedPosArray[2] = new Vector2(pos3.X,
                                        scoreboardPos[0].Y + scoreboardRect.Height * 0.89f);
            healedPosArray[3] = new Vector2(pos4.X,
                                        scoreboardPos[0].Y + scoreboardRect.Height * 0.89f);

            winYFactor = 0.77f;
            healedWinPos[0] = new Vector2(pos1.X - winRect.Width * winXFactor, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - winRect.Height / 2);
            healedWinPos[1] = new Vector2(pos2.X - winRect.Width * winXFactor, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - winRect.Height / 2);
            healedWinPos[2] = new Vector2(pos3.X - winRect.Width * winXFactor, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - winRect.Height / 2);
            healedWinPos[3] = new Vector2(pos4.X - winRect.Width * winXFactor, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - winRect.Height / 2);

            winYFactor = 0.85f;
            healedFailPos[0] = new Vector2(pos1.X - failRect.Width / 2, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - failRect.Height / 2);
            healedFailPos[1] = new Vector2(pos2.X - failRect.Width / 2, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - failRect.Height / 2);
            healedFailPos[2] = new Vector2(pos3.X - failRect.Width / 2, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - failRect.Height / 2);
            healedFailPos[3] = new Vector2(pos4.X - failRect.Width / 2, scoreboardPos[0].Y + scoreboardRect.Height * winYFactor - failRect.Height / 2);

            // The continue prompt is centred on headerPosX at the board's bottom edge.
            aToContinuePos = new Vector2(headerPosX - font.MeasureString(strPressA).X * scale / 2,
                        scoreboardPos[0].Y + scoreboardRect.Height * 1f);
        }
    }
}
