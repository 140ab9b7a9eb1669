using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Infected.Stubs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

// The tests share one X display and its keyboard: one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Infected.Tests
{
    // Starts Game1 the way Program.Main does (with the gamepad stand-in joined) and runs a
    // test's script inside the game loop. The script yields conditions (Func<bool>), each of
    // which must come true within WaitSeconds, or whole sub-scripts (IEnumerable<object>).
    // It steps in Draw, which runs every frame even when Game1.Update returns early.
    public sealed class GameRun : DrawableGameComponent
    {
        public readonly Game1 Game1;
        public readonly VirtualGamePads Pads;
        readonly Stack<IEnumerator<object>> scripts = new Stack<IEnumerator<object>>();
        Func<bool> waiting;
        int frame, waitLimit, conditions;
        bool finished, exitAwaited;
        Exception failure;

        // Time limit for the next condition yielded, in frames at 60 a second (back to 60 s after each).
        public double WaitSeconds = 60;

        GameRun(Game1 game, VirtualGamePads pads)
            : base(game)
        {
            Game1 = game;
            Pads = pads;
            // Drawn after every other component, so each script step sees the state the rest of
            // the frame has already updated and drawn.
            DrawOrder = int.MaxValue;
        }

        /// <summary>
        /// False in the test runner's process; only Main sets it, in the child process, so the
        /// second call to Play runs the game instead of starting another process.
        /// </summary>
        static bool inChild;

        // MonoGame runs one Game per process (a second one, after the first is disposed,
        // crashes), so each test's game runs in a process of its own: this test assembly,
        // started again with the test's class and method, runs that test alone.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Play(Func<GameRun, IEnumerable<object>> script)
        {
            if (!inChild)
            {
                // Frame 1 is whoever called Play, which is why Play is kept from inlining. A test
                // must call Play straight from its own public, parameterless method, because that
                // method is what the child runs again.
                MethodBase test = new StackFrame(1).GetMethod();
                ProcessStartInfo start = new ProcessStartInfo("dotnet");
                // Running the test assembly with dotnet enters GameRun.Main below.
                start.ArgumentList.Add(typeof(GameRun).Assembly.Location);
                start.ArgumentList.Add(test.DeclaringType.FullName);
                start.ArgumentList.Add(test.Name);
                start.RedirectStandardError = true;
                using (Process child = Process.Start(start))
                {
                    // The pipe is drained before waiting, so a child that writes a lot of errors
                    // cannot block on a full pipe while this process waits for it.
                    string errors = child.StandardError.ReadToEnd();
                    child.WaitForExit();
                    Assert.True(child.ExitCode == 0, test.Name + " failed in its game process (exit code " + child.ExitCode + "):\n" + errors);
                }
                return;
            }

            using (Game1 game = new Game1())
            {
                GameRun run = new GameRun(game, VirtualGamePads.Join(game));
                run.scripts.Push(script(run).GetEnumerator());
                game.Components.Add(run);
                game.Run();
                // Rethrown with its original stack trace, so the failing line of the script is
                // reported.
                if (run.failure != null)
                    ExceptionDispatchInfo.Capture(run.failure).Throw();
                // The game may close by itself (through Quit Game, say); that counts only once the
                // script has reached AwaitExit.
                Assert.True(run.finished || run.exitAwaited, "the game ended before the test's script did");
            }
        }

        public static int Main(string[] args)
        {
            inChild = true;
            try
            {
                Type type = typeof(GameRun).Assembly.GetType(args[0], true);
                // Needs a public parameterless constructor and a public instance method with that
                // name.
                type.GetMethod(args[1]).Invoke(Activator.CreateInstance(type), null);
                return 0;
            }
            catch (Exception e)
            {
                // Reflection wraps what the test threw; the inner exception carries the
                // assertion's own message.
                Console.Error.WriteLine(e is TargetInvocationException ? e.InnerException : e);
                return 1;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Counts only this component's draws; Frames and the time limits are measured in
            // these.
            frame++;
            try
            {
                if (waiting != null)
                {
                    if (!waiting())
                    {
                        // For example, with WaitSeconds 60 and a condition yielded at frame 100,
                        // waitLimit is 3700: the condition is polled through frame 3700 and the
                        // run fails at frame 3701.
                        if (frame > waitLimit)
                            throw new TimeoutException("condition " + conditions + " (" + waiting.Method.Name + ") of the script stayed false for " + WaitSeconds +
                                " s of frames (menu: " + Menu?.menuName + ", paused: " + Paused + ", active: " + Game.IsActive + ")");
                        return;
                    }
                    waiting = null;
                    // A longer WaitSeconds set by a script covers only the next condition.
                    WaitSeconds = 60;
                }
                // Everything the script does between two conditions runs inside this one Draw. A
                // condition yielded here is first polled on the next frame.
                while (waiting == null)
                {
                    if (scripts.Count == 0)
                    {
                        finished = true;
                        Game.Exit();
                        return;
                    }
                    if (!scripts.Peek().MoveNext())
                    {
                        // A finished sub-script hands control back to the script that yielded it.
                        scripts.Pop();
                        continue;
                    }
                    object next = scripts.Peek().Current;
                    if (next is Func<bool> condition)
                    {
                        waiting = condition;
                        conditions++;
                        waitLimit = frame + (int)(WaitSeconds * 60);
                    }
                    else
                    {
                        // Anything yielded that is not a condition must be an IEnumerable<object>.
                        // Otherwise the cast, or null, throws, and the run fails through the catch
                        // below.
                        scripts.Push(((IEnumerable<object>)next).GetEnumerator());
                    }
                }
            }
            catch (Exception e)
            {
                // Ends the game; Play rethrows this once Run returns.
                failure = e;
                Game.Exit();
            }
        }

        public Func<bool> Frames(int count)
        {
            // Counted from when Frames is called. Frames(6) at frame 10 sets end to 16, so the
            // condition comes true 6 frames later.
            int end = frame + count;
            return () => frame >= end;
        }

        // Holds a pad's buttons for a few frames, then releases them.
        public IEnumerable<object> Press(PlayerIndex player, Buttons buttons, int frames = 6)
        {
            Pads.Set(player, buttons, true);
            yield return Frames(frames);
            Pads.Set(player, buttons, false);
            yield return Frames(frames);
        }

        // Presses a key of the keyboard (an X key name: Up, Down, Return, Escape...) through
        // xdotool, which types into the game's window.
        public IEnumerable<object> Key(string key, int frames = 6)
        {
            Xdotool("keydown", key);
            yield return Frames(frames);
            Xdotool("keyup", key);
            yield return Frames(frames);
        }

        public static string Xdotool(params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("xdotool");
            foreach (string arg in args)
                start.ArgumentList.Add(arg);
            start.RedirectStandardOutput = true;
            using (Process xdotool = Process.Start(start))
            {
                string output = xdotool.StandardOutput.ReadToEnd();
                xdotool.WaitForExit();
                // Output is trimmed, so a window id from getactivewindow can be passed back as an
                // argument as it stands.
                return output.Trim();
            }
        }

        // Ends a script that expects the game to exit by itself within WaitSeconds.
        public IEnumerable<object> AwaitExit()
        {
            // The condition never comes true. The run ends only when the game exits, or it fails
            // once WaitSeconds have passed.
            exitAwaited = true;
            yield return () => false;
        }

        // Goes down the current menu with pad One to the given item, then presses A.
        public IEnumerable<object> Choose(string item)
        {
            // Reads the selected item again after each press, stopping after 10 presses. Each
            // press takes 12 frames.
            for (int i = 0; i < 10 && Items[Menu.SelectedIndex] != item; i++)
                yield return Press(PlayerIndex.One, Buttons.DPadDown);
            Assert.Equal(item, Items[Menu.SelectedIndex]);
            yield return Press(PlayerIndex.One, Buttons.A);
        }

        public string[] Items
        {
            get { return Field<string[]>(Menu, "menuItems"); }
        }

        public Menu Menu
        {
            // The last Menu added to the components, or null while there is none.
            get { return Component<Menu>(); }
        }

        public bool Paused
        {
            get { return Field<bool>(Game1, "paused"); }
        }

        // Waits for the main menu, chooses New Game, lets each pad given join, go up its
        // weapon list the given number of times and ready, then presses A when loaded.
        public IEnumerable<object> StartGame(params int[] weaponSteps)
        {
            yield return LoadGame(weaponSteps);
            ReadyToPlayMenu ready = Component<ReadyToPlayMenu>();
            yield return Press(PlayerIndex.One, Buttons.A);
            // The ReadyToPlayMenu is looked up before A is pressed, so the condition watches that
            // same object.
            yield return () => !ready.active && !Paused;
        }

        // StartGame up to the loading screen with the game loaded.
        public IEnumerable<object> LoadGame(params int[] weaponSteps)
        {
            yield return () => Menu != null && Menu.menuName == "start";
            yield return Press(PlayerIndex.One, Buttons.A);
            yield return () => Menu.menuName == "newStartMenu";
            // All join before any readies: the game starts a second after all who joined are ready.
            for (int i = 0; i < weaponSteps.Length; i++)
                yield return Press((PlayerIndex)i, Buttons.A);
            for (int i = 0; i < weaponSteps.Length; i++)
            {
                // Pad i is PlayerIndex i, so at most four entries can be given.
                for (int step = 0; step < weaponSteps[i]; step++)
                    yield return Press((PlayerIndex)i, Buttons.DPadUp);
                yield return Press((PlayerIndex)i, Buttons.A);
            }
            ReadyToPlayMenu ready = Component<ReadyToPlayMenu>();
            yield return () => ready.active && ready.loadingFinished;
        }

        public T Service<T>()
        {
            return (T)Game.Services.GetService(typeof(T));
        }

        public T Component<T>()
        {
            // Returns the last-added component of that type, or the type's default when there is
            // none.
            return Game.Components.OfType<T>().LastOrDefault();
        }

        // Reads a private field of the game's own classes.
        public static T Field<T>(object target, string name)
        {
            Type type = target.GetType();
            FieldInfo field = null;
            // GetField does not return a private field declared on a base type, so each base type
            // is searched in turn. If no type has the field, GetValue throws on null. For a value
            // type, T must be exactly the field's type.
            while (field == null && type != null)
            {
                field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                type = type.BaseType;
            }
            return (T)field.GetValue(target);
        }
    }
}
