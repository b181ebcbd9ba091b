// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent. Persistent (inspector-wired) listeners are added by the host with
// AddPersistentListener and kept, as Unity keeps them, as a target Object and a method name, so a copy made by Instantiate calls the copied target.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	internal class PersistentCall
	{
		public Object target;
		public string methodName;
		public UnityAction call;
		public string argument;

		public void Invoke()
		{
			if (call != null)
			{
				call();
			}
			else if (target != null && argument != null)
			{
				((UnityAction<string>)Delegate.CreateDelegate(typeof(UnityAction<string>), target, methodName))(argument);
			}
			else if (target != null)
			{
				((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, methodName))();
			}
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

		public int GetPersistentEventCount()
		{
			return persistentCalls.Count;
		}

		// Called by Instantiate on the copy: targets inside the copied tree become the copies.
		internal void CopyPersistent(UnityEventBase from, Dictionary<Object, Object> map)
		{
			persistentCalls = new List<PersistentCall>();
			foreach (PersistentCall c in from.persistentCalls)
			{
				Object target;
				if (c.target == null || map == null || !map.TryGetValue(c.target, out target))
				{
					target = c.target;
				}
				persistentCalls.Add(new PersistentCall { target = target, methodName = c.methodName, call = c.call, argument = c.argument });
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		// A listener whose target is an Object is kept by target and method name; any other (a static method, a closure) is kept as the delegate.
		public void AddPersistentListener(UnityAction call)
		{
			Object target = call.Target as Object;
			persistentCalls.Add(target != null ? new PersistentCall { target = target, methodName = call.Method.Name } : new PersistentCall { call = call });
		}

		// A persistent call with a string argument set in the inspector (as UnityEventTools.AddStringPersistentListener).
		public void AddStringPersistentListener(UnityAction<string> call, string argument)
		{
			persistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name, argument = argument });
		}

		public void Invoke()
		{
			foreach (PersistentCall c in persistentCalls.ToArray())
			{
				c.Invoke();
			}
		}
	}
}
