using Microsoft.Xna.Framework.Input.Touch;

namespace SolnoRio.Core
{
    /// <summary>
    /// One touch handed to an object; setting Handled keeps it from the objects below.
    /// </summary>
    public class InputData
    {
        /// <summary>
        /// 觸碰的位置
        /// </summary>
        public TouchLocation Location { get; set; }

        /// <summary>
        /// 是否已被處理
        /// </summary>
        public bool Handled { get; set; }
    }
}
