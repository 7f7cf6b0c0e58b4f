/*
 * Handles taps on the bed, on its pillow and under it, each registered by name in Init, which must
 * run before any tap. The bed tap and the under-bed tap open their close-ups, then run an assigned
 * callback (OnShow or OnUnderEvent) in place of the stage's default text. The pillow toggles
 * between two tween positions, with IsPillowUp tracking the current one.
 */
using UnityEngine;
using GameExtention;

namespace EscapeSystem.ObjReferenceInterface
{
	/// <summary>
	/// ベッド
	/// </summary>
	public class Bed : ReferenceEvent, IReference
	{
		TweenObj pillowtween;
		public bool IsPillowUp{ get; private set; }

		/// <summary>
		/// When a stage sets this, it replaces the default under-bed text once the close-up is
		/// open.
		/// </summary>
		public Event.Show OnUnderEvent; //OnUnderによって起きるイベント

		public void Init(BaseGameManager _manager)
		{
			manager = _manager;

			BgObjEvent pillow = manager.GetBgObj.GetBgObjEvent("ベッド", "枕");
			pillowtween = new TweenObj(pillow.CacheGameObject);

			manager.GetCommonMethod.SetEvent("ベッド", OnTap);
			manager.GetCommonMethod.SetEvent("枕", OnPillow);
			manager.GetCommonMethod.SetEvent("ベッドの下", OnUnder);
		}
			
		private void OnTap()
		{			
			manager.GetUpScreen.Show("ベッド");

			if (OnShow != null)
			{
				OnShow();
			}
            else
            {
				manager.TextWindowShow(SceneMerge.GetActiveSceneID("ステージ"), "ベッド");
            }
		}

		/// <summary>
		/// ベッドの下
		/// </summary>
		private void OnUnder()
		{
			manager.GetUpScreen.Show("ベッドの下");
			
			if (OnUnderEvent != null)
			{
				OnUnderEvent ();
			}
			else
			{
				manager.TextWindowShow(SceneMerge.GetActiveSceneID("ステージ"), "ベッド下");
			}
		}

		private void OnPillow()
		{
			PillowMove ();
		}

		#region Method
		public void PillowMove()
		{
			// The state flips first, so Play receives the new value, and ResetPillow puts both
			// state and tween back to false.
			IsPillowUp = !IsPillowUp;
			pillowtween.Play(TweenObjExtention.TweenerType.Position, IsPillowUp);
		}
		public void ResetPillow()
		{
			IsPillowUp = false;
			pillowtween.Reset(TweenObjExtention.TweenerType.Position);
		}
		#endregion
	}
}
