using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Tenkey.Extention;
using Tenkey.Texture2D;

namespace Tenkey.Texture2D
{
	/// <summary>
	/// テンキーの2DのBase.
	/// </summary>
	public class Tenkey2DBase : MonoBehaviour
	{
		/// <summary>
		/// Receives the entered list on Enter; the list is passed as is, not copied.
		/// </summary>
		protected PushedKeyCheck OnPushedKeyCheck;

		[SerializeField]
		protected int displaycount = 8;
		/// <summary>
		/// Holds up to displaycount key numbers in pressed order.
		/// </summary>
		protected List<int> pushedkeys = new List<int>();
		protected List<Tenkey2DButton> buttons = new List<Tenkey2DButton>();
		
		[SerializeField]
		protected Transform displayobj;
		[SerializeField]
		protected List<GameObject> tenkeysysteminfo;

		[SerializeField]
		private TweenPosition openanima;

		public bool IsAnswer;

		/// <summary>
		/// テンキーを初期化
		/// </summary>
		/// <param name="pushedevent">Pushedevent.</param>
		public virtual void Init(PushedKeyCheck pushedevent = null)
		{
			SetEvent (pushedevent);
			// Buttons are found once at Init; buttons added later are not seen.
			List<Tenkey2DButton> button = gameObject.GetComponentsInChildren<Tenkey2DButton>().ToList();
			button.ForEach((temp) => {temp.Init();buttons.Add(temp);});
		}
		
		/// <summary>
		/// テンキーイベントを設定する
		/// </summary>
		public void SetEvent(PushedKeyCheck pushedevent)
		{
			OnPushedKeyCheck = pushedevent;
		}

		/// <summary>
		/// プッシュしている鍵を全てクリアにする
		/// </summary>
		public virtual void PushedKeyClear()
		{
			pushedkeys.Clear();
		}

		/// <summary>
		/// テンキーを押した時
		/// </summary>
		/// <param name="key">Key.</param>
		public virtual void OnTenKey(Tenkey2DButton key)
		{
			//もう入力できなければ
			if (IsAnswer)return;

			AudioController.Play("入力");
			
			//もう入力できなければ
			if (pushedkeys.Count >= displaycount) return;
				
			pushedkeys.Add(key.Number);
		}
		
		/// <summary>
		/// エンターキーを押した時
		/// </summary>
		/// <param name="key">Key.</param>
		public virtual void OnEnterKey(Tenkey2DButton key)
		{
			//もう入力できなければ
			if (IsAnswer)return;

			AudioController.Play("入力");

			if (OnPushedKeyCheck != null)OnPushedKeyCheck(pushedkeys);
		}

		/// <summary>
		/// クリアキーを押した時
		/// </summary>
		/// <param name="key">Key.</param>
		public virtual void OnClearKey(Tenkey2DButton key)
		{
			//もう入力できなければ
			if (IsAnswer)return;

			AudioController.Play("入力");

			// Clear removes only the last entry, and does nothing when empty.
			if (pushedkeys.Count >= 1)
				pushedkeys.RemoveAt(pushedkeys.Count - 1);
		}

		/// <summary>
		/// キー問題の押されたキーを解除する;
		/// </summary>
		/// <param name="key">Key.</param>
		public virtual void ReleaseKey(Tenkey2DButton key)
		{

		}

		/// <summary>
		/// 間違えた時のアクションを表示する
		/// </summary>
		public Coroutine TenkeyErr()
		{
			// Returns the coroutine so a caller can wait for the error flash to end.
			return StartCoroutine (ITenkeyErrActive ());
		}

		/// <summary>
		/// 成功したのかチェックする.
		/// </summary>
		/// <param name="animafinish">Animafinish.</param>
		public virtual void SuccessFull(System.Action animafinish)
		{
			// With no lamps configured success does nothing, and animafinish is never called.
			if (tenkeysysteminfo == null)return;
			if (tenkeysysteminfo.Count == 0)return;

			displayobj.SetActive(false);
			SetLampActive(TenkeySystemInfo.Success,true);

			if (openanima != null)
			{
				// Callback is attached only when given, but the open animation still plays.
				if(animafinish != null)openanima.SetOnFinished(() => {animafinish();});
				openanima.PlayForward();
			}
			else if (animafinish != null) animafinish();
		}

