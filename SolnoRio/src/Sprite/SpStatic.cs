using SolnoRio.Stage;

namespace SolnoRio.Sprite
{
    /// <summary>
    /// 单一纹理的静态精灵
    /// </summary>
    public class SpStatic : SpDrawableObject
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="layout">精灵所属的场景对象</param>
        /// <param name="assetName">纹理文件名</param>
        public SpStatic(Layout layout, string assetName)
            : base(layout)
        {
            Texture = SpTexture.Create(layout, assetName);
        }
    }
}
