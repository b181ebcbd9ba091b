using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The key script's pointer lines: `SECONDS touch X Y down|move|up` (one finger, screen pixels from
/// the bottom left), `SECONDS click LABEL` (presses the OnGUI button of that label) and
/// `SECONDS type N TEXT` (types TEXT into the Nth OnGUI text field drawn in a frame, from 0).
/// A touch is Began on down, Moved on move, Stationary while held, Ended on up.
/// </summary>
public static class Pointer
{
	static readonly List<(float at, string[] f)> events = new List<(float, string[])>();
	static Touch? finger;

	public static bool Read(float at, string[] f)
	{
		if (f[1] != "touch" && f[1] != "click" && f[1] != "type") return false;
		events.Add((at, f));
		return true;
	}

	public static void Frame(float now)
	{
		if (finger is Touch held) finger = held.phase == TouchPhase.Ended ? (Touch?)null : new Touch { position = held.position, phase = TouchPhase.Stationary };
		foreach (var e in events.FindAll(e => now >= e.at - 1e-4f))
		{
			string[] f = e.f;
			events.Remove(e);
			if (f[1] == "click") GUILayout.Click(string.Join(" ", f, 2, f.Length - 2));
			else if (f[1] == "type") GUILayout.Type(int.Parse(f[2]), string.Join(" ", f, 3, f.Length - 3));
			else finger = new Touch
			{
				position = new Vector2(float.Parse(f[2], CultureInfo.InvariantCulture), float.Parse(f[3], CultureInfo.InvariantCulture)),
				phase = f[4] == "down" ? TouchPhase.Began : f[4] == "move" ? TouchPhase.Moved : TouchPhase.Ended
			};
		}
		Input.SetTouches(finger is Touch t ? new[] { t } : new Touch[0]);
	}
}
