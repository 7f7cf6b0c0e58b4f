/*
 * Loads a configured set of scenes additively next to the current one and keeps them in a table by
 * name. It also works out stage numbers and the next stage's scene name from the active scene and
 * SceneData. The static methods forward to Singleton<SceneMerge>.Instance. LoadScenes must finish
 * before GetScene and GetSceneRootObject can find a loaded scene; until then they log an error and
 * fall back to the active scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

using IEnumerator = System.Collections.IEnumerator;

using GameExtention;


public class SceneMerge : Singleton<SceneMerge> {

	[SerializeField]
	private SceneData scenedata;

	[SerializeField]
	public List<string> loadscenes = new List<string>();

	[SerializeField]
	public List<string> editorscenes = new List<string>();

	/// <summary>
	/// ロードしたシーン管理テーブル
	/// </summary>
	private Dictionary<string, Scene> scenes = new Dictionary<string, Scene>();

	// Use this for initialization
	void Awake()
	{
		if (CheckInstance())
		{
			gameObject.name = "SceneMerge";
		}
	}


	/// <summary>
	/// シーン初期化処理
	/// </summary>
	public static void SceneInit(){


	}



	#region ===Static メソット=====================================================================


	public static string GetActiveSceneName()
	{
		return SceneManager.GetActiveScene().name;
	}

	/// <summary>
	/// Stageの現在のIDを取得する
	/// </summary>
	/// <returns>The scene I.</returns>
	public static int GetActiveSceneID(){

		int id = -1;
		string scenename = GetActiveSceneName().Replace("Stage",string.Empty);
		// The name with every Stage removed is parsed, so Stage03 gives 3; when parsing fails,
		// id is -1, so a name such as Home gives -1.
		if (!int.TryParse(scenename,out id)) id = -1;
		return id;
	}

	public static string GetActiveSceneID(string addname){

		return GetActiveSceneID(addname,null);
	}

	/// <summary>
	/// Puts addname in front of the active stage number, formatted when a format is given: with
	/// addname Stage and format d2, Stage3 gives Stage03, and without a format it gives Stage3.
	/// </summary>
	public static string GetActiveSceneID(string addname, string format) {

		string sceneidstr;

		var sceneid = GetActiveSceneID();

		sceneidstr = sceneid.ToString();

		if(!string.IsNullOrEmpty(format)){
			sceneidstr = sceneid.ToString(format);
		}

		return PublicMethod.StringBuild(addname,sceneidstr);
	}

	#endregion

	#region ===Static メソット=====================================================================

	/// <summary>
	/// ステージシーンのカウントを取得
	/// </summary>
	/// <returns>The scene count.</returns>
	public static int StageSceneCount() {
		return Singleton<SceneMerge>.Instance._StageSceneCount();
	}


	/// <summary>
	/// 次のステージのシーン名を取得
	/// </summary>
	/// <returns>The stage scene name.</returns>
	public static string NextStageSceneName()
    {
        return Singleton<SceneMerge>.Instance._NextStageSceneName();
    }

	/// <summary>
	/// ステージシーンのカウント取得
	/// </summary>
	/// <returns>The scene count.</returns>
	private int _StageSceneCount(){

		//シーンデータからStageのカウントを取得し返す
		// Counts entries whose name contains Stage but not 00, so Stage00, Stage01 and Stage02
		// give 2; enable flags are not checked here.
		return scenedata.SceneInfos.Count(stage => stage.name.Contains("Stage") && !stage.name.Contains("00"));
	}

	/// <summary>
	/// 次のステージSceneの名前
	/// </summary>
	/// <returns>次のSceneの名前</returns>
	//Stage番号はシーン配置番号と同じなので、対象シーンのステージ番号にプラス１の番号
    private string _NextStageSceneName(){
		
		//現在のステージシーンの番号を取得
		int stageid = GetActiveSceneID();

		if(stageid == -1){
			return "Home";
		}

		//Stage名生成
		string nextstage = PublicMethod.StringBuild("Stage",(stageid + 1).ToString("d2"));

		//ActiveなStageデータ
		List<SceneData.SceneInfo> scenes = scenedata.SceneInfos.Where(info=> info.iseneble).ToList();

		// The next name is padded to two digits, so Stage09 leads to Stage10. It is returned only
		// when exactly one enabled entry has that name, so a missing, disabled or duplicated entry
		// gives Home.
		if (scenes.Count(info=> info.name == nextstage) == 1)
        {
            return nextstage;
        }

        return "Home";

	}






	/// <summary>
	/// Sceneの取得
	/// </summary>
	/// <returns>The scene.</returns>
	public static Scene GetScene(string scenename)
	{
		return Singleton<SceneMerge>.Instance._GetScene(scenename);
	}

	/// <summary>
	/// スィーンのルートオブジェクトを取得
	/// </summary>
	/// <returns>The scene root object.</returns>
	public static List<GameObject> GetSceneRootObject(string scenename){

		return Singleton<SceneMerge>.Instance._GetScene(scenename).GetRootGameObjects().ToList();
	}

	/// <summary>
	/// スィーンの特定のオブジェクトをゲット
	/// </summary>
	/// <returns>The scene root object.</returns>
	/// <param name="scenename">Scenename.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetSceneRootObject<T>(string scenename) where T : MonoBehaviour
	{
		T component = null;

		List<GameObject> roots = Singleton<SceneMerge>.Instance._GetScene(scenename).GetRootGameObjects().ToList();

		// Checks only the root objects themselves, not their children, and returns the first match
		// in root order, or null when no root has T.
		for(int i = 0; i < roots.Count; i++)
		{
			component = roots[i].GetComponent<T>();

			if(component != null)
				break;
		}

		return component;
	}

	/// <summary>
	/// シーンのロード処理
	/// </summary>
	/// <param name="scenename">Scenename.</param>
	public static void LoadLevel(string scenename) {

		SceneManager.LoadScene(scenename);
	}

	/// <summary>
	/// Sceneの取得
	/// </summary>
	/// <returns>The scene.</returns>
	/// <param name="scenename">Scenename.</param>
	Scene _GetScene(string scenename){

		Scene scene = SceneManager.GetActiveScene();

		if(scenes.ContainsKey(scenename))
		{
			scene = scenes[scenename];
		}else{
			Debug.LogError(string.Format("{0}は読み込まれていないよ！！！",scenename));
		}

		return scene;
	}

	/// <summary>
	/// 指定Sceneの読み込み
	/// </summary>
	public static Coroutine LoadScenes() {

		return Singleton<SceneMerge>.Instance._LoadScenes();
	}

	/// <summary>
	/// シーン読み込み
	/// </summary>
	private Coroutine _LoadScenes() {

		// Returning the Coroutine lets a caller yield on LoadScenes and wait until every pass of
		// ILoadScenes has finished.
		return StartCoroutine(ILoadScenes());
	}

	/// <summary>
	/// ロード処理
	/// </summary>
	IEnumerator ILoadScenes() {

		int scenecount = SceneManager.sceneCount;

		// First pass: any open scene whose name is in loadscenes is unloaded, so the loads below
		// add fresh copies rather than second ones; one frame passes per open scene. The scenes are
		// walked from the last, as each unload shortens the list.
		for(int i = scenecount - 1; i >= 0; i--)
		{
			var editscene = SceneManager.GetSceneAt(i);

			loadscenes.ForEach((loadscene)=>{


				if(editscene.name == loadscene)
				{
					SceneManager.UnloadScene(loadscene);
				}

			});

			yield return null;
		}


		// Second pass: the scenes load additively one after another in list order, each awaited
		// until done.
		for (int i = 0; i < loadscenes.Count; i++)
		{
			var asyncscene = SceneManager.LoadSceneAsync(loadscenes[i], LoadSceneMode.Additive);

			yield return new WaitWhile(() => asyncscene.isDone == false);
		}

		scenecount = SceneManager.sceneCount;

		// Third pass: every open scene not yet stored, the active one included, is stored under its
		// name so GetScene can find it; a reloaded scene replaces the handle kept for its name.
		for (int i = 0; i < scenecount; i++)
		{
			var scene = SceneManager.GetSceneAt(i);

			if (!scenes.ContainsValue(scene))
			{
				scenes[scene.name] = scene;

				yield return null;
			}


		}

		yield return null;

	}

    #endregion

}
