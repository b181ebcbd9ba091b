// Stand-in for LeanTween's LTSpline: a Catmull-Rom spline through the given points (the first and last are only control points), placed by ratio of its length.
using UnityEngine;

public class LTSpline
{
	const int SamplesPerSection = 64;

	readonly Vector3[] pts;
	readonly float[] lengths;

	public float distance;

	// Builds the arc-length table: lengths[i] is the distance along the curve to sample i.
	public LTSpline(Vector3[] pts)
	{
		if (pts.Length < 4) throw new System.ArgumentException("LTSpline needs four or more points");
		this.pts = (Vector3[])pts.Clone();
		lengths = new float[(pts.Length - 3) * SamplesPerSection + 1];
		for (int i = 1; i < lengths.Length; i++)
		{
			lengths[i] = lengths[i - 1] + Vector3.Distance(CatmullRom(pts, (i - 1) / (float)(lengths.Length - 1)), CatmullRom(pts, i / (float)(lengths.Length - 1)));
		}
		distance = lengths[lengths.Length - 1];
	}

	// The point at that ratio (0..1) of the distance along the curve.
	public Vector3 point(float ratio)
	{
		float d = Mathf.Clamp01(ratio) * distance;
		int hi = System.Array.BinarySearch(lengths, d);
		if (hi >= 0) return CatmullRom(pts, hi / (float)(lengths.Length - 1));
		hi = System.Math.Min(~hi, lengths.Length - 1);
		float span = lengths[hi] - lengths[hi - 1];
		float f = span > 0 ? (d - lengths[hi - 1]) / span : 0;
		return CatmullRom(pts, (hi - 1 + f) / (lengths.Length - 1));
	}

	// Catmull-Rom through pts[1..n-2] at t (0..1), each section taking an equal share of t; iTween.PointOnPath uses it too.
	internal static Vector3 CatmullRom(Vector3[] pts, float t)
	{
		int sections = pts.Length - 3;
		int i = System.Math.Min((int)(t * sections), sections - 1);
		float u = t * sections - i;
		Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}
}
