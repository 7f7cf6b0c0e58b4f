/*
 * Registers the "椅子" tap, which opens that close-up and then runs OnShow if it is assigned, or
 * else shows the stage's "椅子" text.
 */
using UnityEngine;

namespace EscapeSystem.ObjReferenceInterface
{
	/// <summary>
	/// 椅子
	/// </summary>
	public class Chair : ReferenceEvent, IReference
	{
		public void Init(BaseGameManager _manager)
		{
			manager = _manager;

			manager.GetCommonMethod.SetEvent("椅子", OnTap);
		}

		private void OnTap()
		{
			manager.GetUpScreen.Show("椅子");

			if (OnShow != null)
			{
				OnShow();
			}
			else
			{
				manager.TextWindowShow(SceneMerge.GetActiveSceneID("ステージ"), "椅子");
			}
		}
	}
}
