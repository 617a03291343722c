/*
 * Checks the hero animation asset and SpAnimation's frame stepping. The asset's frames last 150,
 * 100 and 200 ms, and each test steps by sums of those times to land on or just before a frame
 * change. The pixel checks read a render to see which frame is drawn.
 */
using Microsoft.Xna.Framework;
using SolnoRio.Sprite;
using Xunit;

namespace SolnoRio.Tests
{
    public class AnimationTests : EngineTest
    {
        public AnimationTests(EngineFixture fixture) : base(fixture) { }

        [Fact]
        public void TheHeroAssetHoldsItsFramesInFrameOrder()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                SpAnimationInfo hero = screen.Layer.Content.Load<SpAnimationInfo>("hero");

                Assert.Equal("hero", hero.Name);
                Assert.True(hero.IsLoop);
                Assert.Equal(3, hero.Frames.Count);
                // Frame 0 has offset 32 and frame 1 has offset 0, so the frames follow the
                // writer's FrameOrder rather than their place in the texture.
                Assert.Equal(new Vector2(32, 0), hero.Frames[0].Offset);
                Assert.Equal(new Vector2(32, 32), hero.Frames[0].Size);
                Assert.Equal(150, hero.Frames[0].During);
                Assert.Equal(new Vector2(0, 0), hero.Frames[1].Offset);
                Assert.Equal(100, hero.Frames[1].During);
                Assert.Equal(new Vector2(64, 0), hero.Frames[2].Offset);
                Assert.Equal(new Vector2(32, 28), hero.Frames[2].Size);
                Assert.Equal(200, hero.Frames[2].During);
            });
        }

        [Fact]
        public void ALoopingAnimationAdvancesAfterEachDuringAndWrapsWithTheEndEvent()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                SpAnimation hero = new SpAnimation(screen.Layer, "hero");
                int ends = 0;
                hero.OnAnimationEndEvent += delegate(SpAnimation sender) { ends++; };
                screen.Layer.AddObject(hero);

                // 100 ms is still inside frame 0's 150 ms; 50 more reaches 150 and moves to frame
                // 1, and 100 more reaches the end of frame 1.
                Step(100);
                Assert.Equal(0, hero.CurrentFrameNumber);
                Step(50);
                Assert.Equal(1, hero.CurrentFrameNumber);
                Assert.Equal(new Rectangle(0, 0, 32, 32), hero.Source);
                Step(100);
                Assert.Equal(2, hero.CurrentFrameNumber);
                Assert.Equal(new Rectangle(64, 0, 32, 28), hero.Source);
                // Frame 2 is only 28 pixels tall, so row 29 lies below the drawn frame and shows
                // the black the render target was cleared to.
                AssertPixel(Color.Black, Render(), 10, 29);
                Assert.Equal(0, ends);

                Step(200);
                Assert.Equal(0, hero.CurrentFrameNumber);
                Assert.Equal(1, ends);
                // Frame 0 is 32 pixels tall again, so the expected white now covers row 29.
                AssertPixel(Color.White, Render(), 10, 29);
            });
        }

        [Fact]
        public void ANonLoopingAnimationHoldsItsLastFrame()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                SpAnimation hero = new SpAnimation(screen.Layer, "hero");
                hero.Loop = false;
                int ends = 0;
                hero.OnAnimationEndEvent += delegate(SpAnimation sender) { ends++; };
                screen.Layer.AddObject(hero);

                // 150 ms and then 100 ms reach frame 2. Each further 200 ms passes frame 2's time,
                // and the test expects the animation to stay on frame 2 and fire the end event
                // again, twice in all.
                Step(150);
                Step(100);
                Assert.Equal(2, hero.CurrentFrameNumber);
                Step(200);
                Step(200);
                Assert.Equal(2, hero.CurrentFrameNumber);
                Assert.Equal(2, ends);
            });
        }

        [Fact]
        public void ALimitedLoopWrapsToItsFirstFrameAndSourceFollowsEveryStepBack()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                SpAnimation hero = new SpAnimation(screen.Layer, "hero");
                screen.Layer.AddObject(hero);
                Rectangle walk = new Rectangle(0, 0, 32, 32);

                // With the frames limited to 1 and 2, the 100 ms step ends frame 1 and the 200 ms
                // step ends frame 2, which wraps to frame 1 rather than frame 0.
                hero.LimitFrame(1, 2);
                Step(100);
                Step(200);
                Assert.Equal(1, hero.CurrentFrameNumber);
                Assert.Equal(walk, hero.Source);

                // Each later 100 ms step first moves to frame 2, so PreFrame, Reset and Stop(true)
                // are each expected to bring Source back to frame 1's rectangle.
                Step(100);
                hero.PreFrame();
                Assert.Equal(1, hero.CurrentFrameNumber);
                Assert.Equal(walk, hero.Source);

                Step(100);
                hero.Reset();
                Assert.Equal(walk, hero.Source);

                Step(100);
                hero.Stop(true);
                Assert.Equal(1, hero.CurrentFrameNumber);
                Assert.Equal(walk, hero.Source);
            });
        }

        [Fact]
        public void AScaledAnimationsBoxStartsAtItsPositionAndSpansTheScaledFrame()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                SpAnimation hero = new SpAnimation(screen.Layer, "hero");
                hero.Position = new Vector2(100, 50);
                hero.Scale = new Vector2(2, 3);
                screen.Layer.AddObject(hero);
                // One 16 ms update stays inside frame 0, which is 32 by 32, so the box spans 32 *
                // 2 = 64 by 32 * 3 = 96, from (100, 50) to (164, 146).
                Step(16);

                Assert.Equal(new Vector3(100, 50, 0), hero.BoundingBox[0].Min);
                Assert.Equal(new Vector3(164, 146, 0), hero.BoundingBox[0].Max);
            });
        }

        [Fact]
        public void LimitFrameAndRemoveFrameKeepTheCurrentFrameInRange()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                SpAnimation hero = new SpAnimation(screen.Layer, "hero");
                hero.CurrentFrameNumber = 2;

                // Removing frame 2 leaves frames 0 and 1, so MaxFrame is the last index, 1, and
                // the current frame is pulled back to it; each LimitFrame then pulls the current
                // frame into its new range.
                hero.RemoveFrame(2);
                Assert.Equal(1, hero.MaxFrame);
                Assert.Equal(1, hero.CurrentFrameNumber);

                hero.LimitFrame(0, 0);
                Assert.Equal(0, hero.CurrentFrameNumber);
                hero.CurrentFrameNumber = 0;
                hero.LimitFrame(1, 1);
                Assert.Equal(1, hero.CurrentFrameNumber);
            });
        }
    }
}
