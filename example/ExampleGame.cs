using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace SolnoRio.Example
{
    /// <summary>
    /// A game that drives the engine: it starts it once the GraphicsDevice exists, forwards Update
    /// and Draw to it and shows one screen.
    /// </summary>
    public class ExampleGame : Game
    {
        GraphicsDeviceManager graphics;

        public ExampleGame()
        {
            graphics = new GraphicsDeviceManager(this);
            IsMouseVisible = true;
        }

        protected override void Initialize()
        {
            base.Initialize();
            // On the desktop a mouse click acts as a touch.
            TouchPanel.EnableMouseTouchPoint = true;
            SolnoRio.InitEngine(this);
            SolnoRio.Instance.ScreenManager.AddScreen(new ExampleScreen());
        }

        protected override void Update(GameTime gameTime)
        {
            SolnoRio.Instance.Update(gameTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            SolnoRio.Instance.Draw(gameTime);
            base.Draw(gameTime);
        }

        static void Main()
        {
            using (ExampleGame game = new ExampleGame())
            {
                game.Run();
            }
        }
    }
}
