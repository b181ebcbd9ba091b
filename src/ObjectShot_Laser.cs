/*
 * A laser that damages by casting its Raycasters every hitTimer seconds. Update plays soundName
 * once per enable and opens a tick when the accumulated time reaches hitTimer. On that frame it
 * runs RaycastEx on raycaster and on each entry of raycasters. RaycastEx gathers the hits and
 * removes entries whose transform is shared with a differently-collidered hit, then passes the
 * rest to CheckHit. CheckHit damages an opposing character, or failing that a breakable shot of
 * the other side, and spawns a hit effect at the hit point.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// レーザーの挙動を持つ弾.
/// </summary>
public class ObjectShot_Laser : ObjectBase
{
	/// <summary>
	/// 当たり判定を行うレイキャストクラス.
	/// </summary>
	[SerializeField]
	protected Raycaster raycaster;
	//Sphereを重ねて複数同時に当たり判定する
	//Capsuleだと回転方向がおかしくなる（シリンダーの角度によって当たり判定が有効になっていない部分が出る）
	//raycastやCapsuleだと衝突相手は一つしか検知しない（名前通りの当たり判定）
	[SerializeField]
	protected Raycaster[] raycasters;

	public bool isPlayer = true;
	public float power = 1f;
	public float hitTimer = 0.2f;
	public int effHitId = 1;

	private List<RaycastHit> listHit;
	private float nowHitTimer = 0f;
	private bool isHit = false;

	public ObjectShot.Parent shotP;

	private void OnEnable()
	{
		// Starting one frame's time short of hitTimer makes the first tick open on the first
		// Update after enabling when frame times are similar.
		nowHitTimer = hitTimer - Time.deltaTime;
		isHit = false;
		isSound = false;
	}

	[SerializeField]
	private string soundName = "";
	private bool isSound = false;
	protected virtual void Update()
	{
		if (isSound == false)
		{
			isSound = true;
			SoundManager.CallSE(soundName);
		}

		nowHitTimer += Time.deltaTime;
		if (nowHitTimer >= hitTimer)
		{
			// The remainder carries into the next tick instead of being dropped.
			nowHitTimer -= hitTimer;
			isHit = true;
		}
		else
			isHit = false;

		if (isHit)
		{
			RaycastEx(raycaster);
			if (raycasters != null)
			{
				for (int i = 0; i < raycasters.Length; i++)
				{
					RaycastEx(raycasters[i]);
				}
			}
		}
	}

	private void RaycastEx(Raycaster ray)
	{
		// Either the main raycaster or an array entry may be null; it is simply skipped.
		if (ray == null)
			return;

		RaycastHit[] hits = ray.RaycastAll();

		if (hits != null && hits.Length > 0)
		{
			if (listHit == null)
			{
				listHit = new List<RaycastHit>();
			}
			listHit.AddRange(hits);

			// For each entry, other entries with a different collider on the same transform are
			// removed, leaving one collider per transform.
			for (int i = 0; i < listHit.Count;)
			{
				listHit.RemoveAll(a =>
				{
					return a.collider != listHit[i].collider && a.transform == listHit[i].transform;
				});
				i++;
			}

			for (int i = 0; i < listHit.Count;)
			{
				CheckHit(listHit[i].collider, listHit[i].point);
				i++;
			}
			// Emptied after use so each call only handles its own hits.
			listHit.Clear();
		}
	}

	/// <summary>
	/// トリガー接触処理.
	/// </summary>
	/// <param name="collision"></param>
	private void CheckHit(Collider collision, Vector3 pos)
	{
        ObjectShot shot = collision.gameObject.GetComponent<ObjectShot>();
		ObjectCharacter chara;
		chara = collision.GetComponentInParent<ObjectBase>() as ObjectCharacter;

        bool  bHit = false;
        if (chara != null)
		{
			if (!chara.isInvincible)
			{
				// Player lasers hit non-player characters and enemy lasers hit Player1 or Player2;
				// invincible characters are skipped.
				if (chara is Player1 || chara is Player2)
				{
					if (!isPlayer)
					{
						chara.HitShot(power, shotP);
                        bHit = true;    //判定用
                    }
				}
				else
				{
					if (isPlayer)
					{
						chara.HitShot(power, shotP);
                        bHit = true;    //判定用
                    }
				}

			}
		}


        // キャラクターに当たらなかった場合は、相手側の破壊可能な弾へダメージ.
        if (bHit != true)
        {
            if (shot != null)
            {
                if (isPlayer)
                {
                    if (!ObjectShot.thisShotPlayer(shot.shotType))
                    {
                        if (shot.isBreakable)
                        {
                            // Damage is given the target shot's own shotType rather than shotP.
                            shot.Damage(power, shot.shotType);
                            bHit = true;
                        }
                    }
                }
                else
                {
                    // Enemy lasers damage any breakable shot whose type is not Enemy.
                    if (shot.shotType != ObjectShot.Parent.Enemy)
                    {
                        if (shot.isBreakable)
                        {
                            shot.Damage(power, shot.shotType);
                            bHit = true;
                        }
                    }
                }

            }
        }

        //エフェクト発生.
        if (bHit)
        {
            // The effect spawns at the hit point with zero rotation and unit scale.
            EffectManager.Call(effHitId, pos, Vector3.zero, Vector3.one, false);
        }
    }

}
