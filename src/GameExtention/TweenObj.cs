/*
 * Wraps one GameObject and looks up its renderer, its colliders and its NGUI position, rotation,
 * scale, alpha and color tweeners once, at construction. The Init methods set a tweener's duration
 * and, if given, its from and to values. Play, Reset, SetFinishEvent and SetEnable take a
 * TweenerType value and act on each tweener whose flag it carries and that exists on the object.
 * Missing components are skipped everywhere, so a call for a tweener the object lacks does
 * nothing. The renderer and collider switches let callers show, hide and block the object
 * alongside its animations.
 */
using UnityEngine;
using EscapeSystem;

namespace GameExtention
{
	[System.Serializable]
	public class TweenObj : BaseNonMonoObject
	{
		private SpriteRenderer spriterender;
		private Renderer render;

		private TweenPosition pos;
		private TweenRotation rota;
		private TweenScale scale;
		private TweenAlpha alpha;
		private TweenColor color;

		private Collider coll;
		private Collider2D coll2d;

		private TweenObjExtention.TweenerType tweentype;

		public TweenObj(GameObject obj)
		{
			this._cachegameobj = obj;
			// Components are looked up only here, so components added to the object later are not
			// seen.
			this.GetComponent();
		}

		public TweenObj(IObjEvent obj)
		{
			// Wraps the GameObject of the event object's transform.
			this._cachegameobj = obj.GetTransform.gameObject;
			this.GetComponent();
		}

		/// <summary>
		/// A SpriteRenderer takes priority. With neither renderer present, the getter reports false
		/// and the setter does nothing.
		/// </summary>
		public bool IsRenderer
		{
			get{
				if(this.spriterender != null){
					return this.spriterender.enabled;
				}
				else if(this.render != null){
					return this.render.enabled;
				}

				return false;
			}

			set{
				if(this.spriterender != null){
					this.spriterender.enabled = value;
				}
				else if(this.render != null){
					this.render.enabled = value;
				}
			}

		}

		/// <summary>
		/// The getter reports the 3D collider when there is one, but the setter switches both the
		/// 3D and the 2D collider.
		/// </summary>
		public bool IsColl
		{
			get{
				if(this.coll != null){
					return this.coll.enabled;
				}
				else if(this.coll2d != null){
					return this.coll2d.enabled;
				}

				return false;
			}

			set{
				if(this.coll != null){
					this.coll.enabled = value;
				}
				if(this.coll2d != null){
					this.coll2d.enabled = value;
				}
			}

		}

		private void GetComponent(){
			this.tweentype = TweenObjExtention.TweenerType.None;

			this.spriterender = _cachegameobj.GetComponent<SpriteRenderer>();
			// The general Renderer is looked up only when there is no SpriteRenderer, so at most
			// one of the two fields is set.
			if(this.spriterender == null){
				this.render = _cachegameobj.GetComponent<Renderer>();
			}

			this.coll = _cachegameobj.GetComponent<Collider>();
			this.coll2d = _cachegameobj.GetComponent<Collider2D>();

			this.pos = _cachegameobj.GetComponent<TweenPosition>();
			this.rota = _cachegameobj.GetComponent<TweenRotation>();
			this.scale = _cachegameobj.GetComponent<TweenScale>();
			this.alpha = _cachegameobj.GetComponent<TweenAlpha>();
			this.color = _cachegameobj.GetComponent<TweenColor>();
		}

		public void InitPosition(float duration, Vector3 _from, Vector3 _to){
			if(this.TweenNullCheck(this.pos)){ return; }
			this.pos.duration = duration;
			this.pos.from = _from;
			this.pos.to = _to;
		}

		/// <summary>
		/// Changes only the duration and passes the tweener's current from and to values back in
		/// unchanged.
		/// </summary>
		public void InitPosition(float duration){
			if(this.TweenNullCheck(this.pos)){ return; }
			this.InitPosition(duration, this.pos.from, this.pos.to);
		}

		public void InitRotation(float duration, Vector3 _from, Vector3 _to){
			if(this.TweenNullCheck(this.rota)){ return; }
			this.rota.duration = duration;
			this.rota.from = _from;
			this.rota.to = _to;
		}

		public void InitRotation(float duration){
			if(this.TweenNullCheck(this.rota)){ return; }
			this.InitRotation(duration, this.rota.from, this.rota.to);
		}

		public void InitScale(float duration, Vector3 _from, Vector3 _to){
			if(this.TweenNullCheck(this.scale)){ return; }
			this.scale.duration = duration;
			this.scale.from = _from;
			this.scale.to = _to;
		}

		public void InitScale(float duration){
			if(this.TweenNullCheck(this.scale)){ return; }
			this.InitScale(duration, this.scale.from, this.scale.to);
		}

		public void InitAlpha(float duration, float _from, float _to){
			if(this.TweenNullCheck(this.alpha)){ return; }
			this.alpha.duration = duration;
			this.alpha.from = _from;
			this.alpha.to = _to;
		}

		public void InitAlpha(float duration){
			if(this.TweenNullCheck(this.alpha)){ return; }
			this.InitAlpha(duration, this.alpha.from, this.alpha.to);
		}

