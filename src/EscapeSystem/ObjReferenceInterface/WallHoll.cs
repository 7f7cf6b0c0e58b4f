/*
 * Registers the "壁の穴" tap, which opens that close-up and then runs OnShow if it is assigned, or
 * else shows the stage's "穴" text.
 */
using UnityEngine;

namespace EscapeSystem.ObjReferenceInterface
{
	/// <summary>
	/// 壁の穴
	/// </summary>
	public class WallHoll : ReferenceEvent, IReference
	{
		public void Init(BaseGameManager _manager)
		{
			manager = _manager;

			manager.GetCommonMethod.SetEvent("壁の穴", OnTap);
		}

		private void OnTap()
		{
			manager.GetUpScreen.Show("壁の穴");

			if (OnShow != null)
			{
				OnShow();
			}
			else
			{
				manager.TextWindowShow(SceneMerge.GetActiveSceneID("ステージ"), "穴");
			}
		}
	}
}
