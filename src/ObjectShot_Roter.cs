/*
 * A rotor hit area on a character that damages opposing characters while they keep touching it.
 * Update opens a hit tick when the accumulated time reaches hitTimer, and hides the rotor effect
 * once three frames pass without contact. OnTriggerStay shows the effect for touching characters
 * other than the owning character. On tick frames it also plays a sound, spawns a hit effect and
 * deals power by the same side rule as the laser.
 */
using UnityEngine;

/// <summary>
/// ローターによる当たり判定(進む方向に還元する)弾挙動クラス.
/// </summary>
public class ObjectShot_Roter : ObjectBase
{

	public bool isPlayer = true;
	public float power = 0.1f;
	public float hitTimer = 0.2f;
	public int effHitId = 1;

	private float nowHitTimer = 0f;
	private bool enableHit;

	[SerializeField]
	private ParticleSystem effectRoter;

	private int hitFrame = 0;

	public ObjectShot.Parent shotP;

	private Transform parentChara;

	void OnEnable()
	{
		// Starting one frame's time short of hitTimer opens the first tick on the first Update
		// when frame times are similar.
		nowHitTimer = hitTimer - Time.deltaTime;
		enableHit = false;

		if (parentChara == null)
		{
			// The owning character is cached once so the rotor's effect ignores it.
			parentChara = GetComponentInParent<ObjectCharacter>().transform;
		}
	}

	// Update is called once per frame
	void Update()
	{
		nowHitTimer += Time.deltaTime;
		if (nowHitTimer >= hitTimer)
		{
			nowHitTimer -= hitTimer;
			enableHit = true;
		}
		else
			enableHit = false;

		if (hitFrame > 0)
		{
			hitFrame--;
		}
		else
		{
			effectRoter.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// トリガー接触（接触し続けている）処理.
	/// </summary>
	/// <param name="collision"></param>
	/// <returns></returns>
	void OnTriggerStay(Collider collision)
	{
		// No hits while no PlayField exists or isShotSeared is set.
		if ((Rensaren.Singleton<PlayField>.Instance == null) || Rensaren.Singleton<PlayField>.Instance.isShotSeared)
			return;

		ObjectShot shot = collision.gameObject.GetComponent<ObjectShot>();
		ObjectCharacter chara;
		chara = collision.GetComponentInParent<ObjectBase>() as ObjectCharacter;

		if (chara != null)
		{
			if (!chara.isInvincible)
			{
				if (chara.transform != parentChara)
				{
					effectRoter.gameObject.SetActive(true);
					// Counted down in Update, keeping the effect on for three frames after contact
					// stops.
					hitFrame = 3;

					if (enableHit)
					{
						SoundManager.CallSE("ROTOR_ATK");
						// The effect appears 4 units from the rotor toward the collider, rotated
						// 180 degrees about x and scaled by 6.
						EffectManager.Call(effHitId, trans.position + (collision.transform.position - trans.position).normalized * 4, 90f * 2f * Vector3.right, Vector3.one * 6f, false);
					}
				}

				if (enableHit)
				{
					if (chara is Player1 || chara is Player2)
					{
						if (!isPlayer)
						{
							chara.HitShot(power, shotP);
						}
					}
					else
					{
						if (isPlayer)
						{
							chara.HitShot(power, shotP);
						}
					}
				}

			}
		}
	}
}
