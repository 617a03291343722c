/*
 * Keeps one shared list of Acter objects. Once per frame it moves each acter's values by its
 * per-millisecond steps and writes the result into a property of the acter's target. When an
 * acter's time passes During, its RepeatType decides what happens next: the values restart, the
 * steps reverse, the start point advances, or the acter finishes and leaves the list. Update walks
 * a copy of the list, so OnEnd may call AddActer or RemoveActer.
 */
using System;
using System.Collections.Generic;
using SolnoRio.Sprite;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace SolnoRio.Common
{
    public class ActerManager
    {
        /// <summary>
        /// Created on the first read of Instance and shared by every caller after that.
        /// </summary>
        private static ActerManager instance;

        public bool IsPause { get; set; }

        public static ActerManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new ActerManager();
                return instance;
            }
        }

        /// <summary>
        /// Acters still running. Update drops those with RepeatType None once they finish.
        /// </summary>
        List<Acter> acterList = new List<Acter>();

        public void RemoveActer(Acter acter)
        { 
            this.acterList.Remove(acter);
        }

        public void AddActer(Acter acter)
        {
            this.acterList.Add(acter);
        }

        public void Pause()
        {
            IsPause = true;
        }

        public void Resume()
        {
            IsPause = false;
        }

        internal void Update(GameTime gameTime)
        {
            if (IsPause)
            {
                return;
            }
            List<Acter> needRemovedActerList = new List<Acter>();
            // A copy is walked, so an end handler may start the next acter or stop one.
            foreach (Acter acter in acterList.ToArray())
            {
                if (acter.IsPause)
                {
                    continue;
                }
                double elapsed = gameTime.ElapsedGameTime.TotalMilliseconds;
                // The same elapsed milliseconds also scale the step below, so Step1 and Step2 are
                // changes per millisecond.
                acter.CurrentDuring += (float)elapsed;

                // The test is strict, so an acter sitting exactly at During runs one more frame.
                // Example: During 1000, CurrentDuring 990 and a 16 ms frame give 1006, so
                // overDuring is 6. CurrentDuring then restarts at 0 rather than at 6, so repeating
                // acters drop that overflow.
                if (acter.CurrentDuring > acter.During)
                {
                    float overDuring = acter.CurrentDuring - acter.During;
                    acter.CurrentDuring = 0;
                    switch (acter.RepeatType)
                    {
                        case Acter.ActerRepeatType.Restart:
                            // Restart puts the values back to their start values, and the step
                            // below is then applied with the whole frame's elapsed time.
                            acter.CurrentValue1 = acter.OriValue1;
                            acter.CurrentValue2 = acter.OriValue2;
                            acter.OnEnd();
                            break;
                        case Acter.ActerRepeatType.Reverse:
                            acter.Step1 *= -1;
                            acter.Step2 *= -1;
                            acter.OnEnd();
                            break;
                        case Acter.ActerRepeatType.Forever:
                            // Forever moves the start point up to the current values and raises no
                            // OnEnd, so the acter keeps going in the same direction.
                            acter.OriValue1 = acter.CurrentValue1;
                            acter.OriValue2 = acter.CurrentValue2;
                            break;
                        case Acter.ActerRepeatType.None:
                            acter.OnEnd();
                            // The last step covers only the time left up to During, so the value
                            // ends on the destination and does not pass it.
                            elapsed -= overDuring;
                            needRemovedActerList.Add(acter);
                            break;
                    }
                }

                // The property's type decides whether a Vector2 or a float is written.
                if (acter.ValueType.PropertyType == typeof(Vector2))
                {
                    Vector2 moveVector2 = new Vector2();

                    // Step1 drives X and Step2 drives Y. The running totals live in CurrentValue1
                    // and CurrentValue2, and the whole Vector2 is written back each frame.
                    moveVector2.X = (float)(acter.Step1 * elapsed);
                    moveVector2.Y = (float)(acter.Step2 * elapsed);
                    acter.CurrentValue1 += moveVector2.X;
                    acter.CurrentValue2 += moveVector2.Y;

                    moveVector2.X = acter.CurrentValue1;
                    moveVector2.Y = acter.CurrentValue2;
                    acter.ValueType.SetValue(acter.Target, moveVector2, null);
                }
                else
                {
                    // Any other property type gets a float built only from Step1 and
                    // CurrentValue1.
                    float moveFloat = (float)(acter.Step1 * elapsed);

                    acter.CurrentValue1 += moveFloat;
                    acter.ValueType.SetValue(acter.Target, acter.CurrentValue1, null);
                }

            }

            // Finished acters are removed after the walk.
            foreach (Acter acter in needRemovedActerList)
            {
                acterList.Remove(acter);
            }
        }
    }
}
