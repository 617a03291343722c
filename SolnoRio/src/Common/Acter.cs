/*
 * Builds timed tweens that change one property of a BaseObject, such as its position, one axis,
 * scale, alpha or rotation. Each static factory records the start values, looks up the property to
 * write by reflection, and computes a step per unit of During, which is the given duration times
 * 1000. It then registers the new Acter with ActerManager.Instance and returns it. Pause, Resume,
 * the repeat type and CurrentDuring are state for the code that advances the tween. Stop takes the
 * tween off the manager, and OnEnd passes the target to the end subscribers.
 */
using System;
using SolnoRio.Core;
using Microsoft.Xna.Framework;
using System.Reflection;

namespace SolnoRio.Common
{
    public sealed class Acter
    {
        /// <summary>
        /// Chosen by the factories: Blink always uses Reverse, Fake and RotationTo always use None,
        /// and the rest take it from the caller.
        /// </summary>
        public enum ActerRepeatType
        {
            None,
            Reverse,
            Restart,
            Forever
        }
        //动作结束时调用的回调函数
        public delegate void OnActionEnd(Acter sender, BaseObject target);
        /// <summary>
        /// Backing multicast delegate for the event below, so that OnEnd can invoke every
        /// subscriber directly.
        /// </summary>
        private OnActionEnd actionEndCallback;
        //动作结束时的事件
        public event OnActionEnd OnActionEndEvent
        {
            add { actionEndCallback += value; }
            remove { actionEndCallback -= value; }
        }
        //动作结束时调用
        internal void OnEnd()
        {
            // The field is null when nothing has subscribed, and invoking it then would throw a
            // NullReferenceException.
            if (actionEndCallback != null)
                actionEndCallback(this, Target);
        }
        /// <summary>
        /// Only the counters, steps and start values are reset here; each factory then sets Target,
        /// During, the current values and ValueType.
        /// </summary>
        protected Acter()
        {
            CurrentDuring = 0;
            Step1 = 0;
            Step2 = 0;
            OriValue1 = 0;
            OriValue2 = 0;
            IsPause = false;
        }
        public BaseObject Target { get; set; }
        /// <summary>
        /// Holds the caller's duration multiplied by 1000, so an argument of 2 is stored as 2000.
        /// </summary>
        public float During { get; set; }
        /// <summary>
        /// Change per unit of During for the first value, so Step1 * During is the whole change;
        /// Step2 does the same for the second value.
        /// </summary>
        public float Step1 { get; set; }
        public float Step2 { get; set; }
        public float CurrentValue1 { get; set; }
        public float CurrentValue2 { get; set; }
        public float OriValue1 { get; set; }
        public float OriValue2 { get; set; }
        /// <summary>
        /// Property resolved by name on the target's runtime type; GetProperty returns null when
        /// that type has no public property of that name.
        /// </summary>
        public PropertyInfo ValueType { get; set; }
        public ActerRepeatType RepeatType { get; set; }
        /// <summary>
        /// Elapsed amount of During, starting from 0.
        /// </summary>
        public float CurrentDuring { get; set; }
        public bool IsPause { get; set; }
        
        public void Pause()
        {
            IsPause = true;
        }

        public void Resume()
        {
            IsPause = false;
        }

        public void Stop()
        {
            // Only unregisters the tween; OnEnd is not called here.
            ActerManager.Instance.RemoveActer(this);
        }

