using System;
using Microsoft.Xna.Framework.Graphics;
using SolnoRio.Stage;

namespace SolnoRio.Sprite
{
    /// <summary>
    /// 精灵纹理
    /// </summary>
    public class SpTexture : IDisposable
    {
        Texture2D texture;

        SpTexture(Texture2D texture)
        {
            this.texture = texture;
        }

        /// <summary>
        /// 通过场景的资源缓存载入纹理
        /// </summary>
        /// <param name="layout">纹理所属的场景对象</param>
        /// <param name="assetName">纹理文件名</param>
        public static SpTexture Create(Layout layout, string assetName)
        {
            return new SpTexture(layout.Content.Load<Texture2D>(assetName));
        }

        /// <summary>
        /// 纹理对象
        /// </summary>
        public Texture2D Texture
        {
            get { return texture; }
        }

        /// <summary>
        /// 纹理宽度
        /// </summary>
        public int Width
        {
            get { return texture.Width; }
        }

        /// <summary>
        /// 纹理高度
        /// </summary>
        public int Height
        {
            get { return texture.Height; }
        }

        /// <summary>
        /// 析构
        /// </summary>
        public void Dispose()
        {
            // The Texture2D belongs to the screen's ResourceManager and may be shared by other
            // sprites of the same asset; it is released when the screen unloads its content.
        }
    }
}
