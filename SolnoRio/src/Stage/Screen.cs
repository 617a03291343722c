/*
 * Base for one game screen. It owns a ResourceManager, a SoundManager and a set of Layout layers,
 * and steps through transition states each frame. Update takes flags telling whether another
 * screen has focus or covers this one. It moves TransitionPosition from 1 (off) toward 0 (on) or
 * back, and sets ScreenState. It then updates sounds, drops pending layers and updates layers in
 * ascending ZOrder. HandleInput gives input to layers from the top ZOrder down, and Draw paints
 * InnerDraw first and then the layers from the bottom up.
 */
#region using 语句
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SolnoRio.Core;
using SolnoRio.Sound;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace SolnoRio.Stage
{
    public abstract class Screen
    {
        private bool otherScreenHasFocus;
        private ScreenManager screenManager;

        public ResourceManager Content { get; private set; }

        /// <summary>
        /// Returns a new array each time, so changing it does not change the screen's layers.
        /// </summary>
        public Layout[] Layout
        { get
            {
                return layouts.ToArray();
            }
        }

        public SoundManager SoundPlayer { get; private set; }

        /// <summary>
        /// Each screen creates its own ResourceManager and SoundManager, and AddLayout hands both
        /// to every layer.
        /// </summary>
        public Screen()
        {
            Content = new ResourceManager(SolnoRio.Instance.GameInstance);
            SoundPlayer = new SoundManager(this);
        }

        private bool isPopup = false;

        private List<Layout> layouts = new List<Layout>();

        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }

        /// <summary>
        /// The layer is wired to this screen, its content and its sound player before Init runs, so
        /// Init can already use them.
        /// </summary>
        public void AddLayout(Layout l)
        {
            layouts.Add(l);
            l.Content = Content;
            l.Screen = this;
            l.SoundPlayer = SoundPlayer;
            l.Init();
        }

        List<Layout> layout2remove = new List<Layout>();
        /// <summary>
        /// Removal waits until the next Update, before layers are updated. The removed layer is not
        /// disposed there.
        /// </summary>
        public void RemoveLayout(Layout l)
        {
            layout2remove.Add(l);
        }

        public Layout GetLayoutByTag(object obj)
        {
            foreach (Layout l in layouts)
            {
                // Layers with a null Tag are skipped.
                if (l.Tag != null && l.Tag.Equals(obj))
                    return l;
            }
            return null;
        }

        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }

        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }

        private TimeSpan transitionOnTime = TimeSpan.Zero;

        private TimeSpan transitionOffTime = TimeSpan.Zero;

        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }

        public float TransitionAlpha
        {
            get { return 1f - TransitionPosition; }
        }

        /// <summary>
        /// Starts at 1, fully off, so TransitionAlpha is 0 until the transition-on steps begin.
        /// </summary>
        private float transitionPosition = 1;

        public ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }

        private ScreenState screenState = ScreenState.TransitionOn;

        public bool IsExiting
        {
            get { return isExiting; }
            protected internal set { isExiting = value; }
        }

        private bool isExiting = false;

        /// <summary>
        /// The focus flag behind this is refreshed only by Update.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                    (screenState == ScreenState.TransitionOn ||
                     screenState == ScreenState.Active);
            }
        }

        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }

        private GestureType enabledGestures = GestureType.None;

        public GestureType EnabledGestures
        {
            get { return enabledGestures; }
            // The value reaches TouchPanel only while the screen is Active; otherwise it is only
            // stored.
            protected set
            {
                enabledGestures = value;

                if (ScreenState == ScreenState.Active)
                {
                    TouchPanel.EnabledGestures = value;
                }
            }
        }

        private bool isSerializable = true;

        public bool IsSerializable
        {
            get { return isSerializable; }
            protected set { isSerializable = value; }
        }

        public virtual void Activate(bool instancePreserved)
        { }

        public virtual void Init() { }

        public virtual void Deactivate() { }

        public virtual void Unload() { }

        public virtual void InnerUpdate(GameTime gameTime, ScreenState state) { }

        public void Update(GameTime gameTime, ScreenState state, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                // If the screen is going away to die, it should transition off.
                screenState = ScreenState.TransitionOff;

                // RemoveScreen is called in the middle of Update. The sound, layer and InnerUpdate
                // steps below still run for this frame.
                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    // When the transition finishes, remove the screen.
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                // If the screen is covered by another, it should transition off.
                if (UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    // Still busy transitioning.
                    screenState = ScreenState.TransitionOff;
                }
                else
                {
                    // Transition finished!
                    screenState = ScreenState.Hidden;
                }
            }
            else
            {
                // Otherwise the screen should transition on and become active.
                if (UpdateTransition(gameTime, transitionOnTime, -1))
                {
                    // Still busy transitioning.
                    screenState = ScreenState.TransitionOn;
                }
                else
                {
                    // Transition finished!
                    screenState = ScreenState.Active;
                }
            }

            SoundPlayer.Update(gameTime);

            foreach (Layout layout in layout2remove)
            {
                layouts.Remove(layout);
            }
            layout2remove.Clear();
            // InnerUpdate runs after pending layers are removed and before the layers update.
            InnerUpdate(gameTime, state);
            var layouts2Update = layouts.OrderBy(k => k.ZOrder);

            foreach (Layout layout in layouts2Update)
            {
                layout.Update(gameTime);
            }
        }

        /// <summary>
        /// Moves transitionPosition by elapsed divided by time in the given direction. It returns
        /// false once the value reaches 0 (direction -1) or 1 (direction +1), clamping it into
        /// 0..1. Example: a 500 ms time with 16 ms frames moves 0.032 per call, so about 32 calls
        /// take it from 1 to 0. A zero time moves the whole way in one call.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;

            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            transitionPosition += transitionDelta * direction;

            if (((direction < 0) && (transitionPosition <= 0)) ||
                ((direction > 0) && (transitionPosition >= 1)))
            {
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            return true;
        }

        public virtual void HandleInput(GameTime gameTime, InputState input)
        {
            // With gestures but no touches the loop below still runs, though each
            // Layout.SystemHandleInput returns at once when there are no touches.
            if (input.Gestures.Count==0&&input.TouchLocation.Count==0)
            {
                return;
            }
            var layouts2Handle = layouts.OrderByDescending(k => k.ZOrder);

            // All layers share one InputState, so touches handled by a higher layer are already
            // gone when lower layers look.
            foreach (Layout layout in layouts2Handle)
            {
                layout.SystemHandleInput(gameTime, input);
            }

        }


        public void Draw(GameTime gameTime, ScreenState state)
        {
            // InnerDraw runs first, so the screen's own drawing sits beneath every layer.
            InnerDraw(gameTime, state);
            var layouts2Draw = layouts.OrderBy(k => k.ZOrder);

            foreach (Layout layout in layouts2Draw)
            {
                layout.Draw(gameTime);
            }
        }

        public virtual void InnerDraw(GameTime gameTime, ScreenState state)
        { }

        /// <summary>
        /// With no off transition, the screen is removed, its layers disposed and its content
        /// unloaded at once. Otherwise isExiting makes Update run the off transition and then call
        /// RemoveScreen, and that path does not dispose layers or unload content.
        /// </summary>
        public void ExitScreen()
        {

            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);

                foreach (Layout l in layouts)
                {
                    l.Dispose();
                }
                Content.Unload();
                layouts.Clear();
            }
            else
            {
                isExiting = true;
            }
        }
    }
}
