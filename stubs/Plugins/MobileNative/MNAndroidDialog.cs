// Stand-in for Mobile Native Popups' MNAndroidDialog: a yes/no dialog on its own GameObject; it is
// recorded in MNAndroidNative.Shown and answered a frame later with the host's NextAnswer.
using System;
using UnityEngine;

public class MNAndroidDialog : MonoBehaviour
{
	/// <summary>The button that the next dialogs are answered with; the host sets it.</summary>
	public static MNDialogResult NextAnswer = MNDialogResult.YES;

	public string title;
	public string message;
	public string yes;
	public string no;
	public Action<MNDialogResult> OnComplete = delegate (MNDialogResult result) {};

	public static MNAndroidDialog Create(string title, string message, string yes, string no)
	{
		MNAndroidDialog dialog = new GameObject("AndroidDialogPopUp").AddComponent<MNAndroidDialog>();
		dialog.title = title;
		dialog.message = message;
		dialog.yes = yes;
		dialog.no = no;
		MNAndroidNative.Record(title + ": " + message + " [" + yes + "/" + no + "]");
		MNNativeCallback.Send(dialog, "onPopUpCallBack", NextAnswer == MNDialogResult.YES ? "0" : "1");
		return dialog;
	}

	/// <summary>Button 0 is YES, any other is NO; the dialog then goes.</summary>
	public void onPopUpCallBack(string buttonIndex)
	{
		OnComplete(buttonIndex == "0" ? MNDialogResult.YES : MNDialogResult.NO);
		Destroy(gameObject);
	}
}
