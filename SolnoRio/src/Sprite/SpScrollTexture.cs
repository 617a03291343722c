/*
 * Draws one texture, loaded by asset name, tinted by its color and faded by the lower of its own
 * alpha and its parent's alpha.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using SolnoRio.Stage;
using Microsoft.Xna.Framework;

namespace SolnoRio.Sprite
{
    public class SpScrollTexture : SpDrawableObject
    {
        public enum ScrollType
        {
            Horizontally,
            Vertically
        }
        public SpScrollTexture(Layout l, string assetName)
            : base(l)
        {
            Texture = SpTexture.Create(l, assetName);
            // New instances default to vertical scrolling.
            Type = ScrollType.Vertically;
        }

        public ScrollType Type { get; set; }
        public override void DrawObject(SpriteBatch sb)
        {
            if (Texture != null)
            {
                float alpha = this.Alpha > Parent.Alpha ? Parent.Alpha : Alpha;
                // Color.Multiply scales all four channels, alpha included, by the chosen alpha.
                Color backgroundColor = Color.Multiply(this.Color, alpha);
                // The origin sits at the texture's center and half the size is added to Position.
                // This keeps the unrotated, unscaled top-left at Position while rotation and scale
                // pivot on the center.
                sb.Draw(this.Texture.Texture, this.Position + new Vector2(Texture.Width / 2f, Texture.Height / 2f), Source, backgroundColor, Rotation, new Vector2(Texture.Width / 2f, Texture.Height / 2f), Scale, Effect, 1f);
            }
        }
    }
}
