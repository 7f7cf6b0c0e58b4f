/*
 * Runs one full-screen overlay that stays alive across scene loads. It covers and uncovers the
 * view by driving a mask material's _Range value, and it can load a scene in between. The static
 * Start and Trans calls forward to the single instance, which starts one of three IFade
 * coroutines. Start fades one way only. Trans fades to fully covered, shows typed loading text,
 * runs an action or waits on a coroutine, loads the scene, waits on IsFadeLock and a delay, then
 * fades back. Every fade sets the material colour when it starts, and when it ends restores the
 * colour captured in Awake and the normal sprite, so colour and sprite changes last for one fade.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class CameraFade : Singleton<CameraFade>
{
	

	/// <summary>
	/// Root object shown while a fade runs; IsBodyActive switches it on and off and does nothing
	/// when it is null.
	/// </summary>
	[SerializeField]
	protected GameObject body;	//本体
	[SerializeField]
	protected Text loading_label;	//ローディング時に爆速で出ていくテキスト
	/// <summary>
	/// Taken from the loading label in Awake; its alpha is forced back to 1 whenever the label is
	/// shown, and it is what the loading text fade-out drives.
	/// </summary>
	private CanvasGroup textgroup;
	[Range(0.0f, 1.0f)]
	[SerializeField]
	protected float trans_slider;
	[SerializeField]
	protected Image fadeimage;	//フェードイン・アウトの画像

	[SerializeField]
	protected Sprite normalsoprite;	//通常エフェクト
	[SerializeField]
    protected List<Sprite> fadesprites;	//エフェクトスプライト

	/// <summary>
	/// Used as the hold time after covering when Trans gets a negative wait, and it scales the
	/// random pause between loading text loops.
	/// </summary>
	[MyRange(0.0f, 10.0f)]
	[SerializeField]
	protected float trans_interval = 1.0F;	//トランジッション自体の時間
	[SerializeField]
	protected LoadingTextShow isloadtext_show = LoadingTextShow.ON;	//ローディング中にテキスト出すかどうか

	public List<Material> fade_materials = new List<Material>();

	/// <summary>
	/// True from the start of a fade until its end; it is static so callers can check it without
	/// the instance.
	/// </summary>
	public static bool IsActive {get; private set;}		//フェート中かどうか
	/// <summary>
	/// While true, Out fades hold at full coverage before animating and Trans holds after loading;
	/// Trans clears it once it has passed.
	/// </summary>
	public static bool IsFadeLock {get; set;}		//ロックシーンでフェードを解除させないようにする
	/// <summary>
	/// Set from the inspector value in Awake; a caller may clear it for one Trans, which sets it
	/// back to true when that Trans ends.
	/// </summary>
	public static bool IsLoadingTextShow {get; set;}

	[SerializeField]
	protected string loading_text = "Now Loading";	//ローディング時のテキスト

	/// <summary>
	/// Reports true once per scene change. The first read stores the active scene name and returns
	/// false; later reads return true only when the name differs from the stored one, and they
	/// store the new name. Example: stored Title, now Game gives true, and the next read gives
	/// false.
	/// </summary>
	public static bool IsPrevScene
	{
		get
		{
			string scene_name = SceneMerge.GetActiveSceneName ();

			if (prevscene != scene_name && !string.IsNullOrEmpty (prevscene)) {
				prevscene = scene_name;
				return true;
			}

			if (string.IsNullOrEmpty (prevscene))
				prevscene = scene_name;

			return false;
		}
	}
	static string prevscene;

	float sprite_alpha;

	/// <summary>
	/// Reads the label object's own active flag and is false when there is no label; showing the
	/// label also resets the text group alpha to 1, so an earlier fade-out cannot leave it
	/// invisible.
	/// </summary>
	protected bool IsLoadingTextActive
	{
		get
		{
			bool isactive = false;

			if (loading_label != null)
				isactive = loading_label.gameObject.activeSelf;

			return isactive;
		}
		private set
		{
			if (loading_label != null) {
				loading_label.gameObject.SetActive (value);
			}

			if (value) 
				textgroup.alpha = 1;
		}
	}
	protected bool IsBodyActive
	{
		get
		{
			return body != null && body.activeSelf;
		}
		set
		{
			if (body != null)
				body.SetActive (value);
		}
	}
	/// <summary>
	/// Coverage from 0 (clear) to 1 (fully covered); every set goes straight to the material
	/// through UpdateMaskCutout, so setting it each frame is what animates the fade.
	/// </summary>
	protected float Alpha
	{
		get
		{
			return sprite_alpha;
		}
		set 
		{
			sprite_alpha = value;
			UpdateMaskCutout (sprite_alpha);
		}
	}

	
	/// <summary>
	/// Hides any body left visible in the scene and fills fadeimage and textgroup when they are
	/// unassigned. It also stores the image's starting colour as the static default that every
	/// overload without a colour argument uses. A duplicate, destroyed by CheckInstance, leaves
	/// them as they are.
	/// </summary>
	void Awake ()
	{
		if (CheckInstance ()) 
		{
			gameObject.name = "CameraFade";
			DontDestroyOnLoad (gameObject);
		}
		else
		{
			return;
		}

		if(IsBodyActive)
			_SetCameraActive (false);

		if (fadeimage == null) {
			fadeimage = body.GetComponentInChildren<Image> (true);
		}

		if (textgroup == null) {
			textgroup = loading_label.GetComponent<CanvasGroup> ();
		}

		IsLoadingTextShow = isloadtext_show == LoadingTextShow.ON;

		initfadercolor = fadeimage.color;
	}




	//スクリーンフェードさせる
	public static Coroutine Start(Mode mode, float interval)
	{
		// Start overloads fade one way with no loading text; those without a colour use the colour
		// from Awake, and the returned Coroutine can be yielded to wait for the end.
		return Instance._Fade (mode, interval, initfadercolor, null, null);
	}
	public static Coroutine Start(Mode mode, float interval, Color color)
	{
		return Instance._Fade (mode, interval, color, null, null);
	}
	public static Coroutine Start(Mode mode, float interval, Color color, Action action)
	{
		return Instance._Fade (mode, interval, color, null, action);
	}
	
	public static Coroutine Start(Mode mode, float interval, string scenename)
	{
		return Instance._Fade (mode, interval, initfadercolor, scenename, null);
	}
	public static Coroutine Start(Mode mode, float interval, string scenename, Action action)
	{
		return Instance._Fade (mode, interval, initfadercolor, scenename, action);
	}



	/// <summary>
	/// Trans overloads pass -1 as the wait when none is given, and IFade turns that into
	/// trans_interval; a wait of 0 skips the hold. Example: trans_interval 1 and no wait take about
	/// interval + 1 + interval seconds.
	/// </summary>
	public static Coroutine Trans(float interval)
	{
		return Instance._Trans (interval, null, -1, initfadercolor, null);
	}
	public static Coroutine Trans(float interval, string scenename)
	{
		return Instance._Trans (interval, scenename, -1, initfadercolor, null);
	}

	/// <summary>
	/// Overloads taking an IEnumerator wait for it to finish instead of a timed hold; they pass
	/// string.Empty when there is no scene, which loads nothing.
	/// </summary>
	public static Coroutine Trans(float interval, string scenename, IEnumerator ienumerator)
	{
		return Instance._Trans (interval, initfadercolor, scenename, ienumerator);
	}

	public static Coroutine Trans(float interval, IEnumerator ienumerator)
	{
		return Instance._Trans (interval, initfadercolor, string.Empty, ienumerator);
	}

	public static Coroutine Trans(float interval, float wait)
	{
		return Instance._Trans (interval, null, wait, initfadercolor, null);
	}
	public static Coroutine Trans(float interval, float wait, Color color)
	{
		return Instance._Trans (interval, null, wait, color, null);
	}
	public static Coroutine Trans(float interval, Action action)
	{
		return Instance._Trans (interval, null, -1, initfadercolor, action);
	}
	public static Coroutine Trans(float interval, float wait, Action action)
	{
		return Instance._Trans (interval, null, wait, initfadercolor, action);
	}
	public static Coroutine Trans(float interval, float wait, Color color, Action action)
	{
		return Instance._Trans (interval, null, wait, color, action);
	}
	
	public static Coroutine Trans(float interval, string scenename, float wait, Color color, Action action)
	{
		return Instance._Trans (interval, scenename, wait, color, action);
	}
	public static Coroutine Trans(float interval, string scenename, float wait)
	{
		return Instance._Trans (interval, scenename, wait, initfadercolor, null);
	}
	public static Coroutine Trans(float interval, string scenename, float wait, Action action)
	{
		return Instance._Trans (interval, scenename, wait, initfadercolor, action);
	}



	Coroutine _Fade(Mode mode, float interval, Color color, string scenename, Action action)
	{
		return StartCoroutine (IFade (mode, interval, color, scenename, action));
	}
	Coroutine _Trans(float interval, string scenename, float wait, Color color, Action action)
	{
		return StartCoroutine (IFade (interval, scenename, wait, color, action));

	}
	Coroutine _Trans(float interval, Color color, string scenename, IEnumerator ienumerator)
	{
		return StartCoroutine (IFade (interval, color, scenename, ienumerator));
	}
	
	
	public static void SetCameraActive(bool isactive)
	{
		Instance._SetCameraActive (isactive);
	}
	/// <summary>
	/// Shows or hides the overlay at once with no animation, clears the loading text and sets
	/// coverage to 1 or 0.
	/// </summary>
	void _SetCameraActive(bool isactive)
	{
		IsActive = isactive;
		IsBodyActive = isactive;
		loading_label.text = string.Empty;
		
		Alpha = isactive ? 1 : 0;
	}


	public static void SetFadeTexture(int index)
	{
		Instance._SetFadeTexture (index);
	}

	/// <summary>
	/// Swaps in an effect sprite for the next fade; an index that is not below the sprite count is
	/// ignored, and the flag makes FadeTextureInit restore normalsoprite when that fade ends.
	/// </summary>
	void _SetFadeTexture(int index)
	{
		if(fadesprites == null)
			return;
		
		if(fadesprites.Count > index)
		{
			ischangetexture = true;
			fadeimage.sprite = fadesprites [index];
		}
	}

	public static void FadeTextureColorInit()
	{
		Instance._FadeTextureColorInit ();
	}

	public static void SetFadeTextureColor(Color color)
	{
		Instance._SetFadeTextureColor (color);
	}

	/// <summary>
	/// Both methods change the material colour directly; any fade started later overwrites it with
	/// its own colour when it starts and resets it to the Awake colour when it ends.
	/// </summary>
	public void _FadeTextureColorInit()
	{
		fadeimage.material.color = initfadercolor;
	}
	public void _SetFadeTextureColor(Color color)
	{
		fadeimage.material.color = color;
	}




	void FadeTextureInit()
	{
		if (ischangetexture) {
			ischangetexture = false;
			fadeimage.sprite = normalsoprite;
		}
	}


	/// <summary>
	/// One-way fade: In goes from 0 to 1 and Out from 1 to 0.
	/// </summary>
	IEnumerator IFade(Mode mode, float interval, Color color, string scenename, Action action)
	{
		fadeimage.material.color = color;

		IsActive = true;
		IsBodyActive = true;

		float min = mode == Mode.In ? 0 : 1;
		float max = mode == Mode.In ? 1 : 0;

		Alpha = min;

		// Out first sets full coverage and then holds there while IsFadeLock is set, so the lock
		// keeps the screen covered.
		if (mode == Mode.Out) {
			yield return new WaitWhile (() => IsFadeLock);
		}

		// Real time is used so that fades run whatever Time.timeScale is.
		float starttime = Time.realtimeSinceStartup;
		float diff = Time.realtimeSinceStartup - starttime;

		while (diff <= interval) {

			// Because min moves to the new alpha each frame, every step covers the fraction
			// diff/interval of the gap that is left, which eases out. Example: In with interval 1,
			// at 0.5 s alpha moves half the remaining distance toward 1.
			Alpha = Mathf.Lerp (min, max, diff / interval);
			min = Alpha;

			loading_label.color.SetColor (Alpha);

			diff = Time.realtimeSinceStartup - starttime;

			yield return null;
		}



		// The action and the scene load run after the animation; the body is then hidden in both
		// modes.
		if (action != null)
			action ();

		if(!string.IsNullOrEmpty(scenename))
			SceneManager.LoadScene (scenename);

		IsActive = false;
		IsBodyActive = false;

		fadeimage.material.color = initfadercolor;
		FadeTextureInit ();
	}


	/// <summary>
	/// Covers, holds and uncovers in a single coroutine.
	/// </summary>
	IEnumerator IFade(float interval, string scenename, float wait, Color color, Action action)
	{
		fadeimage.material.color = color;
		
		IsActive = true;
		IsBodyActive = true;
		
		float starttime = Time.realtimeSinceStartup;
		float diff = Time.realtimeSinceStartup - starttime;

		Alpha = 0;

		while (diff <= interval) {
			Alpha = Mathf.Lerp (0, 1, diff / interval);
			
			diff = Time.realtimeSinceStartup - starttime;

			yield return null;
		}

		// The typing coroutine loops only while the label stays active, so hiding the label later
		// ends it.
		if (IsLoadingTextShow) {
			IsLoadingTextActive = true;
			StartCoroutine (ILoadingText ());
		}

		if(action != null)
			action();

		// Keeps pushing full coverage to the material every frame until ismaskupdate is cleared,
		// which holds the cover while the action and the scene load run.
		StartCoroutine (IUpdateMaskCutout (1));

		// LoadScene completes on a later frame; this overlay stays because Awake marks it
		// DontDestroyOnLoad.
		if (!string.IsNullOrEmpty (scenename))
			SceneManager.LoadScene (scenename);

		if (IsFadeLock) {
			yield return new WaitWhile (() => IsFadeLock);
		}
		// Cleared here so that a lock set for this transition does not carry over to the next
		// fade.
		IsFadeLock = false;

		float waitinterval = wait < 0 ? trans_interval : wait;

		if (waitinterval > 0)
			yield return new WaitForSeconds(waitinterval);

		if (IsLoadingTextShow) {
			IsLoadingTextActive = false;
		}
		// Stops IUpdateMaskCutout before the fade-out so it does not push full coverage over the
		// changing Alpha.
		ismaskupdate = false;

		starttime = Time.realtimeSinceStartup;
		diff = Time.realtimeSinceStartup - starttime;

		while (diff <= interval) {
			Alpha = Mathf.Lerp (1, 0, diff / interval);

			diff = Time.realtimeSinceStartup - starttime;
			
			yield return null;
		}

		// Turns loading text back on for later transitions when a caller turned it off for this
		// one.
		if (!IsLoadingTextShow) {
			IsLoadingTextShow = true;
		}
		IsActive = false;
		IsBodyActive = false;
		
		fadeimage.material.color = initfadercolor;
		FadeTextureInit ();
	}



	/// <summary>
	/// Works like the timed Trans, but the hold is the given coroutine, which runs on this object
	/// and is awaited; there is no action and no IsFadeLock wait.
	/// </summary>
	IEnumerator IFade(float interval, Color color, string scenename, IEnumerator ienumerator)
	{
		fadeimage.material.color = color;

		IsActive = true;
		IsBodyActive = true;
		
		float starttime = Time.realtimeSinceStartup;
		float diff = Time.realtimeSinceStartup - starttime;
		
		Alpha = 0;
		while (diff <= interval) {
			Alpha = Mathf.Lerp (0, 1, diff / interval);
			
			diff = Time.realtimeSinceStartup - starttime;
			
			yield return null;
		}

		if (IsLoadingTextShow) {
			IsLoadingTextActive = true;
			StartCoroutine (ILoadingText ());
		}
		
		StartCoroutine (IUpdateMaskCutout (1));

		if (!string.IsNullOrEmpty (scenename))
			SceneManager.LoadScene (scenename);

		if (ienumerator != null) { 
			yield return StartCoroutine (ienumerator);
		}
		
		if (IsLoadingTextShow) {
			IsLoadingTextActive = false;
		}
		ismaskupdate = false;
		
		starttime = Time.realtimeSinceStartup;
		diff = Time.realtimeSinceStartup - starttime;
		
		while (diff <= interval) {
			Alpha = Mathf.Lerp (1, 0, diff / interval);
			
			diff = Time.realtimeSinceStartup - starttime;
			
			yield return null;
		}

		if (!IsLoadingTextShow) {
			IsLoadingTextShow = true;
		}
		IsActive = false;
		IsBodyActive = false;
		
		fadeimage.material.color = initfadercolor;
		FadeTextureInit ();
	}


	bool ischangetexture;
	static Color initfadercolor;


	public enum LoadingTextShow
	{
		OFF,
		ON,
	}

	public enum Mode
	{
		In,
		Out,
	}


	/// <summary>
	/// Returns the enumerator without starting it; the caller must yield or start it. It fades the
	/// text group from 1 to 0 over interval real seconds and leaves it at 0.
	/// </summary>
	public static IEnumerator ILoadingTextFadeOut(float interval)
	{
		return Instance._ILoadingTextFadeOut (interval);
	}

	IEnumerator _ILoadingTextFadeOut(float interval)
	{
		float starttime = Time.realtimeSinceStartup;
		float diff = Time.realtimeSinceStartup - starttime;
		
		textgroup.alpha = 1;
		while (diff <= interval) {
			textgroup.alpha = Mathf.Lerp (1, 0, diff / interval);
			
			diff = Time.realtimeSinceStartup - starttime;
			
			yield return null;
		}

		textgroup.alpha = 0;
		
		yield return null;
	}


	/// <summary>
	/// Types loading_text one character every 0.01 s, then pauses for trans_interval times a random
	/// 0.1 to 0.5 before typing it again, for example 0.1 to 0.5 s when trans_interval is 1.
	/// </summary>
	IEnumerator ILoadingText()
	{
		while (IsLoadingTextActive) {
			loading_label.text = string.Empty;

			for (int i = 0; i < loading_text.Length; i++) {
				loading_label.text = PublicMethod.StringBuild(loading_label.text, loading_text [i].ToString());

				yield return new WaitForSeconds(0.01f);
			}

			yield return new WaitForSeconds(trans_interval * UnityEngine.Random.Range(0.1f, 0.5f));
		}
	}



	/// <summary>
	/// Passes the image's texture as _MaskTex and 1 minus the coverage as _Range, so coverage 0.25
	/// gives _Range 0.75; it does nothing when there is no image or material.
	/// </summary>
	void UpdateMaskCutout(float range)
	{
		if (fadeimage == null)
			return;

		if (fadeimage.material != null) {
			fadeimage.material.SetTexture ("_MaskTex", fadeimage.mainTexture);
			fadeimage.material.SetFloat ("_Range", 1 - range);
		}
	}



	bool ismaskupdate;
	/// <summary>
	/// Keeps running while ismaskupdate stays true; both Trans coroutines clear it before they fade
	/// out.
	/// </summary>
	IEnumerator IUpdateMaskCutout(float range)
	{
		if (!ismaskupdate) {
			ismaskupdate = true;
		}

		while (ismaskupdate) {
			UpdateMaskCutout (range);

			yield return null;
		}
	}
}
