/*
 * Registers two audio bundle files under keys "bgm" and "se" in the streaming assets folder and
 * loads AudioClips from them on request. Awake registers the paths only on the singleton instance
 * and only while the static init flag is clear, then a coroutine sets the flag one frame later.
 * LoadClipData goes through LocalLoadBundleData, which returns the cached bundle or opens the file
 * and caches it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CustomAssetBundle
{
	public class CommonData
	{
		public static string BasePath => System.IO.Path.Combine (Application.streamingAssetsPath, BaseFolder);
		public static string LocalAssetPath => System.IO.Path.Combine (Application.streamingAssetsPath, BaseFolder);
		/// <summary>
		/// Relative folder that both path properties above join to Application.streamingAssetsPath.
		/// </summary>
		public static string BaseFolder => "tempdata/steam";
	}

	public class AB_Manager : Rensaren.Singleton<AB_Manager>
	{
		Dictionary<string, string> bundlePathList = new Dictionary<string, string> ();
		Dictionary<string, UnityEngine.AssetBundle> bundleList = new Dictionary<string, AssetBundle> ();
		private static bool _isEndInit = false;
		public static bool isEndInit {
			get {
				return _isEndInit;
			}
		}

		protected override void Awake ()
		{
			base.Awake ();

			// Duplicate copies stop here, so only the singleton registers paths and starts the
			// coroutine.
			if (this != Instance)
				return;

			if (!_isEndInit) {
				_isEndInit = false;

				bundlePathList.Add ("bgm", CommonData.LocalAssetPath + "/bgm.unity3d");
				bundlePathList.Add ("se", CommonData.LocalAssetPath + "/se.unity3d");

				StartCoroutine (LocalDownLoadFile ());
			}
		}

		IEnumerator LocalDownLoadFile ()
		{
			yield return null;

			_isEndInit = true;
		}

		public AudioClip LoadClipData (string bundleName, string clipName)
		{
			UnityEngine.AssetBundle bundle = LocalLoadBundleData (bundleName);
			if (null == bundle)
				return null;
			return bundle.LoadAsset<AudioClip> (clipName);
		}

		UnityEngine.AssetBundle LocalLoadBundleData (string bundleName)
		{
			UnityEngine.AssetBundle bundle = null;
			if (bundleList.ContainsKey (bundleName))
				bundle = bundleList [bundleName];
			if (bundle == null) {
				// Indexed directly, so a key other than "bgm" or "se" throws KeyNotFoundException.
				string path = bundlePathList [bundleName];
				if (System.IO.File.Exists (path)) {
					// Reading assetBundle on the request makes the async load finish before this
					// call returns.
					bundle = UnityEngine.AssetBundle.LoadFromFileAsync (path).assetBundle;
				}
				// A failed load is not cached, so the next call tries the file again.
				if (bundle != null)
					bundleList.Add (bundleName, bundle);
			}
			return bundle;
		}
	}
}
