/*
 * An explosion shot that deals damage when a collider first touches it, then again at regular
 * intervals while the collider stays inside. It removes itself once its child particle system's
 * duration has passed. Update plays the shot sound once per enable. It also raises isHit for a
 * single frame every hitTimer seconds and clears the per-tick list, and OnTriggerStay only deals
 * damage on those frames. CheckHit lets enemy explosions damage only Player1 or Player2. Player
 * explosions damage other characters, filtered by obj_number through listHitFirst on entry and
 * listHitCombo per tick.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 爆発でダメージを出して消える.
/// </summary>
public class ObjectShot_ExplosionMissile : ObjectShot
{
	[SerializeField]
	private float powerEnter = 2f;//爆発に最初にふれた時
	[SerializeField]
	private float powerStay = 1f;//爆発にふれ続けている時
	[SerializeField]
	private float hitTimer = 0.2f;

	[SerializeField]
	private bool isPlayerShot = true;

	private float nowHitTimer;
	private bool isHit = false;

	private List<long> listHitFirst;
	private List<long> listHitCombo;

	public ObjectShot.Parent shotP;

	private bool isSound = false;

	/// <summary>
	/// 初期化し、パーティクルの再生時間が過ぎたら消える.
	/// </summary>
	/// <returns></returns>
	System.Collections.IEnumerator Start()
	{
		// 初期化.
		listHitFirst = new List<long>();
		listHitCombo = new List<long>();
		// Player explosions take shotP as their side and all others become Enemy; CheckHit reads
		// shotParent to choose which characters are hit.
		shotParent = isPlayerShot ? shotP : ObjectShot.Parent.Enemy;

		// 全パーティクルでもうちょっと使いやすく.
		ParticleSystem ps = GetComponentInChildren<ParticleSystem>();

		if (ps != null)
		{
			// Without a ParticleSystem child this wait and the Delete call are skipped.
			yield return new WaitForSeconds(ps.main.duration);

			Delete(true);
		}
		isSound = false;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		isSound = false;
	}

	/// <summary>
	/// 更新.
	/// </summary>
	protected override void Update()
	{
		if (isSound == false)
		{
			isSound = true;

			SoundManager.CallSE(shotSE);
		}

		nowHitTimer += Time.deltaTime;

		if (nowHitTimer >= hitTimer)
		{
			// Subtracting keeps the remainder: with hitTimer 0.2 and 0.23 accumulated, 0.03
			// carries into the next tick.
			nowHitTimer -= hitTimer;
			isHit = true;
			// Emptying the combo list lets each character take powerStay again in the new tick.
			listHitCombo.Clear();
		}
		else
		{
			isHit = false;
		}
	}

	/// <summary>
	/// トリガー接触処理.
	/// </summary>
	/// <param name="collision"></param>	
	protected override void OnTriggerEnter(Collider collision)
	{
		CheckHit(collision, powerEnter, true);
	}

	//爆発はStayで当たり判定をだす。有効時間を減らせるので自動消去の設計が簡単になる。
	private void OnTriggerStay(Collider collision)
	{
		// Stay damage only applies on the frame Update opened a tick.
		if (!isHit)
			return;

		CheckHit(collision, powerStay, false);
	}

	/// <summary>
	/// 当たり判定.
	/// </summary>
	/// <param name="collision"></param>
	/// <param name="power"></param>
	private void CheckHit(Collider collision, float power, bool isFirst)
	{
		ObjectShot shot = collision.gameObject.GetComponent<ObjectShot>();
		ObjectCharacter chara;
		// The character is found through the collider's parent ObjectBase, so a child collider
		// counts as its character.
		chara = collision.GetComponentInParent<ObjectBase>() as ObjectCharacter;

		if (chara != null)
		{
			if (!chara.isInvincible)
			{
				if (chara is Player1 || chara is Player2)
				{
					if (shotParent == ObjectShot.Parent.Enemy)
					{
						//攻撃元が敵。
						chara.HitShot(power, shotParent);
					}
				}
				else
				{
					//攻撃元はプレイヤー。
					if (ObjectShot.thisShotPlayer(shotParent))
					{
						// Only non-player targets go through these lists; players hit by enemy
						// explosions are not filtered.
						if (isFirst)
						{
							if (listHitFirst.Contains(chara.obj_number))
							{
								return;
							}
							listHitFirst.Add(chara.obj_number);
						}
						else
						{
							if (listHitCombo.Contains(chara.obj_number))
							{
								return;
							}
							listHitCombo.Add(chara.obj_number);
						}

						chara.HitShot(power, shotParent);
					}
				}
			}
		}
	}

}
