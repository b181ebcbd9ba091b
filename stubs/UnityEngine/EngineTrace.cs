// Stand-in for the Unity engine: the trace lines that tell what a run does, since nothing is drawn.
// The host turns them on with --trace.
namespace UnityEngine
{
	public static class EngineTrace
	{
		public static bool Enabled;
		public static void Write(string kind, string message)
		{
			if (Enabled) System.Console.WriteLine("[" + Time.frameCount + "] " + kind + ": " + message);
		}
	}
}
