// Stand-in for Unity's coroutine types: the yield instructions that the frame loop understands, and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Root;
		internal readonly string MethodName;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Waiting;
		internal float WakeTime;
		internal int LastFrame;
		internal bool Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
		{
			Owner = owner;
			Root = root;
			MethodName = methodName;
			Stack.Push(root);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	/// <summary>
	/// Unity's WaitForSecondsRealtime derives from CustomYieldInstruction, but here it is a plain
	/// YieldInstruction that the frame loop recognises by type and checks against
	/// Time.unscaledTime.
	/// </summary>
	public class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSecondsRealtime(float time) { Seconds = time; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		bool allowActivation = true;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }

		public bool allowSceneActivation
		{
			get { return allowActivation; }
			set { allowActivation = value; }
		}

		internal void Finish()
		{
			progress = 1f;
			isDone = true;
		}
	}
}
