using System;
using System.Collections.Generic;
using System.Diagnostics;
using Xunit;

namespace Infected.Tests
{
    // Where no controller is connected, pads One and Two are played from the keyboard
    // (README's map), so two players can join, ready and start from one keyboard.
    public class KeyboardPadTests
    {
        static IEnumerable<object> Key(GameRun run, string key)
        {
            Process.Start("xdotool", "keydown " + key).WaitForExit();
            yield return run.Frames(6);
            Process.Start("xdotool", "keyup " + key).WaitForExit();
            yield return run.Frames(6);
        }

        [Fact]
        public void TwoPlayersJoinReadyAndStartFromTheKeyboard()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return () => run.Menu != null && run.Menu.menuName == "start";
                yield return Key(run, "Return");
                Menu menu = run.Menu;
                yield return () => menu.menuName == "newStartMenu";
                // Both join with A (E, .); pad Two picks the next weapon with D-pad up (F7);
                // both ready with A. The game starts one second after all who joined are ready.
                yield return Key(run, "e");
                yield return Key(run, "period");
                yield return Key(run, "F7");
                yield return Key(run, "e");
                yield return Key(run, "period");
                ReadyToPlayMenu ready = run.Component<ReadyToPlayMenu>();
                yield return () => ready.active && ready.loadingFinished;
                Assert.Equal(1, menu.player1StartWeapon);
                Assert.Equal(2, menu.player2StartWeapon);
                yield return Key(run, "period");
                yield return () => !ready.active && !run.Paused;
                List<Player> players = run.Service<PlayerManagerInterface>().GetPlayers;
                Assert.Equal(new[] { true, true, false, false }, players.ConvertAll(p => p.isPlaying));
            }
        }
    }
}
