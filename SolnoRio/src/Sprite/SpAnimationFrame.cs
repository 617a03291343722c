using Microsoft.Xna.Framework;

namespace SolnoRio.Sprite
{
    /// <summary>
    /// 动画帧信息
    /// </summary>
    public class SpAnimationFrame
    {
        /// <summary>
        /// 帧在纹理中的位置
        /// </summary>
        public Vector2 Offset { get; set; }

        /// <summary>
        /// 帧的大小
        /// </summary>
        public Vector2 Size { get; set; }

        /// <summary>
        /// 帧的持续时间（毫秒）
        /// </summary>
        public float During { get; set; }
    }
}
