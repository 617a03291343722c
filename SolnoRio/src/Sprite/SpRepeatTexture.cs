/*
 * Tiles one texture in a grid of columns and rows. RepeatWidth and RepeatHidth turn a requested
 * size into whole tile counts, and InnerDraw calls DrawObject once per tile, stepping Position by
 * one texture width or height and restoring it afterwards. Both counts start at 0, so nothing is
 * drawn until both repeat properties have been set. Updates do nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SolnoRio.Sprite
{
    /// <summary>
    /// 处理纹理对象的重复处理
    /// </summary>
    public class SpRepeatTexture:SpDrawableObject
    {
        private float rWidth,rHeight;
        private int wCount, hCount;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="l">声场场景</param>
        public SpRepeatTexture(Stage.Layout l, string assetName)
            : base(l)
        {
            Texture = SpTexture.Create(l, assetName);
        }

        public override void Init()
        {
 	         base.Init();
        }

        /// <summary>
        /// Hidden with new and protected, so Height is inaccessible through SpRepeatTexture, while
        /// calls through the base type still reach SpDrawableObject.Height.
        /// </summary>
        protected new float Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        protected new float Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        /// <summary>
        /// 重复宽度
        /// </summary>
        public float RepeatWidth
        {
            get
            {
                return rWidth;
            }
            set
            {
                //获取纹理总宽度计算纹理重复的宽度
                float w = value;
                // Rounds down to whole tiles with a minimum of one, e.g. 200 with a 64-wide
                // texture gives 3 columns and RepeatWidth reads 192.
                wCount = (int)(w / Texture.Width);
                if (wCount == 0) wCount = 1;
                rWidth = wCount * Texture.Width;
            }
        }

        /// <summary>
        /// 重复高度
        /// </summary>
        public float RepeatHidth
        {
            get
            {
                return rHeight;
            }
            set
            {
                //获取纹理总高度计算纹理重复的高度
                float h = value;
                hCount = (int)(h / Texture.Height); 
                if (hCount == 0) hCount = 1;
                rHeight = hCount * Texture.Height;
            }
        }

        /// <summary>
        /// 刷新精灵
        /// </summary>
        protected override void InnerUpdate(GameTime gt)
        {
            // The base InnerUpdate is not called.
            ;
        }

        protected override void InnerDraw(GameTime gt)
        {
            Vector2 oldPosition = Position;
            Vector2 tmpPosition = Position;
            // Draws column by column, moving Y back to the starting row after each column.
            // Position is restored at the end, so the sprite's own position does not drift.
            for (int i = 0; i < wCount; ++i)
            { 
                for (int j = 0; j < hCount; ++j)
                {
                    DrawObject();
                    tmpPosition.Y += Texture.Height;
                    Position = tmpPosition;
                }
                tmpPosition.X += Texture.Width;
                tmpPosition.Y = oldPosition.Y;
                Position = tmpPosition;
            }
            Position = oldPosition;
        }
    }
}
