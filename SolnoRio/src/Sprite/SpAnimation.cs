/*
 * Plays a frame animation by drawing one source rectangle of a texture at a time. Each frame's
 * Offset and Size come from an SpAnimationInfo. InnerUpdate adds up elapsed milliseconds and calls
 * NextFrame once the current frame's During, times DuringOffset, is reached. NextFrame moves the
 * index within MinFrame..MaxFrame, wrapping or holding at the end, and raises the end event.
 * UpdateRectangle then copies the new frame's rectangle into Source, which DrawObject draws from.
 * Width, Height, Center and the bounding box all use the current frame's size times Scale rather
 * than the whole texture size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolnoRio.Stage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SolnoRio.Sprite
{
    /// <summary>
    /// 简单的动画
    /// </summary>
    public class SpAnimation : SpDrawableObject
    {
        /// <summary>
        /// Frame data shared with the info object passed in or loaded; AddFrame and RemoveFrame
        /// edit that object's own Frames list.
        /// </summary>
        SpAnimationInfo animationInfo;  //动画数据
        
        /// <summary>
        /// 动画结束事件
        /// </summary>
        /// <param name="sender">动画对象</param>
        public delegate void OnAnimationEnd(SpAnimation sender);
        /// <summary>
        /// Stays null until a handler is added through OnAnimationEndEvent, so NextFrame checks it
        /// before invoking.
        /// </summary>
        OnAnimationEnd events = null;

        /// <summary>
        /// Index into animationInfo.Frames; the property setter does no range check and does not
        /// refresh Source.
        /// </summary>
        int currentFrame;   //当前执行到的帧
        /// <summary>
        /// Inclusive upper bound of the playing range, set to the last index by the constructors.
        /// </summary>
        int maxFrame;       //动画有效最大的帧
        int minFrame;       //动画有效最小的帧
        bool loop;          //动画是否循环
        /// <summary>
        /// Milliseconds spent on the current frame; InnerUpdate resets it to 0 on each frame
        /// change.
        /// </summary>
        double during;       //当前动画经过了多少时间
        bool isPause;       //动画当前是否静止

        

        /// <summary>
        /// 当前执行到的帧
        /// </summary>
        public int CurrentFrameNumber
        {
            get { return currentFrame; }
            set { currentFrame = value; }
        }

        /// <summary>
        /// 动画有效最大的帧
        /// </summary>
        public int MaxFrame
        {
            get { return maxFrame; }
            set { maxFrame = value; }
        }

        /// <summary>
        /// 动画有效最小的帧
        /// </summary>
        public int MinFrame
        {
            get { return minFrame; }
            set { minFrame = value; }
        }

        /// <summary>
        /// 动画是否循环
        /// </summary>
        public bool Loop
        {
            get { return loop; }
            set { loop = value; }
        }

        /// <summary>
        /// 当前动画经过了多少时间
        /// </summary>
        protected double During
        {
            get { return during; }
            set { during = value; }
        }

        /// <summary>
        /// 动画当前是否静止
        /// </summary>
        public bool IsPause
        {
            get { return isPause; }
            set { isPause = value; }
        }


        /// <summary>
        /// Centers on the current frame rather than the whole texture, e.g. a 32x48 frame at scale
        /// 2 with Position (10,10) gives Center (42,58).
        /// </summary>
        public override Vector2 Center
        {
            get
            {
                if (Texture == null) return Vector2.Zero;
                Vector2 center = CurrentAnimationInfo.Size;
                center.X *= Scale.X;
                center.Y *= Scale.Y;
                return Position + center / 2;
            }
            set
            {
                Vector2 p = value;
                Vector2 center = CurrentAnimationInfo.Size;
                center.X *= Scale.X;
                center.Y *= Scale.Y;
                p -= center / 2;
                Position = p;
            }
        }

        /// <summary>
        /// 当前动画帧
        /// </summary>
        public SpAnimationFrame CurrentAnimationInfo
        {
            get
            {
                // An index past the end of the list yields a new empty frame instead of an
                // element.
                if (CurrentFrameNumber < animationInfo.Frames.Count)
                {
                    return animationInfo.Frames[CurrentFrameNumber];
                }

                return new SpAnimationFrame();
            }
        }

        /// <summary>
        /// 获取当前动画帧信息
        /// </summary>
        public SpAnimationInfo Frames
        {
            get
            {
                return animationInfo;
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="layout">动画所在的场景对象</param>
        /// <param name="info">动画信息</param>
        public SpAnimation(Stage.Layout layout, SpAnimationInfo info)
            : base(layout)
        {
            // Texture is assigned before UpdateRectangle because the base Texture setter resets
            // Source to the whole texture; UpdateRectangle then narrows Source to frame 0.
            animationInfo = info;
            MinFrame = 0;
            // The frame list needs at least one entry, because UpdateRectangle below reads the
            // frame at the current index.
            MaxFrame = info.Frames.Count - 1;
            CurrentFrameNumber = 0;
            Loop = info.IsLoop;
            // The texture asset name is the info's Name with "_texture" appended.
            Texture = SpTexture.Create(layout, info.Name + "_texture");
            // A factor of 1 plays each frame for exactly its own During.
            DuringOffset = 1;
            Position = Vector2.Zero;
            UpdateRectangle();
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="layout">动画所在的场景对象</param>
        /// <param name="animationAsset">动画文件信息</param>
        public SpAnimation(Layout layout, string animationAsset)
            : base(layout)
        {
            //载入资源
            animationInfo = layout.Content.Load<SpAnimationInfo>(animationAsset);

            //设置相关参数
            MinFrame = 0;
            MaxFrame = animationInfo.Frames.Count - 1;
            CurrentFrameNumber = 0;
            Loop = animationInfo.IsLoop;

            //txture与动画同名
            Texture = SpTexture.Create(Parent, animationAsset + "_texture");

            DuringOffset = 1;

            Position = Vector2.Zero;

            UpdateRectangle();
        }

        /// <summary>
        /// Same setup as the previous constructor, except that the texture asset is named
        /// explicitly instead of being derived from the animation asset.
        /// </summary>
        public SpAnimation(Layout layout, string animationAsset,string textureName)
        :base(layout)
        {
            //载入资源
            animationInfo = layout.Content.Load<SpAnimationInfo>(animationAsset);

            //设置相关参数
            MinFrame = 0;
            MaxFrame = animationInfo.Frames.Count - 1;
            CurrentFrameNumber = 0;
            Loop = animationInfo.IsLoop;

            Texture = SpTexture.Create(Parent, textureName);

            DuringOffset = 1;

            Position = Vector2.Zero;

            UpdateRectangle();
        }

        /// <summary>
        /// Multiplies every frame's During in InnerUpdate, e.g. a 100 ms frame lasts 200 ms at 2
        /// and 50 ms at 0.5.
        /// </summary>
        float duringOffset;
        public float DuringOffset
        {
            get { return duringOffset; }
            set { duringOffset = value; }
        }

        /// <summary>
        /// 增加动画帧
        /// </summary>
        /// <param name="info">动画帧信息</param>
        public void AddFrame(SpAnimationFrame info)
        {
            animationInfo.Frames.Add(info);
            // MaxFrame is reset to the new last index, which widens any narrower range set earlier
            // with LimitFrame.
            MaxFrame = animationInfo.Frames.Count - 1;
        }

        /// <summary>
        /// 移除动画帧信息
        /// </summary>
        /// <param name="index">动画帧索引位置</param>
        public void RemoveFrame(int index)
        {
            animationInfo.Frames.RemoveAt(index);
            MaxFrame = animationInfo.Frames.Count - 1;
            // Clamps the current frame into the shrunken range; Source keeps the old rectangle
            // until a later call runs UpdateRectangle.
            LimitFrame(MinFrame, MaxFrame);
        }

        /// <summary>
        /// 移除动画帧信息
        /// </summary>
        /// <param name="info">动画帧信息</param>
        public void RemoveFrame(SpAnimationFrame info)
        {
            animationInfo.Frames.Remove(info);
            MaxFrame = animationInfo.Frames.Count - 1;
            LimitFrame(MinFrame, MaxFrame);
        }

        /// <summary>
        /// 限制动画有效帧
        /// </summary>
        /// <param name="min">起始</param>
        /// <param name="max">结束</param>
        public void LimitFrame(int min, int max)
        {           
            // Bounds are not checked against the frame count; the current frame is clamped into
            // them, e.g. limits 2..4 move frame 6 to 4 and frame 0 to 2.
            MaxFrame = max;
            MinFrame = min;
            if (CurrentFrameNumber < min)
            {
                CurrentFrameNumber = min;
            }
            if (CurrentFrameNumber > max)
            {
                CurrentFrameNumber = max;
            }
        }

        /// <summary>
        /// 析构
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// 动画结束中的事件
        /// </summary>
        public event OnAnimationEnd OnAnimationEndEvent
        {
            add { events += value; }
            remove { events -= value; }
        }

        /// <summary>
        /// 执行下一帧
        /// </summary>
        public void NextFrame()
        {
            // An empty frame list makes this a no-op, which keeps UpdateRectangle from indexing an
            // empty list.
            if (animationInfo.Frames.Count == 0) return;
            if (Loop)
            {
                // After MaxFrame the frame wraps to MinFrame. Example: frames limited to 1..3,
                // frame 3 becomes 1. The event fires when the new frame equals MinFrame.
                CurrentFrameNumber = (CurrentFrameNumber + 1 > MaxFrame) ? MinFrame : CurrentFrameNumber + 1;
                if (CurrentFrameNumber == MinFrame)
                    if (events != null)
                        events(this);
            }
            else
            {
                // A non-looping animation holds on MaxFrame, and the event fires on each further
                // call, once per frame duration from InnerUpdate, until the animation is paused.
                if (CurrentFrameNumber == MaxFrame)
                {
                    if (events != null)
                        events(this);
                }
                else
                {
                    // For a frame within 0..MaxFrame this is a plain increment, e.g. frame 2 with
                    // MaxFrame 5 becomes 3.
                    CurrentFrameNumber = (CurrentFrameNumber + 1) % (MaxFrame + 1);
                }
            }
            // Runs even when the index did not change, re-copying the same rectangle.
            UpdateRectangle();
        }

        /// <summary>
        /// 根据动画帧信息刷新动画对象
        /// </summary>
        void UpdateRectangle()
        {
            // Starts from the existing Source, but all four fields are overwritten from the frame,
            // with float Offset and Size truncated to int.
            Rectangle rect = Source;
            rect.Width = (int)animationInfo.Frames[CurrentFrameNumber].Size.X;
            rect.Height = (int)animationInfo.Frames[CurrentFrameNumber].Size.Y;
            rect.X = (int)animationInfo.Frames[CurrentFrameNumber].Offset.X;
            rect.Y = (int)animationInfo.Frames[CurrentFrameNumber].Offset.Y;
            Source = rect;
        }

        /// <summary>
        /// 停止动画
        /// </summary>
        public void Pause()
        {
            // InnerUpdate checks this flag; the time already spent on the current frame is kept
            // for when the animation resumes.
            IsPause = true;
        }

        /// <summary>
        /// 继续动画
        /// </summary>
        public void Resume()
        {
            IsPause = false;
        }

        /// <summary>
        /// 停止
        /// </summary>
        /// <param name="reset">是否将当前帧重置为最小帧</param>
        public void Stop(bool reset)
        {
            // Only a reset moves the frame and refreshes Source; in both cases the elapsed During
            // is left as it was.
            if (reset)
            {
                CurrentFrameNumber = MinFrame;
                UpdateRectangle();
            }
            IsPause = true;
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Unlike Stop, this also un-pauses the animation, so playback restarts from MinFrame.
            IsPause = false;
            CurrentFrameNumber = MinFrame;
            UpdateRectangle();
        }

        /// <summary>
        /// 跳转上一帧
        /// </summary>
        public void PreFrame()
        {
            // Stops at MinFrame instead of wrapping, and never raises the end event.
            --CurrentFrameNumber;
            if (CurrentFrameNumber < MinFrame)
            {
                CurrentFrameNumber = MinFrame;
            }
            UpdateRectangle();
        }

        /// <summary>
        /// 刷新动画
        /// </summary>
        /// <param name="gt">游戏时间</param>
        protected override void InnerUpdate(GameTime gt)
        {
            if (CurrentAnimationInfo != null)
            {
                if (IsPause) return;

                // Example at 16 ms per update and a 100 ms frame: after 7 updates During is 112,
                // so it resets to 0, the 12 ms excess is dropped, and at most one frame advances
                // per update.
                During += gt.ElapsedGameTime.TotalMilliseconds;
                if (During >= CurrentAnimationInfo.During * DuringOffset)
                {
                    During = 0;
                    NextFrame();
                }
            }
        }


        /// <summary>
        /// 绘制动画
        /// </summary>
        /// <param name="sb">SpriteBatch</param>
        public override void DrawObject(SpriteBatch sb)
        {
            //纹理对象不为空则处理
            if (Texture != null)
            {
                // The current frame is read directly, so an index outside the list fails here
                // rather than falling back as CurrentAnimationInfo does.
                SpAnimationFrame frame = animationInfo.Frames[CurrentFrameNumber];

                //合理化透明度
                float alpha = (Alpha > Parent.Alpha) ? Parent.Alpha : Alpha;

                //绘制颜色
                Color c = Color.Multiply(Color, alpha);


                // Destination is Position plus half the scaled frame, and the origin is half the
                // unscaled frame. Rotation therefore turns about the frame center, while the
                // unrotated top-left stays on Position; e.g. a 32x32 frame at scale 2 gives
                // destination +32 and origin 16.
                sb.Draw(Texture.Texture, Position + new Vector2(Width/2, Height/2), Source, c, Rotation,
                   frame.Size/2, Scale, Effect, 1f);
            }
        }

        /// <summary>
        /// Reads always come from the current frame times Scale.Y; assigned values, including those
        /// from the base Texture setter, go only into _height.
        /// </summary>
        public override float Height
        {
            get
            {
                return animationInfo.Frames[CurrentFrameNumber].Size.Y * Scale.Y;
            }
            set
            {
                _height = value;
            }
        }

        public override float Width
        {
            get
            {
                return animationInfo.Frames[CurrentFrameNumber].Size.X * Scale.X;
            }
            set
            {
                _width = value;
            }
        }

        /// <summary>
        /// 刷新外框对象
        /// </summary>
        protected override List<BoundingBox> UpdateBoundingBox(GameTime gameTime)
        {
            List<BoundingBox> list = new List<BoundingBox>();
            if (Texture != null)
            {
                SpAnimationFrame frame = animationInfo.Frames[CurrentFrameNumber];
                //计算转换后的矩
                Vector2 min = Parent.Position + Position;
                // The box runs from the layout position plus Position to that point plus the
                // scaled frame size, ignores rotation, and stays at z 0; e.g. a 20x10 frame at
                // scale 2 spans 40x20.
                Vector2 max = frame.Size;
                max.X *= Scale.X;
                max.Y *= Scale.Y;
                max += min;
                list.Add(new BoundingBox(new Vector3(min, 0), new Vector3(max, 0)));
            }
            // Without a texture the list is empty.
            return list;
        }
    }
}
