#region using 语句
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SolnoRio.Sprite;
using SolnoRio.Core;
using SolnoRio.Sound;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace SolnoRio.Stage
{
    /// <summary>
    /// A layer of SpObject children drawn in one SpriteBatch pass under its own transform. Update
    /// and Draw visit children in ascending ZOrder, while touch input visits them in descending
    /// ZOrder, so the topmost child gets a touch first.
    /// </summary>
    public class Layout : SpObject
    {
        public bool Freeze { get; set; }

        public Color Color { get; set; }

        public Screen Screen { get; set; }

        public ResourceManager Content { get; internal set; }

        public SpriteBatch SpriteBatch { get; internal set; }

        public SpriteSortMode SpriteSortMode { get; set; }

        public BlendState BlendState { get; set; }

        public SoundManager SoundPlayer { get; internal set; }

        protected Matrix transform { get; set; }

        public SamplerState SamplerState { get; set; }

        public DepthStencilState DepthStencilState { get; set; }

        public RasterizerState RasterizerState { get; set; }

        private Effect effect;

        public Vector2 Center { get; set; }
        /// <summary>
        /// Children kept in the order they were added. Children with equal ZOrder keep this order,
        /// because OrderBy and OrderByDescending are stable.
        /// </summary>
        private List<SpObject> objs = new List<SpObject>();

        public Layout(Screen screen)
        {
            this.Screen = screen;
            InitValue();
        }

        public void Transform(Matrix m)
        {
            this.transform *= m;
        }

        /// <summary>
        /// Shared by both constructors. SolnoRio.Instance must already exist, because the
        /// SpriteBatch is created on its graphics device and the layer's size is taken from its
        /// buffer width and height.
        /// </summary>
        private void InitValue()
        {
            SpriteBatch = new SpriteBatch(SolnoRio.Instance.GameInstance.GraphicsDevice);

            Alpha = 1f;
            Color = Color.White;
            Scale = Vector2.One;
            Rotation = 0;
            Visible = true;
            Freeze = false;
            Enable = true;
            Position = Vector2.Zero;
            _width = SolnoRio.Instance.BufferWidth;
            _height = SolnoRio.Instance.BufferHeight;
            SpriteSortMode = SpriteSortMode.Deferred;
            BlendState = BlendState.AlphaBlend;
            SamplerState = SamplerState.LinearClamp;

            DepthStencilState = DepthStencilState.None;
            RasterizerState = RasterizerState.CullCounterClockwise;

            transform = Matrix.Identity;

            Center = Vector2.Zero;
        }

        public Layout()
        {
            InitValue();
        }

        public SpObject GetObjectByTag(object tag)
        {
            foreach (SpObject each in objs)
            {
                // object.Equals treats two nulls as equal, so a null tag returns the first child
                // whose Tag is null.
                if (object.Equals(each.Tag, tag)) return each;
            }
            return null;
        }

        public void AddObject(SpObject obj)
        {
            objs.Add(obj);
        }

        /// <summary>
        /// The child is detached and disposed in one call, so the layer's own Dispose will not
        /// reach it again.
        /// </summary>
        public void Remove(SpObject obj)
        {
            objs.Remove(obj);
            obj.IsDisposed = true;
            obj.Dispose();
        }

        /// <summary>
        /// Disposes the children, leaving them in the list, and the layer's SpriteBatch.
        /// </summary>
        public override void Dispose()
        {
            foreach (SpObject obj in objs)
            {
                obj.Dispose();
            }
            SpriteBatch.Dispose();
        }

        /// <summary>
        /// Each child, highest ZOrder first, gets every remaining touch that falls inside it.
        /// Touches it marks Handled are taken out before the next child, so lower children and
        /// lower layers never see them. Touches left over are then offered to the layer itself.
        /// Every path returns false.
        /// </summary>
        internal bool SystemHandleInput(GameTime gameTime, InputState input)
        {
            if (input.TouchLocation.Count == 0)
            {
                return false;
            }

            bool handle = false;

            var objs2Handle = objs.OrderByDescending(k => k.ZOrder);

            // touchList is the same list object as input.TouchLocation, so the second Remove in
            // each removal loop finds nothing left.
            List<TouchLocation> touchList = input.TouchLocation;

            List<TouchLocation> removedList = new List<TouchLocation>();
            foreach (SpObject each in objs2Handle)
            {

                foreach (TouchLocation location in touchList)
                {

                    if (each.CheckTouch(location))
                    {
                        InputData click = new InputData();
                        click.Location = location;
                        click.Handled = false;
                        handle = each.SystemHandleInput(gameTime, click);

                        if (click.Handled)
                        {
                            removedList.Add(location);
                        }
                    }
                }

                // Removal waits until the inner loop finishes, because changing touchList
                // inside its own foreach would throw.
                foreach (TouchLocation loc in removedList)
                {
                    touchList.Remove(loc);
                    input.TouchLocation.Remove(loc);
                }
                removedList.Clear();

            }

            removedList.Clear();
            foreach (TouchLocation location in touchList)
            {
                if (this.CheckTouch(location))
                {
                    InputData click = new InputData();
                    click.Location = location;
                    click.Handled = false;
                    SystemHandleInput(gameTime, click);

                    if (click.Handled)
                    {
                        removedList.Add(click.Location);
                    }
                }
            }

            foreach (TouchLocation loc in removedList)
            {
                touchList.Remove(loc);
                input.TouchLocation.Remove(loc);

            }

            return false;
        }

        /// <summary>
        /// Builds one axis-aligned box from Position to Position plus Width and Height, at z 0. The
        /// Center, Scale and Rotation used when drawing are not applied to it.
        /// </summary>
        protected override List<BoundingBox> UpdateBoundingBox(GameTime gameTime)
        {
            var boxes = new List<BoundingBox>();
            var box = new BoundingBox();
            box.Min = new Vector3(Position, 0);
            box.Max = new Vector3(Position + new Vector2(Width, Height), 0);
            boxes.Add(box);
            return boxes;
        }

        /// <summary>
        /// A frozen or disabled layer skips the bounding box, InnerUpdate and all children. Draw
        /// still runs as long as Visible and Enable are true.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (!Freeze && this.Enable)
            {

                boundingBox = UpdateBoundingBox(gameTime);

                InnerUpdate(gameTime);
                var objs2Update = objs.OrderBy(k => k.ZOrder);

                foreach (SpObject obj in objs2Update)
                {
                    obj.Update(gameTime);
                }

            }
        }

        /// <summary>
        /// Scales and rotates around Center, then moves to Position. Center is first shifted to the
        /// origin and restored in the last translation. Rotation is in degrees. Scale z is 0, which
        /// flattens depth.
        /// </summary>
        private Matrix CreateTransformMatrix()
        {
            // XNA applies these matrices left to right. Example: with Center (100,50), Scale 2,
            // Rotation 0 and Position (10,0), the point (101,50) becomes (1,0), then (2,0), then
            // (112,50). Center itself lands at Position plus Center, (110,50).
            Matrix m = Matrix.Identity;

            m *= Matrix.CreateTranslation(new Vector3(-Center, 0));
            m *= Matrix.CreateScale(Scale.X, Scale.Y, 0);
            m *= Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation));
            m *= Matrix.CreateTranslation(new Vector3(Position + Center, 0));

            return m;
        }

        public void Draw(GameTime gameTime)
        {
            if (Visible&this.Enable)
            {
                Matrix m = CreateTransformMatrix();

                var objs2Draw = objs.OrderBy(k => k.ZOrder);
                // Every child draws inside this Begin/End pair, so all children share this layer's
                // sort mode, states and matrix.
                SpriteBatch.Begin(SpriteSortMode, BlendState, SamplerState,
                                    DepthStencilState, RasterizerState, null, m);

                foreach (SpObject each in objs2Draw)
                {
                    each.Draw(gameTime);
                }
                // InnerDraw comes after the children, so with the default Deferred sort its
                // sprites land on top.
                InnerDraw(gameTime);
                SpriteBatch.End();
            }
        }

        protected override void InnerDraw(GameTime gt)
        {
        }

        protected override void InnerUpdate(GameTime gt)
        {
        }
    }
}
