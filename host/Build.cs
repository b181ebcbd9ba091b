using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What a scene file would hold, made in code: objects, components and their serialized fields
/// (set by name, private ones too, as the inspector sets them), blank art and animation clips.
/// </summary>
public static class Build
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	public static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	/// <summary>A UI object: RectTransform, and the given graphic or widget.</summary>
	public static T Ui<T>(string name, GameObject parent, bool active = true) where T : Component
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go.AddComponent<T>();
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	/// <summary>Sets serialized fields: name, value, name, value...</summary>
	public static T Set<T>(T target, params object[] pairs)
	{
		for (int i = 0; i < pairs.Length; i += 2)
		{
			string name = (string)pairs[i];
			FieldInfo field = null;
			for (Type t = target.GetType(); t != null && field == null; t = t.BaseType) field = t.GetField(name, Fields);
			if (field == null) throw new MissingFieldException(target.GetType().Name, name);
			field.SetValue(target, pairs[i + 1]);
		}
		return target;
	}

	public static Sprite Sprite(string name) { return new Sprite { name = name, rect = new Rect(0f, 0f, 64f, 64f) }; }

	public static Sprite[] Sprites(string prefix, int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++) sprites[i] = Sprite(prefix + i);
		return sprites;
	}

	public static AnimationEvent Event(float time, string function)
	{
		return new AnimationEvent { time = time, functionName = function };
	}

	/// <summary>
	/// An Animator whose controller starts in a looping "Idle" state and has one state per
	/// (name, length, events) given.
	/// </summary>
	public static Animator Animator(GameObject go, params (string name, float length, AnimationEvent[] events)[] states)
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController { name = go.name };
		controller.AddState("Idle", 1f, true);
		foreach (var s in states) controller.AddState(s.name, s.length, false, null, s.events ?? new AnimationEvent[0]);
		Animator animator = go.AddComponent<Animator>();
		animator.runtimeAnimatorController = controller;
		return animator;
	}

	public static UnityEvent Listen(UnityAction call)
	{
		UnityEvent e = new UnityEvent();
		e.AddPersistentListener(call);
		return e;
	}

	public static Text Label(string name, GameObject parent, string text = "")
	{
		Text label = Ui<Text>(name, parent);
		label.text = text;
		return label;
	}

	public static T Data<T>(string path) where T : ScriptableObject
	{
		T data = Resources.Load<T>(path);
		if (data == null) throw new InvalidOperationException("missing data " + path);
		return data;
	}
}
