/*
 * Checks how the screen manager stacks screens: a full screen fades the one below out to hidden
 * while a popup leaves it active, touch gestures follow the top screen, exiting unloads at once or
 * after the fade, and input goes only to the top screen. Within a screen, touches go to touchable
 * sprites from the highest ZOrder down, each through its before event, HandleInput and after
 * event, until one marks the input handled. TouchedSprite writes that path into a shared log.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using SolnoRio.Core;
using SolnoRio.Sprite;
using SolnoRio.Stage;
using Xunit;

namespace SolnoRio.Tests
{
    public class ScreenManagerTests : EngineTest
    {
        public ScreenManagerTests(EngineFixture fixture) : base(fixture) { }

        /// <summary>
        /// Records the touches it gets, before, in and after HandleInput.
        /// </summary>
        class TouchedSprite : SpStatic
        {
            /// <summary>
            /// Shared by the sprites of one test, so the order of entries shows the order across
            /// sprites.
            /// </summary>
            public List<string> Log;

            /// <summary>
            /// Every sprite sits at y 100 and adds itself to the layout, so tests choose only x and
            /// ZOrder; the before handler logs the touch state with the name.
            /// </summary>
            public TouchedSprite(Layout layout, List<string> log, string name, int zOrder, float x)
                : base(layout, "sprite")
            {
                Log = log;
                Tag = name;
                ZOrder = zOrder;
                Position = new Vector2(x, 100);
                OnBeforeObjectHandleTouchEvent += delegate(SpObject sender, InputData input) { Log.Add(name + " before " + input.Location.State); };
                OnAfterObjectHandleTouchedEvent += delegate(SpObject sender, InputData input) { Log.Add(name + " after"); };
                layout.AddObject(this);
            }

            public override void HandleInput(GameTime gameTime, InputData input)
            {
                Log.Add(Tag + " handle");
            }
        }

        [Fact]
        public void AFullScreenCoversTheOneBelowAndAPopupDoesNot()
        {
            On(() =>
            {
                // The bottom screen takes 100 as its second argument, and the steps below expect
                // its fade to end between 60 and 120 ms.
                TestScreen bottom = AddScreen(new TestScreen(false, 100));
                bottom.Gestures(GestureType.Tap);
                Step(16);
                Assert.Equal(ScreenState.Active, bottom.ScreenState);

                TestScreen popup = AddScreen(new TestScreen(true));
                Step(16);
                Assert.Equal(ScreenState.Active, bottom.ScreenState);
                // With the popup on top, the enabled gestures are the popup's, none, and exiting
                // it gives back the Tap set by the bottom screen.
                Assert.Equal(GestureType.None, TouchPanel.EnabledGestures);
                popup.ExitScreen();
                Assert.Equal(GestureType.Tap, TouchPanel.EnabledGestures);

                TestScreen top = AddScreen(new TestScreen());
                Step(60);
                Assert.Equal(ScreenState.TransitionOff, bottom.ScreenState);
                Step(60);
                Assert.Equal(ScreenState.Hidden, bottom.ScreenState);

                bottom.Calls.Clear();
                top.Calls.Clear();
                // A hidden screen is not drawn at all.
                Render();
                Assert.DoesNotContain("Draw", bottom.Calls);
                Assert.Contains("Draw", top.Calls);
            });
        }

        [Fact]
        public void ExitScreenRemovesAtOnceWithoutFadeAndAfterTheFadeOtherwise()
        {
            On(() =>
            {
                TestScreen quick = AddScreen(new TestScreen());
                Step(16);
                quick.ExitScreen();
                // With no fade, ExitScreen deactivates and unloads before it returns, and the next
                // step makes no more calls, so the screen has left the manager.
                Assert.Equal(new[] { "Deactivate", "Unload" }, quick.Calls.GetRange(quick.Calls.Count - 2, 2));
                quick.Calls.Clear();
                Step(16);
                Assert.Empty(quick.Calls);

                TestScreen slow = AddScreen(new TestScreen(false, 100));
                Step(16);
                slow.ExitScreen();
                // The exit fade has run 60 of its 100 ms here, so the screen is still on its way
                // out and loaded; by 120 ms it has unloaded.
                Step(60);
                Assert.Equal(ScreenState.TransitionOff, slow.ScreenState);
                Assert.DoesNotContain("Unload", slow.Calls);
                Step(60);
                Assert.Contains("Unload", slow.Calls);
                slow.Calls.Clear();
                Step(16);
                Assert.Empty(slow.Calls);
            });
        }

        [Fact]
        public void InputReachesOnlyTheTopScreen()
        {
            On(() =>
            {
                List<string> log = new List<string>();
                TestScreen bottom = AddScreen(new TestScreen());
                new TouchedSprite(bottom.Layer, log, "bottom", 0, 100);
                TestScreen popup = AddScreen(new TestScreen(true));
                Step(16);

                // The touch lands on the bottom sprite, which starts at 100, 100, yet only the
                // popup above it gets the input.
                Touch(120, 120);

                Assert.Empty(log);
                Assert.DoesNotContain("Input", bottom.Calls);
                Assert.Contains("Input", popup.Calls);
            });
        }

        [Fact]
        public void ATouchRunsBeforeHandleAfterAndHandledKeepsItFromTheSpriteBelow()
        {
            On(() =>
            {
                List<string> log = new List<string>();
                TestScreen screen = AddScreen(new TestScreen());
                TouchedSprite below = new TouchedSprite(screen.Layer, log, "below", 0, 100);
                TouchedSprite above = new TouchedSprite(screen.Layer, log, "above", 1, 100);
                // The ghost is highest but not touchable, so it never shows up in the log.
                TouchedSprite ghost = new TouchedSprite(screen.Layer, log, "ghost", 2, 100);
                ghost.Touchable = false;
                Step(16);

                Press(110, 110);
                Step(16);
                Step(16);
                Release();
                Step(16);
                // Higher ZOrder goes first, and the two frames the touch is held give a single
                // Moved entry.
                Assert.Equal(new[]
                {
                    "above before Pressed", "above handle", "above after",
                    "below before Pressed", "below handle", "below after",
                    "above before Moved", "above handle", "above after",
                    "below before Moved", "below handle", "below after",
                    "above before Released", "above handle", "above after",
                    "below before Released", "below handle", "below after",
                }, log);

                log.Clear();
                // Added after the logging handler, so the before entry is still written; above
                // keeps its handle and after steps, but below gets nothing.
                above.OnBeforeObjectHandleTouchEvent += delegate(SpObject sender, InputData input) { input.Handled = true; };
                Touch(110, 110);
                Assert.Equal(new[] { "above before Pressed", "above handle", "above after" }, log);
            });
        }

        [Fact]
        public void CheckImpackIsTrueOnlyForOverlappingSprites()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                List<string> log = new List<string>();
                TouchedSprite a = new TouchedSprite(screen.Layer, log, "a", 0, 100);
                TouchedSprite b = new TouchedSprite(screen.Layer, log, "b", 0, 150);
                TouchedSprite c = new TouchedSprite(screen.Layer, log, "c", 0, 300);
                Step(16);

                // At x 100 and 150 the 64-pixel-wide sprites overlap; at 300 the third is clear of
                // the first.
                Assert.True(a.CheckImpack(b));
                Assert.False(a.CheckImpack(c));
            });
        }
    }
}
