/*
 * Engine singleton holding the Game, its ScreenManager and the back-buffer size read from the
 * viewport when the engine is built. InitEngine must run before Instance is used, and only once
 * the Game's GraphicsDevice exists. Each frame, Update advances the actor and scheduler managers
 * before the screens, and Draw goes to the screens.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace SolnoRio
{
    public sealed class SolnoRio
    {
        static SolnoRio engine;

        #region Initial
        public static void InitEngine(Game game)
        {
            // A second call replaces the engine, along with its ScreenManager.
            engine = new SolnoRio(game);
        }

        public static SolnoRio Instance
        {
            get
            {
                return engine;
            }
        }

        protected SolnoRio(Game game)
        {
            this.GameInstance = game;
            ScreenManager = new Core.ScreenManager(game);
            // Read once here; later viewport changes do not update these values unless they are
            // set directly.
            BufferWidth = game.GraphicsDevice.Viewport.Width;
            BufferHeight = game.GraphicsDevice.Viewport.Height;
        }
        #endregion

        Game _GameInstance;
        /// <summary>
        /// 遊戲實體
        /// </summary>
        public Game GameInstance { get { return _GameInstance; } internal set { _GameInstance = value; } }

        Core.ScreenManager _ScreenManager;
        /// <summary>
        /// 畫面管理器
        /// </summary>
        public Core.ScreenManager ScreenManager { get { return _ScreenManager; } internal set { _ScreenManager = value; } }

        public void Update(GameTime gameTime)
        {
            Common.ActerManager.Instance.Update(gameTime);
            Common.SchedulerManager.Instance.Update(gameTime);
            this.ScreenManager.Update(gameTime);
        }

        public void Draw(GameTime gameTime)
        {
            ScreenManager.Draw(gameTime);
        }



        int _BufferWidth;
        /// <summary>
        /// 顯示區域寬度
        /// </summary>
        public int BufferWidth { get { return _BufferWidth; } set { _BufferWidth = value; } }

        int _BufferHeight;
        /// <summary>
        /// 顯示區域高度
        /// </summary>
        public int BufferHeight { get { return _BufferHeight; } set { _BufferHeight = value; } }
    }
}
