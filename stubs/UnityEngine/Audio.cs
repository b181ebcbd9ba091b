// Stand-in for Unity's audio: AudioSource, AudioClip, AudioMixer and AudioMixerGroup. Nothing is heard: a source is playing until its clip's length has
// passed in unscaled time (unless it loops), and each play and each change of a source's volume (after the first one set) writes a trace line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }

		public static AudioClip Create(string name, float length)
		{
			return new AudioClip { name = name, length = length };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float m_Volume = 1f;
		bool volumeSet;

		public float volume
		{
			get { return m_Volume; }
			set
			{
				if (volumeSet && value != m_Volume) EngineTrace.Write("audio", gameObject.name + " volume " + value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
				m_Volume = value;
				volumeSet = true;
			}
		}
		public bool loop;
		public bool playOnAwake = true;
		public Audio.AudioMixerGroup outputAudioMixerGroup;
		bool playing;
		float left, oneShotLeft;
		int lastFrame = int.MinValue;

		public bool isPlaying { get { return playing || oneShotLeft > 0f; } }

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			left = clip.length;
			lastFrame = Time.frameCount;
			EngineTrace.Write("audio", gameObject.name + " plays " + clip.name);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			oneShotLeft = Math.Max(oneShotLeft, clip.length);
			lastFrame = Time.frameCount;
			EngineTrace.Write("audio", gameObject.name + " plays " + clip.name);
		}

		public void Stop()
		{
			playing = false;
			oneShotLeft = 0f;
		}

		// A source that was inactive or disabled since the last frame has stopped; it plays its clip again when it wakes if playOnAwake.
		protected internal override void EngineUpdate()
		{
			if (lastFrame < Time.frameCount - 1)
			{
				Stop();
				if (playOnAwake) Play();
			}
			lastFrame = Time.frameCount;
			oneShotLeft -= Time.unscaledDeltaTime;
			if (playing && !loop)
			{
				left -= Time.unscaledDeltaTime;
				playing = left > 0f;
			}
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return values.TryGetValue(name, out value);
		}
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer;
	}
}
