// Stand-in for Unity's Animator, its controllers, clips and events, and the legacy Animation: a controller is a list of named states, each a clip
// with a length and events; the Animator advances the current state's time each frame and sends the events that the time passes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal, AnimatePhysics }

	public class Avatar : Object
	{
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public int intParameter;
		public float floatParameter;
		public Object objectReferenceParameter;

		// Sends the event as Unity does: the argument is the parameter that fits the receiving method.
		internal void Send(GameObject go)
		{
			object arg = null;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				for (Type t = mb.GetType(); t != null && arg == null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == functionName && m.GetParameters().Length == 1)
						{
							Type p = m.GetParameters()[0].ParameterType;
							arg = p == typeof(float) ? floatParameter : p == typeof(int) ? intParameter : p == typeof(string) ? stringParameter : p == typeof(AnimationEvent) ? this : (object)objectReferenceParameter;
							break;
						}
			go.SendMessage(functionName, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class AnimationClip : Object
	{
		public float length;
		public bool isLooping;
		public AnimationEvent[] events = new AnimationEvent[0];

		public AnimationClip()
		{
		}

		public AnimationClip(string name, float length, bool loop, params AnimationEvent[] events)
		{
			this.name = name;
			this.length = length;
			isLooping = loop;
			this.events = events;
		}

		// Sends the events whose time lies past from up to to (clip seconds, growing over loops; to < from when playing backwards),
		// and those at from itself when the state has just been entered.
		internal void Fire(GameObject go, float from, float to, bool atFrom)
		{
			if (events.Length == 0) return;
			float lo = Math.Min(from, to), hi = Math.Max(from, to);
			int first = isLooping && length > 0f ? (int)Math.Floor(lo / length) : 0, last = isLooping && length > 0f ? (int)Math.Floor(hi / length) : 0;
			for (int k = first; k <= last; k++)
				foreach (AnimationEvent e in events)
				{
					float t = k * length + e.time;
					if ((t == from && atFrom) || (to > from ? t > from && t <= to : t < from && t >= to)) e.Send(go);
				}
		}
	}

	public class AnimationClipPair
	{
		public AnimationClip originalClip;
		public AnimationClip overrideClip;
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	// A state of a controller (the host builds controllers in code): its clip, the state to go to when a non-looping clip ends,
	// the float parameter that multiplies its speed (as "direction" does in the game's controllers) and its behaviours.
	public class AnimatorState
	{
		public string name;
		public AnimationClip clip;
		public string next;
		public string speedParameter;
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
	}

	public class RuntimeAnimatorController : Object
	{
		public List<AnimatorState> states = new List<AnimatorState>();
		public string entryState;

		public AnimationClip[] animationClips
		{
			get { return states.ConvertAll(s => s.clip).ToArray(); }
		}

		public AnimatorState AddState(string name, float length, bool loop = false, string next = null, params AnimationEvent[] events)
		{
			Array.Sort(events, (a, b) => a.time.CompareTo(b.time));
			AnimatorState s = new AnimatorState { name = name, clip = new AnimationClip(name, length, loop, events), next = next };
			states.Add(s);
			return s;
		}

		internal AnimatorState Find(string name, int hash)
		{
			return states.Find(s => name != null ? s.name == name : Animator.StringToHash(s.name) == hash);
		}
	}

	// Its states start as copies of the base controller's; the host overrides a clip by setting a state's clip.
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		RuntimeAnimatorController baseController;

		public AnimatorOverrideController(RuntimeAnimatorController controller)
		{
			baseController = controller;
			entryState = controller.entryState;
			foreach (AnimatorState s in controller.states)
				states.Add(new AnimatorState { name = s.name, clip = s.clip, next = s.next, speedParameter = s.speedParameter, behaviours = s.behaviours });
		}

		public AnimationClipPair[] clips
		{
			get
			{
				AnimationClipPair[] pairs = new AnimationClipPair[states.Count];
				for (int i = 0; i < pairs.Length; i++)
				{
					AnimationClip original = baseController.states[i].clip;
					pairs[i] = new AnimationClipPair { originalClip = original, overrideClip = states[i].clip == original ? null : states[i].clip };
				}
				return pairs;
			}
		}
	}

	public struct AnimatorStateInfo
	{
		internal AnimatorState state;
		internal float time;

		public int fullPathHash { get { return state == null ? 0 : Animator.StringToHash(state.name); } }

		public float length { get { return state == null ? 0f : state.clip.length; } }

		public bool loop { get { return state != null && state.clip.isLooping; } }

		public float normalizedTime { get { return length > 0f ? time / length : 0f; } }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip;
	}

	public class Animator : Behaviour
	{
		class Layer
		{
			public AnimatorState state;
			public float time;
			public bool fresh;
		}

		// What the Animator is doing now; a copy made by Instantiate (another instance id) starts afresh.
		class Run
		{
			public int owner;
			public Dictionary<int, Layer> layers = new Dictionary<int, Layer>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
		}

		RuntimeAnimatorController controller;
		Run run;
		public float speed = 1f;
		public bool applyRootMotion;
		public Avatar avatar;
		public AnimatorUpdateMode updateMode;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				controller = value;
				run = null;
			}
		}

		Run Now
		{
			get
			{
				if (run == null || run.owner != GetInstanceID()) run = new Run { owner = GetInstanceID() };
				return run;
			}
		}

		// A stable hash of the name (FNV-1a).
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		// The layer's current state; layer 0 enters the default state (the named entry state, else the first) when first used.
		Layer GetLayer(int index, bool enterDefault)
		{
			if (!Now.layers.TryGetValue(index, out Layer l))
			{
				Now.layers[index] = l = new Layer();
				if (enterDefault && index == 0 && controller != null && controller.states.Count > 0)
					Enter(index, l, controller.Find(controller.entryState, 0) ?? controller.states[0], 0f);
			}
			return l;
		}

		// A state a behaviour plays from its OnStateExit replaces the one being entered.
		void Enter(int index, Layer l, AnimatorState s, float normalizedTime)
		{
			AnimatorState from = l.state;
			AnimatorStateInfo info = Info(l);
			l.state = s;
			l.time = normalizedTime * s.clip.length;
			l.fresh = true;
			if (from != null)
				foreach (StateMachineBehaviour b in from.behaviours) b.OnStateExit(this, info, index);
			if (l.state != s) return;
			EngineTrace.Write("anim", gameObject.name + " enters " + s.name);
			foreach (StateMachineBehaviour b in s.behaviours) b.OnStateEnter(this, Info(l), index);
		}

		static AnimatorStateInfo Info(Layer l)
		{
			return new AnimatorStateInfo { state = l.state, time = l.time };
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(stateName, 0, layer, normalizedTime);
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(null, stateNameHash, layer, normalizedTime);
		}

		// Enters the state at once; normalizedTime -Infinity starts it from 0 unless it is already the current state.
		void Play(string name, int hash, int layer, float normalizedTime)
		{
			AnimatorState s = controller?.Find(name, hash);
			if (s == null)
			{
				Debug.LogWarning("Animator.GotoState: State could not be found");
				return;
			}
			if (layer < 0) layer = 0;
			Layer l = GetLayer(layer, false);
			if (l.state == s)
			{
				if (float.IsNegativeInfinity(normalizedTime)) return;
				l.time = normalizedTime * s.clip.length;
				l.fresh = true;
			}
			else Enter(layer, l, s, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
		}

		public void SetFloat(string name, float value)
		{
			Now.floats[name] = value;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return Info(GetLayer(layerIndex, true));
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			Layer l = GetLayer(layerIndex, true);
			return l.state == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = l.state.clip } };
		}

		// Advances every layer by deltaTime as the frame loop does (also while the Animator is disabled, as Unity's Update does).
		public void Update(float deltaTime)
		{
			GetLayer(0, true);
			foreach (KeyValuePair<int, Layer> pair in new List<KeyValuePair<int, Layer>>(Now.layers))
			{
				Layer l = pair.Value;
				AnimatorState s = l.state;
				if (s == null) continue;
				float scale = 1f;
				if (s.speedParameter != null && !Now.floats.TryGetValue(s.speedParameter, out scale)) scale = 1f;
				float from = l.time, to = from + deltaTime * speed * scale;
				if (to == from) continue;
				bool atFrom = l.fresh;
				l.time = to;
				l.fresh = false;
				s.clip.Fire(gameObject, from, to, atFrom);
				if (!s.clip.isLooping && from < s.clip.length && to >= s.clip.length && l.state == s && s.next != null)
				{
					AnimatorState next = controller.Find(s.next, 0);
					if (next != null) Enter(pair.Key, l, next, 0f);
				}
			}
		}

		protected internal override void EngineUpdate()
		{
			Update(Time.deltaTime);
		}
	}

	// Legacy Animation: plays its clip over time and sends the clip's events.
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		bool playing, fresh;
		float time;

		public bool isPlaying { get { return playing; } }

		public bool Play()
		{
			if (clip == null) return false;
			playing = fresh = true;
			time = 0f;
			EngineTrace.Write("anim", gameObject.name + " enters " + clip.name);
			return true;
		}

		public void Rewind()
		{
			time = 0f;
		}

		protected internal override void EngineUpdate()
		{
			if (!playing) return;
			float from = time;
			bool atFrom = fresh;
			time += Time.deltaTime;
			fresh = false;
			clip.Fire(gameObject, from, time, atFrom);
			if (!clip.isLooping && time >= clip.length) playing = false;
		}
	}
}
