// Stand-in for Unity's Mathf: float math helpers as Unity defines them (angles in degrees where Unity uses degrees).
namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Epsilon = float.Epsilon;

		public static float Abs(float f) => System.MathF.Abs(f);
		public static float Sin(float f) => System.MathF.Sin(f);
		public static float Cos(float f) => System.MathF.Cos(f);
		public static float Acos(float f) => System.MathF.Acos(f);
		public static float Atan2(float y, float x) => System.MathF.Atan2(y, x);
		public static float Floor(float f) => System.MathF.Floor(f);
		public static int FloorToInt(float f) => (int)System.MathF.Floor(f);
		public static int CeilToInt(float f) => (int)System.MathF.Ceiling(f);
		public static float Sign(float f) => f >= 0f ? 1f : -1f;

		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;

		public static float Min(params float[] values)
		{
			float m = values.Length > 0 ? values[0] : 0f;
			foreach (float v in values)
			{
				m = v < m ? v : m;
			}
			return m;
		}

		public static float Max(params float[] values)
		{
			float m = values.Length > 0 ? values[0] : 0f;
			foreach (float v in values)
			{
				m = v > m ? v : m;
			}
			return m;
		}

		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

		public static bool Approximately(float a, float b)
		{
			return Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8f);
		}

		public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);

		public static float PingPong(float t, float length)
		{
			t = Repeat(t, length * 2f);
			return length - Abs(t - length);
		}

		public static float DeltaAngle(float current, float target)
		{
			float d = Repeat(target - current, 360f);
			return d > 180f ? d - 360f : d;
		}

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			return Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
		}

		public static float MoveTowardsAngle(float current, float target, float maxDelta)
		{
			float d = DeltaAngle(current, target);
			return -maxDelta < d && d < maxDelta ? target : MoveTowards(current, current + d, maxDelta);
		}

		// Critically damped spring (Game Programming Gems 4, 1.10); never overshoots the target.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float goal = target;
			float maxChange = maxSpeed * smoothTime;
			change = Clamp(change, -maxChange, maxChange);
			target = current - change;
			float temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (goal - current > 0f == output > goal)
			{
				output = goal;
				currentVelocity = (output - goal) / deltaTime;
			}
			return output;
		}

		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			return SmoothDamp(current, current + DeltaAngle(current, target), ref currentVelocity, smoothTime, maxSpeed, deltaTime);
		}

		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
		{
			return SmoothDampAngle(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		}

		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
		{
			return SmoothDampAngle(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
		}
	}
}
