/*
 * Emits short-lived sprite particles from this object's Position. Each spawn takes a random angle,
 * lifetime, speed, color and rotation from the manager's ranges. InnerUpdate ages every particle
 * by ElapsedGameTime.Milliseconds and drops the expired ones. It spawns at most one particle per
 * call, once curTimespan reaches the random delay nextTime and fewer than MaxCount particles are
 * alive. InnerDraw moves each particle by its Speed and draws one shared sprite per particle,
 * growing and fading it with the fraction of its life used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SolnoRio.Common
{
    public class ParticleManager : Sprite.SpExtendObject
    {
        /// <summary>
        /// 產生的粒子
        /// </summary>
        public class Particle
        {
            int _Angle;
            /// <summary>
            /// 角度
            /// </summary>
            public int Angle { get { return _Angle; } set { _Angle = value; } }

            int _During;
            /// <summary>
            /// 存活時間
            /// </summary>
            public int During { get { return _During; } set { _During = value; } }

            int _CurrentDuring;
            /// <summary>
            /// 目前存活時間
            /// </summary>
            public int CurrentDuring { get { return _CurrentDuring; } set { _CurrentDuring = value; } }

            /// <summary>
            /// Added to Position once per InnerDraw call, so its length is pixels per drawn frame
            /// rather than per millisecond.
            /// </summary>
            Vector2 _Speed;
            /// <summary>
            /// 發散方向
            /// </summary>
            public Vector2 Speed { get { return _Speed; } set { _Speed = value; } }

            Color _Color;
            /// <summary>
            /// 發散顏色
            /// </summary>
            public Color Color { get { return _Color; } set { _Color = value; } }

            Vector2 _Position;
            /// <summary>
            /// 發散位置
            /// </summary>
            public Vector2 Position { get { return _Position; } set { _Position = value; } }

            /// <summary>
            /// These are per-particle copies of the manager's scale and alpha ranges, taken in
            /// CreateParticle, so changing the manager's ranges affects only particles spawned
            /// afterwards.
            /// </summary>
            float _MinScale;
            /// <summary>
            /// 最小縮放
            /// </summary>
            public float MinScale { get { return _MinScale; } set { _MinScale = value; } }

            float _MaxScale;
            /// <summary>
            /// 最大縮放
            /// </summary>
            public float MaxScale { get { return _MaxScale; } set { _MaxScale = value; } }

            float _MinAlpha;
            /// <summary>
            /// 最小Alpha值
            /// </summary>
            public float MinAlpha { get { return _MinAlpha; } set { _MinAlpha = value; } }

            float _MaxAlpha;
            /// <summary>
            /// 最大Alpha值
            /// </summary>
            public float MaxAlpha { get { return _MaxAlpha; } set { _MaxAlpha = value; } }

            float _Rotation;
            /// <summary>
            /// 旋轉角度
            /// </summary>
            public float Rotation { get { return _Rotation; } set { _Rotation = value; } }
        }

        private List<Particle> particleList = new List<Particle>();

        /// <summary>
        /// Random delay in milliseconds before the next spawn; curTimespan counts milliseconds
        /// since the last spawn and is reset only when a particle is actually created.
        /// </summary>
        float nextTime;
        float curTimespan;

        /// <summary>
        /// 角度最小值
        /// </summary>
        public int MinAngle { get; set; }
        /// <summary>
        /// 角度最大值
        /// </summary>
        public int MaxAngle { get; set; }
        /// <summary>
        /// 最少存在毫秒
        /// </summary>
        public int MinDuring { get; set; }
        /// <summary>
        /// 最多存在毫秒
        /// </summary>
        public int MaxDuring { get; set; }
        /// <summary>
        /// 速度最小值
        /// </summary>
        public int MinSpeed { get; set; }
        /// <summary>
        /// 速度最大值
        /// </summary>
        public int MaxSpeed { get; set; }
        /// <summary>
        /// 最多數量
        /// </summary>
        public int MaxCount { get; set; }
        /// <summary>
        /// 出現最快時間(毫秒)
        /// </summary>
        public int MinTimespan { get; set; }
        /// <summary>
        /// 出現最慢時間(毫秒)
        /// </summary>
        public int MaxTimespan { get; set; }
        /// <summary>
        /// 最小縮放比例
        /// </summary>
        public float MinScale { get; set; }
        /// <summary>
        /// 最大縮放比例
        /// </summary>
        public float MaxScale { get; set; }
        /// <summary>
        /// 最小透明度
        /// </summary>
        public float MinAlpha { get; set; }
        /// <summary>
        /// 最大透明度
        /// </summary>
        public float MaxAlpha { get; set; }
        /// <summary>
        /// 顏色陣列
        /// </summary>
        public List<Color> PartileColor { get; set; }

        /// <summary>
        /// 目前狀態
        /// </summary>
        public bool IsStart { get; set; }

        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="particleAssetName"></param>
        public ParticleManager(Stage.Layout layout, string particleAssetName)
        {
            this.particleTexture = new Sprite.SpStatic(layout, particleAssetName);
            curTimespan = 0;
            DefaultSetting();
            IsStart = true;
            // Must follow DefaultSetting: before it MinTimespan and MaxTimespan are both 0, and
            // Random.Next(0, 0) returns 0.
            GetNextTime();
        }


        /// <summary>
        /// One sprite is reused for every particle; InnerDraw resets its center, scale, color,
        /// alpha and rotation before each Draw call.
        /// </summary>
        Sprite.SpStatic particleTexture;


        /// <summary>
        /// 預設值
        /// </summary>
        public void DefaultSetting()
        {
            // Each Max value is the exclusive upper bound of Random.Next, so these defaults give
            // angles 0–359, lifetimes 500–799 ms, speeds 1–2 and spawn delays 1–4 ms; a Min above
            // its Max makes Random.Next throw.
            MinAngle = 0;
            MaxAngle = 360;
            MinDuring = 500;
            MaxDuring = 800;
            MinSpeed = 1;
            MaxSpeed = 3;
            MinTimespan = 1;
            MaxTimespan = 5;
            MinScale = 1;
            MaxScale = 1;
            MinAlpha = 0.5f;
            MaxAlpha = 1f;
            MaxCount = 20;
            // The list is replaced, not cleared, and needs at least one color: with it empty,
            // r.Next(0) returns 0 and indexing the empty list in CreateParticle throws.
            PartileColor = new List<Color>();
            PartileColor.Add(Color.White);
        }

        private void GetNextTime()
        {
            Random r = new Random();
            nextTime = r.Next(MinTimespan, MaxTimespan);
        }

        public override void Dispose()
        {
            base.Dispose();
            particleTexture.Dispose();
            particleList.Clear();
        }

        public override void Init()
        {
            base.Init();
        }

        private void CreateParticle()
        {
            Random r = new Random();
            Particle p = new Particle();
            p.Angle = r.Next(MinAngle, MaxAngle);
            p.Color = PartileColor[r.Next(PartileColor.Count)];
            p.CurrentDuring = 0;
            p.During = r.Next(MinDuring, MaxDuring);
            int speed = r.Next(MinSpeed, MaxSpeed);

            // Rotating the up vector (0, -1) about Z by the angle in degrees gives (sin a, -cos
            // a); for example angle 90 and speed 2 give Speed (2, 0), moving right.
            Vector2 vel = new Vector2(0, -1);
            Matrix rotationMatrix = Matrix.CreateRotationZ(MathHelper.ToRadians(p.Angle));
            vel = Vector2.Transform(vel, rotationMatrix);
            vel.Normalize();
            p.Speed = vel * speed;

            particleList.Add(p);

            p.MinScale = this.MinScale;
            p.MaxScale = this.MaxScale;
            p.MinAlpha = this.MinAlpha;
            p.MaxAlpha = this.MaxAlpha;
            p.Position = this.Position;

            // A second random draw, so the sprite's Rotation and Angle generally differ from the
            // direction Speed was built from.
            p.Rotation = p.Angle = r.Next(MinAngle, MaxAngle);
        }

        protected override void InnerUpdate(GameTime gt)
        {
            List<Particle> removeList = new List<Particle>();

            foreach (Particle p in particleList)
            {
                p.CurrentDuring += gt.ElapsedGameTime.Milliseconds;
                if (p.CurrentDuring >= p.During)
                    removeList.Add(p);
            }

            foreach (Particle p in removeList)
            {
                particleList.Remove(p);
            }

            // Expired particles are still removed when IsStart is false; the flag stops only new
            // spawns.
            if (!IsStart) return;
            curTimespan += gt.ElapsedGameTime.Milliseconds;
            if (curTimespan >= nextTime)
            {
                // At MaxCount the timer is not reset, so curTimespan keeps growing and a particle
                // spawns on the first update after one expires.
                if (particleList.Count < this.MaxCount)
                {
                    CreateParticle();
                    curTimespan = 0;
                    GetNextTime();
                }
            }

        }


        protected override void InnerDraw(GameTime gt)
        {
            base.InnerDraw(gt);
            float curScale;
            foreach (Particle p in particleList)
            {
                // The center is taken before the position advances, so a new particle's first
                // frame is drawn at the spawn point.
                particleTexture.Center = p.Position;
                p.Position += p.Speed;

                // Scale grows linearly from MinScale to MaxScale over the lifetime; for During 600
                // and CurrentDuring 150 the fraction is 0.25, so a 1–2 range gives 1.25.
                curScale = p.MinScale + (p.MaxScale - p.MinScale) * ((float)p.CurrentDuring / p.During);
                particleTexture.Scale = new Vector2(curScale, curScale);

                particleTexture.Color = p.Color;
                particleTexture.Rotation = MathHelper.ToRadians(p.Angle);

                // Alpha runs the other way, from MaxAlpha down to MinAlpha; the same 0.25 fraction
                // with the default 0.5–1 range gives 0.5 + 0.5 × 0.75 = 0.875.
                particleTexture.Alpha = p.MinAlpha + (p.MaxAlpha - p.MinAlpha) * (1 - (float)p.CurrentDuring / p.During);
                particleTexture.Rotation = MathHelper.ToRadians(p.Rotation);
                particleTexture.Draw(gt);
            }

        }


    }
}
