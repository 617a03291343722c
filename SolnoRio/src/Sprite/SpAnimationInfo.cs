using System.Collections.Generic;

namespace SolnoRio.Sprite
{
    /// <summary>
    /// 动画信息：按播放顺序排列的帧
    /// </summary>
    public class SpAnimationInfo
    {
        public SpAnimationInfo()
        {
            Frames = new List<SpAnimationFrame>();
        }

        /// <summary>
        /// 动画帧列表
        /// </summary>
        public List<SpAnimationFrame> Frames { get; private set; }

        /// <summary>
        /// 动画是否循环
        /// </summary>
        public bool IsLoop { get; set; }

        /// <summary>
        /// 动画名称，纹理资源名为 Name + "_texture"
        /// </summary>
        public string Name { get; set; }
    }
}
