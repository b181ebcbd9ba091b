// Stand-in for Standard Assets' CrossPlatformInputManager: virtual axes and buttons set by on-screen controls and read back by name.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();
		static readonly HashSet<string> buttonsDown = new HashSet<string>();

		public static void RegisterVirtualAxis(VirtualAxis axis)
		{
			if (!axes.TryAdd(axis.name, axis)) Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
		}

		public static void UnRegisterVirtualAxis(string name)
		{
			axes.Remove(name);
		}

		// A registered virtual axis, else the engine's input axis.
		public static float GetAxis(string name)
		{
			return axes.TryGetValue(name, out var axis) ? axis.GetValue : Input.GetAxis(name);
		}

		public static bool GetButton(string name)
		{
			return buttonsDown.Contains(name);
		}

		public static void SetButtonDown(string name)
		{
			buttonsDown.Add(name);
		}

		public static void SetButtonUp(string name)
		{
			buttonsDown.Remove(name);
		}

		public class VirtualAxis
		{
			public string name { get; private set; }

			public float GetValue { get; private set; }

			public VirtualAxis(string name)
			{
				this.name = name;
			}

			// A change of value is traced.
			public void Update(float value)
			{
				if (value != GetValue) EngineTrace.Write("axis", name + " " + value);
				GetValue = value;
			}

			public void Remove()
			{
				UnRegisterVirtualAxis(name);
			}
		}
	}
}
