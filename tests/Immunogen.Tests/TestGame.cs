using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using SolleRex.Audio;
using SolleRex.Input;
using SolleRex.Screen;
using Immunogen.Screens;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Immunogen.Tests
{
    /// <summary>
    /// The game under test, with its clock in the test's hands: Step runs one update and one draw
    /// that many seconds later, and Press hands a key or button press to the screen with the focus.
    /// </summary>
    public class TestGame : ImmunogenGame
    {
        public const double Frame = 1 / 60.0;

        TimeSpan total;

        public ScreenManager Screens
        {
            get { return ScreenManager; }
        }

        public bool IsFullScreen
        {
            get { return Graphics.IsFullScreen; }
        }


        public void Step(double seconds = Frame)
        {
            TimeSpan elapsed = TimeSpan.FromSeconds(seconds);
            total += elapsed;
            GameTime gameTime = new GameTime(total, elapsed);
            Update(gameTime);
            Draw(gameTime);
        }

        /// <summary>
        /// Runs frames for the given game time.
        /// </summary>
        public void Run(double seconds)
        {
            for (double t = 0; t < seconds; t += Frame)
            {
                Step();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The game keeps its AudioManager as a service, which the game's own dispose leaves
            // alone. Disposed here while OpenAL is still up, its wave bank stops every sound of this
            // game and frees its OpenAL source, so no sound is left playing for a later game.
            ((AudioManager)Services.GetService(typeof(AudioManager)))?.Dispose();
            base.Dispose(disposing);

            // MonoGame shuts OpenAL down with the game but still counts it as started, so the next
            // game of the run would have no sound system.
            typeof(Microsoft.Xna.Framework.Audio.SoundEffect)
                .GetField("_systemState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, 0);
        }

        public T Find<T>() where T : GameScreen
        {
            return Screens.GetScreens().OfType<T>().LastOrDefault();
        }

        /// <summary>
        /// The screen the manager gives input to: the topmost that is coming on or active.
        /// </summary>
        public GameScreen Focused
        {
            get
            {
                return Screens.GetScreens().Reverse().First(screen =>
                    screen.ScreenState == GameScreenState.TransitionOn || screen.ScreenState == GameScreenState.Active);
            }
        }

        public void Press(params Keys[] keys)
        {
            Focused.HandleInput(KeyInput(keys));
            Step();
        }

        public static InputState KeyInput(params Keys[] keys)
        {
            InputState input = new InputState();
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                input.CurrentKeyboardStates[i] = new KeyboardState(keys);
            }
            return input;
        }

        public void Press(Buttons button, PlayerIndex player = PlayerIndex.One)
        {
            Focused.HandleInput(Pad(player, button));
            Step();
        }

        public static InputState Pad(PlayerIndex player, params Buttons[] buttons)
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[(int)player] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons);
            return input;
        }

        /// <summary>
        /// Starts the game and runs it until the start menu is up after the intro video.
        /// </summary>
        public void ToStartMenu()
        {
            RunOneFrame();
            Stopwatch clock = Stopwatch.StartNew();
            while (Find<StartMenuScreen>() == null)
            {
                Assert.True(clock.Elapsed < TimeSpan.FromMinutes(1), "the intro never ended");
                Step();
                Thread.Sleep(10);
            }
            Run(1);
        }

        /// <summary>
        /// From the start, presses Enter on the start menu: the player signs in and gets a storage
        /// device, and the main menu opens.
        /// </summary>
        public void ToMainMenu()
        {
            ToStartMenu();
            Press(Keys.Enter);
            Run(1);
        }
    }

    /// <summary>
    /// MonoGame binds its window and graphics context to the thread that first used it, so every
    /// game of the test run lives on one thread of its own. Each test gets a new game, a storage
    /// folder of its own, nobody signed in, and a trial.
    /// </summary>
    public static class GameRunner
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static GameRunner()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public static string StorageFolder { get; private set; }

        public static void Run(Action<TestGame> test)
        {
            Run(() =>
            {
                using (TestGame game = new TestGame())
                {
                    test(game);
                }
            });
        }

        public static void Run(Action test)
        {
            ExceptionDispatchInfo error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try
                {
                    StorageFolder = Path.Combine(Path.GetTempPath(), "immunogen-tests", Guid.NewGuid().ToString());
                    Directory.CreateDirectory(StorageFolder);
                    Environment.SetEnvironmentVariable("XDG_DATA_HOME", StorageFolder);
                    for (int i = 0; i < 4; i++)
                    {
                        Gamer.SignedInGamers[(PlayerIndex)i] = null;
                    }
                    Guide.IsTrialMode = true;
                    test();
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
                finally
                {
                    // What the test's game left to the finalizer is finalized now, while no OpenAL
                    // context is current, and not while the next game sets its own up.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    done.Set();
                }
            });
            done.Wait();
            if (error != null)
            {
                error.Throw();
            }
        }
    }
}
