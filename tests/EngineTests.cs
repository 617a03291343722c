/*
 * Checks that a screen added to the engine is initialised and activated at once, and that one
 * frame both updates and draws it while the engine's buffer size follows the graphics device
 * viewport.
 */
using Xunit;

namespace SolnoRio.Tests
{
    public class EngineTests : EngineTest
    {
        public EngineTests(EngineFixture fixture) : base(fixture) { }

        [Fact]
        public void GameUpdateAndDrawReachTheScreenAndBufferSizeComesFromTheViewport()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                // Both calls come before any frame has run.
                Assert.Equal(new[] { "Init", "Activate" }, screen.Calls);

                Game.RunOneFrame();

                Assert.Contains("Update", screen.Calls);
                Assert.Contains("Draw", screen.Calls);
                Assert.Equal(Game.GraphicsDevice.Viewport.Width, SolnoRio.Instance.BufferWidth);
                Assert.Equal(Game.GraphicsDevice.Viewport.Height, SolnoRio.Instance.BufferHeight);
            });
        }
    }
}
