// Stand-in for Unity's Resources and AssetBundle. Resources: the assets the host registered by path, else a data file <assetsPath>/Resources/<path>.json read into
// a ScriptableObject (of the type asked for, else of the type its top-level "$type" member names) with JsonUtility; loaded assets are cached by path.
// AssetBundle: a bundle file is a plain list of the asset names it holds, one a line, each loaded as a blank placeholder asset of that name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static void Register(string path, Object asset)
		{
			registry[path] = asset;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (!registry.TryGetValue(path, out asset) && !cache.TryGetValue(path, out asset))
			{
				asset = LoadData(path, systemTypeInstance);
			}
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		private static Object LoadData(string path, Type type)
		{
			string file = Path.Combine(Application.assetsPath, "Resources", path + ".json");
			if (!File.Exists(file))
			{
				return null;
			}
			string json = File.ReadAllText(file);
			Type soType = type.IsSubclassOf(typeof(ScriptableObject)) ? type : NamedType(json);
			if (soType == null || !soType.IsSubclassOf(typeof(ScriptableObject)))
			{
				return null;
			}
			ScriptableObject asset = ScriptableObject.CreateInstance(soType);
			asset.name = Path.GetFileName(path);
			// Cached before its references are read, so assets that refer to each other load once.
			cache[path] = asset;
			JsonUtility.FromJsonOverwrite(json, asset);
			return asset;
		}

		private static Type NamedType(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
			{
				JsonElement name;
				if (doc.RootElement.ValueKind != JsonValueKind.Object || !doc.RootElement.TryGetProperty("$type", out name))
				{
					return null;
				}
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type type = assembly.GetType(name.GetString());
					if (type != null)
					{
						return type;
					}
				}
				return null;
			}
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return Done(new ResourceRequest { asset = Load<T>(path) });
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			string path = KeyOf(cache, assetToUnload);
			if (path != null)
			{
				cache.Remove(path);
			}
		}

		// The path an asset was registered or loaded under (JsonUtility writes asset references so); null for another object.
		internal static string PathOf(Object asset)
		{
			return KeyOf(registry, asset) ?? KeyOf(cache, asset);
		}

		private static string KeyOf(Dictionary<string, Object> assets, Object asset)
		{
			foreach (KeyValuePair<string, Object> entry in assets)
			{
				if (entry.Value == asset)
				{
					return entry.Key;
				}
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return Done(new AsyncOperation());
		}

		internal static T Done<T>(T operation) where T : AsyncOperation
		{
			operation.Finish();
			return operation;
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public class AssetBundle : Object
	{
		private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			AssetBundle bundle = new AssetBundle();
			bundle.name = Path.GetFileNameWithoutExtension(path);
			foreach (string line in File.ReadAllLines(path))
			{
				if (line.Trim().Length > 0)
				{
					bundle.assets[line.Trim()] = null;
				}
			}
			return bundle;
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			return Resources.Done(new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) });
		}

		// A clip is a blank one second long; another type is a blank instance. Null for a name the bundle does not hold.
		public T LoadAsset<T>(string name) where T : Object
		{
			Object asset;
			if (!assets.TryGetValue(name, out asset))
			{
				return null;
			}
			if (!(asset is T))
			{
				asset = typeof(T) == typeof(AudioClip) ? AudioClip.Create(name, 1f) : (Object)Activator.CreateInstance(typeof(T), true);
				asset.name = name;
				assets[name] = asset;
			}
			return (T)asset;
		}

	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}
}
