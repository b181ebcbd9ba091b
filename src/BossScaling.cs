/*
 * Grows the object's local scale from minScale to maxScale over the set time, and resets the
 * growth when disabled.
 */
using UnityEngine;

public class BossScaling : MonoBehaviour
{
	[SerializeField]
	private float time = 0.5f;

	[SerializeField]
	private Vector3 minScale = Vector3.zero;

	[SerializeField]
	private Vector3 maxScale = Vector3.one;

	private Transform trans;

	private float timer;

	private void Awake()
	{
		trans = transform;
	}

	private void OnDisable()
	{
		timer = 0f;
		// Applies the reset scale at once, though Update adds one frame's deltaTime first.
		Update();
	}

	private void Update()
	{
		timer = Mathf.Clamp(timer + Time.deltaTime, 0f, time);
		// For example, with time 0.5 and timer 0.25, the fraction is 0.5, which gives a scale
		// halfway between the two.
		trans.localScale = Vector3.Lerp(minScale, maxScale, timer / time);
	}
}
