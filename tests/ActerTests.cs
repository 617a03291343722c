/*
 * Checks the tween acters by stepping the engine by exact times. One test checks position, scale,
 * alpha and rotation halfway and at the end. One checks what each repeat rule does once its time
 * runs out, and that pausing ActerManager holds all movement. The last checks that an end handler
 * can stop its own acter and start another.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SolnoRio.Common;
using SolnoRio.Core;
using SolnoRio.Sprite;
using Xunit;

namespace SolnoRio.Tests
{
    public class ActerTests : EngineTest
    {
        public ActerTests(EngineFixture fixture) : base(fixture) { }

        /// <summary>
        /// Two decimal places leaves room for the float rounding of interpolated values.
        /// </summary>
        static void Near(Vector2 expected, Vector2 actual)
        {
            Assert.Equal(expected.X, actual.X, 2);
            Assert.Equal(expected.Y, actual.Y, 2);
        }

        [Fact]
        public void ActersMoveScaleFadeAndRotateToTheirDestinationOverTime()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                SpStatic sprite = new SpStatic(screen.Layer, "sprite");
                sprite.Position = new Vector2(300, 40);
                sprite.Rotation = 0.5f;
                screen.Layer.AddObject(sprite);
                Acter.MoveTo(sprite, 1f, new Vector2(400, 40), Acter.ActerRepeatType.None);
                Acter.ScaleTo(sprite, 1f, new Vector2(2, 1), Acter.ActerRepeatType.None);
                Acter.AlphaTo(sprite, 0.25f, 1f, Acter.ActerRepeatType.None);
                Acter.RotationTo(sprite, 1f, 1.5f);

                // Halfway through one second, x goes from 300 toward 400 and reaches 350, and
                // rotation goes from 0.5 toward 1.5 and reaches 1. The expected 1.5 scale and
                // 0.625 alpha are halfway from 1 to 2 and from 1 to 0.25.
                Step(500);
                Near(new Vector2(350, 40), sprite.Position);
                Near(new Vector2(1.5f, 1), sprite.Scale);
                Assert.Equal(0.625f, sprite.Alpha, 3);
                Assert.Equal(1f, sprite.Rotation, 3);

                Step(500);
                Near(new Vector2(400, 40), sprite.Position);
                Near(new Vector2(2, 1), sprite.Scale);
                Assert.Equal(0.25f, sprite.Alpha, 3);
                Assert.Equal(1.5f, sprite.Rotation, 3);

                // At the game's own 60 updates a second, the update that passes During still
                // takes a run-once acter to its destination, and the next one leaves it there.
                Acter.MoveTo(sprite, 0.5f, new Vector2(500, 80), Acter.ActerRepeatType.None);
                // The loop makes 31 updates of about 16.67 ms, roughly 517 ms, which ends just
                // past the 500 ms During.
                for (int update = 0; update <= 30; update++)
                {
                    Step(Game.TargetElapsedTime.TotalMilliseconds);
                }
                Near(new Vector2(500, 80), sprite.Position);
            });
        }

        [Fact]
        public void RepeatRulesDecideWhatFollowsTheEndAndThePausedManagerHoldsAll()
        {
            On(() =>
            {
                List<string> ends = new List<string>();
                Dictionary<string, SpObject> targets = new Dictionary<string, SpObject>();
                List<Acter> acters = new List<Acter>();
                foreach (Acter.ActerRepeatType rule in new[] { Acter.ActerRepeatType.None, Acter.ActerRepeatType.Reverse,
                    Acter.ActerRepeatType.Restart, Acter.ActerRepeatType.Forever })
                {
                    SpObject target = new SpObject();
                    target.Tag = rule.ToString();
                    targets[rule.ToString()] = target;
                    // Each target starts a 100 ms move of X to 100 under a different repeat rule;
                    // its Tag is the rule name, so the end handler can record which acter ended.
                    Acter acter = Acter.MoveXTo(target, 0.1f, 100, rule);
                    acter.OnActionEndEvent += delegate(Acter sender, BaseObject end) { ends.Add((string)end.Tag); };
                    acters.Add(acter);
                }

                Step(100);
                Assert.All(targets.Values, target => Assert.Equal(100, target.X, 2));
                // The 10 ms step crosses the end and the 50 ms step follows, 60 ms past it.
                // Reverse heads back to 100 - 60 = 40, Restart starts over at 0 + 60 = 60, and
                // Forever keeps going at 1 per millisecond to 160.
                Step(10);
                Step(50);
                Assert.Equal(100, targets["None"].X, 2);
                Assert.Equal(40, targets["Reverse"].X, 2);
                Assert.Equal(60, targets["Restart"].X, 2);
                Assert.Equal(160, targets["Forever"].X, 2);
                // Forever is expected never to fire the end event; the other three are expected to
                // fire in the order they were created.
                Assert.Equal(new[] { "None", "Reverse", "Restart" }, ends);

                ActerManager.Instance.Pause();
                Step(20);
                Assert.Equal(160, targets["Forever"].X, 2);
                ActerManager.Instance.Resume();
                Step(20);
                Assert.Equal(180, targets["Forever"].X, 2);
                acters.ForEach(acter => acter.Stop());
            });
        }

        [Fact]
        public void AnEndHandlerMayStopItsActerAndStartTheNext()
        {
            On(() =>
            {
                SpObject target = new SpObject();
                Acter first = Acter.MoveXTo(target, 0.1f, 100, Acter.ActerRepeatType.Reverse);
                first.OnActionEndEvent += delegate(Acter sender, BaseObject end)
                {
                    sender.Stop();
                    Acter.MoveYTo(end, 0.1f, 50, Acter.ActerRepeatType.None);
                };

                Step(100);
                Step(10);
                Step(50);
                // The 10 ms step reverses X by 10 to 90 and fires the handler, whose Stop keeps X
                // at 90. The new Y acter then covers half its 100 ms in the last 50 ms, reaching
                // 25.
                Assert.Equal(90, target.X, 2);
                Assert.Equal(25, target.Y, 2);
            });
        }
    }
}