        /// <summary>
        /// Both steps come from the vector difference, e.g. from (0,0) to (100,50) over 2 gives
        /// During 2000, Step1 0.05 and Step2 0.025.
        /// </summary>
        public static Acter MoveTo(BaseObject target, float during,
            Vector2 destination, ActerRepeatType rt)
        {
            Acter d = new Acter();
            d.During = during * 1000;
            d.Target = target;
            d.OriValue1 = target.Position.X;
            d.OriValue2 = target.Position.Y;
            d.CurrentValue1 = d.OriValue1;
            d.CurrentValue2 = d.OriValue2;
            d.ValueType = target.GetType().GetProperty("Position");
            d.Step1 = ((destination - target.Position) / d.During).X;
            d.Step2 = ((destination - target.Position) / d.During).Y;
            d.RepeatType = rt;
            ActerManager.Instance.AddActer(d);
            return d;
        }
        /// <summary>
        /// Animates only X towards an absolute destination, so the second value and its step stay
        /// 0.
        /// </summary>
        public static Acter MoveXTo(BaseObject target, float during,
            float destination, ActerRepeatType rt)
        {
            Acter d = new Acter();
            d.During = during * 1000;
            d.Target = target;
            d.OriValue1 = target.Position.X;
            d.OriValue2 = 0;
            d.CurrentValue1 = d.OriValue1;
            d.CurrentValue2 = d.OriValue2;
            d.ValueType = target.GetType().GetProperty("X");
            d.Step1 = (destination - target.Position.X) / d.During;
            d.Step2 = 0;
            d.RepeatType = rt;
            ActerManager.Instance.AddActer(d);
            return d;
        }
        /// <summary>
        /// Here destination is an offset, not a target: X 10 and destination 30 over 1 gives During
        /// 1000 and Step1 0.03, a total change of 30.
        /// </summary>
        public static Acter MoveX(BaseObject target, float during,
            float destination, ActerRepeatType rt)
        {
            Acter d = new Acter();
            d.During = during * 1000;
            d.Target = target;
            d.OriValue1 = target.Position.X;
            d.OriValue2 = 0;
            d.CurrentValue1 = d.OriValue1;
            d.CurrentValue2 = d.OriValue2;
            d.ValueType = target.GetType().GetProperty("X");
            d.Step1 = destination / d.During;
            d.Step2 = 0;
            d.RepeatType = rt;
            ActerManager.Instance.AddActer(d);
            return d;
        }
        /// <summary>
        /// Same as MoveXTo on the Y axis: the Y start is kept in the first value slot.
        /// </summary>
        public static Acter MoveYTo(BaseObject target, float during,
            float destination, ActerRepeatType rt)
        {
            Acter d = new Acter();
            d.During = during * 1000;
            d.Target = target;
            d.OriValue1 = target.Position.Y;
            d.OriValue2 = 0;
            d.CurrentValue1 = d.OriValue1;
            d.CurrentValue2 = d.OriValue2;
            d.ValueType = target.GetType().GetProperty("Y");
            d.Step1 = (destination - target.Position.Y) / d.During;
            d.Step2 = 0;
            d.RepeatType = rt;
            ActerManager.Instance.AddActer(d);
            return d;
        }
        /// <summary>
        /// Same as MoveX on the Y axis, with destination read as an offset.
        /// </summary>
        public static Acter MoveY(BaseObject target, float during,
            float destination, ActerRepeatType rt)
        {
            Acter d = new Acter();
            d.During = during * 1000;
            d.Target = target;
            d.OriValue1 = target.Position.Y;
            d.OriValue2 = 0;
            d.CurrentValue1 = d.OriValue1;
            d.CurrentValue2 = d.OriValue2;
            d.ValueType = target.GetType().GetProperty("Y");
            d.Step1 = destination / d.During;
            d.Step2 = 0;
            d.RepeatType = rt;
            ActerManager.Instance.AddActer(d);
            return d;
        }
        /// <summary>
        /// Steps per axis towards an absolute scale, e.g. from (1,1) to (2,3) over 1 gives 0.001
        /// and 0.002.
        /// </summary>
        public static Acter ScaleTo(BaseObject target, float during,
            Vector2 destination, ActerRepeatType rt)
        {
            Acter d = new Acter();
            d.During = during * 1000;
            d.Target = target;
            d.OriValue1 = target.Scale.X;
            d.OriValue2 = target.Scale.Y;
            d.CurrentValue1 = d.OriValue1;
            d.CurrentValue2 = d.OriValue2;
            d.Step1 = ((destination - target.Scale) / d.During).X;
            d.Step2 = ((destination - target.Scale) / d.During).Y;
            d.ValueType = target.GetType().GetProperty("Scale");
            d.RepeatType = rt;
            ActerManager.Instance.AddActer(d);
            return d;
        }
        /// <summary>
        /// Destination is read as a scale offset per axis, so (1,1) over 1 gives steps of 0.001 and
        /// adds 1 to each axis over the full During.
        /// </summary>
        public static Acter Scale(BaseObject target, float during, Vector2 destination, ActerRepeatType rt)
        {
            Acter d = new Acter();
            d.During = during * 1000;
            d.Target = target;
            d.OriValue1 = target.Scale.X;
            d.OriValue2 = target.Scale.Y;
            d.CurrentValue1 = d.OriValue1;
            d.CurrentValue2 = d.OriValue2;
            d.Step1 = (destination / d.During).X;
            d.Step2 = (destination / d.During).Y;
            d.ValueType = target.GetType().GetProperty("Scale");
            d.RepeatType = rt;
            ActerManager.Instance.AddActer(d);
            return d;
        }
        /// <summary>
        /// The step runs alpha from its current value towards 0, e.g. alpha 1 over 0.5 gives During
        /// 500 and Step1 -0.002, and the Reverse repeat type is set.
        /// </summary>
        public static Acter Blink(BaseObject target, float during)
        {
            Acter d = new Acter();
            d.During = during * 1000;
            d.Target = target;
            d.OriValue1 = target.Alpha;
            d.OriValue2 = 0;
            d.CurrentValue1 = d.OriValue1;
            d.CurrentValue2 = d.OriValue2;
            d.Step1 = -target.Alpha / d.During;
            d.Step2 = 0;
            d.ValueType = target.GetType().GetProperty("Alpha");
            d.RepeatType = ActerRepeatType.Reverse;
            ActerManager.Instance.AddActer(d);
            return d;
        }

