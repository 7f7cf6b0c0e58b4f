// Stand-in for Mobile Native Popups' MNIOSNative: records and logs the message it would show,
// and answers it a frame later with button 0, through MNIOSMessage.onPopUpCallBack.
using System.Collections.Generic;
using UnityEngine;

public static class MNIOSNative
{
	/// <summary>Every iOS message shown, as "title: message [button]".</summary>
	public static readonly List<string> Shown = new List<string>();

	public static void showMessage(string title, string message, string ok)
	{
		string shown = title + ": " + message + " [" + ok + "]";
		Shown.Add(shown);
		Debug.Log("MobileNative (iOS): " + shown);
		MNNativeCallback.Send("MNIOSMessage", "onPopUpCallBack", "0");
	}
}
