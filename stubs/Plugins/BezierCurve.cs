// Stand-in for the Bezier curve asset's BezierCurve: cubic Bezier segments through its points (in world space), walked by distance.
using UnityEngine;

public class BezierCurve : MonoBehaviour
{
	public BezierPoint[] points = new BezierPoint[0];
	public int resolution = 30;

	float[] segmentLengths;

	public float length { get; private set; }

	// Measures each segment as a polyline of resolution steps.
	public void UpdateDistanceCache()
	{
		segmentLengths = new float[points.Length - 1];
		length = 0;
		for (int i = 0; i < segmentLengths.Length; i++)
		{
			Vector3 last = points[i].position;
			for (int s = 1; s <= resolution; s++)
			{
				Vector3 next = GetPoint(points[i], points[i + 1], s / (float)resolution);
				segmentLengths[i] += Vector3.Distance(last, next);
				last = next;
			}
			length += segmentLengths[i];
		}
	}

	// Finds the segment that holds the distance and takes its share of that segment's length as the curve parameter; clamped to the ends.
	public Vector3 GetPointAtDistance(float distance)
	{
		if (segmentLengths == null) UpdateDistanceCache();
		if (distance <= 0) return points[0].position;
		for (int i = 0; i < segmentLengths.Length; i++)
		{
			if (distance <= segmentLengths[i]) return GetPoint(points[i], points[i + 1], distance / segmentLengths[i]);
			distance -= segmentLengths[i];
		}
		return points[points.Length - 1].position;
	}

	public static Vector3 GetPoint(BezierPoint p1, BezierPoint p2, float t)
	{
		Vector3 a = p1.position, b = p1.globalHandle2, c = p2.globalHandle1, d = p2.position;
		float u = 1f - t;
		return u * u * u * a + 3f * u * u * t * b + 3f * u * t * t * c + t * t * t * d;
	}
}
