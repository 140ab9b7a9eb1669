using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Infected.Tests
{
    // Jobs 1-10: Game1 and its menus, driven through the gamepad stand-in.
    public class MenuTests
    {
        [Fact]
        public void TitleFadesInAndOutThenMainMenuOpensWithMusic()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                byte brightest = 0, darkestAfter = 255;
                yield return () =>
                {
                    byte shade = GameRun.Field<Color>(run.Game1, "titleScreenColor").R;
                    brightest = Math.Max(brightest, shade);
                    if (brightest > 250)
                        darkestAfter = Math.Min(darkestAfter, shade);
                    return run.Component<Menu>() != null;
                };
                Assert.True(brightest > 250, "the title faded in to " + brightest);
                Assert.True(darkestAfter < 20, "the title faded out to " + darkestAfter);
                Menu menu = run.Component<Menu>();
                Assert.Equal("start", menu.menuName);
                yield return run.Frames(2);
                Assert.Equal(new[] { "New Game", "Abilities", "Help and Options", "Quit Game", "Buy Full Version" },
                    GameRun.Field<string[]>(menu, "menuItems"));
                Sounds sounds = run.Service<SoundInterface>().GetSounds;
                yield return () => MediaPlayer.State == MediaState.Playing;
                Assert.Same(sounds.menuSong, sounds.currentSong);
            }
        }
    
        [Fact]
        public void NewGameTwoPadsJoinPickWeaponsAndPlayAfterLoading()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0, 2);
                PlayerManagerInterface players = run.Service<PlayerManagerInterface>();
                Assert.Equal(new[] { true, true, false, false }, players.GetPlayers.ConvertAll(p => p.isPlaying));
                Sounds sounds = run.Service<SoundInterface>().GetSounds;
                yield return () => sounds.state == 2 && sounds.changed;
                Assert.Contains(sounds.currentSong, new[] { sounds.chill1, sounds.super, sounds.warning });
            }
        }
    }
}
