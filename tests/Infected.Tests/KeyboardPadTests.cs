using System;
using System.Collections.Generic;
using Xunit;

namespace Infected.Tests
{
    // Where no controller is connected, pads One and Two are played from the keyboard
    // (README's map), so two players can join, ready, start and play from one keyboard.
    public class KeyboardPadTests
    {
        [Fact]
        public void TwoPlayersJoinReadyStartMoveJumpAttackAndPauseFromTheKeyboard()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return () => run.Menu != null && run.Menu.menuName == "start";
                // Return on the main menu chooses New Game, the first item.
                yield return run.Key("Return");
                // The same Menu object stays in place while its menuName changes, so it is
                // captured once here.
                Menu menu = run.Menu;
                yield return () => menu.menuName == "newStartMenu";
                // Both join with A (E, .); pad Two picks the next weapon with D-pad up (F7);
                // both ready with A. The game starts one second after all who joined are ready.
                yield return run.Key("e");
                yield return run.Key("period");
                yield return run.Key("F7");
                yield return run.Key("e");
                yield return run.Key("period");
                ReadyToPlayMenu ready = run.Component<ReadyToPlayMenu>();
                yield return () => ready.active && ready.loadingFinished;
                // Pad One kept weapon 1; pad Two's single F7 press moved it up to 2.
                Assert.Equal(1, menu.player1StartWeapon);
                Assert.Equal(2, menu.player2StartWeapon);
                // A on pad Two (period) is what leaves the loading screen here.
                yield return run.Key("period");
                yield return () => !ready.active && !run.Paused;
                List<Player> players = run.Service<PlayerManagerInterface>().GetPlayers;
                // Only the two pads that joined are playing; players 3 and 4 are not.
                Assert.Equal(new[] { true, true, false, false }, players.ConvertAll(p => p.isPlaying));

                // Each player: left stick right, A, right stick right, then Start.
                string[][] keys = { new[] { "d", "e", "l", "3" }, new[] { "Next", "period", "F10", "Insert" } };
                for (int i = 0; i < 2; i++)
                {
                    Player player = players[i];
                    // X is taken before moving; the player must travel more than 10 units right.
                    float x = player.position.X;
                    yield return While(keys[i][0], () => player.position.X > x + 10);
                    // Waits for a landing, so the jump starts from the ground.
                    yield return () => !player.inAir;
                    yield return While(keys[i][1], () => player.jumping && player.inAir);
                    yield return () => !player.inAir;
                    yield return While(keys[i][2], () => player.attacking);
                    yield return run.Key(keys[i][3]);
                    // Key has already waited 12 frames after Start, so the pause has taken effect.
                    Assert.True(run.Paused);
                    Assert.Equal("pause", run.Menu.menuName);
                    yield return run.Key("Return");
                    Assert.False(run.Paused);
                }
            }

            // Holds a key down until the condition holds.
            IEnumerable<object> While(string key, Func<bool> condition)
            {
                GameRun.Xdotool("keydown", key);
                // The key stays held down through every frame until the condition holds.
                yield return condition;
                GameRun.Xdotool("keyup", key);
            }
        }
    }
}
