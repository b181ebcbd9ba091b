// Stand-in for Unity's Time: the frame loop advances it by a fixed 1/60 s per frame, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal static bool inFixedStep;
		static float scaledDelta, unscaledDelta;

		static float scale = 1f;
		// A change of the time scale is traced (pause and resume).
		public static float timeScale
		{
			get { return scale; }
			set
			{
				if (value != scale) EngineTrace.Write("time", "timeScale " + value);
				scale = value;
			}
		}
		public static float fixedDeltaTime = 1f / 60f;
		public static int frameCount { get; internal set; }
		public static float time { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		internal static float levelLoadTime;

		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTime : scaledDelta; }
			internal set { scaledDelta = value; }
		}

		public static float unscaledDeltaTime
		{
			get { return unscaledDelta; }
			internal set { unscaledDelta = value; }
		}

		internal static void Reset()
		{
			scale = 1f;
			frameCount = 0;
			time = fixedTime = unscaledTime = levelLoadTime = scaledDelta = unscaledDelta = 0f;
		}
	}
}
