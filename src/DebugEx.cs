/*
 * Log calls of the ad and web-view modules, kept apart so that they can be told from the game's
 * own log lines.
 */
using UnityEngine;

public static class DebugEx
{
	public static void AdLog(object message)
	{
		Debug.Log(message);
	}

	public static void AdLogWarning(object message)
	{
		Debug.LogWarning(message);
	}
}
