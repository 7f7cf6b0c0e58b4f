/*
 * Registers the "記事" tap, which opens that close-up and then runs OnShow if it is assigned, or
 * else shows the stage's "メモ" text.
 */
using UnityEngine;

namespace EscapeSystem.ObjReferenceInterface
{
	/// <summary>
	/// 記事
	/// </summary>
	public class Article : ReferenceEvent, IReference
	{
		public void Init(BaseGameManager _manager)
		{
			manager = _manager;

			manager.GetCommonMethod.SetEvent("記事", OnTap);
		}

		private void OnTap()
		{
			manager.GetUpScreen.Show("記事");

			if (OnShow != null)
			{
				OnShow();
			}
			else
			{
				manager.TextWindowShow(SceneMerge.GetActiveSceneID("ステージ"), "メモ");
			}
		}
	}
}
