// Stand-in for Unity's Keyframe and AnimationCurve: keys joined by cubic Hermite segments, held at the end values outside them.
namespace UnityEngine
{
	[System.Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[System.Serializable]
	public class AnimationCurve
	{
		// In time order, as Unity keeps them.
		public Keyframe[] keys;

		public AnimationCurve()
		{
			keys = new Keyframe[0];
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		/// <summary>
		/// Unlike Unity, this stub has no key weights or wrap modes. Outside the keys, the curve
		/// always holds the first or last key's value.
		/// </summary>
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0)
			{
				return 0f;
			}
			int last = keys.Length - 1;
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			if (time >= keys[last].time)
			{
				return keys[last].value;
			}
			int i = 0;
			while (keys[i + 1].time < time)
			{
				i++;
			}
			Keyframe k0 = keys[i], k1 = keys[i + 1];
			float dt = k1.time - k0.time;
			if (dt <= 0f || float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
			{
				return k0.value;
			}
			float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * k0.outTangent * dt
				+ (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
		}
	}
}
