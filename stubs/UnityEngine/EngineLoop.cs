// Stand-in for Unity's player loop: lifecycle messages found by reflection, coroutines, Invoke, Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		internal static int buildingAssets;
		internal static bool cloning;
		static int suspended;
		static List<Component> all = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Real seconds that one frame stands for.
		public static float FrameSeconds = 1f / 60f;

		// Builds prefabs and other assets: objects made inside never join a scene nor get lifecycle messages.
		public static T BuildAsset<T>(Func<T> build)
		{
			buildingAssets++;
			try { return build(); }
			finally { buildingAssets--; }
		}

		sealed class Resume : IDisposable
		{
			public void Dispose() { suspended--; }
		}

		internal static IDisposable Suspend()
		{
			suspended++;
			return new Resume();
		}

		internal static void Track(Component c) { all.Add(c); }

		// Brings the lifecycle of a tree (or of one component) in line with its active and enabled state.
		internal static void Refresh(GameObject go, Component only = null)
		{
			if (suspended > 0 || go == null || go.isAsset || go.destroyed) return;
			foreach (Component c in only != null ? new[] { only } : go.components.ToArray())
			{
				if (c.destroyed || c is Transform) continue;
				bool activeNow = go.activeInHierarchy;
				if (activeNow && !c.awoken)
				{
					c.awoken = true;
					Send(c, "Awake");
					activeNow = go.activeInHierarchy;
				}
				bool shouldLive = activeNow && c.IsEnabled && !c.destroyed;
				if (shouldLive && !c.live)
				{
					c.live = true;
					Send(c, "OnEnable");
				}
				else if (!shouldLive && c.live)
				{
					c.live = false;
					Send(c, "OnDisable");
					if (!activeNow && c is MonoBehaviour mb) StopCoroutines(mb, x => true);
				}
			}
			if (only == null)
				foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Members))
					if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethod) { found = m; break; }
				if (found != null) break;
			}
			methods[(type, name)] = found;
			return found;
		}

		internal static MethodInfo FindMessage(Type type, string name, object value)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Members))
				{
					if (m.Name != name || m.IsGenericMethod) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value)))) return m;
				}
			return null;
		}

		static void Send(Component c, string message)
		{
			if (!(c is MonoBehaviour)) return;
			MethodInfo m = FindMethod(c.GetType(), message);
			if (m != null) Call(c, m, null);
		}

		internal static object Call(Component c, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(c, args);
				if (result is IEnumerator routine && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine, m.Name);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine(owner, routine, methodName);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.LastFrame = Time.frameCount;
			while (!co.Done)
			{
				IEnumerator top = co.Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					co.Done = true;
					break;
				}
				if (co.Done) break;
				if (!moved)
				{
					co.Stack.Pop();
					if (co.Stack.Count == 0) co.Done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.Stack.Push(nested);
					continue;
				}
				co.Waiting = y;
				if (y is WaitForSeconds w) co.WakeTime = Time.time + w.Seconds;
				else if (y is WaitForSecondsRealtime r) co.WakeTime = Time.unscaledTime + r.Seconds;
				return;
			}
			coroutines.Remove(co);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.Owner == owner && which(co))
				{
					co.Done = true;
					coroutines.Remove(co);
				}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.Waiting;
			if (w is WaitForSeconds) return Time.time >= co.WakeTime;
			if (w is WaitForSecondsRealtime) return Time.unscaledTime >= co.WakeTime;
			if (w is Coroutine other) return other.Done;
			if (w is AsyncOperation op) return op.isDone;
			if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) return false;
			return co.LastFrame < Time.frameCount;
		}

		static void ResumeCoroutines(Predicate<Coroutine> ready)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.Done && ready(co)) Step(co);
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (!i.target)
				{
					invokes.Remove(i);
					continue;
				}
				if (Time.time < i.time) continue;
				invokes.Remove(i);
				MethodInfo m = FindMethod(i.target.GetType(), i.method);
				if (m != null) Call(i.target, m, null);
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		// Destroys at once: OnDisable and OnDestroy down the tree, then the objects compare equal to null.
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				else SceneManagement.SceneManager.RemoveRoot(go);
				go.destroyed = true;
			}
			else if (obj is Component c)
			{
				// Unity refuses to destroy a Transform component and logs an error, but here
				// destroying a Transform destroys its whole GameObject.
				if (c is Transform) DestroyNow(c.gameObject);
				else
				{
					DestroyComponent(c);
					c.gameObject.components.Remove(c);
				}
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c.live)
			{
				c.live = false;
				Send(c, "OnDisable");
			}
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, x => true);
				CancelInvoke(mb, null);
			}
			if (c.awoken) Send(c, "OnDestroy");
			c.destroyed = true;
		}

		static void ForLive(Action<Component> action)
		{
			foreach (Component c in all.FindAll(c => c.live && c.started && !c.destroyed))
				if (c.live && !c.destroyed) action(c);
		}

		static void Message(string name)
		{
			ForLive(c => Send(c, name));
		}

		static void RunStarts()
		{
			foreach (Component c in all.ToArray())
				if (c.live && !c.started && !c.destroyed)
				{
					c.started = true;
					Send(c, "Start");
				}
		}

		// Runs one frame: scene loads, Start, FixedUpdate and physics, Update, coroutines, Invoke, engine components, LateUpdate, OnGUI, end of frame, Destroy.
		public static void Frame()
		{
			SceneManagement.SceneManager.ProcessPending();
			Time.frameCount++;
			Time.unscaledDeltaTime = FrameSeconds;
			Time.unscaledTime += FrameSeconds;
			// Unity clamps the frame's delta time to Time.maximumDeltaTime, but here deltaTime is
			// never clamped, so a large FrameSeconds or timeScale runs as many fixed steps in one
			// frame as fit.
			Time.deltaTime = FrameSeconds * Time.timeScale;
			Time.time += Time.deltaTime;
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Message("FixedUpdate");
				ForLive(c => c.EngineFixedUpdate());
				Physics.Step();
				ResumeCoroutines(co => co.Waiting is WaitForFixedUpdate);
				Time.inFixedStep = false;
			}
			RunStarts();
			Message("Update");
			ResumeCoroutines(Ready);
			RunInvokes();
			ForLive(c => c.EngineUpdate());
			RunStarts();
			Message("LateUpdate");
			// Unity calls OnGUI several times a frame, once for each GUI event such as layout,
			// repaint and input, but here it runs exactly once per frame.
			Message("OnGUI");
			GUILayout.EndFrame();
			Input.EndFrame();
			ResumeCoroutines(co => co.Waiting is WaitForEndOfFrame);
			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
				if (Time.time >= d.Value)
				{
					doomed.Remove(d);
					if (d.Key) DestroyNow(d.Key);
				}
			if (all.Count > 1000) all = all.FindAll(c => !c.destroyed);
		}

		// Drops every scene, object, coroutine and pending call, and sets the clock back to zero.
		public static void Reset()
		{
			SceneManagement.SceneManager.Reset();
			all.Clear();
			coroutines.Clear();
			invokes.Clear();
			doomed.Clear();
			Time.Reset();
		}
	}
}
