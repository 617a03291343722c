/*
 * Draws a string with a SpriteFont loaded from the layout's content. The size comes from
 * MeasureString on the current Text and is used for Width, Height and Center, and as the rotation
 * origin when drawing. Color defaults to white and Text to an empty string.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using SolnoRio.Stage;

namespace SolnoRio.Sprite
{
    /// <summary>
    /// 引擎中对文字的处理对象
    /// </summary>
    public class SpText : SpExtendObject
    {
        SpriteFont font;   //文字字体对象
        private Layout  parent;
        private Color color;
        private string text;
        private float fontSize;

        /// <summary>
        /// 文字所在的场景对象
        /// </summary>
        public Layout Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// 文字颜色
        /// </summary>
        public Color Color 
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// 文字大小
        /// </summary>
        public float FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        /// <summary>
        /// 中心位置
        /// </summary>
        public Vector2 Center
        {
            get
            {
                Vector2 p = Position;
                Vector2 size = font.MeasureString(Text);
                return p + size / 2;
            }
            set
            {
                Vector2 p = value;
                Vector2 size = font.MeasureString(Text);
                Position = p - size / 2;
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="layout">文字所在场景对象</param>
        /// <param name="fontAssetName">字体文件名</param>
        public SpText(Stage.Layout layout, string fontAssetName)
        {
            Parent = layout;
            // The font is loaded once here, and Text starts empty so that measuring works before
            // any text is set.
            font = layout.Content.Load<SpriteFont>(fontAssetName);
            Color = Color.White;
            Text = "";
        }

        /// <summary>
        /// 文字内容
        /// </summary>
        public string Text 
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// 刷新文字
        /// </summary>
        /// <param name="gt"></param>
        protected override void InnerUpdate(GameTime gt)
        {
            base.InnerUpdate(gt);
            // Getter and setter measure the same Text, so Position comes back to its own value,
            // e.g. Position (10,10) with size (40,20) gives Center (30,20) and then (10,10) again.
            Center = Center;
        }

        /// <summary>
        /// 文字宽度
        /// </summary>
        public override float Width
        {
            get
            {
                // Measured from the unscaled text, so Scale is not applied; a value assigned
                // through the setter is not read back here.
                return font.MeasureString(Text).X;
            }
            set
            {
                base.Width = value;
            }
        }

        /// <summary>
        /// 文字高度
        /// </summary>
        public override float Height
        {
            get
            {
                return font.MeasureString(Text).Y;
            }
            set
            {
                base.Height = value;
            }
        }

        /// <summary>
        /// 绘制文字
        /// </summary>
        /// <param name="gt"></param>
        protected override void InnerDraw(GameTime gt)
        {
            base.InnerDraw(gt);
            Vector2 size = font.MeasureString(Text);
            // The origin is half the measured size and the destination is Position plus that half.
            // At scale 1 the unrotated text's top-left sits on Position, and rotation turns about
            // its center, at layer depth 0.
            Parent.SpriteBatch.DrawString(font, Text, Position + size / 2, Color, Rotation, size/2, Scale, SpriteEffects.None, 0);
        }
    }
}