        /// <summary>
        /// Same fade towards 0 as Blink, but with repeat type None.
        /// </summary>
        public static Acter Fake(BaseObject target, float during)
        {
            Acter d = new Acter();
            d.During = during * 1000;
            d.Target = target;
            d.OriValue1 = target.Alpha;
            d.OriValue2 = 0;
            d.CurrentValue1 = d.OriValue1;
            d.CurrentValue2 = d.OriValue2;
            d.Step1 = -target.Alpha / d.During;
            d.Step2 = 0;
            d.ValueType = target.GetType().GetProperty("Alpha");
            d.RepeatType = ActerRepeatType.None;
            ActerManager.Instance.AddActer(d);
            return d;
        }
        /// <summary>
        /// Here value is an offset on alpha: the total change is value, not a final alpha.
        /// </summary>
        public static Acter Alpha(BaseObject target, float value, float during, ActerRepeatType rt)
        {
            Acter d = new Acter();
            d.During = during * 1000;
            d.Target = target;
            d.OriValue1 = target.Alpha;
            d.OriValue2 = 0;
            d.CurrentValue1 = d.OriValue1;
            d.CurrentValue2 = d.OriValue2;
            d.Step1 = value / d.During;
            d.Step2 = 0;
            d.ValueType = target.GetType().GetProperty("Alpha");
            d.RepeatType = rt;
            ActerManager.Instance.AddActer(d);
            return d;
        }
        /// <summary>
        /// Steps towards value as a final alpha, so the step is negative when value is below the
        /// current alpha.
        /// </summary>
        public static Acter AlphaTo(BaseObject target, float value, float during, ActerRepeatType rt)
        {
            Acter d = new Acter();
            d.During = during * 1000;
            d.Target = target;
            d.OriValue1 = target.Alpha;
            d.OriValue2 = 0;
            d.CurrentValue1 = d.OriValue1;
            d.CurrentValue2 = d.OriValue2;
            d.Step1 = (value - target.Alpha) / d.During;
            d.Step2 = 0;
            d.ValueType = target.GetType().GetProperty("Alpha");
            d.RepeatType = rt;
            ActerManager.Instance.AddActer(d);
            return d;
        }
        /// <summary>
        /// dest is an offset in degrees and is converted to radians, e.g. 90 over 1 gives about
        /// 1.5708 / 1000 ≈ 0.00157 per unit.
        /// </summary>
        public static Acter Rotation(BaseObject target, float during, float dest, ActerRepeatType rt)
        {
            Acter d = new Acter();
            d.During = during * 1000;
            d.Target = target;
            d.OriValue1 = target.Rotation;
            d.OriValue2 = 0;
            d.CurrentValue1 = d.OriValue1;
            d.CurrentValue2 = d.OriValue2;
            d.Step1 = MathHelper.ToRadians(dest) / d.During;
            d.Step2 = 0;
            d.ValueType = target.GetType().GetProperty("Rotation");
            d.RepeatType = rt;
            ActerManager.Instance.AddActer(d);
            return d;
        }
        /// <summary>
        /// Unlike Rotation, dest is a target and is not converted, so it must be in the same units
        /// as Rotation; repeat is always None.
        /// </summary>
        public static Acter RotationTo(BaseObject target, float during, float dest)
        {
            Acter d = new Acter();
            d.During = during * 1000;
            d.Target = target;
            d.OriValue1 = target.Rotation;
            d.OriValue2 = 0;
            d.CurrentValue1 = d.OriValue1;
            d.CurrentValue2 = d.OriValue2;
            d.Step1 = (dest - target.Rotation) / d.During;
            d.Step2 = 0;
            d.ValueType = target.GetType().GetProperty("Rotation");
            d.RepeatType = ActerRepeatType.None;
            ActerManager.Instance.AddActer(d);
            return d;
        }
    }
}
