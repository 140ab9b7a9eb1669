using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Infected.Stubs;
using Microsoft.Xna.Framework;
using Xunit;

namespace Infected.Tests
{
    // Starts Game1 the way Program.Main does (with the gamepad stand-in joined) and runs a
    // test's script inside the game loop. The script yields conditions; each must come true
    // within its time limit before the script goes on. It steps in Draw, which runs every frame.
    public sealed class GameRun : DrawableGameComponent
    {
        public readonly Game1 Game1;
        public readonly VirtualGamePads Pads;
        IEnumerator<Func<bool>> script;
        Func<bool> waiting;
        int frame, waitLimit;
        bool finished;
        Exception failure;

        GameRun(Game1 game, VirtualGamePads pads)
            : base(game)
        {
            Game1 = game;
            Pads = pads;
            DrawOrder = int.MaxValue;
        }

        public static void Play(Func<GameRun, IEnumerable<Func<bool>>> script)
        {
            using (Game1 game = new Game1())
            {
                GameRun run = new GameRun(game, VirtualGamePads.Join(game));
                run.script = script(run).GetEnumerator();
                game.Components.Add(run);
                game.Run();
                if (run.failure != null)
                    ExceptionDispatchInfo.Capture(run.failure).Throw();
                Assert.True(run.finished, "the game ended before the test's script did");
            }
        }

        public override void Draw(GameTime gameTime)
        {
            frame++;
            try
            {
                if (waiting != null && !waiting())
                {
                    if (frame > waitLimit)
                        throw new TimeoutException("waited " + WaitSeconds + " s for a condition of step " + step);
                    return;
                }
                step++;
                if (!script.MoveNext())
                {
                    finished = true;
                    Game.Exit();
                    return;
                }
                waiting = script.Current;
                waitLimit = frame + (int)(WaitSeconds * 60);
                WaitSeconds = 40;
            }
            catch (Exception e)
            {
                failure = e;
                Game.Exit();
            }
        }

        int step;

        // Time limit for the next condition yielded (reset to 40 s after each).
        public double WaitSeconds = 40;

        public Func<bool> Frames(int count)
        {
            int end = frame + count;
            return () => frame >= end;
        }

        // Holds a pad's buttons for a few frames, then releases them.
        public IEnumerable<Func<bool>> Press(PlayerIndex player, Microsoft.Xna.Framework.Input.Buttons buttons, int frames = 6)
        {
            Pads.Set(player, buttons, true);
            yield return Frames(frames);
            Pads.Set(player, buttons, false);
            yield return Frames(frames);
        }

        public T Service<T>()
        {
            return (T)Game.Services.GetService(typeof(T));
        }

        public T Component<T>()
        {
            return Game.Components.OfType<T>().LastOrDefault();
        }

        // Reads a private field of the game's own classes.
        public static T Field<T>(object target, string name)
        {
            Type type = target.GetType();
            FieldInfo field = null;
            while (field == null && type != null)
            {
                field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                type = type.BaseType;
            }
            return (T)field.GetValue(target);
        }
    }
}
