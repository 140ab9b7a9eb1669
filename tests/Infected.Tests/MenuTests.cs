/*
 * Drives Game1 through its menus with GameRun, one game process per test, each test being a local
 * iterator script that yields wait conditions and sub-scripts such as Press, Key, Choose and
 * StartGame, stepped once per drawn frame. Assertions read state through public members, game
 * services, components and, by reflection, private fields such as menuItems, paused and strLocked.
 * Most scripts first wait for the start menu, or go through StartGame or LoadGame, because menus
 * exist only after the title screen. The only state the tests share is startItems, the main menu
 * as it should look whenever it is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Infected.Stubs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Infected.Tests
{
    // Jobs 1-10: Game1 and its menus, driven through the gamepad stand-in.
    public class MenuTests
    {
        /// <summary>
        /// Main menu items in display order; tests compare Items against this after backing out of
        /// a sub-menu or game, and Choose and wrap-around traces depend on this order.
        /// </summary>
        static readonly string[] startItems = { "New Game", "Abilities", "Help and Options", "Quit Game", "Buy Full Version" };

        [Fact]
        public void TitleFadesInAndOutThenMainMenuOpensWithMusic()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                // brightest keeps the peak red of the title colour; darkestAfter only starts
                // tracking once that peak passes 250, so it measures the fade-out, not the dark
                // start; shades 0, 128, 255, 90, 10 give brightest 255 and darkestAfter 10.
                byte brightest = 0, darkestAfter = 255;
                // The condition samples the title shade as a side effect on every frame it is
                // polled, and returns true once a Menu component exists, ending the wait.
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
                // menuItems is read two frames after the menu component appears rather than on the
                // frame it is added.
                yield return run.Frames(2);
                Assert.Equal(new[] { "New Game", "Abilities", "Help and Options", "Quit Game", "Buy Full Version" },
                    GameRun.Field<string[]>(menu, "menuItems"));
                Sounds sounds = run.Service<SoundInterface>().GetSounds;
                // Music is polled rather than asserted at once, since playback can start frames
                // after the menu opens; Assert.Same then checks the exact song object.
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
                // Pads One and Two join; pad One keeps its first weapon, and pad Two presses up
                // twice.
                yield return run.StartGame(0, 2);
                // While the game is built on its thread, the main loop draws the loading screen
                // alone, none of the components the thread replaces (this script is drawn as one).
                Assert.True(GameRun.Field<int>(run, "frame") < GameRun.Field<int>(run.Game1, "frames"), "components were drawn while the game was built");
                // Only the pads that joined, indexes 0 and 1, end up with isPlaying set.
                PlayerManagerInterface players = run.Service<PlayerManagerInterface>();
                Assert.Equal(new[] { true, true, false, false }, players.GetPlayers.ConvertAll(p => p.isPlaying));
                // Pad One kept Physical (state 1); pad Two went up twice to Poison (state 3).
                Assert.Equal(1, players.GetPlayers[0].currentState);
                Assert.Equal(3, players.GetPlayers[1].currentState);
                Sounds sounds = run.Service<SoundInterface>().GetSounds;
                // Waits for Sounds to reach state 2, play, with changed set, and then accepts any
                // one of the three play songs.
                yield return () => sounds.state == 2 && sounds.changed;
                Assert.Contains(sounds.currentSong, new[] { sounds.chill1, sounds.super, sounds.warning });
            }
        }

        // Job 2: the main menu by keyboard (through xdotool) and by pads other than One.
        [Fact]
        public void MainMenuTakesTheKeyboardAndAnyPad()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                // Keyboard trace: from New Game (index 0), Down, Down, Up goes 0 to 2 to 1, which
                // is Abilities.
                yield return () => run.Menu != null && run.Menu.menuName == "start";
                yield return run.Key("Down");
                yield return run.Key("Down");
                yield return run.Key("Up");
                Assert.Equal("Abilities", run.Items[run.Menu.SelectedIndex]);
                yield return run.Key("Return");
                Assert.Equal("abilities", run.Menu.menuName);
                // Escape leaves the abilities list for the start menu, where Up from the first
                // item wraps to the last, Buy Full Version, so the selection was back at New Game.
                yield return run.Key("Escape");
                Assert.Equal("start", run.Menu.menuName);
                yield return run.Key("Up");
                Assert.Equal("Buy Full Version", run.Items[run.Menu.SelectedIndex]);
                // Pads Four and Three move the same menu: 4 wraps to 0, then 1, then the
                // thumbstick takes it to 2, Help and Options.
                yield return run.Press(PlayerIndex.Four, Buttons.DPadDown);
                yield return run.Press(PlayerIndex.Four, Buttons.DPadDown);
                yield return run.Press(PlayerIndex.Three, Buttons.LeftThumbstickDown);
                Assert.Equal("Help and Options", run.Items[run.Menu.SelectedIndex]);
                // Pad Two's A and B open and close the options menu, so pads other than One are
                // accepted for choosing and going back too.
                yield return run.Press(PlayerIndex.Two, Buttons.A);
                Assert.Equal("options", run.Menu.menuName);
                yield return run.Press(PlayerIndex.Two, Buttons.B);
                Assert.Equal("start", run.Menu.menuName);
                Assert.Equal(startItems, run.Items);
            }
        }

        // Job 3: B unjoins a pad, and with nobody joined takes the menu back.
        [Fact]
        public void NewGameJoiningBacksOutWithB()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return () => run.Menu != null && run.Menu.menuName == "start";
                yield return run.Press(PlayerIndex.One, Buttons.A);
                Assert.Equal("newStartMenu", run.Menu.menuName);
                // Pad Two's A marks only index 1 of playerJoined; the list object read here is
                // compared again after B.
                yield return run.Press(PlayerIndex.Two, Buttons.A);
                List<bool> joined = GameRun.Field<List<bool>>(run.Menu, "playerJoined");
                Assert.Equal(new[] { false, true, false, false }, joined);
                // The first B only unjoins pad Two and stays in newStartMenu; the second, with
                // nobody joined, returns to the start menu.
                yield return run.Press(PlayerIndex.Two, Buttons.B);
                Assert.Equal(new[] { false, false, false, false }, joined);
                Assert.Equal("newStartMenu", run.Menu.menuName);
                yield return run.Press(PlayerIndex.Two, Buttons.B);
                Assert.Equal("start", run.Menu.menuName);
                Assert.Equal(startItems, run.Items);
                // Leaving the join screen must not have activated the ready-to-play screen.
                Assert.False(run.Component<ReadyToPlayMenu>().active);
            }
        }

        // Job 4.
        [Fact]
        public void AbilitiesShowsTheTwentyFourFourAtATimeAndBacksOutWithB()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return () => run.Menu != null && run.Menu.menuName == "start";
                yield return run.Choose("Abilities");
                Assert.Equal("abilities", run.Menu.menuName);
                List<string> shown = new List<string>();
                // 25 passes over 24 abilities: each pass records the selected item, then presses
                // down.
                for (int i = 0; i < 25; i++)
                {
                    Assert.Equal(4, run.Items.Length);
                    // From the main menu every ability shows unlocked, unlike the pause menu's
                    // view for a player without abilities.
                    Assert.All(GameRun.Field<bool[]>(run.Menu, "strLocked"), Assert.False);
                    if (!shown.Contains(run.Items[run.Menu.SelectedIndex]))
                        shown.Add(run.Items[run.Menu.SelectedIndex]);
                    // Held 3 frames instead of 6, so 25 presses take half as long.
                    yield return run.Press(PlayerIndex.One, Buttons.DPadDown, 3);
                }
                // 24 distinct names from 25 samples, with the selection still on the last ability
                // afterwards, means the last press did not wrap to the top; the window then shows
                // shown[20] to shown[23].
                Assert.Equal(24, shown.Count);
                Assert.Equal(shown.Skip(20), run.Items);
                Assert.Equal("ultimate radi", run.Items[run.Menu.SelectedIndex]);
                yield return run.Press(PlayerIndex.One, Buttons.B);
                Assert.Equal("start", run.Menu.menuName);
            }
        }

        // Job 5.
        [Fact]
        public void HelpAndOptionsTurnsInstructionPagesSetsAudioAndShowsCredits()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                Sounds sounds = run.Service<SoundInterface>().GetSounds;
                yield return () => run.Menu != null && run.Menu.menuName == "start";
                yield return run.Choose("Help and Options");
                Assert.Equal(new[] { "Instructions", "Audio", "Credits", "Back" }, run.Items);

                // Instructions is a separate component switched by active, not a Menu page.
                yield return run.Choose("Instructions");
                Instructions instructions = run.Component<Instructions>();
                Assert.True(instructions.active);
                // Four Right presses leave currentImage at 3, and one Left takes it to 2.
                for (int i = 0; i < 4; i++)
                    yield return run.Press(PlayerIndex.One, Buttons.DPadRight);
                Assert.Equal(3, GameRun.Field<int>(instructions, "currentImage"));
                yield return run.Press(PlayerIndex.One, Buttons.DPadLeft);
                Assert.Equal(2, GameRun.Field<int>(instructions, "currentImage"));
                // B closes Instructions and hands control back to the options menu.
                yield return run.Press(PlayerIndex.One, Buttons.B);
                Assert.False(instructions.active);
                Assert.Equal("options", run.Menu.menuName);

                yield return run.Choose("Audio");
                // Volume steps by 0.02 per choice; it is compared to 4 decimal places because
                // float sums are not exact.
                float volume = MediaPlayer.Volume;
                yield return run.Choose("Music Volume +");
                Assert.Equal(volume + 0.02f, MediaPlayer.Volume, 4);
                yield return run.Choose("Music Volume -");
                Assert.Equal(volume, MediaPlayer.Volume, 4);
                // Mute Music toggles: a second A on the same item unmutes.
                yield return run.Choose("Mute Music");
                Assert.True(MediaPlayer.IsMuted);
                yield return run.Press(PlayerIndex.One, Buttons.A);
                Assert.False(MediaPlayer.IsMuted);
                // Choosing Sound FX On sets the effect volume to 0 and renames the selected item
                // to Sound FX Off; A on it again restores 1.
                yield return run.Choose("Sound FX On");
                Assert.Equal(0f, sounds.soundEffectVolume);
                Assert.Equal("Sound FX Off", run.Items[run.Menu.SelectedIndex]);
                yield return run.Press(PlayerIndex.One, Buttons.A);
                Assert.Equal(1f, sounds.soundEffectVolume);
                // B leaves Audio for the options list, so Credits can be chosen next.
                yield return run.Press(PlayerIndex.One, Buttons.B);

                yield return run.Choose("Credits");
                Assert.Equal("credits", run.Menu.menuName);
                // The credits page is a menu of six items.
                Assert.Equal(6, run.Items.Length);
                yield return run.Press(PlayerIndex.One, Buttons.B);
                Assert.Equal("options", run.Menu.menuName);
                yield return run.Press(PlayerIndex.One, Buttons.B);
                Assert.Equal("start", run.Menu.menuName);
            }
        }

        // Job 6.
        [Fact]
        public void QuitGameAsksForConfirmationThenEndsTheProgram()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return () => run.Menu != null && run.Menu.menuName == "start";
                // The quit confirmation opens with Back selected, so a single A cancels it back to
                // the start menu.
                yield return run.Choose("Quit Game");
                Assert.Equal(new[] { "Really quit", "Back" }, run.Items);
                Assert.Equal("Back", run.Items[run.Menu.SelectedIndex]);
                yield return run.Press(PlayerIndex.One, Buttons.A);
                Assert.Equal("start", run.Menu.menuName);
                yield return run.Choose("Quit Game");
                // Up from Back selects Really quit.
                yield return run.Press(PlayerIndex.One, Buttons.DPadUp);
                Assert.Equal("Really quit", run.Items[run.Menu.SelectedIndex]);
                // Held one frame, since the game ends soon after; AwaitExit then waits on a
                // condition that never holds, so the test passes only when the game exits by
                // itself within WaitSeconds.
                yield return run.Press(PlayerIndex.One, Buttons.A, 1);
                yield return run.AwaitExit();
            }
        }

        // Job 7.
        [Fact]
        public void BuyFullVersionStaysInTrialAndAsksToSignIn()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return () => run.Menu != null && run.Menu.menuName == "start";
                // Up from New Game wraps to the last item.
                yield return run.Press(PlayerIndex.One, Buttons.DPadUp);
                Assert.Equal("Buy Full Version", run.Items[run.Menu.SelectedIndex]);
                yield return run.Press(PlayerIndex.One, Buttons.A);
                // The game stays in trial mode and the main menu is unchanged after choosing to
                // buy.
                Assert.True(Guide.IsTrialMode);
                Assert.Equal(startItems, run.Items);
                // The sign-in message shows while this timer runs down in Menu.Draw.
                float shown = GameRun.Field<float>(run.Menu, "signToBuyTimerStart");
                // The timer starts within 1000 to 5000; 30 frames later it must have dropped by at
                // least 1 and still be above 1, so it is counting down.
                Assert.InRange(shown, 1000f, 5000f);
                yield return run.Frames(30);
                Assert.InRange(GameRun.Field<float>(run.Menu, "signToBuyTimerStart"), 1f, shown - 1f);
            }
        }

        // Jobs 8 and 10: a pad's Start pauses; Main Menu goes back to the menu song.
        [Fact]
        public void StartPausesPlayAndTheMainMenuAsksForConfirmationThenPlaysItsSong()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                // One player, pad One, joins and starts.
                yield return run.StartGame(0);
                GameManager game = run.Component<GameManager>();
                Sounds sounds = run.Service<SoundInterface>().GetSounds;
                // Pad Two never joined, yet its Start pauses both Game1 and the GameManager
                // component.
                yield return run.Press(PlayerIndex.Two, Buttons.Start);
                Assert.True(run.Paused);
                Assert.True(game.paused);
                Assert.Equal("pause", run.Menu.menuName);
                Assert.Equal(new[] { "Return to Game", "New Game", "My Abilities", "Help and Options", "Main Menu", "Buy Full Version" }, run.Items);
                // Each pair is an item and the menu it opens; every one must return to the pause
                // menu with B.
                foreach (string[] item in new[] { new[] { "My Abilities", "abilities" }, new[] { "Help and Options", "options" }, new[] { "New Game", "newStartMenu" } })
                {
                    yield return run.Choose(item[0]);
                    Assert.Equal(item[1], run.Menu.menuName);
                    // The abilities of the player who paused (pad Two's, who has none) show locked.
                    if (item[1] == "abilities")
                        Assert.All(GameRun.Field<bool[]>(run.Menu, "strLocked"), Assert.True);
                    // Pad One backs out even though pad Two paused.
                    yield return run.Press(PlayerIndex.One, Buttons.B);
                    Assert.Equal("pause", run.Menu.menuName);
                }
                yield return run.Choose("Return to Game");
                Assert.False(run.Paused);
                Assert.False(game.paused);

                // The Main Menu confirmation defaults to Back to Pause Menu, so A alone returns to
                // pause; Up then A confirms.
                yield return run.Press(PlayerIndex.One, Buttons.Start);
                yield return run.Choose("Main Menu");
                Assert.Equal(new[] { "Go to Main Menu", "Back to Pause Menu" }, run.Items);
                Assert.Equal("Back to Pause Menu", run.Items[run.Menu.SelectedIndex]);
                yield return run.Press(PlayerIndex.One, Buttons.A);
                Assert.Equal("pause", run.Menu.menuName);
                yield return run.Choose("Main Menu");
                yield return run.Press(PlayerIndex.One, Buttons.DPadUp);
                yield return run.Press(PlayerIndex.One, Buttons.A);
                Assert.Equal("start", run.Menu.menuName);
                Assert.Equal(startItems, run.Items);
                // The start menu is shown with Game1 still paused, and the music is then expected
                // to return to state 1, the menu song.
                Assert.True(run.Paused);
                yield return () => sounds.state == 1 && sounds.changed;
                Assert.Same(sounds.menuSong, sounds.currentSong);
            }
        }

        // Job 8: the other two ways into the pause menu.
        [Fact]
        public void LosingFocusOrAPadPausesPlay()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0);
                // The active window is taken as the game's; minimizing it loses focus, which must
                // pause play.
                string window = GameRun.Xdotool("getactivewindow");
                GameRun.Xdotool("windowminimize", window);
                yield return () => run.Paused;
                Assert.Equal("pause", run.Menu.menuName);
                Assert.Equal("Return to Game", run.Items[0]);
                // Restoring the window, the script waits for IsActive before choosing, so the game
                // takes the pad input.
                GameRun.Xdotool("windowactivate", window);
                yield return () => run.Game1.IsActive;
                yield return run.Choose("Return to Game");
                Assert.False(run.Paused);

                // Unplugs pad One: SDL detaches its virtual controller, as when a cable is pulled.
                Assert.Equal(0, SdlLibrary.Function<JoystickDetachVirtual>("SDL_JoystickDetachVirtual")(0));
                // With a pad gone, the pause menu lists Player Disconnected first and offers only
                // Return to Game and New Game.
                yield return () => run.Paused;
                Assert.Equal("pause", run.Menu.menuName);
                Assert.Equal(new[] { "Player Disconnected", "Return to Game", "New Game" }, run.Items);
            }
        }

        /// <summary>
        /// Signature of SDL's C function for the delegate SdlLibrary.Function returns; SDL exports
        /// use the cdecl convention, and the function returns 0 on success.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int JoystickDetachVirtual(int deviceIndex);

        // Jobs 9 and 10.
        [Fact]
        public void GameOverWhenThePlayersAreInfectedShowsNamesAndScoresThenContinueGoesToMainMenu()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                // Pads One and Two join; pad Two steps its weapon up once.
                yield return run.StartGame(0, 1);
                Sounds sounds = run.Service<SoundInterface>().GetSounds;
                List<Player> players = run.Service<PlayerManagerInterface>().GetPlayers;
                // Points as curing bacteria gives them, so each score shown is told apart.
                players[0].AddPoints(250);
                players[1].AddPoints(120);
                // Left alone, both players are soon infected (about 10 s in here); with every
                // player infected the game counts down and ends itself (15 s more).
                run.WaitSeconds = 90;
                yield return () => run.Menu != null && run.Menu.menuName == "gameOver";
                Assert.True(players[0].isInfected && players[1].isInfected);
                Assert.True(run.Paused);
                // The game-over list is a title line, a score line for each of the four pads (0
                // for pads that did not play) and Continue, which is preselected.
                Assert.Equal(new[] { "GAME OVER ", "Player 1 Score: 250", "Player 2 Score: 120", "Player 3 Score: 0", "Player 4 Score: 0", "Continue" }, run.Items);
                Assert.Equal("Continue", run.Items[run.Menu.SelectedIndex]);
                // Pad Two's A on Continue returns to the start menu.
                yield return run.Press(PlayerIndex.Two, Buttons.A);
                Assert.Equal("start", run.Menu.menuName);
                Assert.Equal(startItems, run.Items);
                yield return () => sounds.state == 1 && sounds.changed;
                Assert.Same(sounds.menuSong, sounds.currentSong);
            }
        }

        // Job 10.
        [Fact]
        public void MusicFollowsLoadingPlayBossFightAndWin()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                Sounds sounds = run.Service<SoundInterface>().GetSounds;
                // LoadGame stops at the finished loading screen, where the loading song must be
                // playing.
                yield return run.LoadGame(0);
                yield return () => sounds.changed;
                Assert.Same(sounds.loadingSong, sounds.currentSong);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                // A from pad One leaves loading; the play songs then start under state 2.
                yield return run.Press(PlayerIndex.One, Buttons.A);
                yield return () => sounds.state == 2 && sounds.changed;
                Assert.Contains(sounds.currentSong, new[] { sounds.chill1, sounds.super, sounds.warning });

                // The teleport into the boss arena sets state2 and the boss's death sets state3
                // (CollisionDetection.CheckBoss); reaching them takes clearing a level and a boss
                // fight, so the test sets them as those do.
                CollisionDetection collision = run.Component<CollisionDetection>();
                // Clears state1 and sets state2, as entering the boss arena does.
                collision.state1 = false;
                collision.state2 = true;
                // (Placeholder songs last 0.1 s, so Sounds restarts them every second; the win
                // song is asked for early in one, as a real song's length would leave it.)
                yield return () => sounds.state == 3 && sounds.changed && GameRun.Field<int>(sounds, "songTime") < 20;
                Assert.Same(sounds.combat, sounds.currentSong);
                // state3 is the boss's death; Sounds moves to state 4 and the win song.
                collision.state3 = true;
                yield return () => sounds.state == 4 && sounds.changed;
                Assert.Same(sounds.win, sounds.currentSong);
                // After the win song, Sounds moves on to happyMode, which must also be playing.
                yield return () => sounds.currentSong == sounds.happyMode;
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }
    }
}
