/*
 * Sends the game's action logs (the device type at start-up, each stage cleared) to the game
 * server: an HTTP POST of the pair as a form field to ServerExamination.BaseURL + "log". The
 * coroutine ends when the server has answered; a failure is only logged, the game goes on.
 */
using System.Collections;
using UnityEngine;

namespace ActTransmission
{
	public static class DataTransmission
	{
		private const string LogPath = "log";

		/// <summary>
		/// Posts the pair and waits for the answer. With isdebug the pair is only written to the
		/// log and nothing is sent (every caller sends: they pass false).
		/// </summary>
		public static IEnumerator LogToServer(bool isdebug, PostData data)
		{
			string url = PublicMethod.StringBuild(ServerExamination.BaseURL, LogPath);
			Debug.Log(PublicMethod.StringBuild("LogToServer----->", url, " ", data.Key, "=", data.Value));
			if (isdebug)
				yield break;

			var form = new WWWForm();
			form.AddField(data.Key, data.Value);

			using (WWW www = new WWW(url, form))
			{
				yield return www;

				if (!string.IsNullOrEmpty(www.error))
					Debug.LogWarningFormat("URL----->{0}\n{1}", url, www.error);
			}
		}
	}
}
