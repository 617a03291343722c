/*
 * Renders sprites on a test screen and checks pixels and sizes: alpha from sprite and layout,
 * sizing through Scale, a texture cache shared per asset and disposed with the screen, repeat and
 * scroll textures, text measuring and centring, and particle counts and lifetimes. The assertions
 * show the sprite asset drawing as 64 by 64 white pixels and the particle asset as 8 by 8 white,
 * and the pixel coordinates below are worked from those sizes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SolnoRio.Common;
using SolnoRio.Sprite;
using Xunit;

namespace SolnoRio.Tests
{
    public class SpriteTests : EngineTest
    {
        public SpriteTests(EngineFixture fixture) : base(fixture) { }

        [Fact]
        public void ASpriteDrawsItsColorAtTheLowerOfItsOwnAndItsLayoutsAlpha()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                SpStatic sprite = new SpStatic(screen.Layer, "sprite");
                sprite.Position = new Vector2(10, 20);
                sprite.Color = Color.Red;
                sprite.Alpha = 0.5f;
                screen.Layer.AddObject(sprite);
                Step(16);

                Color[] pixels = Render();
                // Red at alpha 0.5 over black gives 0.5 × 255 = 127.5, read back as 128; the
                // 64-pixel sprite at 10, 20 reaches 73, 83.
                AssertPixel(new Color(128, 0, 0), pixels, 10, 20);
                AssertPixel(new Color(128, 0, 0), pixels, 73, 83);
                AssertPixel(Color.Black, pixels, 74, 84);
                AssertPixel(Color.Black, pixels, 9, 19);

                // The layout's 0.25 is below the sprite's 0.5, so 0.25 × 255 rounds to 64.
                screen.Layer.Alpha = 0.25f;
                AssertPixel(new Color(64, 0, 0), Render(), 40, 40);
            });
        }

        [Fact]
        public void WidthHeightAndANewTextureSizeASpriteThroughItsScale()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                SpStatic sprite = new SpStatic(screen.Layer, "sprite");
                sprite.Position = new Vector2(10, 20);
                // Width and Height are kept as Scale over the 64-pixel texture: 128 / 64 gives 2
                // and 32 / 64 gives 0.5, and reading them back multiplies again.
                sprite.Width = 128;
                sprite.Height = 32;
                Assert.Equal(new Vector2(2, 0.5f), sprite.Scale);
                Assert.Equal(128, sprite.Width);
                Assert.Equal(32, sprite.Height);
                screen.Layer.AddObject(sprite);

                SpStatic small = new SpStatic(screen.Layer, "sprite");
                // Scale is set before the texture; once the 8 by 8 particle texture replaces it,
                // the source follows the new size and Width is 8 × 2 = 16.
                small.Scale = new Vector2(2, 2);
                small.Texture = SpTexture.Create(screen.Layer, "particle");
                small.Position = new Vector2(300, 20);
                Assert.Equal(new Rectangle(0, 0, 8, 8), small.Source);
                Assert.Equal(16, small.Width);
                screen.Layer.AddObject(small);
                Step(16);
                // The box ends at 10 + 128 and 20 + 32, one past the last drawn pixel.
                Assert.Equal(new Vector3(138, 52, 0), sprite.BoundingBox[0].Max);

                Color[] pixels = Render();
                AssertPixel(Color.White, pixels, 10, 20);
                AssertPixel(Color.White, pixels, 137, 51);
                AssertPixel(Color.Black, pixels, 138, 30);
                AssertPixel(Color.Black, pixels, 30, 52);
                // The small sprite covers x 300 to 315 and y 20 to 35.
                AssertPixel(Color.White, pixels, 300, 20);
                AssertPixel(Color.White, pixels, 315, 35);
                AssertPixel(Color.Black, pixels, 316, 25);
                AssertPixel(Color.Black, pixels, 305, 36);
            });
        }

        [Fact]
        public void SpritesOfOneAssetShareTheCachedTextureUntilTheScreenUnloads()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                SpStatic first = new SpStatic(screen.Layer, "sprite");
                SpStatic second = new SpStatic(screen.Layer, "sprite");
                screen.Layer.AddObject(second);
                Assert.Same(first.Texture.Texture, second.Texture.Texture);

                // Disposing the first, which never joined the layout, leaves the shared texture
                // usable, and the second still draws at the top left.
                first.Dispose();
                Step(16);
                AssertPixel(Color.White, Render(), 30, 30);

                // Exiting the screen is expected to dispose the cached texture still held by the
                // second sprite.
                screen.ExitScreen();
                Assert.True(second.Texture.Texture.IsDisposed);
            });
        }

        [Fact]
        public void ARepeatTextureTilesWholeTexturesAtLeastOnce()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                SpRepeatTexture tiles = new SpRepeatTexture(screen.Layer, "sprite");
                // Repeat sizes round down to whole 64-pixel tiles: 150 becomes two tiles, 128, and
                // 200 becomes three, 192.
                tiles.RepeatWidth = 150;
                tiles.RepeatHidth = 200;
                Assert.Equal(128, tiles.RepeatWidth);
                Assert.Equal(192, tiles.RepeatHidth);
                screen.Layer.AddObject(tiles);
                SpRepeatTexture single = new SpRepeatTexture(screen.Layer, "particle");
                // 5 is less than one 8-pixel tile, so the size rises to one tile, covering x 300
                // to 307.
                single.RepeatWidth = 5;
                single.RepeatHidth = 5;
                single.Position = new Vector2(300, 0);
                screen.Layer.AddObject(single);
                Step(16);

                Color[] pixels = Render();
                AssertPixel(Color.White, pixels, 127, 191);
                AssertPixel(Color.Black, pixels, 129, 100);
                AssertPixel(Color.Black, pixels, 100, 193);
                AssertPixel(Color.White, pixels, 307, 7);
                AssertPixel(Color.Black, pixels, 309, 3);

                // Each tile is drawn once, so a translucent top tile is as light as the others.
                tiles.Alpha = 0.5f;
                pixels = Render();
                AssertPixel(new Color(128, 128, 128), pixels, 10, 10);
                AssertPixel(new Color(128, 128, 128), pixels, 10, 100);
            });
        }

        [Fact]
        public void AScrollTextureDrawsItsSourceRegionAtItsPosition()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                SpScrollTexture scroll = new SpScrollTexture(screen.Layer, "sprite");
                Assert.Equal(SpScrollTexture.ScrollType.Vertically, scroll.Type);
                scroll.Position = new Vector2(100, 50);
                // The 64 by 32 source region is drawn unscaled from 100, 50, ending at 163, 81.
                scroll.Source = new Rectangle(0, 0, 64, 32);
                // Blue tints the white texture to pure blue.
                scroll.Color = Color.Blue;
                screen.Layer.AddObject(scroll);
                Step(16);

                Color[] pixels = Render();
                AssertPixel(Color.Blue, pixels, 100, 50);
                AssertPixel(Color.Blue, pixels, 163, 81);
                AssertPixel(Color.Black, pixels, 130, 83);
                AssertPixel(Color.Black, pixels, 99, 60);
            });
        }

        [Fact]
        public void TextIsMeasuredFromItsStringAndCenteredOnAPoint()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                SpText text = new SpText(screen.Layer, "font");
                Assert.Equal(0, text.Width);
                text.Text = "Hello";
                float helloWidth = text.Width;
                text.Text = "Hello Hello";
                // The space between the words adds width, so the doubled string measures more than
                // twice the single one.
                Assert.True(text.Width > 2 * helloWidth);
                Assert.True(text.Height > 10);

                // Setting Center moves Position back by half the size, and the step below shows an
                // update does not shift it.
                text.Center = new Vector2(200, 50);
                Assert.Equal(new Vector2(200 - text.Width / 2, 50 - text.Height / 2), text.Position);
                Assert.Equal(new Vector2(200, 50), text.Center);
                screen.Layer.AddObject(text);
                Step(16);
                Assert.Equal(new Vector2(200, 50), text.Center);

                Color[] pixels = Render();
                bool lit = false;
                // The buffer is row-major, Width pixels to a row, so y × Width + x indexes a
                // pixel; any red above 128 inside the text box counts as drawn.
                for (int x = (int)text.X; x < text.X + text.Width; ++x)
                    for (int y = (int)text.Y; y < text.Y + text.Height; ++y)
                        lit |= pixels[y * Width + x].R > 128;
                Assert.True(lit);
            });
        }

        [Fact]
        public void ParticlesStayWithinMaxCountAndEachIsDroppedAfterItsDuring()
        {
            On(() =>
            {
                TestScreen screen = AddScreen(new TestScreen());
                ParticleManager particles = new ParticleManager(screen.Layer, "particle");
                particles.Position = new Vector2(200, 200);
                particles.MaxCount = 3;
                // Zero speed keeps every particle at the emitter's 200, 200, so they stack on the
                // one pixel checked.
                particles.MinSpeed = particles.MaxSpeed = 0;
                particles.MinTimespan = 1;
                particles.MaxTimespan = 2;
                particles.MinDuring = 500;
                particles.MaxDuring = 501;
                particles.MinAlpha = particles.MaxAlpha = 0.25f;
                screen.Layer.AddObject(particles);

                // Each particle at alpha 0.25 darkens what is under it by a quarter: one, two and
                // three of them over black give 64, 112 and 148.
                Step(16);
                AssertPixel(new Color(64, 64, 64), Render(), 200, 200);
                // Five steps would allow more particles, but MaxCount holds three at once.
                Step(16);
                Step(16);
                Step(16);
                Step(16);
                AssertPixel(new Color(148, 148, 148), Render(), 200, 200);

                // With emitting stopped, 436 ms brings the total to 516, and the test expects only
                // the first particle to have passed its During of 500 to 501 ms; 32 ms more drop
                // the other two.
                particles.IsStart = false;
                Step(436);
                AssertPixel(new Color(112, 112, 112), Render(), 200, 200);
                Step(16);
                Step(16);
                AssertPixel(Color.Black, Render(), 200, 200);
            });
        }
    }
}
