/*
 * A player explosion whose sphere trigger grows from zero to maxRadius along curve over the
 * particle's duration. OnEnable resets the timer, the radius and the list of hit objects, so every
 * enable starts from zero size with nothing hit. Each ObjectBase entering is handled once per
 * enable. Non-player shots not marked isExplosionNotDelete are deleted, characters that are not
 * invincible take damage based on their life, and Player1 and Player2 are skipped. A hit effect is
 * called only when something was deleted or stayed hittable after damage.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレイヤーの弾が消えた時の爆発.
/// スクリプタブルオブジェクトを使って設定すると便利.
/// </summary>
public class ObjectShot_ExplosionPlayer : MonoBehaviour
{
	/// <summary>
	/// 爆発のパーティクル.
	/// </summary>
	[SerializeField]
	private ParticleSystem particle;
	/// <summary>
	/// 爆発の球体の当たり判定.
	/// </summary>
	[SerializeField]
	private SphereCollider sphColl;
	[SerializeField]
	private AnimationCurve curve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
	/// <summary>
	/// 爆発の最大半径.
	/// </summary>
	[SerializeField]
	private float maxRadius = 1f;

	/// <summary>
	/// ヒットエフェクト.
	/// </summary>
	[SerializeField]
	private int hitEffId;

	/// <summary>
	/// 爆発の消える時間.
	/// </summary>
	private float moveTime;

	/// <summary>
	/// タイマー.
	/// </summary>
	private float timer = 0.0f;

	private List<GameObject> hitObject = new List<GameObject>();

	void OnEnable()
	{
		timer = 0.0f;
		// Growth time follows the particle's duration, so the sphere's growth is timed to the
		// visible explosion.
		moveTime = particle.main.duration;
		sphColl.radius = 0f;
		hitObject.Clear();
	}

	// Update is called once per frame
	void Update()
	{
		timer += Time.deltaTime;
		// Example: with the default linear curve, maxRadius 1 and a duration of 2, at timer 0.5
		// the radius is Lerp(0, 1, 0.25) = 0.25.
		sphColl.radius = Mathf.Lerp(0, maxRadius, curve.Evaluate(timer / moveTime));
	}

	public ObjectShot.Parent shotParent;

	/// <summary>
	/// プレイヤー以外の弾を消し、キャラクターにダメージを与える。
	/// プレイヤーはダメージを受けない。
	/// </summary>
	/// <param name="collision"></param>
	protected virtual
	void OnTriggerEnter(Collider collision)
	{
		ObjectShot shot = collision.gameObject.GetComponent<ObjectShot>();
		ObjectBase obj = collision.gameObject.GetComponentInParent<ObjectBase>();

		if (obj != null)
		{
			// Keyed on the ObjectBase's GameObject, so several colliders of one object are handled
			// once.
			if (hitObject.Contains(obj.gameObject))
			{
				return;
			}
			hitObject.Add(obj.gameObject);

			bool isHit = false;
			if (!(obj is Player1 || obj is Player2))
			{
                if(obj is ObjectShot)
                {
                    ObjectShot _shot = obj as ObjectShot;
                    //削除できる条件は以下
                    //削除出来ないものではない
                    //プレイヤーの弾ではない
                    if (!_shot.isExplosionNotDelete
                        && !ObjectShot.thisShotPlayer(_shot.shotType))
                    {
                        _shot.Delete(true);
                        isHit = true;
                    }
                }
                else if (obj is ObjectCharacter)
                {
                    ObjectCharacter objC = obj as ObjectCharacter;
                    if (!objC.isInvincible)
                    {
                        // Damage is a fraction of the target's current life, raised to a floor of
                        // 2.5; for example a product of 1.0 becomes 2.5.
                        float damage = objC.GetLife() * Common.DAT_DEATH_PLAYER_HP_DELTA;

                        if (damage < 2.5f)
                            damage = 2.5f;

                        objC.HitShot(damage, shotParent);
                        // The effect is shown only if the target is still not invincible after
                        // HitShot.
                        isHit = !objC.isInvincible;
                    }
                }
            }

			if (isHit)
			{
				//衝突エフェクト.
				EffectManager.Call(hitEffId, obj.transform, false, ObjectShot.Parent.Enemy);
			}
		}
	}
}
