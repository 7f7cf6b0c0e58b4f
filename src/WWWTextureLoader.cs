/*
 * Downloads a texture from a URL on its own GameObject and reports it through OnLoad, passing null
 * when the request fails.
 */
using UnityEngine;
using System;
using System.Collections;

public class WWWTextureLoader : MonoBehaviour {

	/// <summary>
	/// Starts with an empty delegate, so Invoke works with no subscribers.
	/// </summary>
	public event Action<Texture2D> OnLoad = delegate { };
	
	private string _url;
	
	public static WWWTextureLoader Create() {
		GameObject go = new GameObject("WWWTextureLoader");
		WWWTextureLoader loader = go.AddComponent<WWWTextureLoader>();
		return loader;
	}
	
	
	public void LoadTexture(string url) {
		_url = url;
		StartCoroutine(LoadCoroutin());
	}

	private IEnumerator LoadCoroutin() {
		
		WWW www = new WWW(_url);
		yield return www;
		
		if(www.error == null) {
			OnLoad.Invoke(www.texture);
		} else {
			OnLoad.Invoke(null);
		}
		www.Dispose();
		
	}

}
