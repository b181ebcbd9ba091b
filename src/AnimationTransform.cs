/*
 * Each frame, copies the set local position, Euler rotation and scale onto this object's
 * transform, each only while its enable flag is on, replacing whatever value it had.
 */
using UnityEngine;

public class AnimationTransform : MonoBehaviour
{
	public bool enablePosition;

	public bool enableRotation;

	public bool enableScale;

	public Vector3 position = Vector3.zero;

	public Vector3 rotation = Vector3.zero;

	public Vector3 scale = Vector3.one;

	private Transform trans;

	private void Update()
	{
		if (trans == null)
		{
			trans = transform;
		}
		if (enablePosition)
		{
			trans.localPosition = position;
		}
		if (enableRotation)
		{
			trans.localEulerAngles = rotation;
		}
		if (enableScale)
		{
			trans.localScale = scale;
		}
	}
}
