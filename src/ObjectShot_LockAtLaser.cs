/*
 * A laser that extends from rotTrans toward a target after ShotLaser is called. While enabled, it
 * aims rotTrans at the last locked target position. With no target it turns slowly toward the
 * player target given by EnemyParameter at defaultLength. Its local z scale grows from 0 to the
 * distance over laserShotTime, then stays at full length. At full length, once per ShotLaser call,
 * it triggers the ObjectShot_LockAtLaser found under the target. The raycaster length follows the
 * scale each frame, and base Update, which plays the sound and casts for hits, runs only while
 * enabled.
 */
using UnityEngine;

/// <summary>
/// ターゲットを追尾するレーザーの挙動をもった弾.
/// </summary>
public class ObjectShot_LockAtLaser : ObjectShot_Laser
{
	/// <summary>
	/// 追尾する敵.
	/// </summary>
	public Transform target;
	/// <summary>
	/// キャラクターが回転するのじゃなくて、腕とかだけ回転させたいとき用.
	/// </summary>
	public Transform rotTrans;
	public GameObject laserShotEffect;

	public float defaultLength = 100f;
	public float laserShotTime = 1f;

	private float laserShotTimer = 0f;
	private bool isEnable;
	private bool isShooting;

	private Vector3? lockPos = null;

	private bool isTarget
	{
		get
		{
			// activeSelf checks only the target object, not whether its parents are active.
			return target != null && target.gameObject.activeSelf;
		}
	}

	protected override void Update()
	{
		if (rotTrans == null)	//sourceが設定されていない(or途中からオブジェクトが消えた)なら自身を設定	
			rotTrans = trans;

		if (isTarget)
		{
			// lockPos keeps the last position seen while the target was valid.
			lockPos = target.position;
		}

		if (isEnable)
		{
			if (laserShotEffect != null)
			{
				laserShotEffect.SetActive(true);
			}

			float distance;
			//ターゲットがいないときはdefaultLengthまで。
			if (isTarget)
			{
				distance = Vector3.Distance(target.position, rotTrans.position);

				if (lockPos != null)
				{
					rotTrans.LookAt(lockPos.Value);
				}
			}
			else
			{
				distance = defaultLength;

				Vector3 look = EnemyParameter.GetTargetPlayerTransform().position;
				// Matching y keeps the aim level with rotTrans; RotateTowards limits the turn to
				// 10 degrees per second.
				look.y = rotTrans.position.y;

				Quaternion lookRotation = Quaternion.LookRotation(look - rotTrans.position, rotTrans.up);

				rotTrans.rotation = Quaternion.RotateTowards(rotTrans.rotation, lookRotation, 10f * Time.deltaTime);
			}

			laserShotTimer += Time.deltaTime;
			Vector3 laserScale = trans.localScale;

			// Example: laserShotTime 1 and distance 40 give a z scale of 10 at 0.25 s, and 40 from
			// 1 s on.
			if (laserShotTimer >= laserShotTime)	//発射時間を超えたら
			{
				laserScale.z = distance;

				// isShooting is set by ShotLaser and cleared here, so the chained laser is fired
				// once per call.
				if (isShooting)
				{
					//ターゲット側のレーザーを発射させる.
					if (isTarget)
					{
						//敵の弾取得
						ObjectShot_LockAtLaser targetOSL = target.GetComponentInChildren<ObjectShot_LockAtLaser>();
						if (targetOSL != null)
						{
							//敵の弾のON
							targetOSL.ShotLaser();
						}
					}
					isShooting = false;
				}
			}
			else
			{
				//最終出力の大きさを取得する
				//sizeは0~distanceまで変化する
				//sizeは変化していく
				laserScale.z = Mathf.Lerp(0, distance, laserShotTimer / laserShotTime);
			}

			// The cast length matches the visible length, so hits end where the beam ends.
			raycaster.length = laserScale.z;
			trans.localScale = laserScale;

			base.Update();
		}
		else
		{
			// Until ShotLaser sets isEnable, the laser is held at zero length with a zero cast
			// length.
			Vector3 laserScale = trans.localScale;
			laserScale.z = 0f;
			trans.localScale = laserScale;
			raycaster.length = laserScale.z;

			laserShotTimer = 0f;
			if (isEnable)
			{
				isShooting = true;
			}
			if (laserShotEffect != null)
			{
				laserShotEffect.SetActive(false);
			}
		}
	}

	public void ShotLaser()
	{
		isEnable = true;
		isShooting = true;
		laserShotTimer = 0f;
	}
}
