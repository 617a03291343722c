using System.Collections.Generic;
using Microsoft.Xna.Framework.Input.Touch;

namespace SolnoRio.Core
{
    /// <summary>
    /// The touches and gestures of one frame, shared by the layouts of the top screen.
    /// </summary>
    public class InputState
    {
        public InputState()
        {
            TouchLocation = new List<TouchLocation>();
            Gestures = new List<GestureSample>();
        }

        /// <summary>
        /// 目前的觸碰點，被處理的觸碰會從中移除
        /// </summary>
        public List<TouchLocation> TouchLocation { get; set; }

        /// <summary>
        /// 目前可讀取的手勢
        /// </summary>
        public List<GestureSample> Gestures { get; set; }
    }
}
