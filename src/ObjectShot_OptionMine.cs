/*
 * A spinning option that fires aimed enemy shots at Player1 while all its RenderCheck components
 * report true, and deletes itself as soon as one does not. Each Update sets the target to Player1,
 * runs the base shot update, spins rotateObj, and turns the shot child toward the target in 2D.
 * Roughly every second, measured with Time.timeSinceLevelLoad, it takes the shotData entry shotID
 * prefab from the pool, or instantiates it when no pool exists. The new shot is placed at the shot
 * child and initialized as an enemy shot aimed at Player1.
 */
using UnityEngine;

/// <summary>
/// オプション衛星（プレイヤーへ弾を撃つ）.
/// </summary>
public class ObjectShot_OptionMine : ObjectShot
{
	//０：プリファブ，１：速度，００：回転，弾方向に加速，02に合わせて向き転換

	[SerializeField]
	private Scriptableobject_Shot shotData;

	[SerializeField]
	private int shotID;

	[SerializeField]
	private Vector3 rotate = new Vector3(0, 0, 1f);

	[SerializeField]
	private float playWait = 1f;

	[SerializeField]
	private float wait = 1f;

	[SerializeField]
	private GameObject rotateObj;

	[SerializeField]
	private GameObject shot;

	[SerializeField]
	private RenderCheck[] renderCheck;

	private bool isBecame
	{
		get
		{
			// True when renderCheck is null or empty; otherwise true only if every entry is true,
			// with the loop stopping at the first false.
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

	private ObjectBase target;

	private Quaternion defQuaternion;

	private float timeD;

	private ObjectCharacter targetChara
	{
		get
		{
			if (target is ObjectCharacter)
				return target as ObjectCharacter;

			return target.GetComponentInParent<ObjectCharacter>();
		}
	}

	void Awake()
	{
		// Stored here and restored in OnDisable so each reuse starts from the same orientation.
		defQuaternion = rotateObj.transform.rotation;
	}

	void OnDisable()
	{
		rotateObj.transform.rotation = defQuaternion;
		// Zero marks the timer as not started; the next Update stamps the current time, so the
		// first shot comes over a second after enabling.
		timeD = 0;
	}

	protected override void Update()
	{
		if (!isBecame)
		{
			Delete(true);
			return;
		}

		target = ObjectPlayer<Player1>.instance;

		base.Update();

		rotateObj.transform.Rotate(rotate);
		//２D弾用
		float t;
		t = GetTargetAngle(shot.transform.position, targetChara.transform.position);

		Vector3 tmp = shot.transform.localEulerAngles;
		tmp.x = 0f;
		tmp.y = 0f;
		tmp.z = t;
		shot.transform.localEulerAngles = tmp;
		//カウント
		if (timeD == 0)
		{
			timeD = Time.timeSinceLevelLoad;
		}
		if ((Mathf.Abs(Time.timeSinceLevelLoad - timeD) > 1f) && isBecame)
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
				return;
			}

			_obj.SetActive(true);
			// Parented without keeping world position, then placed in world space on the next
			// line.
			_obj.transform.SetParent(trans.parent, false);

			//位置
			_obj.transform.position = shot.transform.position;

			ObjectShot _shot = _obj.GetComponent<ObjectShot>();
			if (_shot == null)
			{
				_shot = _obj.AddComponent<ObjectShot>();
			}

			//２D弾用
			//（ターゲットの座標-自分のの座標）を正規化
			Vector2 _vec;
			_vec = (Player1.instance.pos - pos).normalized;
			float _degree;
			// Atan2 measures from +x; subtracting 90 measures from +y, so a target straight above
			// gives 0 and one to the right gives -90.
			_degree = Mathf.Atan2(_vec.y, _vec.x) * Mathf.Rad2Deg - 90;

			_shot.angle = Vector3.forward * _degree;


			_shot.Init(shotData.setData[shotID], false, ObjectShot.Parent.Enemy);
			// Restamped after each shot so the next comes over a second later.
			timeD = Time.timeSinceLevelLoad;
		}

	}
}
