using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace taldemex.Tests
{
    /// <summary>
    /// The one Game1 of the test run, started as Program.Main starts it, on a thread of its own:
    /// OpenGL takes every call on the thread that made its context, so tests hand their work to
    /// that thread through Run. Frames are stepped by hand at 60 per second, with the keyboard
    /// state a test chooses.
    /// </summary>
    static class GameHost
    {
        public static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "taldemex-tests-" + Environment.ProcessId);

        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        static readonly MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.Static | BindingFlags.NonPublic);
        static GameManager game;
        static SpriteBatch spriteBatch;
        static TimeSpan total;
        static Thread thread;

        /// <summary>
        /// Starts the game on its thread, once.
        /// </summary>
        static void Start()
        {
            Environment.SetEnvironmentVariable("TALDEMEX_STORAGE", SaveFolder);
            Environment.SetEnvironmentVariable("ALSOFT_DRIVERS", "null");
            Exception failure = null;
            var ready = new ManualResetEventSlim();
            thread = new Thread(() =>
            {
                try
                {
                    var game1 = new Game1();
                    // Initialize, LoadContent (which builds the GameManager) and one frame.
                    game1.RunOneFrame();
                    game = Field<GameManager>(game1, "gameManager");
                    spriteBatch = new SpriteBatch(game1.GraphicsDevice);
                }
                catch (Exception e)
                {
                    failure = e;
                }
                ready.Set();
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            });
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
            if (failure != null)
                throw failure;
        }

        /// <summary>
        /// Runs a test's body on the game's thread and rethrows what it threw.
        /// </summary>
        public static void Run(Action<GameManager> body)
        {
            lock (work)
                if (thread == null)
                    Start();
            Exception failure = null;
            var done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try
                {
                    body(game);
                }
                catch (Exception e)
                {
                    failure = e;
                }
                done.Set();
            });
            done.Wait();
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>
        /// Updates and draws the given number of frames with these keys held.
        /// </summary>
        public static void Step(int frames, params Keys[] held)
        {
            setKeys.Invoke(null, new object[] { new List<Keys>(held) });
            TimeSpan frame = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            for (int i = 0; i < frames; i++)
            {
                total += frame;
                game.Update(new GameTime(total, frame));
                game.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Presses and releases a key, a frame each.
        /// </summary>
        public static void Tap(Keys key)
        {
            Step(1, key);
            Step(1);
        }

        /// <summary>
        /// The mean colour of the frame drawn last, each channel from 0 to 1.
        /// </summary>
        public static Vector3 ScreenMean()
        {
            var pixels = new Color[1280 * 720];
            spriteBatch.GraphicsDevice.GetBackBufferData(pixels);
            Vector3 sum = Vector3.Zero;
            foreach (Color pixel in pixels)
                sum += pixel.ToVector3();
            return sum / pixels.Length;
        }

        /// <summary>
        /// The value of a field that the game keeps private.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static bool IsOn(Screens screen)
        {
            return Field<object>(game, "CurrentScreen") == game.ScreenDict[screen];
        }

        /// <summary>
        /// From the title through the storage selector to the main menu: choosing the folder
        /// enables saving; Cancel, then Yes in the box that follows, goes on without saving.
        /// </summary>
        public static void ToMainMenu(bool chooseFolder)
        {
            game.ChangeScreen(Screens.Title);
            Tap(Keys.Enter);
            Step(2);
            Guide.Answer(chooseFolder ? 0 : 1);
            Step(4);
            if (!chooseFolder)
            {
                Guide.Answer(0);
                Step(4);
            }
        }
    }
}
