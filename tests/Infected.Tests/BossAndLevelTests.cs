using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Infected.Tests
{
    // Jobs 16-19 (quests, the boss, after a boss, the ending) and issue 5 (EnemyManager), played
    // in a game started through the menus. The players' weapons cure a bacterium through
    // EnemyBacteria.Injure and hurt the boss through EnemyBoss.Injure; where a test calls these
    // itself, it stands in for the fighting.
    public class BossAndLevelTests
    {
        // Job 16, two players: each gains the primary quest, then the secondary one from the quest
        // item, and a card shows when each is gained and when each is done.
        [Fact]
        public void QuestsAreGainedAndDoneWithTheirCards()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0, 0);
                EnemyManagerInterface enemies = run.Service<EnemyManagerInterface>();
                CollisionDetection collision = run.Service<CollisionDetectionInterface>().GetCollisionDetection;
                GameManager gameManager = run.Component<GameManager>();
                Player p1 = run.Service<PlayerManagerInterface>().GetPlayers[0];
                Player p2 = run.Service<PlayerManagerInterface>().GetPlayers[1];
                // The card timers are private GameManager fields read by name, so renaming one
                // breaks this test only when it runs, not when it compiles.
                Func<string, int> card = name => GameRun.Field<int>(gameManager, name);

                // From level 2 on the game asks for a secondary quest item whenever a player has
                // no secondary quest; ask in level 1 rather than beat a boss first.
                collision.inactiveQu = true;

                // A few seconds in, both players gain the first primary quest (cure 10 bacteria).
                yield return () => p1.pQuestGained && p2.pQuestGained && card("guiPQuestFeedbackTimer") > 0;
                Assert.Equal(1, p1.pQuest);
                Assert.Equal(1, p2.pQuest);

                // The quest item appears; player 1 reaches it (it may come down on any ledge) and
                // both gain the secondary quest it draws.
                PowerUp item = collision.powerUps.quest;
                // Health is refilled every frame so the bacteria's bites cannot end the game
                // first. Player 1 is moved onto the item only while it is active, so after the
                // pickup nobody moves the player.
                yield return () =>
                {
                    p1.health = p1.maxHealth;
                    p2.health = p2.maxHealth;
                    if (item.active)
                        p1.position = item.position;
                    return p1.sQuestGained && p2.sQuestGained && card("guiSQuestFeedbackTimer") > 0;
                };
                // Picking the item up deactivates it, and both players share the secondary quest
                // it drew.
                Assert.False(item.active);
                Assert.Equal(p1.sQuest, p2.sQuest);

                // The secondary quest's own count (coins, health packs, ... by the draw) reaches
                // its goal: done, with its card. (Quest 2 turns into quest 3 on its first frame,
                // with a goal of its own, so the count follows the goal.)
                // The bacteria keep biting meanwhile; the players are kept well so the game goes on.
                yield return () =>
                {
                    foreach (Player p in new[] { p1, p2 })
                    {
                        p.health = p.maxHealth;
                        if (p.sQuestGained)
                            p.sQuestConvertCount = p.sQuestGoal;
                    }
                    return p1.sQuestFinished && p2.sQuestFinished && card("guiSQuestRewardFeedbackTimer") < 120;
                };
                // Finishing the secondary quest clears sQuestGained.
                Assert.False(p1.sQuestGained);

                // The players cure 10 bacteria: the primary quest is done, with its card.
                foreach (EnemyBacteria bacterium in enemies.GetEnemyBacList.Take(10))
                    bacterium.Injure(1000, 1, 1);
                yield return () => p1.pQuestFinished && p2.pQuestFinished && card("guiPQuestRewardFeedbackTimer") < 120;
                // A finished primary quest moves both players on to quest 2.
                Assert.Equal(2, p1.pQuest);
                Assert.Equal(2, p2.pQuest);
            }
        }

        // Job 17, one player: cured bacteria wear the boss down, its gas infecting some again;
        // once it is hurt and the area clear, the teleport takes the player to the arena, where
        // the boss lands (stunning), walks, spits and charges; when it dies the bacteria dance.
        // Issue 5's boss walk, charge and spit, and the cured bacteria wearing it down, are here.
        [Fact]
        public void FriendlyBacteriaWearTheBossDownTheTeleportLeadsToItsFightAndItsDeathMakesThemDance()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0);
                EnemyManagerInterface enemies = run.Service<EnemyManagerInterface>();
                CollisionDetection collision = run.Service<CollisionDetectionInterface>().GetCollisionDetection;
                Camera camera = run.Service<CameraInterface>().GetCamera;
                Player player = run.Service<PlayerManagerInterface>().GetPlayers[0];
                EnemyBoss boss = enemies.GetEnemyBoss[0];

                foreach (EnemyBacteria bacterium in enemies.GetEnemyBacList)
                    bacterium.Injure(1000, 1, 1);
                // Waits until every bacterium shows health above zero, so the cures have taken
                // effect before the boss phase starts.
                yield return () => enemies.GetEnemyBacList.All(b => b.health > 0);

                // Nobody else touches the boss: the bacteria fly up to it and wear it down to its
                // hurt mark, and its gas infects some of them again.
                bool gassed = false;
                // With the players out of the fight, wearing the boss down takes a long time, so
                // this step gets a 90 second wait.
                run.WaitSeconds = 90;
                yield return () =>
                {
                    // The |= keeps a sighting from any frame, because the wait ends only when the
                    // boss is hurt, not at the moment of the gassing.
                    gassed |= enemies.GetEnemyBacList.Any(b => b.infected);
                    return boss.hurt;
                };
                Assert.True(gassed, "no bacterium was infected again by the boss");
                // The hurt mark means the boss has lost at least initialHealth from its maxHealth.
                Assert.True(boss.health <= boss.maxHealth - boss.initialHealth);
                Assert.True(collision.state1);

                // The player cures the gassed ones until the area is clear and the teleport opens,
                // walks into it and presses A.
                yield return CureUntil(enemies, () => collision.areaCleared && collision.teleportOn);
                // The walk aims every player at x 135 and ends as soon as everyone stands in the
                // teleport.
                yield return Walk(run, () => collision.allPlayersInTeleport, 135);
                yield return Hold(run, PlayerIndex.One, Buttons.A, () => collision.state2);
                Assert.True(player.onBossLevel);
                // The camera's bottom is set to 220 for the boss level.
                Assert.Equal(220, camera.bottom);

                // In the arena the boss shakes off its hurt and lands, stunning the player, then
                // walks up to the player, spits, and charges.
                yield return () => player.stunned;
                yield return () => boss.done;
                // The boss's x is taken after it lands, so the next step sees it walk more than 10
                // units right while clip 2 plays.
                float x = boss.position.X;
                yield return () => boss.activeAnimationClipIndex == 2 && boss.position.X > x + 10;
                yield return () => enemies.GetEnemyManager.bossSpitList.Any(s => s.active);
                yield return () => boss.charge && boss.activeAnimationClipIndex == 5;

                // The player finishes it: the bacteria and the boss dance.
                boss.Injure(boss.health);
                yield return () => collision.state3 && boss.activeAnimationClipIndex == 11;
                Assert.Empty(enemies.GetEnemyBacList);
                // All 25 level-1 bacteria move from the enemy list to the party list.
                Assert.Equal(25, enemies.GetPartyBacList.Count);
                Assert.All(enemies.GetPartyBacList, b => Assert.True(b.happydance && !b.infected));
            }
        }

        // Job 18, two players: after a boss, its scoreboard pays the winners, the quiz pays a
        // right answer, the story shows, the shop sells a weapon for 1000 points and the exit
        // teleport takes the players to level 2 with its own boss and story.
        [Fact]
        public void AfterABossScoreboardQuizShopStoryAndExitTeleportLeadToLevel2()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0, 0);
                EnemyManagerInterface enemies = run.Service<EnemyManagerInterface>();
                CollisionDetection collision = run.Service<CollisionDetectionInterface>().GetCollisionDetection;
                GameManager gameManager = run.Component<GameManager>();
                Player p1 = run.Service<PlayerManagerInterface>().GetPlayers[0];
                Player p2 = run.Service<PlayerManagerInterface>().GetPlayers[1];
                EnemyBoss boss = enemies.GetEnemyBoss[0];
                PlayTests.HudLiesOnScreen(run);

                yield return BeatTheBoss(run);

                // The boss, killed where it stands (the middle), dances and takes its place: the
                // quiz opens, and the scoreboard comes up over it 8 s after the boss's death.
                // Player 1 answers right and is paid, player 2 answers wrong and is not.
                int p1Points = p1.points, p2Points = p2.points;
                Quiz quiz = collision.quiz;
                // No answer is pressed until the quiz's input delay passes 1000.
                yield return () => quiz.questing && GameRun.Field<float>(quiz, "delayInputTimer") > 1000;
                string answer = GameRun.Field<string>(quiz, "answer");
                yield return Hold(run, PlayerIndex.One, AnswerButton(answer), () => quiz.player1Done);
                // WrongAnswer always gives a button that differs from AnswerButton(answer).
                yield return Hold(run, PlayerIndex.Two, AnswerButton(WrongAnswer(answer)), () => quiz.player2Done);
                yield return () => quiz.allPlayersDone && quiz.p1Rewarded;
                Assert.False(quiz.p2Rewarded);
                yield return () => GameRun.Field<float>(quiz, "gT") > 1000;
                yield return Hold(run, PlayerIndex.One, Buttons.A, () => GameRun.Field<bool>(quiz, "player1Quit"));
                yield return Hold(run, PlayerIndex.Two, Buttons.A, () => quiz.done);
                Assert.False(quiz.questing);

                // The scoreboard's winners (player 1 cured all, ties go to the first) get 100
                // points a table; A from both closes it.
                yield return () => collision.score.active && collision.score.done;
                ScoreboardLiesOnScreen(run, collision.score);
                // The 300 is 100 points for each of the three scoreboard tables (converted,
                // collected, healed), all won by player 1.
                Assert.True(p1.points - p1Points >= 1100 + 300, "player 1 won " + (p1.points - p1Points) + " points in the quiz and on the scoreboard");
                // Player 2's points stay the same: player 2 won no quiz pay and, because ties go
                // to player 1, no table.
                Assert.Equal(p2Points, p2.points);
                // Player 1's A must be recorded before player 2 presses. A single press from both
                // at once could not show that each is counted.
                yield return Hold(run, PlayerIndex.One, Buttons.A, () => collision.pressed[0]);
                yield return Hold(run, PlayerIndex.Two, Buttons.A, () => !collision.score.active);

                // The story of the next level shows and the exit teleport opens.
                yield return () => collision.teleportOn;
                Assert.True(GameRun.Field<bool>(collision, "showStory"));
                Assert.Equal("Textures/stories/story_level1", GameRun.Field<Texture2D>(collision, "bossStory").Name);

                // The shop at the boss: player 1 (1000 points or more) buys poison with X,
                // player 2 cannot pay.
                WeaponShop shop = collision.weaponShop;
                // Both players walk to the boss's x, where the shop is, until both are shopping.
                yield return Walk(run, () => shop.playerShopping[0] && shop.playerShopping[1], boss.position.X, boss.position.X);
                yield return () => GameRun.Field<float>(shop, "buyDelayTimer") > 2000;
                // Points are taken again because the quiz and the scoreboard have paid since the
                // last snapshot.
                p1Points = p1.points;
                int p2State = p2.currentState;
                yield return Hold(run, PlayerIndex.One, Buttons.X, () => shop.playerBought[0]);
                yield return Hold(run, PlayerIndex.Two, Buttons.X, () => shop.playerBuyFailed[1]);
                // Only the purchase changes player 1's state, and it costs exactly 1000. Player
                // 2's state is left as it was.
                Assert.Equal(3, p1.currentState);
                Assert.Equal(p1Points - 1000, p1.points);
                Assert.Equal(p2State, p2.currentState);

                // Both in the exit teleport: level 2, its story and its boss.
                yield return Walk(run, () => collision.levelNumber == 2, 175, 175);
                // Two frames pass so the new level's boss and story are built before the checks.
                yield return run.Frames(2);
                Assert.False(collision.state3);
                Assert.Equal(2, enemies.GetEnemyBoss[0].bossType);
                Assert.Equal("The Jumper", GameRun.Field<string>(gameManager, "bossName"));
                Assert.Equal("Textures/stories/story_level2", GameRun.Field<Texture2D>(collision, "bossStory").Name);
                Assert.Equal(25, enemies.GetEnemyBacList.Count);
            }
        }

        // Job 19, two players: the tenth boss's death brings "You won" and fireworks, the exit
        // teleport the credits over six infected bacteria; cured, "Thank You for Playing" shows
        // and then the game-over menu.
        [Fact]
        public void TheTenthBossDeathLeadsToTheEndingAndTheGameOverMenu()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0, 0);
                EnemyManagerInterface enemies = run.Service<EnemyManagerInterface>();
                CollisionDetection collision = run.Service<CollisionDetectionInterface>().GetCollisionDetection;
                GameManager gameManager = run.Component<GameManager>();
                List<Player> players = run.Service<PlayerManagerInterface>().GetPlayers;

                // Level 10 and its boss, as the exit teleport of level 9 builds them (the teleports
                // from level to level are the next test's).
                collision.levelNumber = 10;
                // The new boss keeps the removed boss's height, so it stands on the floor of the
                // arena the players will reach.
                float y = enemies.GetEnemyBoss[0].position.Y;
                enemies.GetEnemyBoss.RemoveAt(0);
                enemies.GetEnemyManager.CreateBoss(y, 10);
                Assert.True(enemies.GetEnemyBoss[0].lastBoss);

                yield return BeatTheBoss(run);

                // "You won" and fireworks; no quiz after the last boss.
                yield return () => collision.gameWon;
                // The fireworks list is a private SpriteEffect field read by name.
                List<FireworksEmitter> fireworks = GameRun.Field<List<FireworksEmitter>>(run.Component<SpriteEffect>(), "fireworksList");
                yield return () => fireworks.Any(f => f.active);
                yield return () => collision.quiz.done;
                Assert.False(collision.quiz.questing);

                // Down from the ledges the arena put them on, into the exit teleport under one:
                // the credits come over six infected bacteria.
                yield return Walk(run, () => players[0].position.Y < 230 && players[1].position.Y < 230, 100, 100);
                yield return Walk(run, () => collision.gameOver, 175, 175);
                Assert.False(collision.gameWon);
                Assert.Equal(6, enemies.GetEnemyBacList.Count);
                Assert.All(enemies.GetEnemyBacList, b => Assert.True(b.infected));
                Assert.Equal(6, GameManager.creditBubbles.Count);

                // The players cure them: "Thank You for Playing", then the game-over menu.
                foreach (EnemyBacteria bacterium in enemies.GetEnemyBacList)
                    bacterium.Injure(bacterium.health, 1, 4);
                yield return () => GameRun.Field<float>(gameManager, "allOverTimer") > 100;
                // The game-over menu shows with the game paused.
                yield return () => run.Paused && run.Menu.menuName == "gameOver";
            }
        }

        // Issue 5: in a new game 25 bacteria (every fifth super) and boss 1 stand in level 1; an
        // infected bacterium near a player chases and hurts it; cured, it follows the player
        // while the secondary quest to gather friendly bacteria is on.
        [Fact]
        public void BacteriaAndBossStandInLevel1InfectedChaseAndHurtCuredFollow()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0);
                EnemyManagerInterface enemies = run.Service<EnemyManagerInterface>();
                GameManager gameManager = run.Component<GameManager>();
                Player player = run.Service<PlayerManagerInterface>().GetPlayers[0];

                List<EnemyBacteria> bacteria = enemies.GetEnemyBacList;
                Assert.Equal(25, bacteria.Count);
                // Bacteria 0, 5, 10, 15 and 20 are super and the rest are not.
                Assert.Equal(Enumerable.Range(0, 25).Select(i => i % 5 == 0), bacteria.Select(b => b.super));
                Assert.All(bacteria, b => Assert.True(b.infected && b.position.X > -190 && b.position.X < 198 && b.position.Y > 9 && b.position.Y < 211,
                    "bacterium at " + b.position));
                EnemyBoss boss = Assert.Single(enemies.GetEnemyBoss);
                Assert.Equal(1, boss.bossType);
                // Boss 1 stands on the level-1 arena floor at y 229, the first of the floors 440
                // apart checked in EachLevelUpToTheTenthHasItsOwnBoss.
                Assert.Equal(new Vector3(0, 229, 0), boss.position);
                Assert.False(boss.lastBoss);
                Assert.Equal("The Gasbag", GameRun.Field<string>(gameManager, "bossName"));

                // One comes within reach of the player: it chases and bites.
                EnemyBacteria chaser = bacteria[1];
                // The bacterium is placed 60 units right of the player and 10 units up, within the
                // range at which it picks a target.
                chaser.position = player.position + new Vector3(60, 10, 0);
                int health = player.health;
                yield return () => chaser.target == player;
                yield return () => player.health < health && chaser.attacking;

                // Cured while the secondary quest to gather friendly bacteria is on, it follows the
                // player who walks away.
                player.sQuest = 3;
                player.sQuestGained = true;
                chaser.position = player.position;
                chaser.Injure(1000, 1, 1);
                yield return () => chaser.followPlayer;
                Vector3 start = chaser.position;
                // The player is aimed 80 units left but stops at 60, so the bacterium has to
                // follow.
                yield return Walk(run, () => player.position.X < start.X - 60, start.X - 80);
                // The 60 frames give the bacterium time to catch up before the distance is
                // checked.
                yield return run.Frames(60);
                Assert.True(Vector3.Distance(chaser.position, player.position) < 25, "the cured bacterium stayed " + Vector3.Distance(chaser.position, player.position) + " away");
                Assert.True(chaser.position.X < start.X - 40);

                // The README's V key: a level's worth of physical XP for player 1, once a press.
                int level = player.levelPhysical;
                // One press must raise the level by exactly one, not once for every frame the key
                // is held.
                yield return run.Key("v");
                Assert.Equal(level + 1, player.levelPhysical);
            }
        }

        // Job 18, three players: the scoreboard counts hundreds of coins to the end, and of two
        // players tied on coins neither wins when a third has more.
        [Fact]
        public void TheScoreboardCountsHundredsAndOnlyTheMostWin()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0, 0, 0);
                CollisionDetection collision = run.Service<CollisionDetectionInterface>().GetCollisionDetection;
                List<Player> players = run.Service<PlayerManagerInterface>().GetPlayers;
                yield return BeatTheBoss(run, () =>
                {
                    // The coins are set after the boss lands and before it dies. Players 1 and 2
                    // tie at 400, below player 3's 401.
                    players[0].coinsCollected = players[1].coinsCollected = 400;
                    players[2].coinsCollected = 401;
                });
                yield return () => collision.score.active && collision.score.done;
                // 401 checks that the count runs past the hundreds to the exact total.
                Assert.Equal(401, GameRun.Field<int[]>(collision.score, "collected")[2]);
                // There is one slot per player index. The fourth player is not playing and does
                // not win.
                Assert.Equal(new[] { false, false, true, false }, GameRun.Field<bool[]>(collision.score, "arrayCollectedWinner"));
            }
        }

        // Issue 5, two players: after each boss the exit teleport builds the next level with its
        // own boss on its arena floor, up to the tenth, the last.
        [Fact]
        public void EachLevelUpToTheTenthHasItsOwnBoss()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0, 0);
                EnemyManagerInterface enemies = run.Service<EnemyManagerInterface>();
                CollisionDetection collision = run.Service<CollisionDetectionInterface>().GetCollisionDetection;
                GameManager gameManager = run.Component<GameManager>();
                List<Player> players = run.Service<PlayerManagerInterface>().GetPlayers;

                for (int level = 2; level <= 10; level++)
                {
                    // A boss beaten and its quiz over (job 18's test plays them), both players
                    // stand in the exit teleport.
                    collision.state3 = true;
                    collision.quiz.done = true;
                    // C# shares a for loop's variable across all its iterations, so the lambda
                    // captures this copy instead.
                    int next = level;
                    yield return () =>
                    {
                        // Once the level changes, the players are no longer moved.
                        if (collision.levelNumber == next)
                            return true;
                        // Both players are put in the middle of the exit teleport's box on every
                        // frame until the level changes.
                        Vector3 exit = (collision.bbTeleport2.Min + collision.bbTeleport2.Max) / 2;
                        players[0].position = exit;
                        players[1].position = exit;
                        return false;
                    };
                    yield return run.Frames(2);
                    EnemyBoss boss = Assert.Single(enemies.GetEnemyBoss);
                    Assert.Equal(level, boss.bossType);
                    // Arena floors are 440 apart: level 2's boss stands at 669 and level 10's at
                    // 4189.
                    Assert.Equal(229 + 440 * (level - 1), boss.position.Y);
                    Assert.Equal(level == 10, boss.lastBoss);
                    // bossNames is indexed from zero, so level n's name is at n - 1.
                    Assert.Equal(enemies.GetEnemyManager.bossNames[level - 1], GameRun.Field<string>(gameManager, "bossName"));
                }
            }
        }

        // The quickest way from a new game through a boss (job 17's test plays it all): the
        // players cure every bacterium and hit the boss to its hurt mark, so more than 20 bacteria
        // turn up friendly at once (the area must clear though the count passes 20 in one step);
        // they cure any the boss gasses again, walk into the teleport, and in the arena kill the
        // boss as soon as it fights (after beforeTheKill, if given).
        static IEnumerable<object> BeatTheBoss(GameRun run, Action beforeTheKill = null)
        {
            EnemyManagerInterface enemies = run.Service<EnemyManagerInterface>();
            CollisionDetection collision = run.Service<CollisionDetectionInterface>().GetCollisionDetection;
            EnemyBoss boss = enemies.GetEnemyBoss[0];
            // Only players who are playing walk, each aimed at x 135 by its own PlayerIndex.
            int players = run.Service<PlayerManagerInterface>().GetPlayers.Count(p => p.isPlaying);

            foreach (EnemyBacteria bacterium in enemies.GetEnemyBacList)
                bacterium.Injure(1000, 1, 1);
            yield return () => enemies.GetEnemyBacList.All(b => b.health > 0);
            // A hit of initialHealth drops the boss to its hurt mark, maxHealth - initialHealth.
            boss.Injure(boss.initialHealth);
            yield return CureUntil(enemies, () => collision.areaCleared && collision.teleportOn);
            yield return Walk(run, () => collision.state2, Enumerable.Repeat(135f, players).ToArray());
            yield return () => boss.done;
            // beforeTheKill runs after the boss has landed and before the killing hit, while the
            // scoreboard's counts can still be changed.
            beforeTheKill?.Invoke();
            boss.Injure(boss.health);
            yield return () => collision.state3;
        }

        // The players cure every infected bacterium until the condition holds.
        static IEnumerable<object> CureUntil(EnemyManagerInterface enemies, Func<bool> until)
        {
            yield return () =>
            {
                // The cures repeat every frame because the boss's gas can infect bacteria again at
                // any time.
                foreach (EnemyBacteria bacterium in enemies.GetEnemyBacList.Where(b => b.infected))
                    bacterium.Injure(1000, 1, 1);
                return until();
            };
        }

        // Walks players One, Two, ... with the left stick toward their x until the condition holds.
        static IEnumerable<object> Walk(GameRun run, Func<bool> until, params float[] x)
        {
            List<Player> players = run.Service<PlayerManagerInterface>().GetPlayers;
            yield return () =>
            {
                // x[i] steers PlayerIndex i. Players beyond x.Length are left alone.
                for (int i = 0; i < x.Length; i++)
                {
                    float dx = x[i] - players[i].position.X;
                    // Within 2 units the stick is let go so the player does not swing back and
                    // forth. For example, aiming at 135 from 130 gives dx 5 and a full right stick
                    // (1, 0).
                    run.Pads.SetStick((PlayerIndex)i, false, Math.Abs(dx) < 2 ? Vector2.Zero : new Vector2(Math.Sign(dx), 0));
                }
                return until();
            };
            // The sticks are released so no player keeps walking into the next step.
            for (int i = 0; i < x.Length; i++)
                run.Pads.SetStick((PlayerIndex)i, false, Vector2.Zero);
        }

        // Issue 13: the scoreboard's headers, each player's numbers and "press A" lie inside the screen.
        static void ScoreboardLiesOnScreen(GameRun run, Score score)
        {
            SpriteFont font = GameRun.Field<SpriteFont>(score, "font");
            float scale = GameRun.Field<float>(score, "scale");
            void Inside(string field, Vector2 at, string text)
            {
                PlayTests.OnScreen(run, field + " '" + text + "'", at, font.MeasureString(text) * scale);
            }

            Inside("headerConvertedPos", GameRun.Field<Vector2>(score, "headerConvertedPos"), GameRun.Field<string>(score, "strMostEnemiesConverted"));
            Inside("headerCollectedPos", GameRun.Field<Vector2>(score, "headerCollectedPos"), GameRun.Field<string>(score, "strMostCollected"));
            Inside("headerHealedPos", GameRun.Field<Vector2>(score, "headerHealedPos"), GameRun.Field<string>(score, "strMostHealed"));
            Inside("aToContinuePos", GameRun.Field<Vector2>(score, "aToContinuePos"), GameRun.Field<string>(score, "strPressA"));
            // Each playing player's three numbers are checked in scoreboard order.
            foreach (int player in score.playerOrder)
            {
                foreach (string numbers in new[] { "convertedPosArray", "collectedPosArray", "healedPosArray" })
                    Inside(numbers, GameRun.Field<Vector2[]>(score, numbers)[player], "100");
            }
        }

        // Holds a pad's button until the game has acted on it, then lets go until the game sees it
        // up (on a busy machine several updates can run between two frames).
        static IEnumerable<object> Hold(GameRun run, PlayerIndex player, Buttons button, Func<bool> done)
        {
            // This is the game's own view of the pad, used to learn when it sees the button
            // released.
            GamePadController pad = run.Service<PlayerManagerInterface>().GetPlayerManager.controllers[(int)player];
            run.Pads.Set(player, button, true);
            yield return done;
            run.Pads.Set(player, button, false);
            // Waiting for the release means the next Hold on this button is seen as a fresh press.
            yield return () => pad.gamePadState.IsButtonUp(button);
        }

        static Buttons AnswerButton(string answer)
        {
            switch (answer)
            {
                case "B": case "FALSE": return Buttons.B;
                case "X": return Buttons.X;
                case "Y": return Buttons.Y;
                // Any other answer, "A" among them, maps to the A button.
                default: return Buttons.A;
            }
        }

        static string WrongAnswer(string answer)
        {
            // "A" for an answer of B or FALSE and "B" for anything else, so the button never
            // matches AnswerButton(answer).
            return answer == "B" || answer == "FALSE" ? "A" : "B";
        }
    }
}