		public void InitColor(float duration, Color _from, Color _to){
			if(this.TweenNullCheck(this.color)){ return; }
			this.color.duration = duration;
			this.color.from = _from;
			this.color.to = _to;
		}

		public void InitColor(float duration){
			if(this.TweenNullCheck(this.color)){ return; }
			this.InitColor(duration, this.color.from, this.color.to);
		}

		/// <summary>
		/// Each flag in type is tested on its own, so a value such as Position | Alpha plays both
		/// tweeners in the same direction. Passing forward as false plays them backwards.
		/// </summary>
		public void Play(TweenObjExtention.TweenerType type, bool forward=true){
			if(type.HasFlag(TweenObjExtention.TweenerType.Position) && !this.TweenNullCheck(this.pos)){
				this.Play(this.pos, forward);
			}
			if(type.HasFlag(TweenObjExtention.TweenerType.Rotation) && !this.TweenNullCheck(this.rota)){
				this.Play(this.rota, forward);
			}
			if(type.HasFlag(TweenObjExtention.TweenerType.Scale) && !this.TweenNullCheck(this.scale)){
				this.Play(this.scale, forward);
			}
			if(type.HasFlag(TweenObjExtention.TweenerType.Alpha) && !this.TweenNullCheck(this.alpha)){
				this.Play(this.alpha, forward);
			}
			if(type.HasFlag(TweenObjExtention.TweenerType.Color) && !this.TweenNullCheck(this.color)){
				this.Play(this.color, forward);
			}
		}

		/// <summary>
		/// ResetToBeginning returns each chosen tweener to its start, so a following Play runs from
		/// the beginning.
		/// </summary>
		public void Reset(TweenObjExtention.TweenerType type){
			if(type.HasFlag(TweenObjExtention.TweenerType.Position) && !this.TweenNullCheck(this.pos)){
				this.pos.ResetToBeginning();
			}
			if(type.HasFlag(TweenObjExtention.TweenerType.Rotation) && !this.TweenNullCheck(this.rota)){
				this.rota.ResetToBeginning();
			}
			if(type.HasFlag(TweenObjExtention.TweenerType.Scale) && !this.TweenNullCheck(this.scale)){
				this.scale.ResetToBeginning();
			}
			if(type.HasFlag(TweenObjExtention.TweenerType.Alpha) && !this.TweenNullCheck(this.alpha)){
				this.alpha.ResetToBeginning();
			}
			if(type.HasFlag(TweenObjExtention.TweenerType.Color) && !this.TweenNullCheck(this.color)){
				this.color.ResetToBeginning();
			}
		}

		/// <summary>
		/// NGUI's SetOnFinished replaces the tweener's finish list with this callback. Passing
		/// several flags therefore attaches the same callback to each chosen tweener, and it runs
		/// once for every tweener that finishes.
		/// </summary>
		public void SetFinishEvent(TweenObjExtention.TweenerType type, EventDelegate.Callback callback){
			if (type.HasFlag (TweenObjExtention.TweenerType.Position) && !TweenNullCheck(this.pos)) {
				this.pos.SetOnFinished(callback);
			}
			if (type.HasFlag (TweenObjExtention.TweenerType.Rotation) && !TweenNullCheck(this.rota)) {
				this.rota.SetOnFinished(callback);
			}
			if (type.HasFlag (TweenObjExtention.TweenerType.Scale) && !TweenNullCheck(this.scale)) {
				this.scale.SetOnFinished(callback);
			}
			if (type.HasFlag (TweenObjExtention.TweenerType.Alpha) && !TweenNullCheck(this.alpha)) {
				this.alpha.SetOnFinished(callback);
			}
			if (type.HasFlag (TweenObjExtention.TweenerType.Color) && !TweenNullCheck(this.color)) {
				this.color.SetOnFinished(callback);
			}
		}

		/// <summary>
		/// A disabled tweener component stops updating, and enabling it lets it run again.
		/// </summary>
		public void SetEnable(TweenObjExtention.TweenerType type, bool isenable)
		{
			if (type.HasFlag (TweenObjExtention.TweenerType.Position) && !TweenNullCheck(this.pos)) {
				this.pos.enabled = isenable;
			}
			if (type.HasFlag (TweenObjExtention.TweenerType.Rotation) && !TweenNullCheck(this.rota)) {
				this.rota.enabled = isenable;
			}
			if (type.HasFlag (TweenObjExtention.TweenerType.Scale) && !TweenNullCheck(this.scale)) {
				this.scale.enabled = isenable;
			}
			if (type.HasFlag (TweenObjExtention.TweenerType.Alpha) && !TweenNullCheck(this.alpha)) {
				this.alpha.enabled = isenable;
			}
			if (type.HasFlag (TweenObjExtention.TweenerType.Color) && !TweenNullCheck(this.color)) {
				this.color.enabled = isenable;
			}
		}

		private void Play(UITweener tween, bool forward){
			// Only activeSelf is checked, so a tweener under an inactive parent is not turned on
			// here.
			if(!tween.gameObject.activeSelf){
				tween.SetActive(true);
			}
			tween.Play(forward);
		}

		/// <summary>
		/// Used as the guard for each optional tweener. Unity's overloaded comparison also counts
		/// destroyed components as null.
		/// </summary>
		private bool TweenNullCheck(UITweener tween){
			return tween == null;
		}
	}
}
