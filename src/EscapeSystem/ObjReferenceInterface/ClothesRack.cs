/*
 * Registers the "洋服掛け" tap, which runs OnShow if it is assigned and otherwise does nothing; it
 * opens no close-up.
 */
using UnityEngine;


namespace EscapeSystem.ObjReferenceInterface
{
	/// <summary>
	/// 洋服掛け
	/// </summary>
	public class ClothesRack : ReferenceEvent, IReference
	{
		public void Init(BaseGameManager _manager)
		{
			manager = _manager;

			manager.GetCommonMethod.SetEvent("洋服掛け", OnTap);
		}
		private void OnTap()
		{
			if (OnShow != null)
			{
				OnShow();
			}
		}
	}
}
