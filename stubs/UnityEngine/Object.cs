// Stand-in for Unity's UnityEngine.Object: names, destruction (== null once destroyed), Instantiate as a deep copy, finding objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int nextInstanceId;
		/// <summary>
		/// IDs here run 1, 2, 3 and so on in construction order and are never negative, while Unity
		/// gives objects created at runtime negative IDs.
		/// </summary>
		readonly int instanceId = ++nextInstanceId;
		internal bool destroyed;
		string objectName;

		public virtual string name
		{
			get { return objectName ?? ""; }
			set { objectName = value; }
		}

		public int GetInstanceID() { return instanceId; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (other == null) return !this;
			return other is Object o && this == o;
		}

		public override int GetHashCode() { return instanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A child object moves its whole root hierarchy here, while Unity applies
			// DontDestroyOnLoad only to root GameObjects and only logs a warning for others.
			if (go) SceneManagement.SceneManager.MoveToDontDestroy(go.transform.root.gameObject);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }

		public static Object Instantiate(Object original) { return Clone(original, null); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in FindObjectsOfType(type)) return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] found = FindObjectsOfType(typeof(T));
			T[] result = new T[found.Length];
			Array.Copy(found, result, found.Length);
			return result;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			// Only components found under the scene roots are collected here, while Unity's
			// FindObjectsOfType also returns other loaded objects of the type, such as
			// ScriptableObject instances.
			List<Object> found = new List<Object>();
			foreach (GameObject root in SceneManagement.SceneManager.AllRoots())
				foreach (Component c in root.GetComponentsInChildren(type, false))
					found.Add(c);
			return found.ToArray();
		}

		static Object Clone(Object original, Transform parent)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject so)
			{
				ScriptableObject copy = ScriptableObject.CreateInstance(so.GetType());
				CopySerialized(so, copy, null);
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			// An Object that is not a GameObject, a Component or a ScriptableObject comes back as
			// the same instance here, while Unity's Instantiate returns a new copy, for example of
			// a Material.
			if (sourceGo == null) return original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone;
			using (EngineLoop.Suspend())
			{
				EngineLoop.cloning = true;
				try { clone = CloneTree(sourceGo, map); }
				finally { EngineLoop.cloning = false; }
				clone.name = sourceGo.name + "(Clone)";
				if (parent != null) clone.transform.SetParent(parent, false);
				else SceneManagement.SceneManager.AddRoot(clone);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Value is Component c && !(c is Transform)) CopySerialized(pair.Key, c, map);
			}
			EngineLoop.Refresh(clone);
			return original is GameObject ? clone : map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform.GetType());
			map[source] = copy;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActiveSilently(source.activeSelf);
			Transform st = source.transform, ct = copy.transform;
			map[st] = ct;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			if (st is RectTransform sr) ((RectTransform)ct).CopyRect(sr);
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = copy.AddComponentSilently(c.GetType());
			foreach (Transform child in st.children)
				CloneTree(child.gameObject, map).transform.SetParentSilently(ct);
			return copy;
		}

		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType, true);
		}

		internal static bool IsSerializableType(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (allowCollection && t.IsArray && t.GetArrayRank() == 1) return IsSerializableType(t.GetElementType(), false);
			if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], false);
			if (t.IsAbstract || t.IsGenericTypeDefinition || t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsSerializable || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
		}

		static bool IsCoreType(Type t)
		{
			return t == typeof(Object) || t == typeof(object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
		}

		// The fields that Unity serializes; the engine's own component types keep their whole state.
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType) chain.Insert(0, t);
			foreach (Type t in chain)
			{
				bool engine = t.Assembly == typeof(Object).Assembly && typeof(Component).IsAssignableFrom(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine ? !typeof(Delegate).IsAssignableFrom(f.FieldType) : IsSerializedField(f)) yield return f;
			}
		}

		// Copies the fields that Unity serializes, as Instantiate does: references to objects inside the copied tree point at the copies.
		internal static void CopySerialized(object from, object to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).SetEnabledSilently(b.enabled);
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object o)
				return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type vt = value.GetType();
			if (vt.IsPrimitive || vt.IsEnum || value is string) return value;
			if (value is Array array)
			{
				Type et = vt.GetElementType();
				Array copy = Array.CreateInstance(et, array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), et, map), i);
				return copy;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = vt.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(vt);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, et, map));
				return copy;
			}
			if (value is Events.UnityEventBase ev)
			{
				Events.UnityEventBase copy = (Events.UnityEventBase)JsonUtility.NewInstance(vt);
				copy.CopyPersistent(ev, map);
				return copy;
			}
			if ((!vt.IsSerializable || vt.Assembly == typeof(object).Assembly) && !vt.IsValueType) return value;
			object result = vt.IsValueType ? value : JsonUtility.NewInstance(vt);
			foreach (FieldInfo f in SerializedFields(vt))
				f.SetValue(result, CopyValue(f.GetValue(value), f.FieldType, map));
			return result;
		}
	}
}
