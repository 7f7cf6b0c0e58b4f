// Stand-in for Mobile Native Popups' MNAndroidNative: records and logs the message it would show,
// and answers it a frame later with button 0, through MNAndroidMessage.onPopUpCallBack.
using System.Collections.Generic;
using UnityEngine;

public static class MNAndroidNative
{
	/// <summary>Every Android message and dialog shown, as "title: message [buttons]".</summary>
	public static readonly List<string> Shown = new List<string>();

	public static void showMessage(string title, string message, string ok)
	{
		Record(title + ": " + message + " [" + ok + "]");
		MNNativeCallback.Send("MNAndroidMessage", "onPopUpCallBack", "0");
	}

	internal static void Record(string shown)
	{
		Shown.Add(shown);
		Debug.Log("MobileNative (Android): " + shown);
	}
}
