using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace SolnoRio.AnimationContent
{
/// <summary>
/// Writes an animation asset for SolnoRio.Sprite.SpAnimationInfoReader: the name, the loop flag,
/// then each frame in FrameOrder as its offset, size and time in milliseconds. The texture is an
/// asset of its own and is not written.
/// </summary>
[ContentTypeWriter]
public class SpAnimationBaseInfoWriter : ContentTypeWriter<SpAnimationBaseInfo>
{
    protected override void Write(ContentWriter output, SpAnimationBaseInfo value)
    {
        output.Write(value.Name);
        output.Write(value.IsLoop != 0);
        output.Write(value.FrameOrder.Count);
        foreach (string frame in value.FrameOrder)
        {
            Rectangle rect = value.Frames[frame];
            output.Write(new Vector2(rect.X, rect.Y));
            output.Write(new Vector2(rect.Width, rect.Height));
            output.Write(value.During[frame]);
        }
    }

    public override string GetRuntimeReader(TargetPlatform targetPlatform)
    {
        return "SolnoRio.Sprite.SpAnimationInfoReader, SolnoRio";
    }
}
}
