/*
 * Holds the base state shared by the engine's objects: position, alpha, scale, rotation, a free
 * Tag and a disposed flag. Draw and Update are empty virtual hooks for subclasses to fill. Dispose
 * only sets IsDisposed, so overrides that hold resources release them and call the base.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace SolnoRio.Core
{
public class BaseObject : IObject, IDisposable 
    {

        #region 建構
        public BaseObject()
        {
            IsDisposed = false;
            Alpha = 1f;
            Rotation = 0f;
            // Scale starts at zero; SpObject's constructor, which runs after this one, sets it to
            // one.
            Scale = Vector2.Zero;
        }
        #endregion

        #region 動畫屬性
        public float X
        {
            get
            {
                return Position.X;
            }
            set
            {
                // Vector2 is a struct, so Position returns a copy; the copy is edited and written
                // back because C# rejects assigning to a member of a struct returned by a
                // property.
                Vector2 pos = Position;
                pos.X = value;
                Position = pos;
            }
        }

        public float Y
        {
            get
            {
                return Position.Y;
            }
            set
            {
                Vector2 pos = Position;
                pos.Y = value;
                Position = pos;
            }
        }

        Vector2 _Position;
        /// <summary>
        /// 物件的位置
        /// </summary>
        public Vector2 Position { get { return _Position; } set { _Position = value; } }

        float _Alpha;
        /// <summary>
        /// 物件的透明值 1 ~ 0
        /// </summary>
        public float Alpha { get { return _Alpha; } set { _Alpha = value; } }
        
        Vector2 _Scale;
        /// <summary>
        /// 物件的縮放
        /// </summary>
        public Vector2 Scale { get { return _Scale; } set { _Scale = value; } }

        float _Rotation;
        /// <summary>
        /// 物件的角度
        /// </summary>
        public float Rotation { get { return _Rotation; } set { _Rotation = value; } }
        #endregion

		object _Tag;

        /// <summary>
        /// 物件綁定的物件
        /// </summary>
        public object Tag { 
        	get { return _Tag; } 
        	set {_Tag = value; } 
        }
         
        
        bool _IsDisposed;
        /// <summary>
        /// 物件是否被釋放
        /// </summary>
        public bool IsDisposed { get { return _IsDisposed; } set { _IsDisposed = value; } }
       
        public virtual void Draw(GameTime gameTime)
        {
			
        }

        public virtual void Update(GameTime gameTime)
        {

        }

        /// <summary>
        /// 確認被UnLoad，通常是被底層容器被移除時會呼叫。
        /// </summary>
        public virtual void Dispose()
        {
            // Only marks the object; overrides such as ParticleManager's release their own
            // resources and clear their collections.
            IsDisposed = true;
        }

    }
}
