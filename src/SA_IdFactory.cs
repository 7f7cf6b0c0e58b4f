/*
 * Produces persistent running ids through PlayerPrefs and eight-character random codes.
 */
using UnityEngine;
using System.Linq;

public class SA_IdFactory {
	
	private const string PP_ID_KEY = "SA_IdFactory_Key";

	
	/// <summary>
	/// Uses a stored counter: the first call ever returns 1, and each later call returns the stored
	/// value plus one and saves it, e.g. stored 4 gives 5.
	/// </summary>
	public static int NextId {
		get {
			int id =  1;
			if(PlayerPrefs.HasKey(PP_ID_KEY)) {
				id =  PlayerPrefs.GetInt(PP_ID_KEY);
				id++;
			}
			PlayerPrefs.SetInt(PP_ID_KEY, id);
			return id;
		}
	}


	private static System.Random random = new System.Random();

	/// <summary>
	/// Draws eight characters, each chosen at random from the 36 upper-case letters and digits.
	/// </summary>
	public static string RandomString {
		get {
			
			string _chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			var result = new string(
			                        System.Linq.Enumerable.Repeat(_chars, 8)
		                        .Select(s => s[random.Next(s.Length)])
		                        .ToArray());
			
			return result;
		}
	}
}
