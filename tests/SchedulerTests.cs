/*
 * Drives three schedulers of 0.1 seconds each through stepped time and expects one-shot, looping
 * and self-stopping behaviour, then checks that time spent paused, on one scheduler or across the
 * whole manager, is not counted.
 */
using System.Collections.Generic;
using SolnoRio.Common;
using Xunit;

namespace SolnoRio.Tests
{
    public class SchedulerTests : EngineTest
    {
        public SchedulerTests(EngineFixture fixture) : base(fixture) { }

        [Fact]
        public void SchedulersFireAfterTheirTimeOnceOrInALoopUntilPausedOrStopped()
        {
            On(() =>
            {
                List<object> fired = new List<object>();
                Scheduler.Do(delegate(Scheduler sender, object param) { fired.Add(param); }, "once", 0.1f, false);
                Scheduler loop = Scheduler.Do(delegate(Scheduler sender, object param) { fired.Add(param); }, "loop", 0.1f, true);
                int selfStopped = 0;
                Scheduler.Do(delegate(Scheduler sender, object param) { selfStopped++; sender.Stop(); }, null, 0.1f, true);

                Step(99);
                Assert.Empty(fired);
                Step(1);
                Assert.Equal(new[] { "once", "loop" }, fired);
                Step(100);
                Assert.Equal(new[] { "once", "loop", "loop" }, fired);

                loop.Pause();
                Step(200);
                loop.Resume();
                SchedulerManager.Instance.Puase();
                Step(200);
                SchedulerManager.Instance.Resume();
                Assert.Equal(3, fired.Count);
                // The loop last fired at 200 ms of running time; its own pause and the
                // manager-wide pause add 400 ms that do not count, so 100 more fire it a fourth
                // time.
                Step(100);
                Assert.Equal(4, fired.Count);

                loop.Stop();
                Step(200);
                Assert.Equal(4, fired.Count);
                // Stop called inside its own callback ends that scheduler after one run, though it
                // was made looping.
                Assert.Equal(1, selfStopped);
            });
        }
    }
}
