/*
 * An enemy missile whose two side parts split off and fade, after which it fires one volley of
 * shots. OnEnable resets the parts, their colors and the state. Update then steps through wait,
 * purge, purgeWait, shot and end, timed with Time.timeSinceLevelLoad against playTime. It deletes
 * the missile whenever a RenderCheck reports false. The shot step spawns the shotData entry shotID
 * prefab at each point of the selected BulletShot group, copying that point's position and
 * rotation, and initializes each as an enemy shot. Once purged, the side parts move by fixed
 * offsets each frame and fade along purgeFadeCurve while it stays above zero.
 */
using System;
using UnityEngine;

/// <summary>
/// 背後、分裂するミサイル.
/// </summary>
public class ObjectShot_OptionMissile : ObjectShot
{

	[Serializable]
	public struct BulletShot
	{
		/// <summary>
		/// Spawn points whose position and rotation are read when the volley fires.
		/// </summary>
		public GameObject[] shotArea;    //インスペクタに入れてもPrefab参照できなくしたいのでGameObjectでやる。
	}
	//０：プリファブ，１：速度，００：回転，分裂，一定時間で集合，発射　

	[SerializeField]
	private Scriptableobject_Shot shotData;

	[SerializeField]
	private int shotID;

	[SerializeField]
	private int selectShotID;

	[SerializeField]
	private float wait = 1f;

	[SerializeField]
	private float purgeWait = 1f;

	[SerializeField]
	private float alphaSpeed = 1f;

	[SerializeField]
	private GameObject leftObj;

	[SerializeField]
	private GameObject rightObj;

	[SerializeField]
	private Vector3 leftPurgePos = new Vector3(0, -1f, 0);

	[SerializeField]
	private Vector3 rightPurgePos = new Vector3(0, 1f, 0);

	/// <summary>
	/// Each element is one group of spawn points; selectShotID picks the group.
	/// </summary>
	[SerializeField]
	private BulletShot[] shotArea = new BulletShot[1];

	[SerializeField]
	private bool isPurge = false;
	[SerializeField]
	private AnimationCurve purgeFadeCurve = new AnimationCurve();
	private bool isPlay;

	[SerializeField]
	private RenderCheck[] renderCheck;

	/// <summary>
	/// Same rule as other options: true unless some non-null array holds an entry reporting false.
	/// </summary>
	private bool isBecame
	{
		get
		{
			bool isEnable = true;

			if (renderCheck != null)
			{
				if (renderCheck.Length > 0)
				{
					for (int i = 0;i < renderCheck.Length;i++)
					{
						if(!isEnable)
						{
							break;
						}

						if (!renderCheck[i].isBecame)
						{
							isEnable = false;
						}
					}
				}
			}

			return isEnable;
		}
	}

	private float playTime;

	private enum Seek
	{
		wait,
		purge,
		purgeWait,
		shot,
		end,
	}

	[SerializeField]
	private Seek seek = Seek.purgeWait;

	private float alphaCurve;

	private ObjectBase target;

	private Vector3 defLeftObj;

	private Vector3 defRightObj;

	private ObjectCharacter targetChara
	{
		get
		{
			if (target is ObjectCharacter)
				return target as ObjectCharacter;

			return target.GetComponentInParent<ObjectCharacter>();
		}
	}

	private Vector3 parentOldPos = Vector3.zero;

	void Awake()
	{
		// Captured once so OnEnable can put the parts back on each reuse.
		defLeftObj = leftObj.transform.localPosition;
		defRightObj = rightObj.transform.localPosition;
	}

	void OnEnable()
	{
		leftObj.transform.localPosition = defLeftObj;
		rightObj.transform.localPosition = defRightObj;
		// Renderer.material gives this renderer its own material instance, so the fade only
		// affects this missile's parts.
		leftObj.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
		rightObj.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
		seek = Seek.wait;
		playTime = Time.timeSinceLevelLoad;
		isPlay = true;
		alphaCurve = 0f;
		isPurge = false;
		parentOldPos = Vector3.zero;
	}

	void OnDisable()
	{
		isPlay = false;
		leftObj.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
		rightObj.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
	}

