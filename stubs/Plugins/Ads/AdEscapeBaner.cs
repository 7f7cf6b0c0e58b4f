// Stand-in for the title screen's cross-promotion banner of other escape games: records what would
// be shown in AdManager.Shown.
using UnityEngine;

public class AdEscapeBaner : MonoBehaviour
{
	public void Show()
	{
		AdManager.Record("EscapeBaner");
	}

	public void Hide()
	{
		AdManager.Record("EscapeBanerHide");
	}
}
