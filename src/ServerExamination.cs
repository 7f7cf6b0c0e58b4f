/*
 * Where the game's own server is: the hint texts are fetched and the action logs are posted under
 * BaseURL. It points at this machine: the environment variable GAME_SERVER_URL if set, else
 * http://127.0.0.1:8080/, and a host may set it. It always ends with "/".
 */
using System;

public static class ServerExamination
{
	private static string baseurl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");

	public static string BaseURL
	{
		get
		{
			if (string.IsNullOrEmpty(baseurl))
				return "http://127.0.0.1:8080/";
			return baseurl.EndsWith("/") ? baseurl : baseurl + "/";
		}
		set { baseurl = value; }
	}
}