	void OnDestroy()
	{
		leftObj.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
		rightObj.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
	}

	protected override void Update()
	{
		//画面外に出たら死ぬ
		if (!isBecame)
		{
			Delete(true);
			return;
		}

		base.Update();

		// isPlay is cleared in OnDisable and set in OnEnable.
		if (!isPlay)
			return;

		switch (seek)
		{
			case Seek.wait:
				// Example: enabled at 10.0 s with wait 1, the purge step runs on the first frame
				// after 11.0 s.
				if (Time.timeSinceLevelLoad - playTime > wait)
				{
					seek = Seek.purge;
				}
				break;
			// Lasts one frame: starts the fade, restarts playTime for purgeWait and records the
			// position.
			case Seek.purge:
				isPurge = true;
				playTime = Time.timeSinceLevelLoad;
				seek = Seek.purgeWait;
				parentOldPos = trans.localPosition;
				break;
			case Seek.purgeWait:
				if (Time.timeSinceLevelLoad - playTime > purgeWait)
				{
					seek = Seek.shot;
				}
				break;

			case Seek.shot:
				int elem = selectShotID;
				// A selectShotID past the end falls back to the last group; an empty array gives
				// -1, so nothing fires but the sequence still ends.
				if (elem >= shotArea.Length)
					elem = shotArea.Length - 1;

				if (elem >= 0)
				{
					if (isBecame)
					{
						for (int i = 0; i < shotArea[elem].shotArea.Length; i++)
						{
							GameObject _obj;
							if (Rensaren.Singleton<ObjectPoolManager>.Instance == null)
							{
								_obj = Instantiate(shotData.setData[shotID].commons.prefab);
							}
							else
							{
								_obj = ObjectPoolManager.GetObject(shotData.setData[shotID].commons.prefab);
							}

							if (_obj == null)
							{
								Debug.Log("NOT Object :" + shotData.setData[shotID].commons.prefab);
								// A missing object skips only that spawn point.
								continue;
							}

							_obj.SetActive(true);
							_obj.transform.SetParent(trans.parent, false);
							_obj.transform.position = shotArea[elem].shotArea[i].transform.position;

							//親に回転はきかへんでええやん
							_obj.transform.rotation = shotArea[elem].shotArea[i].transform.rotation;

							ObjectShot _shot = _obj.GetComponent<ObjectShot>();
							if (_shot == null)
							{
								_shot = _obj.AddComponent<ObjectShot>();
							}

							_shot.Init(shotData.setData[shotID], false, ObjectShot.Parent.Enemy);
						}
					}
				}
				// Only one volley; the end state does nothing further.
				seek = Seek.end;
				break;
			case Seek.end:
				break;
			default:
				break;
		}


		if (isPurge)
		{
			if (purgeFadeCurve.Evaluate(alphaCurve) > 0)
			{
				Vector3 tmpVec3 = trans.localPosition - parentOldPos;
				parentOldPos = trans.localPosition;

				// Each frame adds the full leftPurgePos and rightPurgePos to the parts' local
				// positions, without scaling by frame time.
				leftObj.transform.localPosition = leftObj.transform.localPosition + new Vector3(((leftPurgePos.x != 0 ? leftPurgePos.x : 0)), (leftPurgePos.y != 0 ? leftPurgePos.y : 0), ((leftPurgePos.z != 0 ? leftPurgePos.z : 0)));
				rightObj.transform.localPosition =rightObj.transform.localPosition + new Vector3(((rightPurgePos.x != 0 ? rightPurgePos.x : 0)), (rightPurgePos.y != 0 ? rightPurgePos.y : 0), ((rightPurgePos.z != 0 ? rightPurgePos.z : 0)));
				leftObj.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, purgeFadeCurve.Evaluate(alphaCurve));
				rightObj.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, purgeFadeCurve.Evaluate(alphaCurve));
				// Each frame adds deltaTime × alphaSpeed, clamped to at most 1; with alphaSpeed 1
				// at 60 fps that is about 1/60, so a curve reaching 0 at 1 ends the fade after
				// about a second.
				alphaCurve += Mathf.Clamp01(Time.deltaTime * alphaSpeed);
			}
		}
	}
}
