using Microsoft.Xna.Framework.Content;

namespace SolnoRio.Sprite
{
    /// <summary>
    /// Reads the animation asset that SpAnimationBaseInfo's content writer builds: name, loop
    /// flag, then each frame in play order.
    /// </summary>
    public class SpAnimationInfoReader : ContentTypeReader<SpAnimationInfo>
    {
        protected override SpAnimationInfo Read(ContentReader input, SpAnimationInfo existingInstance)
        {
            SpAnimationInfo info = new SpAnimationInfo();
            info.Name = input.ReadString();
            info.IsLoop = input.ReadBoolean();
            int count = input.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                SpAnimationFrame frame = new SpAnimationFrame();
                frame.Offset = input.ReadVector2();
                frame.Size = input.ReadVector2();
                frame.During = input.ReadSingle();
                info.Frames.Add(frame);
            }
            return info;
        }
    }
}
