// Stand-in for Unity's AssetBundleManager sample (namespace AssetBundles): no bundles are
// downloaded; every operation finishes one frame after it is first yielded on, and an asset
// load hands back a blank placeholder object named as asked (none without a bundle name).
using System;
using UnityEngine;

namespace AssetBundles
{
	public class AssetBundleManager
	{
		/// <summary>Where bundles would be fetched from, as last set.</summary>
		public static string BaseDownloadingURL { get; private set; }

		public static void SetSourceAssetBundleDirectory(string relativePath)
		{
			BaseDownloadingURL = relativePath;
		}

		public static void SetSourceAssetBundleURL(string absolutePath)
		{
			BaseDownloadingURL = absolutePath;
		}

		public static AssetBundleLoadManifestOperation Initialize()
		{
			return new AssetBundleLoadManifestOperation();
		}

		/// <summary>Null for an empty bundle name: no bundle holds the asset.</summary>
		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
		{
			if (string.IsNullOrEmpty(assetBundleName)) return null;
			Debug.Log("AssetBundleManager: load " + assetName + " from " + assetBundleName);
			return new AssetBundleLoadAssetOperation(assetName);
		}
	}

	public class Utility
	{
		/// <summary>The platform folder name; the game is an Android build.</summary>
		public static string GetPlatformName()
		{
			return "Android";
		}
	}
}
