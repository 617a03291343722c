using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using SolnoRio.Stage;

namespace SolnoRio.Core
{
    /// <summary>
    /// Keeps the stack of screens, driven by the engine's Update and Draw. Screens update from
    /// the top down, only the topmost active screen gets the input, and screens draw bottom up.
    /// </summary>
    public class ScreenManager
    {
        private List<Screen> screens = new List<Screen>();
        /// <summary>
        /// This frame's update pass; a screen removed meanwhile is taken out of it too.
        /// </summary>
        private List<Screen> screensToUpdate = new List<Screen>();
        private bool mouseDown;

        public ScreenManager(Game game)
        {
        }

        /// <summary>
        /// 加入畫面，放在最上層
        /// </summary>
        public void AddScreen(Screen screen)
        {
            screen.ScreenManager = this;
            screen.Init();
            screen.Activate(false);
            screens.Add(screen);
            TouchPanel.EnabledGestures = screen.EnabledGestures;
        }

        /// <summary>
        /// 移除畫面
        /// </summary>
        public void RemoveScreen(Screen screen)
        {
            screens.Remove(screen);
            screensToUpdate.Remove(screen);
            screen.Deactivate();
            screen.Unload();
            if (screens.Count > 0)
            {
                TouchPanel.EnabledGestures = screens[screens.Count - 1].EnabledGestures;
            }
        }

        public void Update(GameTime gameTime)
        {
            InputState input = new InputState();
            input.TouchLocation.AddRange(TouchPanel.GetState());
            while (TouchPanel.IsGestureAvailable)
            {
                input.Gestures.Add(TouchPanel.ReadGesture());
            }
            if (TouchPanel.EnableMouseTouchPoint)
                ReadMouseTouch(input);

            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                Screen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, screen.ScreenState, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // The first active screen from the top takes the input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(gameTime, input);
                        otherScreenHasFocus = true;
                    }

                    // A popup leaves the screens below it uncovered.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        /// <summary>
        /// The desktop touch panel raises no touches of its own from the mouse, so while the left
        /// button is held it is read here as one touch: Pressed, Moved, then Released.
        /// </summary>
        private void ReadMouseTouch(InputState input)
        {
            MouseState mouse = Mouse.GetState();
            bool down = mouse.LeftButton == ButtonState.Pressed;
            if (down || mouseDown)
            {
                TouchLocationState state = !mouseDown ? TouchLocationState.Pressed
                    : down ? TouchLocationState.Moved : TouchLocationState.Released;
                input.TouchLocation.Add(new TouchLocation(0, state, new Vector2(mouse.X, mouse.Y)));
            }
            mouseDown = down;
        }

        public void Draw(GameTime gameTime)
        {
            foreach (Screen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime, screen.ScreenState);
            }
        }
    }
}
