// Stand-in for the Bezier curve asset's BezierPoint: a point of a BezierCurve (its transform's position) with its two handles, relative to it in world space.
using UnityEngine;

public class BezierPoint : MonoBehaviour
{
	public Vector3 handle1;
	public Vector3 handle2;

	public Vector3 position
	{
		get { return transform.position; }
	}

	public Vector3 globalHandle1
	{
		get { return position + handle1; }
	}

	public Vector3 globalHandle2
	{
		get { return position + handle2; }
	}
}
