// Stand-in for iTween: Hash, MoveTo (the motion is this component, added to the moved object and run by its Update), Stop, and PointOnPath.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutQuart,
		easeOutExpo,
	}

	static readonly List<iTween> tweens = new List<iTween>();

	Vector3 from, to;
	float time, elapsed;
	bool isLocal, ignoreTimeScale;
	EaseType easeType;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	// Keys as iTween reads them, in any case: "position" or "x"/"y"/"z", "time" (default 1), "islocal", "ignoretimescale", "easetype" (default easeOutExpo).
	public static void MoveTo(GameObject target, Hashtable args)
	{
		var a = new Hashtable(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args) a[e.Key] = e.Value;
		var tween = target.AddComponent<iTween>();
		tween.isLocal = a["islocal"] is true;
		tween.ignoreTimeScale = a["ignoretimescale"] is true;
		tween.time = a.ContainsKey("time") ? Convert.ToSingle(a["time"]) : 1f;
		tween.easeType = a["easetype"] is EaseType ease ? ease : EaseType.easeOutExpo;
		tween.from = tween.isLocal ? target.transform.localPosition : target.transform.position;
		var to = a["position"] is Vector3 position ? position : tween.from;
		if (a.ContainsKey("x")) to.x = Convert.ToSingle(a["x"]);
		if (a.ContainsKey("y")) to.y = Convert.ToSingle(a["y"]);
		if (a.ContainsKey("z")) to.z = Convert.ToSingle(a["z"]);
		tween.to = to;
		tweens.Add(tween);
	}

	public static void Stop()
	{
		foreach (var tween in tweens)
		{
			if (!tween) continue;
			tween.enabled = false;
			Destroy(tween);
		}
		tweens.Clear();
	}

	// Catmull-Rom through the path's points, its end control points mirrored beyond the ends (or wrapped when the path is closed).
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		var pts = new Vector3[path.Length + 2];
		Array.Copy(path, 0, pts, 1, path.Length);
		int n = pts.Length;
		pts[0] = pts[1] + (pts[1] - pts[2]);
		pts[n - 1] = pts[n - 2] + (pts[n - 2] - pts[n - 3]);
		if (pts[1] == pts[n - 2])
		{
			pts[0] = pts[n - 3];
			pts[n - 1] = pts[2];
		}
		return LTSpline.CatmullRom(pts, percent);
	}

	void Update()
	{
		elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float p = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
		float f = easeType == EaseType.easeOutQuart ? 1f - MathF.Pow(1f - p, 4f) : 1f - MathF.Pow(2f, -10f * p);
		var v = p < 1f ? from + (to - from) * f : to;
		if (isLocal) transform.localPosition = v;
		else transform.position = v;
		if (p < 1f) return;
		tweens.Remove(this);
		Destroy(this);
	}
}