		/// <summary>
		/// 間違えた時のアクションを表示する
		/// </summary>
		protected virtual IEnumerator ITenkeyErrActive()
		{
			if (tenkeysysteminfo == null) yield break;
			if (tenkeysysteminfo.Count == 0) yield break;

			// The flash runs only with one or two lamps configured; more lamps skip it.
			if (0 < tenkeysysteminfo.Count && tenkeysysteminfo.Count <= 2)
			{
				AudioController.Play("不正解");
				displayobj.SetActive(false);
				SetLampActive(TenkeySystemInfo.Err,true);
				SetColl2DEnable(false);
				// Input stays blocked for half a second while the error lamp shows.
				yield return new WaitForSeconds(0.5f);
				SetLampActive(TenkeySystemInfo.Err,false);
				displayobj.SetActive(true);
				SetColl2DEnable(true);
			}
			else yield return null;
		}

		/// <summary>
		/// ランプのActiveを変更する.
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="isactive">If set to <c>true</c> isactive.</param>
		public virtual void SetLampActive(TenkeySystemInfo index,bool isactive)
		{
			if (tenkeysysteminfo == null) return;
			if (tenkeysysteminfo.Count == 0) return;

			// A lamp the list does not hold (success on a one-lamp keypad) is skipped.
			if ((int)index < tenkeysysteminfo.Count)
				tenkeysysteminfo[(int)index].SetActive(isactive);

			//当りのLampが付いたらコリジョンを切る
			if (isactive && index == TenkeySystemInfo.Success)
				SetColl2DEnable(false);
		}

		/// <summary>
		/// ボタンのBoxCollider2Dを有効化するかどうか
		/// </summary>
		/// <param name="isenable">If set to <c>true</c> isenable.</param>
		public void SetColl2DEnable(bool isenable)
		{
			buttons.ForEach((button) => {button.IsColl = isenable;});
		}

		/// <summary>
		/// 表示問題テンキー
		/// </summary>
		protected virtual void OnEnable()
		{
			if (tenkeysysteminfo == null) return;
			if (tenkeysysteminfo.Count == 0) return;

			// On reopen, input is restored only if the lamp at index 1 is off or missing (a
			// one-lamp keypad), so a solved keypad stays locked.
			if (tenkeysysteminfo.Count <= 1 || !tenkeysysteminfo[1].activeSelf)
			{
				SetLampActive(TenkeySystemInfo.Err,false);
				SetColl2DEnable(true);
				displayobj.SetActive(true);
			}
		}

		/// <summary>
		/// テンキーが押された時
		/// </summary>
		/// <returns>The exit.</returns>
		/// <param name="key">Key.</param>
		protected IEnumerator IOnTenKey(Tenkey2DButton key,System.Action keyevent,System.Action finish)
		{
			// Real time is used so the press animation runs even when timeScale is zero.
			float starttime = Time.realtimeSinceStartup;
			float diff = Time.realtimeSinceStartup - starttime;
			float interval = 0.05f;
			
			while (diff <= interval)
			{
				// Lerps toward 0.9 scale over 0.05 s, from the current scale, so the step eases
				// in.
				key.Scale = Vector3.Lerp(key.Scale,Vector3.one * 0.9f,diff / interval);
				diff = Time.realtimeSinceStartup - starttime;
				yield return null;
			}
			starttime = Time.realtimeSinceStartup;
			diff = Time.realtimeSinceStartup - starttime;

			//押されたキーの番号
			if (keyevent != null)keyevent();

			while (diff <= interval)
			{
				key.Scale = Vector3.Lerp(key.Scale,Vector3.one,diff / interval);
				diff = Time.realtimeSinceStartup - starttime;
				yield return null;
			}
			
			// Snaps to exact scale in case the last lerp step fell short.
			key.Scale = Vector3.one;
			yield return null;
			
			// Key is re-enabled before finish, so finish can disable it again if needed.
			key.IsColl = true;

			if (finish != null)finish();
		}
	}
}
