/*
 * Runs the engine tests against one real game. EngineFixture starts a worker thread, builds a
 * TestGame there and runs one frame, then runs each posted action on that thread and rethrows the
 * action's exception to the caller. Every test class in the "Engine" collection shares that
 * fixture. Each EngineTest restarts the engine inside On, advances it with Step, reads pixels with
 * Render, and touches it with Press, Release and Touch.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SolnoRio.Core;
using SolnoRio.Stage;
using Xunit;

namespace SolnoRio.Tests
{
    /// <summary>
    /// A game that joins the engine as the example does.
    /// </summary>
    public class TestGame : Game
    {
        public TestGame()
        {
            new GraphicsDeviceManager(this);
        }

        protected override void Initialize()
        {
            base.Initialize();
            Microsoft.Xna.Framework.Input.Touch.TouchPanel.EnableMouseTouchPoint = true;
            SolnoRio.InitEngine(this);
        }

        protected override void Update(GameTime gameTime)
        {
            SolnoRio.Instance.Update(gameTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            SolnoRio.Instance.Draw(gameTime);
            base.Draw(gameTime);
        }
    }

    /// <summary>
    /// One game for the whole run, on a thread of its own: its GL context answers only there.
    /// </summary>
    public class EngineFixture : IDisposable
    {
        /// <summary>
        /// Queue of actions for the game thread; Dispose's CompleteAdding ends the thread's loop
        /// once the queue is drained.
        /// </summary>
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly Thread thread;

        public TestGame Game { get; private set; }

        public EngineFixture()
        {
            thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            });
            thread.Start();
            // RunOneFrame runs Initialize the first time, which starts the engine, so Game is
            // ready when the constructor returns.
            Run(() =>
            {
                Game = new TestGame();
                Game.RunOneFrame();
            });
        }

        /// <summary>
        /// Blocks the caller until action has run on the game thread. An exception is captured
        /// there and rethrown here with its original stack trace, so a failed assertion fails the
        /// calling test.
        /// </summary>
        public void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                error.Throw();
        }

        /// <summary>
        /// The game is disposed on its own thread before the queue is closed, because the queue
        /// must still accept that action; Join then waits for the thread to finish.
        /// </summary>
        public void Dispose()
        {
            Run(() => Game.Dispose());
            work.CompleteAdding();
            thread.Join();
        }
    }

    /// <summary>
    /// xUnit gives one EngineFixture to all classes in this collection and runs their tests one at
    /// a time.
    /// </summary>
    [CollectionDefinition("Engine")]
    public class EngineCollection : ICollectionFixture<EngineFixture>
    {
    }

    /// <summary>
    /// A screen with one layout that records what the manager calls on it.
    /// </summary>
    public class TestScreen : Screen
    {
        public List<string> Calls = new List<string>();
        public Layout Layer;

        public TestScreen(bool popup = false, double offMilliseconds = 0)
        {
            IsPopup = popup;
            TransitionOffTime = TimeSpan.FromMilliseconds(offMilliseconds);
        }

        public void Gestures(Microsoft.Xna.Framework.Input.Touch.GestureType gestures)
        {
            EnabledGestures = gestures;
        }

        /// <summary>
        /// These overrides record their names in Calls and skip the base, so a test can assert the
        /// order of manager calls; Init still creates Layer to hold the test's objects.
        /// </summary>
        public override void Init() { Calls.Add("Init"); Layer = new Layout(this); AddLayout(Layer); }
        public override void Activate(bool instancePreserved) { Calls.Add("Activate"); }
        public override void Deactivate() { Calls.Add("Deactivate"); }
        public override void Unload() { Calls.Add("Unload"); }
        public override void InnerUpdate(GameTime gameTime, ScreenState state) { Calls.Add("Update"); }
        public override void InnerDraw(GameTime gameTime, ScreenState state) { Calls.Add("Draw"); }

        /// <summary>
        /// Unlike the other overrides, this one calls the base, so the layout's objects still
        /// receive the input.
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            Calls.Add("Input");
            base.HandleInput(gameTime, input);
        }
    }

    /// <summary>
    /// Each test runs on the game's thread with a new engine, steps it by chosen times, draws it
    /// into a render target and touches it with the X server's mouse.
    /// </summary>
    [Collection("Engine")]
    public abstract class EngineTest
    {
        public const int Width = 800, Height = 480;
        readonly EngineFixture fixture;
        /// <summary>
        /// Game time summed over this instance's steps; xUnit makes a new instance for each test,
        /// so every test starts at zero.
        /// </summary>
        TimeSpan total;

        protected EngineTest(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        protected TestGame Game { get { return fixture.Game; } }

        /// <summary>
        /// The engine start and the test run in one posted action, so nothing else uses the game
        /// between them.
        /// </summary>
        protected void On(Action test)
        {
            fixture.Run(() =>
            {
                SolnoRio.InitEngine(Game);
                test();
            });
        }

        protected TestScreen AddScreen(TestScreen screen)
        {
            SolnoRio.Instance.ScreenManager.AddScreen(screen);
            return screen;
        }

        /// <summary>
        /// For example, Step(100) followed by Step(50) passes an elapsed time of 50 ms with a total
        /// of 150 ms.
        /// </summary>
        protected void Step(double milliseconds)
        {
            TimeSpan elapsed = TimeSpan.FromMilliseconds(milliseconds);
            total += elapsed;
            SolnoRio.Instance.Update(new GameTime(total, elapsed));
        }

        /// <summary>
        /// Draws into an 800 by 480 target cleared to black, so any pixel no object covers reads
        /// black, then copies the pixels out row by row.
        /// </summary>
        protected Color[] Render()
        {
            GraphicsDevice device = Game.GraphicsDevice;
            using (RenderTarget2D target = new RenderTarget2D(device, Width, Height))
            {
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                SolnoRio.Instance.Draw(new GameTime(total, TimeSpan.Zero));
                device.SetRenderTarget(null);
                Color[] pixels = new Color[Width * Height];
                target.GetData(pixels);
                return pixels;
            }
        }

        /// <summary>
        /// Pixel (x, y) is at index y * Width + x; R, G and B may each differ by up to 3, and alpha
        /// is ignored.
        /// </summary>
        protected static void AssertPixel(Color expected, Color[] pixels, int x, int y)
        {
            Color actual = pixels[y * Width + x];
            Assert.True(Math.Abs(expected.R - actual.R) <= 3 && Math.Abs(expected.G - actual.G) <= 3
                && Math.Abs(expected.B - actual.B) <= 3, "pixel " + x + "," + y + ": expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// Holds the left button down at a point of the game's window.
        /// </summary>
        protected void Press(float x, float y)
        {
            // ClientBounds gives the window's place on the desktop, so adding it turns a game
            // point into the screen coordinates that xdotool expects.
            Rectangle window = Game.Window.ClientBounds;
            Mouse("mousemove " + (window.X + (int)x) + " " + (window.Y + (int)y) + " mousedown 1");
        }

        protected static void Release()
        {
            Mouse("mouseup 1");
        }

        /// <summary>
        /// A press held for one engine update, then let go.
        /// </summary>
        protected void Touch(float x, float y)
        {
            // The Step between press and release lets ReadMouseTouch see the button down and add a
            // Pressed touch; the Released touch follows on the next update after Release.
            Press(x, y);
            Step(16);
            Release();
        }

        [DllImport("libSDL2-2.0.so.0")]
        static extern void SDL_PumpEvents();

        /// <summary>
        /// Moves or clicks the X server's pointer, then lets SDL see it, as the game loop would.
        /// </summary>
        static void Mouse(string arguments)
        {
            // Waiting for xdotool to exit ensures the pointer has changed before SDL pumps its
            // events.
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
            {
                xdotool.WaitForExit();
            }
            SDL_PumpEvents();
        }
    }
}
