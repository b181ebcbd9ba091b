/*
 * A shot that steers toward a target during a window from homingDelay to homingDelay + homingTime
 * seconds of its timer. Each frame in that window, SearchTarget picks a target if none is held,
 * then Homing turns the shot's angle toward it or drops it; base Update then moves the shot. Enemy
 * shots take the player given by EnemyParameter. Player shots choose among enabled characters and
 * their ObjectHomingPointer children, taking the on-screen one closest in angle to forward within
 * viewAngle. Candidate positions are converted into PlayField local space with z set to zero
 * before comparing with pos and forward.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ホーミングの挙動を持つ弾.
/// 弾発射と同時に索敵の処理が走るので、注意.
/// </summary>
public class ObjectShot_Homing : ObjectShot
{
	[SerializeField]
	[Range(0f, 180f)]
	private float viewAngle = 100f;
	[SerializeField]
	private float homingDelay = 0.1f;
	[SerializeField]
	private float homingTime = 1.5f;
	[SerializeField]
	private float homingRotateSpeed = 180f;

	/// <summary>
	/// 捕捉中のターゲット.
	/// </summary>
	private ObjectBase target;

	private Vector3 vec = Vector3.zero;
	/// <summary>
	/// JudgeInScreenのout引数の受け取り用.
	/// </summary>
	private Vector2 vDummy = Vector2.zero;

	/// <summary>
	/// 索敵中の最小角度.
	/// </summary>
	private float minf;

	private ObjectCharacter targetChara
	{
		get
		{
			// A pointer target resolves to the ObjectCharacter found through its parents.
			if (target is ObjectCharacter)
				return target as ObjectCharacter;

			return target.GetComponentInParent<ObjectCharacter>();
		}
	}

	// Update is called once per frame
	protected override void Update()
	{
		// Outside the window the shot keeps its current angle and no search runs.
		if (timer >= homingDelay && timer < homingDelay + homingTime)
		{
			SearchTarget();
			Homing();
		}
		base.Update();
	}

	/// <summary>
	/// 索敵を行う.
	/// </summary>
	private void SearchTarget()
	{
		// A held target is kept until Homing clears it, so the search never switches to a better
		// candidate.
		if (target != null)
			return;

		if (shotType == Parent.Enemy)
		{
			//Enemyの時は、プレイヤーを対象に索敵する.
			target = EnemyParameter.GetTargetPlayerChara();
			return;
		}

		// 一番視野角内にあるオブジェクトを探す.
		List<ObjectCharacter> charaList = ObjectCharacter.listEnableChara;

		if (charaList == null)
			return;

		//ObjectCharacterには、ObjectHomingPointer（子オブジェクト）がアタッチされているやられることが
		//あるため、ObjectBaseで管理することで、どれに対して索敵を行えばよいか判断する.
		List<ObjectBase> tmpList = new List<ObjectBase>();
		Collider col = null;

		// Reset each search so only this frame's candidates compete.
		minf = float.MaxValue;

		for (loop = 0; loop < charaList.Count; loop++)
		{
			//既に死んでいる敵は捕捉しない.
			if (charaList[loop].GetLife() <= 0.0f)
			{
				continue;
			}

			//無敵状態の敵は捕捉しない.
			if (charaList[loop].isInvincible)
			{
				continue;
			}

			//非アクティブなものはターゲットにしない.
			if (!charaList[loop].gameObject.activeInHierarchy)
				continue;

			col = charaList[loop].GetComponentInChildren<Collider>();
			if (col == null)
				continue;

			//コライダーを使用していないものは捕捉しない.
			if (!col.enabled)
				continue;

			// tmpList holds the character unless it is isNotHoming, plus its pointer children,
			// which stay candidates even when the character itself is excluded.
			tmpList.Clear();

			//ターゲットにされないようにしているものは捕捉しない.
			if (!charaList[loop].isNotHoming)
			{
				tmpList.Add(charaList[loop]);
			}
			//ポインター系のオブジェクトも捕捉対象とする.
			tmpList.AddRange(charaList[loop].GetComponentsInChildren<ObjectHomingPointer>());

			for (int i = 0; i < tmpList.Count; i++)
			{
				if (!tmpList[i].gameObject.activeInHierarchy)
					continue;

				//damyCameraによって移動しているので、pointerの座標はワールドで計算すると移動した座標になってしまう.
				//playFieldを使用して、playField内での座標に変換する.
				vec = Rensaren.Singleton<PlayField>.Instance.transform.InverseTransformPoint(tmpList[i].transform.position);
				vec.z = 0f;

				//画面の外にいる時は捕捉しない.
				if (!Rensaren.Singleton<CameraRect>.Instance.JudgeInScreen(vec, out vDummy))
				{
					continue;
				}

				//弾とターゲットの内積をとり、角度を求める.
				vec = (vec - pos).normalized;
				// Acos turns the dot product into degrees; a dot of 0 gives 90.
				tmpFloat = Vector2.Dot(vec, forward);
				tmpFloat = Mathf.Acos(tmpFloat) * Mathf.Rad2Deg;

				// Acos yields at most 180, so a viewAngle of 180 accepts every on-screen
				// candidate.
				if (viewAngle >= tmpFloat) //範囲内なら
				{
					// The comparison is strict, so on a tie the first candidate found is kept.
					if (minf > tmpFloat)	//今までの最小角度より小さい
					{
						target = tmpList[i];
						minf = tmpFloat;	//最小角度を更新
					}
				}
			}
		}
	}

	/// <summary>
	/// 追跡.
	/// </summary>
	private void Homing()
	{
		if (target == null)
		{
			return;
		}

		// Only player shots drop a target that died or became invincible; enemy shots keep theirs.
		if (ObjectShot.thisShotPlayer(shotType))
		{
			ObjectCharacter tChara = targetChara;
			if (tChara != null)
			{
				if (tChara.GetLife() <= float.Epsilon || tChara.isInvincible)
				{
					target = null;
					return;
				}
			}
		}

		//damyCameraによって移動しているので、pointerの座標はワールドで計算すると移動した座標になってしまう.
		//playFieldを使用して、playField内での座標に変換する.
		vec = Rensaren.Singleton<PlayField>.Instance.transform.InverseTransformPoint(target.transform.position);
		vec.z = 0f;

		//対象へのベクトルを求める.
		if (Rensaren.Singleton<CameraRect>.Instance.JudgeInScreen(vec, out vDummy))
		{
			vec = (vec - pos).normalized;

			//angleの回転値の計算の下準備
			//弾からターゲットへの角度(度数法)の計算.
			tmpFloat = Vector3.Dot(vec, forward);	//先にキャストしておく(限界値を超えてしまう可能性を減らす為　例:1.000xxxでAcosを計算すると値にならずNanとなる)
			tmpFloat = Mathf.Acos(tmpFloat) * Mathf.Rad2Deg;
			// Example: with viewAngle 100, a target 120 degrees off forward is dropped, and
			// SearchTarget may pick another next frame.
			if (tmpFloat > viewAngle)            //角度が視認出来る範囲から外れていたら
			{
				target = null;                          //ターゲットを消去
			}
			else
			{
				//外積を使用して、現在向いている方向から敵への方向がどっち向きに回転したほうが早いか計算.
				if (tmpFloat > 5f)
				{
					// This is the z of forward × vec. When negative, the target lies clockwise and
					// angle.z decreases; otherwise it increases by homingRotateSpeed per second,
					// e.g. 180 at 60 fps gives 3 per frame.
					if (forward.x * vec.y - forward.y * vec.x < 0.0f)
					{
						angle -= Vector3.forward * homingRotateSpeed * Time.deltaTime;
					}
					else
					{
						angle += Vector3.forward * homingRotateSpeed * Time.deltaTime;
					}
				}
			}
		}
		//画面外にいた場合は画面内にいるものに絞り直し.
		else
		{
			target = null;
		}

		//クリアー後のNullExceptionを防ぐ.
		if (target != null)
		{
			// An inactive target is cleared so the next frame searches again.
			if (!target.gameObject.activeInHierarchy)
				target = null;
		}
	}
}
