/*
 * Sprite base class: Update recomputes the collision boxes and then calls InnerUpdate, and Draw
 * calls InnerDraw. Both do nothing while Enable is false, and Draw also needs Visible. Touch input
 * arrives through SystemHandleInput, which runs the before-handlers, HandleInput and the
 * after-handlers in that order and reports input.Handled. Hit tests read the boxes from the last
 * Update: CheckTouch tests a point against them, and CheckImpack tests them against another
 * object's boxes. SpExtendObject hides Update and Draw with non-virtual versions doing the same
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;


namespace SolnoRio.Sprite 
{
    public class SpObject : Core.BaseObject
    {
        //觸碰到物件的代理人類別
        public delegate void OnTouch(SpObject sender , Core.InputData input);
        private OnTouch _OnBeforeObjectHandleTouch;
        private OnTouch _OnAfterObjectHandleTouch;

        /// <summary>
        /// 建構式
        /// </summary>
        public SpObject()
        {
            // Scale set to one here replaces BaseObject's zero; the box list stays empty until the
            // first Update, so CheckTouch and CheckImpack return false before then.
            Touchable = true;
            Scale = Vector2.One;
            Position = Vector2.Zero;
            Visible = true;
            Enable = true;
            boundingBox = new List<BoundingBox>();
        }

        public override void Draw(GameTime gameTime)
        {
            // Disabled objects are neither drawn nor updated; hidden but enabled ones still
            // update.
            if (Visible && Enable) InnerDraw(gameTime);
        }

        public override void Update(GameTime gameTime)
        {
            if (!Enable)
                return;
            // Boxes are rebuilt before InnerUpdate, so a move made in InnerUpdate shows in the
            // boxes only at the next Update.
            boundingBox = UpdateBoundingBox(gameTime);
            InnerUpdate(gameTime);
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// 自訂繪製方法
        /// </summary>
        /// <param name="gt"></param>
        protected virtual void InnerDraw(GameTime gt)
        {
        }

        /// <summary>
        /// 自訂更新方法
        /// </summary>
        /// <param name="gt"></param>
        protected virtual void InnerUpdate(GameTime gt)
        {
        }

        /// <summary>
        /// 觸控到物件，於SpObject內的HandleInput方法之前執行。
        /// </summary>
        /// 
        /// <example>
        /// 
        /// SpObject obj = new SpObject();
        /// obj.OnBeforeObjectHandleTouchEvent += delegate(SpObject sender , Core.InputData input) {
        /// 	//Do Somting When Touch Before
        /// };
        /// 
        /// </example>
        public event OnTouch OnBeforeObjectHandleTouchEvent {
        	add{
                OnTouch handler = this._OnBeforeObjectHandleTouch;
                OnTouch exchangeHandler;
                do
                {
                    // Snapshot the current delegate, build the combined list from it, and store it
                    // only if the field still holds the snapshot; CompareExchange returns the
                    // field's value, and a mismatch means another thread changed it, so the loop
                    // retries from that value.
                    exchangeHandler = handler;
                    OnTouch onBeforeObjectHandleTouch = (OnTouch)Delegate.Combine(exchangeHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<OnTouch>(ref this._OnBeforeObjectHandleTouch, onBeforeObjectHandleTouch, exchangeHandler);
                }
                while (handler != exchangeHandler);
        	}
        	remove{
				OnTouch handler = this._OnBeforeObjectHandleTouch;
                OnTouch exchangeHandler;
                do
                {
                    exchangeHandler = handler;
                    // Delegate.Remove drops the last occurrence of value and leaves the list
                    // unchanged if value is absent; removing the only handler leaves the field
                    // null.
                    OnTouch onBeforeObjectHandleTouch = (OnTouch)Delegate.Remove(exchangeHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<OnTouch>(ref this._OnBeforeObjectHandleTouch, onBeforeObjectHandleTouch, exchangeHandler);
                }
                while (handler != exchangeHandler);
        	}
        }
        
        /// <summary>
        /// 觸控到物件，於SpObject內的HandleInput方法之後執行。
        /// 
        /// </summary>
        /// 
        /// <example>
        /// 
        /// SpObject obj = new SpObject();
        /// obj.OnAfterObjectHandleTouchedEvent += delegate(SpObject sender , Core.InputData input) {
        /// 	//Do Somting When Touch After
        /// };
        /// 
        /// </example>
        public event OnTouch OnAfterObjectHandleTouchedEvent 
        {
            add
            {
                OnTouch handler = this._OnAfterObjectHandleTouch;
                OnTouch exchangeHandler;
                do
                {
                    // Same lock-free retry as the before-touch event, applied to the after-touch
                    // field.
                    exchangeHandler = handler;
                    OnTouch onAfterObjectHandleTouch = (OnTouch)Delegate.Combine(exchangeHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<OnTouch>(ref this._OnAfterObjectHandleTouch, onAfterObjectHandleTouch, exchangeHandler);
                }
                while (handler != exchangeHandler);
            }
            remove
            {
                OnTouch handler = this._OnAfterObjectHandleTouch;
                OnTouch exchangeHandler;
                do
                {
                    exchangeHandler = handler;
                    OnTouch onAfterObjectHandleTouch = (OnTouch)Delegate.Remove(exchangeHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<OnTouch>(ref this._OnAfterObjectHandleTouch, onAfterObjectHandleTouch, exchangeHandler);
                }
                while (handler != exchangeHandler);            		
        	}
        } 
        
        //系統觸碰判斷後會呼叫，用來執行OnTouch相關代理人事件。
        internal bool SystemHandleInput(GameTime gameTime, Core.InputData input)
        {
        	 
            // Each field is null when no handler is attached, hence the checks; the return value
            // is whatever Handled the handlers and HandleInput leave on input.
            if (_OnBeforeObjectHandleTouch != null) {
            	_OnBeforeObjectHandleTouch(this, input);
			} 
            // HandleInput runs even if a before-handler has already set input.Handled.
            HandleInput(gameTime, input);
            if (_OnAfterObjectHandleTouch != null) {
            	_OnAfterObjectHandleTouch(this, input);
			}
			return input.Handled;
        }

		/// <summary>
		/// 自訂觸碰判斷方法，於觸控判斷函式內最後執行。
		/// </summary>
		/// <param name="gameTime"></param>
		/// <param name="input"></param>
        public virtual void HandleInput(GameTime gameTime, Core.InputData input)
        {
        	
        }
		/// <summary>
		/// 物件被加入畫面顯示作第一個被呼叫的函式
		/// </summary>
        public virtual void Init()
        {
        }
       	/// <summary>
        /// 檢查是否碰觸到
        /// </summary>
        public bool CheckTouch(TouchLocation location)
        {
            // An untouchable object reports no touch whatever its boxes.
            if (!this.Touchable) return false;
            return InnerCheckTouch(this.BoundingBox, location.Position);
        }

        #region BoundingBox的擴充方法

        /// <summary>
        /// 更新BoundingBox，可被的方法鬆寫來更新碰撞範圍。
        /// </summary>
        /// 
        /// <example>
        /// 
        /// 將Sprite分割，兩側有碰撞，中間沒的範例
        /// 
        /// protected override List<BoundingBox> UpdateBoundingBox(Microsoft.Xna.Framework.GameTime gameTime)
		/// {
		///	    //兩側皆可碰撞，寬為25//
		///     base._width = 25;
		///     //前25
		///     BoundingBox bb = new BoundingBox();
		///     bb.Min = new Microsoft.Xna.Framework.Vector3(Position, 0);
		///     bb.Max = new Microsoft.Xna.Framework.Vector3(Width * Scale.X, Height * Scale.Y, 0);
		///     
		///     List<BoundingBox> result = new List<BoundingBox>();
		///     result.Add(bb);
		///     
		///     //中間 ，無碰撞，寬為40//
		///     base._width = 40;
		///     
        ///     //後25//
		///     BoundingBox bb2 = new BoundingBox();
		///     bb2.Min = new Microsoft.Xna.Framework.Vector3(Position.X + 65 , Position.Y , 0);
		///     bb2.Max = new Microsoft.Xna.Framework.Vector3(Position.X + (Width * Scale.X) + 65, Position.Y + (Height * Scale.Y), 0);
		///     result.Add(bb2);
		///     
		///     return result;
		/// }
		/// 
		/// </example>
		/// 
		/// <param name="gameTime"></param>
        /// <returns></returns>
        protected virtual List<BoundingBox> UpdateBoundingBox(Microsoft.Xna.Framework.GameTime gameTime)
        {
            // The default box covers the scaled sprite with Position as its top-left corner, flat
            // at Z 0; for example Position (10, 20), Width 50, Height 30 and Scale (2, 1) give Min
            // (10, 20, 0) and Max (110, 50, 0).
            BoundingBox bb = new BoundingBox();
            bb.Min = new Microsoft.Xna.Framework.Vector3(Position, 0);
            bb.Max = new Microsoft.Xna.Framework.Vector3(Position.X + Width * Scale.X, Position.Y + Height * Scale.Y, 0);

            List<BoundingBox> result = new List<BoundingBox>();
            result.Add(bb);
            return result;
        }

        bool InnerCheckTouch(List<BoundingBox> boundingBoxes, Vector2 touchPosition)
        {
            //來檢查是不是有碰觸到我自己
            ContainmentType curBb;
            foreach (var bb in boundingBoxes)
            {
                // The touch point is lifted to Z 0 to match the flat boxes.
                curBb = bb.Contains(new Vector3(touchPosition, 0));
                // Intersects is accepted along with Contains so that points on a box's boundary
                // also count.
                if (curBb == ContainmentType.Intersects || curBb == ContainmentType.Contains)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 檢查是否碰撞到其它物體，,用來檢查是不是有碰觸到其它物體
        /// </summary>
        /// <param name="targetObj">碰撞到的物體</param>
        /// <returns>是否有碰撞</returns>
        public bool CheckImpack(SpObject targetObj)
        {
            // Every pair of the target's and this object's boxes is tested, returning on the first
            // overlap; either list being empty gives false.
            foreach (var tbb in targetObj.BoundingBox)
            {
                foreach (var bb in this.BoundingBox)
                {
                    if (tbb.Intersects(bb)) return true;
                }
            }

            return false;
        }

        #endregion




        /// <summary>
        /// Protected so that subclasses, including SpExtendObject, can store their own box lists.
        /// </summary>
        protected List<BoundingBox> boundingBox;
		/// <summary>
		/// 碰撞區域屬性，可以為複數個區域。
		/// </summary>
        public List<BoundingBox> BoundingBox { get { return boundingBox; } }

        /// <summary>
        /// Checked by CheckTouch; CheckImpack and SystemHandleInput do not read it.
        /// </summary>
        bool _Touchable;
        /// <summary>
        /// 能否被觸碰
        /// </summary>
        public bool Touchable { get { return _Touchable; } set { _Touchable = value; } }

        bool _Visible;
        /// <summary>
        /// 是否顯示
        /// </summary>
        public bool Visible { get { return _Visible; } set { _Visible = value; } }

        bool _Enable;
        /// <summary>
        /// 是否為啟用狀態
        /// </summary>
        public bool Enable { get { return _Enable; } set { _Enable = value; } }

        int _ZOrder;
        /// <summary>
        /// 層級的高低
        /// </summary>
        public int ZOrder { get { return _ZOrder; } set { _ZOrder = value; } }

        /// <summary>
        /// Protected so that UpdateBoundingBox overrides can change the width that Width reports
        /// before building boxes.
        /// </summary>
        protected float _width;
        /// <summary>
        /// 物件寬度
        /// </summary>
        public virtual float Width { get { return _width; } set { _width = value; } }

        protected float _height;
        /// <summary>
        /// 物件高度
        /// </summary>
        public virtual float Height { get { return _height; } set { _height = value; } }


    }

    /// <summary>
    /// 用來延伸的物件，固有存在的方法會被改變繼承的寫法。
    /// 主要用來區分頁面內的子物件。
    /// </summary>
    public class SpExtendObject : SpObject
    {
        /// <summary>
        /// 取消繼承呼叫
        /// </summary>
        /// <param name="gameTime"></param>
        public new void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            // Uses new rather than override: these run only through an SpExtendObject-typed
            // reference, while calls through SpObject or BaseObject reach the virtual versions,
            // which take the same steps.
            if (!Enable)
                return;
            boundingBox = UpdateBoundingBox(gameTime);
            InnerUpdate(gameTime);
        }

        /// <summary>
        /// 取消繼承呼叫
        /// </summary>
        /// <param name="gameTime"></param>
        public new void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        {
            // Like SpObject.Draw, drawing needs both Visible and Enable.
            if (Visible && Enable) this.InnerDraw(gameTime);
        }
    }
}
