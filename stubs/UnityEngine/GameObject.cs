// Stand-in for Unity's GameObject: components, activation down the tree (Awake/OnEnable/OnDisable), tags and layers, messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal SceneManagement.SceneData scene;
		internal bool isAsset;
		bool active = true;
		Transform trans;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, typeof(Transform)) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = EngineLoop.buildingAssets > 0;
			Type transformType = Array.Exists(components, t => t == typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
			trans = (Transform)AddComponentSilently(transformType);
			if (!isAsset && !EngineLoop.cloning) SceneManagement.SceneManager.AddRoot(this);
			foreach (Type t in components)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public Transform transform { get { return trans; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			EngineLoop.Refresh(this);
		}

		internal void SetActiveSilently(bool value) { active = value; }

		public bool CompareTag(string t) { return tag == t; }

		internal Component AddComponentSilently(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			if (c is MonoBehaviour) JsonUtility.FillDefaults(c, 0);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (r != null && GetComponent(r) == null) AddComponent(r);
			// Here every UIBehaviour, EventSystem included, swaps the Transform for a
			// RectTransform; in Unity only components that require RectTransform do this, and an
			// EventSystem object keeps a plain Transform.
			if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) && !(trans is RectTransform)) ReplaceTransform();
			if (type == typeof(RectTransform))
			{
				if (!(trans is RectTransform)) ReplaceTransform();
				return trans;
			}
			Component c = AddComponentSilently(type);
			EngineLoop.Refresh(this, c);
			return c;
		}

		void ReplaceTransform()
		{
			Transform old = trans;
			RectTransform rt = new RectTransform();
			rt.Attach(this);
			rt.TakeOver(old);
			components[components.IndexOf(old)] = rt;
			trans = rt;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			Component[] all = GetComponentsInChildren(typeof(T), includeInactive);
			return all.Length > 0 ? (T)(object)all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(this, type, includeInactive, found);
			return found.ToArray();
		}

		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) return;
			foreach (Component c in go.components)
				if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			foreach (Transform child in go.trans.children) Collect(child.gameObject, type, includeInactive, found);
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = trans; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		static T[] Cast<T>(Component[] all)
		{
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)(object)all[i];
			return result;
		}

		// Calls the named method on every MonoBehaviour of this object, private ones too, as Unity's SendMessage does.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = EngineLoop.FindMessage(c.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				EngineLoop.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
