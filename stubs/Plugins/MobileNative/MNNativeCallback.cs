// Stand-in for the native side of Mobile Native Popups calling back into the game: one frame after a
// popup is shown, the button index is sent to the popup's component, as the phone would do.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

internal static class MNNativeCallback
{
	/// <summary>Sends method(buttonIndex) a frame later to the live component of the game's type popupType.</summary>
	public static void Send(string popupType, string method, string buttonIndex)
	{
		Type type = null;
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			type = type ?? assembly.GetType(popupType);
		var target = type == null ? null : UnityEngine.Object.FindObjectOfType(type) as MonoBehaviour;
		if (target == null)
		{
			Debug.LogWarning("MobileNative: no " + popupType + " to answer");
			return;
		}
		Send(target, method, buttonIndex);
	}

	public static void Send(MonoBehaviour target, string method, string buttonIndex)
	{
		target.StartCoroutine(Deliver(target, method, buttonIndex));
	}

	static IEnumerator Deliver(MonoBehaviour target, string method, string buttonIndex)
	{
		yield return null;
		MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		info.Invoke(target, new object[] { buttonIndex });
	}
}
