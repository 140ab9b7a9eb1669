/*
 * Runs a four-player gamepad quiz overlay. StartQuiz sets the reward and picks a random question
 * that has not been asked yet. Update collects each player's button answer and then waits for
 * every player to acknowledge the result, while Draw shows the question or answer image and a
 * bubble above each player. The methods share state through fields: questing gates all work, the
 * per-player Done flags move a round from answering to revealing, the Quit flags end it, and Draw
 * credits points to correct players. Round flags are cleared only by Update's idle branch, so a
 * round starts clean only if Update has run once with questing false since the previous round
 * ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Infected
{
    /// <summary>
    /// One instance is reused across rounds: the constructor loads every texture once and fills the
    /// question lists, and later rounds only change flags and indices. The constructor casts
    /// services out of game.Services and reads the player manager's controllers at once, so that
    /// service must be registered before construction or the controller lookups fail with a null
    /// reference.
    /// </summary>
    public class Quiz
    {
        private Game game;
        private EnemyManagerInterface enemyManagerInterface;
        private PlayerManagerInterface playerManagerInterface;
        private CameraInterface cameraInterface;
        private SpriteBatch spriteBatch;
        private Viewport viewport;
        /// <summary>
        /// Screen rectangle for the question and answer images, sized and centred once in the
        /// constructor and used for every question texture.
        /// </summary>
        private Rectangle rec;
        /// <summary>
        /// Per-player bubble rectangles. They start at -1000,-1000, off screen, and Update moves
        /// them above each player every frame while a round runs. Their size comes from the true
        /// bubble texture scaled by worldScale, so every bubble image is stretched to that size.
        /// </summary>
        private Rectangle pBubbleRec1, pBubbleRec2, pBubbleRec3, pBubbleRec4;
        /// <summary>
        /// Each player's last pick: A, B, X or Y for multiple choice, TRUE or FALSE for true/false.
        /// Draw compares it to answer with a case-sensitive Equals, so these spellings must match
        /// the key lists exactly. They are not cleared between rounds; the Done flags decide
        /// whether they are shown.
        /// </summary>
        private string player1Answer = "";
        private string player2Answer = "";
        private string player3Answer = "";
        private string player4Answer = "";
        private Vector2 movePlayerButton = new Vector2(80, 85);
        private GamePadController gPC1;
        private GamePadController gPC2;
        private GamePadController gPC3;
        private GamePadController gPC4;
        private Vector2 rightWrongPos = new Vector2(50, 50); 
        private Vector2 trueFalsePos = new Vector2(100, 125);
        /// <summary>
        /// Indices already asked from each question set. GetQuestion rejects these and empties both
        /// lists only when both sets are used up. The capacities equal the 9 multiple-choice and 4
        /// true/false questions added in the constructor.
        /// </summary>
        private List<int> askedAlt = new List<int>(9);
        private List<int> askedToF = new List<int>(4);
        /// <summary>
        /// The three multi lists are parallel: index i holds a question image, its answer image and
        /// the correct button. A new question must be added to all three at the same position, or
        /// currentQuest will point at mismatched entries.
        /// </summary>
        private List<Texture2D> multiQuests = new List<Texture2D>();
        private List<Texture2D> multiAnswers = new List<Texture2D>();
        private List<string> multiButton = new List<string>();
        /// <summary>
        /// Same parallel layout for the true/false set. The key is TRUE or FALSE, matching the
        /// strings Update stores for the A and B buttons.
        /// </summary>
        private List<Texture2D> trueFalseQuests = new List<Texture2D>();
        private List<Texture2D> trueFalseAnswers = new List<Texture2D>();
        private List<string> trueFalseButton = new List<string>();
        private Random random = new Random();
        /// <summary>
        /// Correct key for the current question, copied by GetQuestion from whichever button list
        /// matches the chosen set.
        /// </summary>
        private string answer = "";
        private SpriteFont font;
        private SpriteFont fontAJsmall;
        private float fontHeight;
        private float fontWidth;
        /// <summary>
        /// Done means a player has locked an answer or is not playing. allPlayersDone switches Draw
        /// from the question to the answer image and starts scoring. The Rewarded flags stop Draw,
        /// which runs every frame, from adding points more than once per round.
        /// </summary>
        public bool player1Done, player2Done, player3Done, player4Done, allPlayersDone;
        public bool p1Rewarded, p2Rewarded, p3Rewarded, p4Rewarded;
        /// <summary>
        /// questing gates Update and Draw; StartQuiz sets it and it is cleared when all players
        /// quit. done is set at that same point and is not cleared anywhere in this class.
        /// trueFalseQuestion selects which list set currentQuest indexes.
        /// </summary>
        public bool trueFalseQuestion, questing, done, readingAnswer, p1ReadingAnswer, p2ReadingAnswer, p3ReadingAnswer, p4ReadingAnswer;
        /// <summary>
        /// Each Quit flag records that a player pressed a face button after the results were shown,
        /// or is not playing. All four are needed to end the round.
        /// </summary>
        private bool player1Quit, player2Quit, player3Quit, player4Quit, allPlayersQuit;
        /// <summary>
        /// Index into either the multiple-choice lists (0 to 8) or the true/false lists (0 to 3),
        /// depending on trueFalseQuestion.
        /// </summary>
        private int currentQuest;
        /// <summary>
        /// Millisecond counters. delayInputTimer runs from the round's start and holds back answers
        /// for the first second. gT runs once everyone has answered and holds back quitting for a
        /// second. All of them are zeroed while the quiz is idle.
        /// </summary>
        private float gT, delayInputTimer, rewardTimer;
        /// <summary>
        /// Points added to each correct player, set by StartQuiz from the level number.
        /// </summary>
        private int reward;
        /// <summary>
        /// Ratio of screen height to 1080, used to scale bubble textures. A 720-pixel-high viewport
        /// gives 0.667, so a 150-pixel bubble becomes 100 pixels.
        /// </summary>
        private float worldScale;
        /// <summary>
        /// Projected screen points above each player, refreshed by Update. The bubble rectangles
        /// are laid out from these points.
        /// </summary>
        public Vector2 p1BubblePos, p2BubblePos, p3BubblePos, p4BubblePos, buttonAPos, buttonBPos, buttonXPos, buttonYPos;
        public Texture2D bubbleX;
        private Texture2D bubbleFalse, bubbleFalseFail, bubbleFalseWin, bubbleTrueFail, bubbleTrueWin, bubbleTrue, bubbleA, bubbleAFail, 
            bubbleAWin, bubbleB, bubbleBFail, bubbleBWin, bubbleY, bubbleYFail, bubbleYWin, bubbleXFail, bubbleXWin, 
            bacAnswer, bacQuest, bloodAnswer, bloodQuest, cellAnswer, cellQuest, defiAnswer, defiQuest, exerAnswer, exerQuest, goldAnswer, 
            goldQuest, hairAnswer, hairQuest, hivAnswer, hivQuest, kiwiAnswer, kiwiQuest, resisAnswer, resisQuest, surviveAnswer, surviveQuest, 
            weightAnswer, weightQuest, wineAnswer, wineQuest;

        /// <summary>
        /// Loads all quiz textures through the content manager, builds the question lists and lays
        /// out the question rectangle. The viewport struct is copied once here, so a later
        /// resolution change does not reach rec, worldScale or Get2Dfrom3D.
        /// </summary>
        public Quiz(Game game, SpriteBatch spriteBatch)
        {
            this.game = game;
            enemyManagerInterface = (EnemyManagerInterface)game.Services.GetService(typeof(EnemyManagerInterface));
            playerManagerInterface = (PlayerManagerInterface)game.Services.GetService(typeof(PlayerManagerInterface));
            cameraInterface = (CameraInterface)game.Services.GetService(typeof(CameraInterface));
            this.spriteBatch = spriteBatch;
            this.viewport = game.GraphicsDevice.Viewport;
            worldScale = viewport.Height / 1080f;
            // These are only the initial controller references; Update fetches them again each
            // frame while questing, so a replaced controller is still followed.
            gPC1 = playerManagerInterface.GetPlayerManager.gPC1;
            gPC2 = playerManagerInterface.GetPlayerManager.gPC2;
            gPC3 = playerManagerInterface.GetPlayerManager.gPC3;
            gPC4 = playerManagerInterface.GetPlayerManager.gPC4;

            // Height of the title-safe area, used below to size the question image to 110% of it.
            float titleHeight = game.GraphicsDevice.Viewport.TitleSafeArea.Height;

            bubbleFalse = game.Content.Load<Texture2D>("Textures/quiz/answer_false");
            bubbleTrue = game.Content.Load<Texture2D>("Textures/quiz/answer_true");
            bubbleX = game.Content.Load<Texture2D>("Textures/quiz/answer_X");
            bubbleY = game.Content.Load<Texture2D>("Textures/quiz/answer_Y");
            bubbleA = game.Content.Load<Texture2D>("Textures/quiz/answer_A");
            bubbleB = game.Content.Load<Texture2D>("Textures/quiz/answer_B");

            pBubbleRec1 = new Rectangle(-1000, -1000, (int)(bubbleTrue.Width * worldScale), (int)(bubbleTrue.Height * worldScale));
            pBubbleRec2 = new Rectangle(-1000, -1000, (int)(bubbleTrue.Width * worldScale), (int)(bubbleTrue.Height * worldScale));
            pBubbleRec3 = new Rectangle(-1000, -1000, (int)(bubbleTrue.Width * worldScale), (int)(bubbleTrue.Height * worldScale));
            pBubbleRec4 = new Rectangle(-1000, -1000, (int)(bubbleTrue.Width * worldScale), (int)(bubbleTrue.Height * worldScale));

            bubbleFalseFail = game.Content.Load<Texture2D>("Textures/quiz/answer_false_wrong");
            bubbleTrueFail = game.Content.Load<Texture2D>("Textures/quiz/answer_true_wrong");
            bubbleXFail = game.Content.Load<Texture2D>("Textures/quiz/answer_X_wrong");
            bubbleYFail = game.Content.Load<Texture2D>("Textures/quiz/answer_Y_wrong");
            bubbleAFail = game.Content.Load<Texture2D>("Textures/quiz/answer_A_wrong");
            bubbleBFail = game.Content.Load<Texture2D>("Textures/quiz/answer_B_wrong");

            bubbleFalseWin = game.Content.Load<Texture2D>("Textures/quiz/answer_false_right");
            bubbleTrueWin = game.Content.Load<Texture2D>("Textures/quiz/answer_true_right");
            bubbleXWin = game.Content.Load<Texture2D>("Textures/quiz/answer_X_right");
            bubbleYWin = game.Content.Load<Texture2D>("Textures/quiz/answer_Y_right");
            bubbleAWin = game.Content.Load<Texture2D>("Textures/quiz/answer_A_right");
            bubbleBWin = game.Content.Load<Texture2D>("Textures/quiz/answer_B_right");

            bacAnswer = game.Content.Load<Texture2D>("Textures/quiz/bac_answer");
            bacQuest = game.Content.Load<Texture2D>("Textures/quiz/bac_quest");

            bloodAnswer = game.Content.Load<Texture2D>("Textures/quiz/blood_answer");
            bloodQuest = game.Content.Load<Texture2D>("Textures/quiz/blood_quest");

            cellAnswer = game.Content.Load<Texture2D>("Textures/quiz/cell_answer");
            cellQuest = game.Content.Load<Texture2D>("Textures/quiz/cell_quest");

            defiAnswer = game.Content.Load<Texture2D>("Textures/quiz/defi_answer");
            defiQuest = game.Content.Load<Texture2D>("Textures/quiz/defi_quest");

            exerAnswer = game.Content.Load<Texture2D>("Textures/quiz/exer_answer");
            exerQuest = game.Content.Load<Texture2D>("Textures/quiz/exer_quest");

            goldAnswer = game.Content.Load<Texture2D>("Textures/quiz/gold_answer");
            goldQuest = game.Content.Load<Texture2D>("Textures/quiz/gold_quest");

            hairAnswer = game.Content.Load<Texture2D>("Textures/quiz/hair_answer");
            hairQuest = game.Content.Load<Texture2D>("Textures/quiz/hair_quest");

            hivAnswer = game.Content.Load<Texture2D>("Textures/quiz/hiv_answer");
            hivQuest = game.Content.Load<Texture2D>("Textures/quiz/hiv_quest");

            kiwiAnswer = game.Content.Load<Texture2D>("Textures/quiz/kiwi_answer");
            kiwiQuest = game.Content.Load<Texture2D>("Textures/quiz/kiwi_quest");

            resisAnswer = game.Content.Load<Texture2D>("Textures/quiz/resis_answer");
            resisQuest = game.Content.Load<Texture2D>("Textures/quiz/resis_quest");

            surviveAnswer = game.Content.Load<Texture2D>("Textures/quiz/survive_answer");
            surviveQuest = game.Content.Load<Texture2D>("Textures/quiz/survive_quest");

            weightAnswer = game.Content.Load<Texture2D>("Textures/quiz/weight_answer");
            weightQuest = game.Content.Load<Texture2D>("Textures/quiz/weight_quest");

            wineAnswer = game.Content.Load<Texture2D>("Textures/quiz/wine_answer");
            wineQuest = game.Content.Load<Texture2D>("Textures/quiz/wine_quest");
            
            // Multiple-choice entries. Each button string is the correct answer for the question
            // added just before it, and the order here fixes the indices that askedAlt stores.
            multiQuests.Add(bacQuest);
            multiAnswers.Add(bacAnswer);
            multiButton.Add("X");

            multiQuests.Add(bloodQuest);
            multiAnswers.Add(bloodAnswer);
            multiButton.Add("Y");

            multiQuests.Add(weightQuest);
            multiAnswers.Add(weightAnswer);
            multiButton.Add("B");

            multiQuests.Add(defiQuest);
            multiAnswers.Add(defiAnswer);
            multiButton.Add("A");

            multiQuests.Add(wineQuest);
            multiAnswers.Add(wineAnswer);
            multiButton.Add("B");

            multiQuests.Add(goldQuest);
            multiAnswers.Add(goldAnswer);
            multiButton.Add("X");

            multiQuests.Add(hairQuest);
            multiAnswers.Add(hairAnswer);
            multiButton.Add("X");

            multiQuests.Add(hivQuest);
            multiAnswers.Add(hivAnswer);
            multiButton.Add("X");

            multiQuests.Add(kiwiQuest);
            multiAnswers.Add(kiwiAnswer);
            multiButton.Add("Y");

            // True/false entries. In Update, A answers TRUE and B answers FALSE, so these keys
            // must use exactly those two spellings.
            trueFalseQuests.Add(cellQuest);
            trueFalseAnswers.Add(cellAnswer);
            trueFalseButton.Add("TRUE");

            trueFalseQuests.Add(exerQuest);
            trueFalseAnswers.Add(exerAnswer);
            trueFalseButton.Add("TRUE");

            trueFalseQuests.Add(resisQuest);
            trueFalseAnswers.Add(resisAnswer);
            trueFalseButton.Add("TRUE");

            trueFalseQuests.Add(surviveQuest);
            trueFalseAnswers.Add(surviveAnswer);
            trueFalseButton.Add("TRUE");

            font = game.Content.Load<SpriteFont>("Fonts/TBP");
            fontAJsmall = game.Content.Load<SpriteFont>("Fonts/AJsmall");
            fontHeight = font.MeasureString("HEJ").Y;
            fontWidth = font.MeasureString("Answer this Question.").X;
            fontWidth = font.MeasureString("X   B").X;   

            // The question image height is 1.1 times the title-safe height, its width keeps the
            // bac answer texture's aspect ratio, and its top is raised above the safe area by a
            // tenth of that height. For a 600-pixel safe height and a 1600x900 texture: height
            // 660, width 1600*660/900 = 1173, top = safe top - 66.
            float quizScale = 1.1f;
            rec = new Rectangle(viewport.TitleSafeArea.Left, (int)(viewport.TitleSafeArea.Top - titleHeight * quizScale / 10), (int)(bacAnswer.Width * ((titleHeight * quizScale) / bacAnswer.Height)), (int)(titleHeight * quizScale));
            // The X taken from the safe-area left is replaced so the image is centred. On a
            // 1920-wide screen with a width of 1173, X = 960 - 586 = 374.
            rec.X = viewport.Width / 2 - rec.Width / 2;
        }

        /// <summary>
        /// Per-frame state machine for a round. While idle it only clears state. While questing it
        /// places the bubbles, reads answers after a one-second delay and treats absent players as
        /// answered. After a further second of showing results, it waits for each player to press a
        /// face button before ending the round.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Idle branch. This is the only place the round flags and timers are reset, so it must
            // run at least one frame between rounds. Answer strings, done and readingAnswer are
            // left as they are.
            if (!questing)
            {
                player1Done = false;
                player2Done = false;
                player3Done = false;
                player4Done = false;
                p1Rewarded = false; p2Rewarded = false; p3Rewarded = false; p4Rewarded = false;

                allPlayersDone = false;
                player1Quit = false;
                player2Quit = false;
                player3Quit = false;
                player4Quit = false;
                allPlayersQuit = false; 
                delayInputTimer = 0;
                rewardTimer = 0;
                gT = 0;
                return;
            }

            // Controllers are re-read every frame from the player manager rather than kept from
            // construction.
            gPC1 = playerManagerInterface.GetPlayerManager.gPC1;
            gPC2 = playerManagerInterface.GetPlayerManager.gPC2;
            gPC3 = playerManagerInterface.GetPlayerManager.gPC3;
            gPC4 = playerManagerInterface.GetPlayerManager.gPC4;

            // ElapsedGameTime.Milliseconds is the millisecond part of the frame time, which equals
            // the whole frame time for frames under a second. At 60 fps about 16 is added per
            // frame, so answers open after 63 frames (63 * 16 = 1008).
            delayInputTimer += gameTime.ElapsedGameTime.Milliseconds;
            
            // Each bubble is anchored 10 world units above the player's position, with the centre
            // of its bottom edge on the projected point. For a point at (800, 400) and a 120x80
            // bubble, the rectangle lands at (740, 320).
            p1BubblePos = Get2Dfrom3D(playerManagerInterface.GetPlayerManager.player1.position, 10);
            pBubbleRec1.X = (int)(p1BubblePos.X - pBubbleRec1.Width / 2);
            pBubbleRec1.Y = (int)(p1BubblePos.Y - pBubbleRec1.Height);

            p2BubblePos = Get2Dfrom3D(playerManagerInterface.GetPlayerManager.player2.position, 10);
            pBubbleRec2.X = (int)(p2BubblePos.X - pBubbleRec2.Width / 2);
            pBubbleRec2.Y = (int)(p2BubblePos.Y - pBubbleRec2.Height);

            p3BubblePos = Get2Dfrom3D(playerManagerInterface.GetPlayerManager.player3.position, 10);
            pBubbleRec3.X = (int)(p3BubblePos.X - pBubbleRec3.Width / 2);
            pBubbleRec3.Y = (int)(p3BubblePos.Y - pBubbleRec3.Height);

            p4BubblePos = Get2Dfrom3D(playerManagerInterface.GetPlayerManager.player4.position, 10);
            pBubbleRec4.X = (int)(p4BubblePos.X - pBubbleRec4.Width / 2);
            pBubbleRec4.Y = (int)(p4BubblePos.Y - pBubbleRec4.Height);            

            // Multiple-choice input. While a player has not answered, the first of A, B, X and Y
            // found down, checked in that order, is taken, so pressing two buttons at once records
            // the earlier one. Once Done is set, that answer is locked for the rest of the round.
            if (trueFalseQuestion == false && delayInputTimer > 1000)
            {
                if (player1Done == false)
                {
                    if (gPC1.gamePadState.IsButtonDown(Buttons.A))
                    {
                        player1Answer = "A";
                        player1Done = true;
                    }
                    else if (gPC1.gamePadState.IsButtonDown(Buttons.B))
                    {
                        player1Answer = "B";
                        player1Done = true;
                    }
                    else if (gPC1.gamePadState.IsButtonDown(Buttons.X))
                    {
                        player1Answer = "X";
                        player1Done = true;
                    }
                    else if (gPC1.gamePadState.IsButtonDown(Buttons.Y))
                    {
                        player1Answer = "Y";
                        player1Done = true;
                    }
                }
                if (player2Done == false)
                {
                    if (gPC2.gamePadState.IsButtonDown(Buttons.A))
                    {
                        player2Answer = "A";
                        player2Done = true;
                    }
                    else if (gPC2.gamePadState.IsButtonDown(Buttons.B))
                    {
                        player2Answer = "B";
                        player2Done = true;
                    }
                    else if (gPC2.gamePadState.IsButtonDown(Buttons.X))
                    {
                        player2Answer = "X";
                        player2Done = true;
                    }
                    else if (gPC2.gamePadState.IsButtonDown(Buttons.Y))
                    {
                        player2Answer = "Y";
                        player2Done = true;
                    }
                }
                if (player3Done == false)
                {
                    if (gPC3.gamePadState.IsButtonDown(Buttons.A))
                    {
                        player3Answer = "A";
                        player3Done = true;
                    }
                    else if (gPC3.gamePadState.IsButtonDown(Buttons.B))
                    {
                        player3Answer = "B";
                        player3Done = true;
                    }
                    else if (gPC3.gamePadState.IsButtonDown(Buttons.X))
                    {
                        player3Answer = "X";
                        player3Done = true;
                    }
                    else if (gPC3.gamePadState.IsButtonDown(Buttons.Y))
                    {
                        player3Answer = "Y";
                        player3Done = true;
                    }
                }
                if (player4Done == false)
                {
                    if (gPC4.gamePadState.IsButtonDown(Buttons.A))
                    {
                        player4Answer = "A";
                        player4Done = true;
                    }
                    else if (gPC4.gamePadState.IsButtonDown(Buttons.B))
                    {
                        player4Answer = "B";
                        player4Done = true;
                    }
                    else if (gPC4.gamePadState.IsButtonDown(Buttons.X))
                    {
                        player4Answer = "X";
                        player4Done = true;
                    }
                    else if (gPC4.gamePadState.IsButtonDown(Buttons.Y))
                    {
                        player4Answer = "Y";
                        player4Done = true;
                    }
                }
            }

            // True/false input: A records TRUE and B records FALSE. X and Y are ignored here, so a
            // player pressing only those stays unanswered.
            if (trueFalseQuestion == true && delayInputTimer > 1000)
            {
                if (player1Done == false)
                {
                    if (gPC1.gamePadState.IsButtonDown(Buttons.A))
                    {
                        player1Answer = "TRUE";
                        player1Done = true;
                    }
                    else if (gPC1.gamePadState.IsButtonDown(Buttons.B))
                    {
                        player1Answer = "FALSE";
                        player1Done = true;
                    }
                }
                if (player2Done == false)
                {
                    if (gPC2.gamePadState.IsButtonDown(Buttons.A))
                    {
                        player2Answer = "TRUE";
                        player2Done = true;
                    }
                    else if (gPC2.gamePadState.IsButtonDown(Buttons.B))
                    {
                        player2Answer = "FALSE";
                        player2Done = true;
                    }
                }
                if (player3Done == false)
                {
                    if (gPC3.gamePadState.IsButtonDown(Buttons.A))
                    {
                        player3Answer = "TRUE";
                        player3Done = true;
                    }
                    else if (gPC3.gamePadState.IsButtonDown(Buttons.B))
                    {
                        player3Answer = "FALSE";
                        player3Done = true;
                    }
                }
                if (player4Done == false)
                {
                    if (gPC4.gamePadState.IsButtonDown(Buttons.A))
                    {
                        player4Answer = "TRUE";
                        player4Done = true;
                    }
                    else if (gPC4.gamePadState.IsButtonDown(Buttons.B))
                    {
                        player4Answer = "FALSE";
                        player4Done = true;
                    }
                }
            }

            // Players not in the game count as answered so they never hold up the reveal. This
            // runs after input is read, so it also covers a player who leaves mid-round.
            if (playerManagerInterface.GetPlayerManager.player1Playing == false)
                player1Done = true;

            if (playerManagerInterface.GetPlayerManager.player2Playing == false)
                player2Done = true;

            if (playerManagerInterface.GetPlayerManager.player3Playing == false)
                player3Done = true;

            if (playerManagerInterface.GetPlayerManager.player4Playing == false)
                player4Done = true;

            // During a round, allPlayersDone is set only here and cleared only by the idle branch,
            // so once reached the reveal stays on until the round ends.
            if (player1Done == true && player2Done == true && player3Done == true && player4Done == true)
            {
                allPlayersDone = true;
            }

            // gT starts counting only after everyone has answered; rewardTimer counts alongside
            // it.
            if (allPlayersDone == true)
            {
                gT += gameTime.ElapsedGameTime.Milliseconds;
                rewardTimer += gameTime.ElapsedGameTime.Milliseconds;
            }

            // One second after the reveal, any face button marks that player as having left the
            // result screen. The delay keeps the press that gave the last answer from also
            // counting at once, unless it is held past the second. Quit flags are never cleared
            // mid-round, so players may press at different times.
            if (gT > 1000)
            {
                if (gPC1.gamePadState.IsButtonDown(Buttons.A) || gPC1.gamePadState.IsButtonDown(Buttons.B) || gPC1.gamePadState.IsButtonDown(Buttons.X) ||
                    gPC1.gamePadState.IsButtonDown(Buttons.Y) || playerManagerInterface.GetPlayerManager.player1Playing == false)
                {
                     player1Quit = true;
                }
                if (gPC2.gamePadState.IsButtonDown(Buttons.A) || gPC2.gamePadState.IsButtonDown(Buttons.B) || gPC2.gamePadState.IsButtonDown(Buttons.X) ||
                    gPC2.gamePadState.IsButtonDown(Buttons.Y) || playerManagerInterface.GetPlayerManager.player2Playing == false)
                {
                     player2Quit = true;
                }
                if (gPC3.gamePadState.IsButtonDown(Buttons.A) || gPC3.gamePadState.IsButtonDown(Buttons.B) || gPC3.gamePadState.IsButtonDown(Buttons.X) ||
                    gPC3.gamePadState.IsButtonDown(Buttons.Y) || playerManagerInterface.GetPlayerManager.player3Playing == false)
                {
                     player3Quit = true;
                }
                if (gPC4.gamePadState.IsButtonDown(Buttons.A) || gPC4.gamePadState.IsButtonDown(Buttons.B) || gPC4.gamePadState.IsButtonDown(Buttons.X) ||
                    gPC4.gamePadState.IsButtonDown(Buttons.Y) || playerManagerInterface.GetPlayerManager.player4Playing == false)
                {
                     player4Quit = true;
                }

                if (player1Quit == true && player2Quit == true && player3Quit == true && player4Quit == true)
                {
                     allPlayersQuit = true;
                }
            }

            // Ending the round: with questing false, Draw stops drawing and the next Update takes
            // the idle branch and resets state. gT is zeroed here as well.
            if (allPlayersQuit == true)
            {
                questing = false;
                done = true;
                gT = 0;
            }
        }

        /// <summary>
        /// Draws the question image until everyone has answered and the answer image after that.
        /// Each playing player gets a bubble: a neutral one with their pick while waiting, then a
        /// right or wrong version after the reveal. Correct players are credited here once per
        /// round, so scoring depends on Draw being called while the reveal is up. Begin and End
        /// wrap all drawing in one sprite batch with default settings.
        /// </summary>
        public void Draw()
        {
            if (!questing)
                return;

            spriteBatch.Begin();
            
            // currentQuest indexes multiQuests in this branch, so it must have come from the
            // multiple-choice pool. GetQuestion keeps trueFalseQuestion and currentQuest in step.
            if (trueFalseQuestion == false)
            {
                if (allPlayersDone == false)
                {
                    spriteBatch.Draw(multiQuests[currentQuest], rec, Color.White);
                }
                else if (allPlayersDone == true)
                {
                    spriteBatch.Draw(multiAnswers[currentQuest], rec, Color.White);
                }

                // Three cases per player, checked in order: revealed and correct, revealed and
                // wrong, answered but not yet revealed. A player who has not answered gets no
                // bubble, and non-playing players are skipped even though they count as done.
                if (playerManagerInterface.GetPlayerManager.player1Playing == true)
                {
                    if (allPlayersDone == true && player1Answer.Equals(answer) == true)
                    {
                        if (player1Answer == "A")
                        {
                            spriteBatch.Draw(bubbleAWin, pBubbleRec1, Color.White);
                        }
                        else if (player1Answer == "B")
                        {
                            spriteBatch.Draw(bubbleBWin, pBubbleRec1, Color.White);
                        }
                        else if (player1Answer == "X")
                        {
                            spriteBatch.Draw(bubbleXWin, pBubbleRec1, Color.White);
                        }
                        else if (player1Answer == "Y")
                        {
                            spriteBatch.Draw(bubbleYWin, pBubbleRec1, Color.White);
                        }
                        // The Rewarded flag makes this a one-time credit; without it, reward would
                        // be added on every frame the reveal is drawn.
                        if (p1Rewarded == false)
                        {
                            playerManagerInterface.GetPlayerManager.player1.points += reward;
                            p1Rewarded = true;
                        }
                    }                    
                    else if (allPlayersDone == true && player1Answer.Equals(answer) == false)
                    {
                        if (player1Answer == "A")
                        {
                            spriteBatch.Draw(bubbleAFail, pBubbleRec1, Color.White);
                        }
                        else if (player1Answer == "B")
                        {
                            spriteBatch.Draw(bubbleBFail, pBubbleRec1, Color.White);
                        }
                        else if (player1Answer == "X")
                        {
                            spriteBatch.Draw(bubbleXFail, pBubbleRec1, Color.White);
                        }
                        else if (player1Answer == "Y")
                        {
                            spriteBatch.Draw(bubbleYFail, pBubbleRec1, Color.White);
                        }
                    }
                    else if (player1Done == true)
                    {
                        if (player1Answer == "A")
                        {
                            spriteBatch.Draw(bubbleA, pBubbleRec1, Color.White);
                        }
                        else if (player1Answer == "B")
                        {
                            spriteBatch.Draw(bubbleB, pBubbleRec1, Color.White);
                        }
                        else if (player1Answer == "X")
                        {
                            spriteBatch.Draw(bubbleX, pBubbleRec1, Color.White);
                        }
                        else if (player1Answer == "Y")
                        {
                            spriteBatch.Draw(bubbleY, pBubbleRec1, Color.White);
                        }
                    }
                }

                // Same three cases as player 1, using player 2's answer, bubble rectangle and
                // reward flag.
                if (playerManagerInterface.GetPlayerManager.player2Playing == true)
                {
                    if (allPlayersDone == true && player2Answer.Equals(answer) == true)
                    {
                        if (player2Answer == "A")
                        {
                            spriteBatch.Draw(bubbleAWin, pBubbleRec2, Color.White);
                        }
                        else if (player2Answer == "B")
                        {
                            spriteBatch.Draw(bubbleBWin, pBubbleRec2, Color.White);
                        }
                        else if (player2Answer == "X")
                        {
                            spriteBatch.Draw(bubbleXWin, pBubbleRec2, Color.White);
                        }
                        else if (player2Answer == "Y")
                        {
                            spriteBatch.Draw(bubbleYWin, pBubbleRec2, Color.White);
                        }
                        if (p2Rewarded == false)
                        {
                            playerManagerInterface.GetPlayerManager.player2.points += reward;
                            p2Rewarded = true;
                        }
                    }
                    else if (allPlayersDone == true && player2Answer.Equals(answer) == false)
                    {
                        if (player2Answer == "A")
                        {
                            spriteBatch.Draw(bubbleAFail, pBubbleRec2, Color.White);
                        }
                        else if (player2Answer == "B")
                        {
                            spriteBatch.Draw(bubbleBFail, pBubbleRec2, Color.White);
                        }
                        else if (player2Answer == "X")
                        {
                            spriteBatch.Draw(bubbleXFail, pBubbleRec2, Color.White);
                        }
                        else if (player2Answer == "Y")
                        {
                            spriteBatch.Draw(bubbleYFail, pBubbleRec2, Color.White);
                        }
                    }
                    else if (player2Done == true)
                    {
                        if (player2Answer == "A")
                        {
                            spriteBatch.Draw(bubbleA, pBubbleRec2, Color.White);
                        }
                        else if (player2Answer == "B")
                        {
                            spriteBatch.Draw(bubbleB, pBubbleRec2, Color.White);
                        }
                        else if (player2Answer == "X")
                        {
                            spriteBatch.Draw(bubbleX, pBubbleRec2, Color.White);
                        }
                        else if (player2Answer == "Y")
                        {
                            spriteBatch.Draw(bubbleY, pBubbleRec2, Color.White);
                        }
                    }
                }
                
                // Same three cases, for player 3.
                if (playerManagerInterface.GetPlayerManager.player3Playing == true)
                {
                    if (allPlayersDone == true && player3Answer.Equals(answer) == true)
                    {
                        if (player3Answer == "A")
                        {
                            spriteBatch.Draw(bubbleAWin, pBubbleRec3, Color.White);
                        }
                        else if (player3Answer == "B")
                        {
                            spriteBatch.Draw(bubbleBWin, pBubbleRec3, Color.White);
                        }
                        else if (player3Answer == "X")
                        {
                            spriteBatch.Draw(bubbleXWin, pBubbleRec3, Color.White);
                        }
                        else if (player3Answer == "Y")
                        {
                            spriteBatch.Draw(bubbleYWin, pBubbleRec3, Color.White);
                        }
                        if (p3Rewarded == false)
                        {
                            playerManagerInterface.GetPlayerManager.player3.points += reward;
                            p3Rewarded = true;
                        }
                    }
                    else if (allPlayersDone == true && player3Answer.Equals(answer) == false)
                    {
                        if (player3Answer == "A")
                        {
                            spriteBatch.Draw(bubbleAFail, pBubbleRec3, Color.White);
                        }
                        else if (player3Answer == "B")
                        {
                            spriteBatch.Draw(bubbleBFail, pBubbleRec3, Color.White);
                        }
                        else if (player3Answer == "X")
                        {
                            spriteBatch.Draw(bubbleXFail, pBubbleRec3, Color.White);
                        }
                        else if (player3Answer == "Y")
                        {
                            spriteBatch.Draw(bubbleYFail, pBubbleRec3, Color.White);
                        }
                    }
                    else if (player3Done == true)
                    {
                        if (player3Answer == "A")
                        {
                            spriteBatch.Draw(bubbleA, pBubbleRec3, Color.White);
                        }
                        else if (player3Answer == "B")
                        {
                            spriteBatch.Draw(bubbleB, pBubbleRec3, Color.White);
                        }
                        else if (player3Answer == "X")
                        {
                            spriteBatch.Draw(bubbleX, pBubbleRec3, Color.White);
                        }
                        else if (player3Answer == "Y")
                        {
                            spriteBatch.Draw(bubbleY, pBubbleRec3, Color.White);
                        }
                    }
                }

                // Same three cases, for player 4.
                if (playerManagerInterface.GetPlayerManager.player4Playing == true)
                {
                    if (allPlayersDone == true && player4Answer.Equals(answer) == true)
                    {
                        if (player4Answer == "A")
                        {
                            spriteBatch.Draw(bubbleAWin, pBubbleRec4, Color.White);
                        }
                        else if (player4Answer == "B")
                        {
                            spriteBatch.Draw(bubbleBWin, pBubbleRec4, Color.White);
                        }
                        else if (player4Answer == "X")
                        {
                            spriteBatch.Draw(bubbleXWin, pBubbleRec4, Color.White);
                        }
                        else if (player4Answer == "Y")
                        {
                            spriteBatch.Draw(bubbleYWin, pBubbleRec4, Color.White);
                        }
                        if (p4Rewarded == false)
                        {
                            playerManagerInterface.GetPlayerManager.player4.points += reward;
                            p4Rewarded = true;
                        }
                    }
                    else if (allPlayersDone == true && player4Answer.Equals(answer) == false)
                    {
                        if (player4Answer == "A")
                        {
                            spriteBatch.Draw(bubbleAFail, pBubbleRec4, Color.White);
                        }
                        else if (player4Answer == "B")
                        {
                            spriteBatch.Draw(bubbleBFail, pBubbleRec4, Color.White);
                        }
                        else if (player4Answer == "X")
                        {
                            spriteBatch.Draw(bubbleXFail, pBubbleRec4, Color.White);
                        }
                        else if (player4Answer == "Y")
                        {
                            spriteBatch.Draw(bubbleYFail, pBubbleRec4, Color.White);
                        }
                    }
                    else if (player4Done == true)
                    {
                        if (player4Answer == "A")
                        {
                            spriteBatch.Draw(bubbleA, pBubbleRec4, Color.White);
                        }
                        else if (player4Answer == "B")
                        {
                            spriteBatch.Draw(bubbleB, pBubbleRec4, Color.White);
                        }
                        else if (player4Answer == "X")
                        {
                            spriteBatch.Draw(bubbleX, pBubbleRec4, Color.White);
                        }
                        else if (player4Answer == "Y")
                        {
                            spriteBatch.Draw(bubbleY, pBubbleRec4, Color.White);
                        }
                    }
                }
            }

            // True/false branch. currentQuest indexes the true/false lists here, and the same
            // three per-player cases apply with TRUE and FALSE bubbles.
            if (trueFalseQuestion == true)
            {
                if (allPlayersDone == false)
                {
                    spriteBatch.Draw(trueFalseQuests[currentQuest], rec, Color.White);
                }
                else if (allPlayersDone == true)
                {
                    spriteBatch.Draw(trueFalseAnswers[currentQuest], rec, Color.White);
                }

                if (playerManagerInterface.GetPlayerManager.player1Playing == true)
                {
                    if (allPlayersDone == true && player1Answer.Equals(answer) == true)
                    {
                        // Any answer other than TRUE draws the false bubble, since in this mode
                        // Update records only TRUE or FALSE.
                        if (player1Answer == "TRUE")
                        {
                            spriteBatch.Draw(bubbleTrueWin, pBubbleRec1, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(bubbleFalseWin, pBubbleRec1, Color.White);
                        }
                        // One-time credit per round, guarded the same way as in the
                        // multiple-choice branch.
                        if (p1Rewarded == false)
                        {
                            playerManagerInterface.GetPlayerManager.player1.points += reward;
                            p1Rewarded = true;
                        }
                    }
                    else if (allPlayersDone == true && player1Answer.Equals(answer) == false)
                    {
                        if (player1Answer == "TRUE")
                        {
                            spriteBatch.Draw(bubbleTrueFail, pBubbleRec1, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(bubbleFalseFail, pBubbleRec1, Color.White);
                        }
                    }
                    else if (player1Done == true)
                    {
                        if (player1Answer == "TRUE")
                        {
                            spriteBatch.Draw(bubbleTrue, pBubbleRec1, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(bubbleFalse, pBubbleRec1, Color.White);
                        }
                    }                    
                }

                // Same true/false cases, for player 2.
                if (playerManagerInterface.GetPlayerManager.player2Playing == true)
                {
                    if (allPlayersDone == true && player2Answer.Equals(answer) == true)
                    {
                        if (player2Answer == "TRUE")
                        {
                            spriteBatch.Draw(bubbleTrueWin, pBubbleRec2, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(bubbleFalseWin, pBubbleRec2, Color.White);
                        }
                        if (p2Rewarded == false)
                        {
                            playerManagerInterface.GetPlayerManager.player2.points += reward;
                            p2Rewarded = true;
                        }
                    }
                    else if (allPlayersDone == true && player2Answer.Equals(answer) == false)
                    {
                        if (player2Answer == "TRUE")
                        {
                            spriteBatch.Draw(bubbleTrueFail, pBubbleRec2, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(bubbleFalseFail, pBubbleRec2, Color.White);
                        }
                    }
                    else  if (player2Done == true)
                    {
                        if (player2Answer == "TRUE")
                        {
                            spriteBatch.Draw(bubbleTrue, pBubbleRec2, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(bubbleFalse, pBubbleRec2, Color.White);
                        }
                    }
                }

                // Same true/false cases, for player 3.
                if (playerManagerInterface.GetPlayerManager.player3Playing == true)
                {
                    if (allPlayersDone == true && player3Answer.Equals(answer) == true)
                    {
                        if (player3Answer == "TRUE")
                        {
                            spriteBatch.Draw(bubbleTrueWin, pBubbleRec3, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(bubbleFalseWin, pBubbleRec3, Color.White);
                        }
                        if (p3Rewarded == false)
                        {
                            playerManagerInterface.GetPlayerManager.player3.points += reward;
                            p3Rewarded = true;
                        }
                    }
                    else if (allPlayersDone == true && player3Answer.Equals(answer) == false)
                    {
                        if (player3Answer == "TRUE")
                        {
                            spriteBatch.Draw(bubbleTrueFail, pBubbleRec3, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(bubbleFalseFail, pBubbleRec3, Color.White);
                        }
                    }
                    else if (player3Done == true)
                    {
                        if (player3Answer == "TRUE")
                        {
                            spriteBatch.Draw(bubbleTrue, pBubbleRec3, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(bubbleFalse, pBubbleRec3, Color.White);
                        }
                    }
                }

                // Same true/false cases, for player 4.
                if (playerManagerInterface.GetPlayerManager.player4Playing == true)
                {
                    if (allPlayersDone == true && player4Answer.Equals(answer) == true)
                    {
                        if (player4Answer == "TRUE")
                        {
                            spriteBatch.Draw(bubbleTrueWin, pBubbleRec4, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(bubbleFalseWin, pBubbleRec4, Color.White);
                        }
                        if (p4Rewarded == false)
                        {
                            playerManagerInterface.GetPlayerManager.player4.points += reward;
                            p4Rewarded = true;
                        }
                    }
                    else if (allPlayersDone == true && player4Answer.Equals(answer) == false)
                    {
                        if (player4Answer == "TRUE")
                        {
                            spriteBatch.Draw(bubbleTrueFail, pBubbleRec4, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(bubbleFalseFail, pBubbleRec4, Color.White);
                        }
                    }
                    else if (player4Done == true)
                    {
                        if (player4Answer == "TRUE")
                        {
                            spriteBatch.Draw(bubbleTrue, pBubbleRec4, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(bubbleFalse, pBubbleRec4, Color.White);
                        }
                    }
                }              
            }
            // End submits everything drawn since Begin. The early return for an idle quiz comes
            // before Begin, so the batch is never left open.
            spriteBatch.End();
        }

        /// <summary>
        /// Projects a world position, raised by yPos, onto the screen using the camera's current
        /// view and projection with an identity world matrix, then drops the depth. modelPosition
        /// is a struct copy, so the caller's vector is not changed. The viewport used is the one
        /// copied in the constructor.
        /// </summary>
        public Vector2 Get2Dfrom3D(Vector3 modelPosition, float yPos)
        {
            modelPosition.Y = modelPosition.Y + yPos;
            Vector3 screenPosition = viewport.Project(modelPosition, cameraInterface.GetCamera.projection, cameraInterface.GetCamera.view, Matrix.Identity);

            return new Vector2(screenPosition.X, screenPosition.Y);
        }

        /// <summary>
        /// Starts a round. The reward grows by 100 per level, so level 0 gives 1000 and level 5
        /// gives 1500. It does not reset any flags itself and relies on Update having run its idle
        /// branch since the previous round.
        /// </summary>
        public void StartQuiz(int levelNumber)
        {
            questing = true;
            reward = 1000 + levelNumber*100;
            GetQuestion();            
        }
        
        /// <summary>
        /// Picks a random question not yet asked, repeating draws until one is found, and sets
        /// trueFalseQuestion, currentQuest and answer together so that Draw and the answer check
        /// agree.
        /// </summary>
        private void GetQuestion()
        {
            bool gotQuest = false;

            // Both pools are refilled only when both are exhausted. If only one is used up, the
            // loop below keeps drawing until it lands on the other, e.g. with all 4 true/false
            // asked, every roll of 67 to 99 just repeats.
            if (askedAlt.Count >= multiQuests.Count && askedToF.Count >= trueFalseQuests.Count)
            {
                askedAlt.Clear();
                askedToF.Clear();
            }

            do
            {
                // Next(1, 100) returns 1 to 99. Values 1 to 66 (66 of 99, two thirds) choose
                // multiple choice, and 67 to 99 (33 of 99, one third) choose true/false.
                int multiOrTf = random.Next(1, 100);
                if (multiOrTf < 67)       // normal multiple questions
                {                    
                    // The flag is written on every attempt, but the successful attempt writes it
                    // last, so it ends up matching currentQuest.
                    trueFalseQuestion = false;
                    int newQuesto = random.Next(0, multiQuests.Count);

                    // An index already asked is rejected, and the whole draw, including the type
                    // roll, is repeated.
                    if (!askedAlt.Contains(newQuesto))
                    {
                        currentQuest = newQuesto;
                        askedAlt.Add(newQuesto);
                        answer = multiButton[newQuesto];
                        gotQuest = true;
                    }                    
                }
                else if (multiOrTf > 66)  // True False questions
                {
                    // This branch runs for every roll of 67 or more, and it sets the flag on each
                    // attempt just as the multiple-choice branch does.
                    trueFalseQuestion = true;
                    int newQuesto = random.Next(0, trueFalseQuests.Count);

                    if (!askedToF.Contains(newQuesto))
                    {
                        currentQuest = newQuesto;
                        askedToF.Add(newQuesto);
                        answer = trueFalseButton[newQuesto];
                        gotQuest = true;
                    }                    
                }
            }
            while (!gotQuest);
        }
    }
}
