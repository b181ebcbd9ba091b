// Stand-in for Unity's immediate-mode GUI (GUILayout, GUIUtility) as the debug tools call it: nothing is drawn; a button is pressed in the frame
// that the host clicks its label (Click); a text field keeps its text unless the host types into it (Type: the Nth field drawn in a frame).
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		static string clicked;
		static int typedField = -1, fieldCount;
		static string typed;

		public static void Click(string label)
		{
			clicked = label;
		}

		public static void Type(int field, string text)
		{
			typedField = field;
			typed = text;
		}

		// Called by the frame loop after OnGUI: a click or typed text lasts one frame.
		internal static void EndFrame()
		{
			clicked = null;
			typedField = -1;
			fieldCount = 0;
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return clicked != null && clicked == text;
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return fieldCount++ == typedField ? typed : text;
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
