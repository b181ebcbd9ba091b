/*
 * Shakes a camera by adding a random offset to its position in OnPreCull and removing it in
 * OnPostRender, so the offset applies only while this camera renders. PlayShake sets the
 * parameters and enables the component and its children. Update picks a new offset every
 * timeAxisCycle seconds and passes it to each child camera's CameraShakeChildlen, then disables
 * them all once time has elapsed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	protected Vector3 axis = Vector3.one;

	protected Vector3 pos = Vector3.zero;

	protected Vector3 dist = Vector3.zero;

	private float length = 1f;

	private float time = 1f;

	private float timeAxisCycle;

	protected Transform trans;

	private float timer;

	private float limitCycleTimer;

	private CameraShakeChildlen[] csChild;

	public virtual void PlayShake(Vector3 axis, float length, float time, float timeAxisCycle)
	{
		this.axis = axis;
		this.length = length;
		this.time = time;
		this.timeAxisCycle = timeAxisCycle;
		timer = 0f;
		limitCycleTimer = 0f;
		enabled = true;
		for (int i = 0; i < csChild.Length; i++)
		{
			csChild[i].enabled = true;
		}
	}

	protected virtual void Awake()
	{
		// Child cameras other than this object's own get a CameraShakeChildlen, added when
		// missing; PlayShake needs Awake to have run first.
		List<Camera> cameras = new List<Camera>(GetComponentsInChildren<Camera>());
		cameras.Remove(gameObject.GetComponent<Camera>());
		csChild = new CameraShakeChildlen[cameras.Count];
		for (int i = 0; i < csChild.Length; i++)
		{
			csChild[i] = cameras[i].GetComponent<CameraShakeChildlen>();
			if (csChild[i] == null)
			{
				csChild[i] = cameras[i].gameObject.AddComponent<CameraShakeChildlen>();
			}
		}
		trans = transform;
		enabled = false;
	}

	protected virtual void OnEnable()
	{
		timer = 0f;
		limitCycleTimer = 0f;
	}

	protected virtual void Update()
	{
		timer += Time.deltaTime;
		limitCycleTimer -= Time.deltaTime;
		// Each axis gets a value within its axis component scaled by length; with a 0.01 s cycle
		// and frames near 0.017 s, a new offset is drawn every frame.
		if (limitCycleTimer <= 0f)
		{
			limitCycleTimer = timeAxisCycle;
			Vector3 offset = axis;
			offset.x = UnityEngine.Random.Range(-offset.x, offset.x);
			offset.y = UnityEngine.Random.Range(-offset.y, offset.y);
			offset.z = UnityEngine.Random.Range(-offset.z, offset.z);
			dist = offset * length;
			for (int i = 0; i < csChild.Length; i++)
			{
				csChild[i].SetDist(dist);
			}
		}
		if (timer >= time)
		{
			enabled = false;
			for (int j = 0; j < csChild.Length; j++)
			{
				csChild[j].enabled = false;
			}
		}
	}

	protected void OnPreCull()
	{
		pos = trans.position;
		trans.position += dist;
	}

	protected void OnPostRender()
	{
		trans.position = pos;
	}
}
