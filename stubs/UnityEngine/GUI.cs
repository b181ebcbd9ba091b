// Stand-in for Unity's immediate-mode GUI (GUILayout, GUIUtility) as the debug tools call it: nothing is drawn, a button is never pressed, a text field keeps its text.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return false;
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return text;
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static void Space(float pixels)
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
		}
	}
}
