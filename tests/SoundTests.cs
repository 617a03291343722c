/*
 * Plays one sound once and one in a loop on a screen's sound player and checks their states and
 * end events over real time. Play keeps the engine stepping in 20 ms slices while the same wall
 * time passes, since playback advances with real time.
 */
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace SolnoRio.Tests
{
    public class SoundTests : EngineTest
    {
        public SoundTests(EngineFixture fixture) : base(fixture) { }

        /// <summary>
        /// Steps the engine in real time, as sound plays in real time.
        /// </summary>
        void Play(int milliseconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            // Each pass sleeps and steps 20 ms, so the loop may overrun the requested time by up
            // to one slice.
            while (clock.ElapsedMilliseconds < milliseconds)
            {
                Thread.Sleep(20);
                Step(20);
            }
        }

        [Fact]
        public void ASoundThatEndsRaisesItsEndEventOnceAndALoopingOnePlaysOn()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                Sound.Sound once = screen.SoundPlayer.Play("click", false);
                int ends = 0;
                once.OnSoundEndEvent += delegate(Sound.Sound sender) { ends++; sender.Stop(); };
                Sound.Sound loop = screen.SoundPlayer.Play("click", true);
                // This handler adds 100, so a final count of 1 shows the loop's end event never
                // fired, even when stopped.
                loop.OnSoundEndEvent += delegate(Sound.Sound sender) { ends += 100; };

                Step(16);
                Assert.Equal(SoundState.Playing, once.GetState());
                Assert.Equal(0, ends);
                // 700 ms is expected to outlast the click, so the one-shot ends and raises its
                // event once.
                Play(700);
                Assert.Equal(SoundState.Stopped, once.GetState());
                Assert.Equal(1, ends);
                Assert.Equal(SoundState.Playing, loop.GetState());

                loop.Pause();
                Play(300);
                Assert.Equal(SoundState.Paused, loop.GetState());
                loop.Resume();
                Assert.Equal(SoundState.Playing, loop.GetState());
                loop.Stop();
                Play(100);
                Assert.Equal(SoundState.Stopped, loop.GetState());
                Assert.Equal(1, ends);
            });
        }
    }
}
