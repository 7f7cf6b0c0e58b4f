/*
 * Fills sprite renderers from asset bundles: Init gathers the child ABDataToSprite components
 * sorted by name, IInit points the bundle manager at the platform folder and loads the manifest,
 * and ILoadAsset then loads each sprite in turn and hands it to its component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AssetBundles;

namespace ABData {
	public class ABDataManager : Singleton<ABDataManager> {
		[SerializeField] GameExtention.AssetBundleData data;
		// 要素にしているAssetBundleTagを保持しておくもの
		List<ABDataToSprite> sprites = new List<ABDataToSprite>();
		static string EDITOR_PATH = "Assets/GameScene/AssetBundleData/Editor/Img/";
		/// <summary>
		/// Returns the coroutine so a caller can yield until loading ends.
		/// </summary>
		public Coroutine Init()
		{
			var list = gameObject.GetComponentsInChildren<ABDataToSprite>().OrderBy(t => t.name).ToList();
			list.ForEach(temp=>sprites.Add(temp));
			return StartCoroutine(IInit());
		}
		IEnumerator IInit () 
		{
			string path = PublicMethod.StringBuild("/Assets/StreamingAssets/AssetBundles/",Utility.GetPlatformName(),"/");
			AssetBundleManager.SetSourceAssetBundleDirectory(path);

			// 初期化
			AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
			yield return request;
			// Update returning false is taken to mean the manifest operation has finished, and
			// only then are the sprites loaded.
			if (request != null && request.Update() == false)
			{
				yield return StartCoroutine(ILoadAsset());
			}
			yield return null;
		}
		IEnumerator ILoadAsset()
		{
			for (int i = 0; i < sprites.Count; i++) {
				// タグを取り出す
				// ファイルを読み込む
				string abtag = data.GetAssetBundleTag(sprites[i].SpriteName);
				Debug.Log("abtag--------->" + abtag);
	            AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(abtag, sprites[i].FileName, typeof(Sprite));
	            if (request == null)
	            {
	                // エラー
	                Debug.LogError("アセットバンドルタグ[" + abtag + "]/ファイル名[" + sprites[i].FileName + "]が読み込めませんでした！");
	                // Stops the whole loop, so this sprite and all later ones keep their current
	                // image.
	                yield break;
	            }
	            yield return StartCoroutine(request);

	            // スプライトを取得する
	            var sprite = request.GetAsset<UnityEngine.Sprite>();
	            sprites[i].Set (sprite);
			}
            yield return null;
		}

	}
}
