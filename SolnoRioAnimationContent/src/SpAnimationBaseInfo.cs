/*
 * Holds one sprite-sheet animation as public fields tagged for the XNA content serializer, which
 * maps each field to its element name. Frame rectangles and durations are both keyed by frame
 * name, and FrameOrder lists those names in playback order.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


///
/// SpAnimationBaseInfo 是 动画精灵表的基本类。
///
namespace SolnoRio.AnimationContent
{
/// <summary>
/// Every field starts null, empty or zero, so a new instance has no frames until its fields are
/// filled.
/// </summary>
public class SpAnimationBaseInfo
{
    // 得到一个动画帧所有帧列表。
    [ContentSerializerAttribute(ElementName = "Frames")]
    public Dictionary<string, Rectangle> Frames = null;
    
    // 设置每帧之间的时间间隔。
    [ContentSerializerAttribute(ElementName = "During")]
    public Dictionary<string, float> During = null;
    
    // 设置每帧之间的行进顺序。
    [ContentSerializerAttribute(ElementName = "FrameOrder")]
    public List<string> 
    FrameOrder = null;
    
    // 设置动画精灵表对应像素图片。
    [ContentSerializerAttribute(ElementName = "Texture")]
    public Texture2D Texture = null;
    
    // 设置动画名称。
    [ContentSerializerAttribute(ElementName = "Name")]
    public string Name = "";
    
    // 设置该动画是否循环播放。
    [ContentSerializerAttribute(ElementName = "IsLoop")]
    public int IsLoop = 0;
    
    // 设置该动画是否是平滑滚动的方式。
    [ContentSerializerAttribute(ElementName = "IsSmooth")]
    public int IsSmooth = 0;
    
    /// <summary>
    /// A parameterless constructor lets the serializer create instances.
    /// </summary>
    public SpAnimationBaseInfo()
    {
    }
}
}
