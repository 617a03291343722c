using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SolnoRio.Stage;
using Microsoft.Xna.Framework.Graphics;

namespace SolnoRio.Sprite
{
    /// <summary>
    /// 图像精灵对象类
    /// </summary>
    public class SpDrawableObject : SpExtendObject
    {
        /// <summary>
        /// Saved by the Center setter but never read back; the getter always recomputes from
        /// Position and the texture.
        /// </summary>
        private Vector2 _center; 
        protected SpTexture curTexture;
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="layout">精灵所属的场景对象</param>
        public SpDrawableObject(Layout layout)
        {
            // White with Alpha 1 draws the texture with its own colours at full opacity until a
            // caller changes them.
            Color = Color.White;
            Alpha = 1;
            Effect = SpriteEffects.None;
            Parent = layout;
        }

        /// <summary>
        /// 精灵所属的场景对象
        /// </summary>
        public Layout Parent { get; set; }

        /// <summary>
        /// 精灵着色
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// 精灵贴图
        /// </summary>
        public virtual SpTexture Texture
        {
            get
            {
                return curTexture;
            }
            set
            {
                // Width and Height are recomputed from the new texture and the current Scale.
                // Source is reset to the whole texture in texture pixels, e.g. a 64x32 texture
                // gives (0, 0, 64, 32) at any scale.
                curTexture = value;
                Width = curTexture.Width * Scale.X;
                Height = curTexture.Height * Scale.Y;
                Source = new Rectangle(0, 0, curTexture.Width, curTexture.Height);
            }
        }

        /// <summary>
        /// 精灵的中心
        /// </summary>
        public virtual Vector2 Center
        {
            get
            {
                // Without a texture there is no size to centre on, so the origin is returned.
                if (Texture == null) return Vector2.Zero;
                // Half the scaled texture size is added to Position. Example: Position (10, 10), a
                // 64x32 texture and scale 2 give (74, 42).
                return Position + new Vector2((Texture.Width * Scale.X) / 2, (Texture.Height * Scale.Y) / 2);
            }
            set
            {
                Vector2 p = value;
                _center = p;
                // Needs a texture. The new Position is the requested centre minus half the scaled
                // size.
                p -= new Vector2((Texture.Width * Scale.X) / 2, (Texture.Height * Scale.Y) / 2);
                Position = p;
            }
        }

        /// <summary>
        /// 精灵需要绘制的范围
        /// </summary>
        public Rectangle Source { get; set; }

        /// <summary>
        /// 精灵的特效
        /// </summary>
        public SpriteEffects Effect { get; set; }

        /// <summary>
        /// 析构
        /// </summary>
        public override void Dispose()
        {
            // The sprite owns its texture and releases it before the base cleanup.
            if (Texture != null) Texture.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// 刷新边框位置
        /// </summary>
        /// <param name="gameTime">游戏时间</param>
        /// <returns>碰撞框</returns>
        protected override List<BoundingBox> UpdateBoundingBox(GameTime gameTime)
        {
            // Without a texture the list is empty, so the sprite takes part in no collisions.
            List<BoundingBox> list = new List<BoundingBox>();
            if (Texture != null)
            {
                //计算转换后的矩
                Vector2 min = Parent.Position + Position;
                // The box is in screen space, offset by the layout's position, and flat at z = 0
                // so 2D rectangles can be tested with BoundingBox.
                Vector2 max = Parent.Position + Position + new Vector2(Width, Height);
                list.Add(new BoundingBox(new Vector3(min, 0), new Vector3(max, 0)));
            }
            return list;
        }

        /// <summary>
        /// 绘制精灵
        /// </summary>
        /// <param name="gt">游戏时间</param>
        protected override void InnerDraw(GameTime gt)
        {
            base.InnerDraw(gt);
            if (Texture != null)
            {
                DrawObject();
            }
        }

        /// <summary>
        /// 绘制精灵
        /// </summary>
        /// <param name="sb">SpriteBatch对象</param>
        public virtual void DrawObject(SpriteBatch sb)
        {
            if (Texture != null)
            {
                //合理化透明度
                float alpha = (Alpha > Parent.Alpha) ? Parent.Alpha : Alpha;

                //绘制颜色
                Color c = Color.Multiply(Color, alpha);

                //绘制精灵
                sb.Draw(Texture.Texture, Position + new Vector2(Width / 2, Height / 2), Source, c, Rotation,
                    new Vector2(Texture.Width / 2, Texture.Height / 2), Scale, Effect, 1f);
            }
        }

        /// <summary>
        /// 精灵宽度
        /// </summary>
        public override float Width
        {
            get
            {
                // The stored width is unscaled and multiplied by Scale.X on every read.
                return base.Width * Scale.X;
            }
            set
            {
                base.Width = value;
                if (Texture != null)
                {
                    Vector2 s = Scale;
                    // Writing a width changes the horizontal scale to match it relative to the
                    // texture width.
                    s.X = base.Width / Texture.Width;
                    Scale = s;
                    base.Width = Texture.Width;
                }
            }
        }

        /// <summary>
        /// 精灵高度
        /// </summary>
        public override float Height
        {
            get
            {
                return base.Height * Scale.Y;
            }
            set
            {
                base.Height = value;
                if (Texture != null)
                {
                    Vector2 s = Scale;
                    // Writing a height changes the vertical scale to match it relative to the
                    // texture height.
                    s.Y = base.Height / Texture.Height;
                    Scale = s;
                    base.Height = Texture.Height;
                }
            }
        }

        /// <summary>
        /// 绘制精灵
        /// </summary>
        public void DrawObject()
        {
            DrawObject(Parent.SpriteBatch);
        }

        /// <summary>
        /// 绘制精灵
        /// </summary>
        /// <param name="gameTime">游戏时间</param>
        public void Draw(GameTime gameTime)
        {
            // Nothing is drawn unless the sprite is both visible and enabled.
            if (Visible && Enable)
            {
                InnerDraw(gameTime);
            }
        }

        /// <summary>
        /// 刷新精灵
        /// </summary>
        /// <param name="gameTime">游戏时间</param>
        public void Update(GameTime gameTime)
        {
            // A disabled sprite keeps its old bounding boxes and runs no update logic.
            if (Enable)
            {
                //刷新当前精灵的BoundingBox
                boundingBox = UpdateBoundingBox(gameTime);

                //刷新精灵
                InnerUpdate(gameTime);
            }
        }
    }
}
