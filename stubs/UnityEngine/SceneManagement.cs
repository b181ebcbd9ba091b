// Stand-in for Unity's SceneManagement: scenes are built in code by builders that the host registers by name.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Loads and unloads are only queued by the public calls and take effect when ProcessPending
	/// runs them in order at a frame start. A load runs the registered builder while building is
	/// set, so roots created then join the new scene. Roots made at other times go to the active
	/// scene, or to the DontDestroyOnLoad scene when none is active.
	/// </summary>
	public enum LoadSceneMode { Single, Additive }

	internal class SceneData
	{
		static int nextHandle;
		public readonly int handle = ++nextHandle;
		public string name;
		public readonly List<GameObject> roots = new List<GameObject>();
	}

	public struct Scene
	{
		internal readonly SceneData data;

		internal Scene(SceneData data) { this.data = data; }

		public string name { get { return data?.name; } }

		public bool IsValid() { return data != null; }

		public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }

		public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }

		public override bool Equals(object o) { return o is Scene s && s.data == data; }

		public override int GetHashCode() { return data == null ? 0 : data.handle; }
	}

	public static class SceneManager
	{
		class Pending
		{
			public string name;
			public LoadSceneMode mode;
			public SceneData unload;
			public AsyncOperation op;
		}

		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<SceneData> loaded = new List<SceneData>();
		static readonly List<Pending> pending = new List<Pending>();
		static SceneData dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
		static SceneData active, building;

		public static event UnityAction<Scene, Scene> activeSceneChanged;

		// The host registers a builder per scene name; a builder creates the scene's objects in code.
		public static void Register(string sceneName, Action build) { builders[sceneName] = build; }

		public static Scene GetActiveScene() { return new Scene(active); }

		public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }

		public static Scene GetSceneByName(string name)
		{
			foreach (SceneData s in loaded)
				if (s.name == name) return new Scene(s);
			return default(Scene);
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (scene.data == null || !loaded.Contains(scene.data)) return false;
			SetActive(scene.data);
			return true;
		}

		static void SetActive(SceneData s)
		{
			if (active == s) return;
			Scene previous = new Scene(active);
			active = s;
			activeSceneChanged?.Invoke(previous, new Scene(s));
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!builders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			Pending p = new Pending { name = sceneName, mode = mode, op = new AsyncOperation() };
			pending.Add(p);
			return p.op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			// Unity refuses to unload the last loaded scene. This stub has no such check, so it
			// unloads that scene too and leaves no active scene.
			if (scene.data == null || !loaded.Contains(scene.data)) return null;
			Pending p = new Pending { unload = scene.data, op = new AsyncOperation() };
			pending.Add(p);
			return p.op;
		}

		// Runs queued loads and unloads in order at the start of a frame; a load held by allowSceneActivation = false stops the queue at progress 0.9.
		internal static void ProcessPending()
		{
			while (pending.Count > 0)
			{
				Pending p = pending[0];
				if (p.unload == null && !p.op.allowSceneActivation)
				{
					p.op.progress = 0.9f;
					return;
				}
				pending.RemoveAt(0);
				if (p.unload != null) Unload(p.unload);
				else Load(p.name, p.mode);
				p.op.Finish();
			}
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				foreach (SceneData s in loaded.ToArray()) Unload(s);
			SceneData scene = new SceneData { name = sceneName };
			EngineTrace.Write("scene", "load " + sceneName + " (" + mode + ")");
			building = scene;
			loaded.Add(scene);
			using (EngineLoop.Suspend())
				builders[sceneName]();
			building = null;
			if (mode == LoadSceneMode.Single) Time.levelLoadTime = Time.time;
			if (mode == LoadSceneMode.Single || active == null) SetActive(scene);
			foreach (GameObject root in scene.roots.ToArray()) EngineLoop.Refresh(root);
		}

		static void Unload(SceneData scene)
		{
			EngineTrace.Write("scene", "unload " + scene.name);
			foreach (GameObject root in scene.roots.ToArray()) EngineLoop.DestroyNow(root);
			loaded.Remove(scene);
			if (active == scene) active = loaded.Count > 0 ? loaded[0] : null;
		}

		internal static void AddRoot(GameObject go)
		{
			SceneData scene = building ?? active ?? dontDestroy;
			go.scene = scene;
			scene.roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go) { go.scene?.roots.Remove(go); }

		internal static void MoveToDontDestroy(GameObject go)
		{
			if (go.scene == dontDestroy || go.isAsset) return;
			RemoveRoot(go);
			go.scene = dontDestroy;
			dontDestroy.roots.Add(go);
		}

		internal static IEnumerable<GameObject> AllRoots()
		{
			foreach (SceneData s in loaded.ToArray())
				foreach (GameObject go in s.roots.ToArray()) yield return go;
			foreach (GameObject go in dontDestroy.roots.ToArray()) yield return go;
		}

		internal static void Reset()
		{
			foreach (GameObject go in new List<GameObject>(AllRoots())) EngineLoop.DestroyNow(go);
			loaded.Clear();
			pending.Clear();
			dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
			active = building = null;
			activeSceneChanged = null;
		}
	}
}
