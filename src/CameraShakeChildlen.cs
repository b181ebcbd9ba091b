/*
 * A child-camera CameraShake that neither times nor picks offsets, only applying the offset its
 * parent sends through SetDist.
 */
using UnityEngine;

public class CameraShakeChildlen : CameraShake
{
	public override void PlayShake(Vector3 axis, float length, float time, float timeAxisCycle)
	{
	}

	protected override void Awake()
	{
		trans = transform;
		enabled = false;
	}

	protected override void OnEnable()
	{
	}

	protected override void Update()
	{
	}

	public void SetDist(Vector3 value)
	{
		dist = value;
	}
}
