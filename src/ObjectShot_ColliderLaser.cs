/*
 * A beam whose aim and length are set in Update and whose trigger contacts deal damage. ShotLaser
 * and StopLaser switch it on and off. While it is on and isUpdate is set, it turns toward the
 * target's last known position and stretches its z scale to the target distance, or to
 * defaultLength without a target; while off, z is held at zero. isPlayer decides the side: a
 * player beam hurts non-player characters and enemy shots, and an enemy beam hurts the players and
 * player shots.
 */
using UnityEngine;

public class ObjectShot_ColliderLaser : ObjectBase
{
	public Transform target;
	public Transform rotTrans;
	public GameObject laserShotEffect;

	public bool isPlayer = true;
	public float power = 1.0f;
	public float hitTimer = 0.2f;
	public int effHitId = 1;
	public float defaultLength = 100;
	public float laserShotTime = 1.0f;
	public string callSE = "";

	private float nowHitTimer;
	private bool isHit;
	private bool isShooting;

	private bool isTarget { get{ return (target != null && target.gameObject.activeSelf); } }
	/// <summary>
	/// Kept after the target is lost or deactivated, so the beam keeps facing the last position it
	/// tracked.
	/// </summary>
	private Vector3? lockPos;
	private bool isEnable;
	private float laserShotTimer;
	public bool isUpdate;

	/// ヒットした場合
	protected virtual void OnTriggerEnter( Collider collision )
	{
		ObjectShot objShot = collision.gameObject.GetComponent<ObjectShot>();
		ObjectCharacter player = collision.GetComponentInParent<ObjectBase>() as ObjectCharacter;
		bool isShotHit = false;

		// プレイヤーに命中
		if( player != null && !player.isInvincible )
		{
			if( (player is Player1) || (player is Player2) )
			{
				if( !isPlayer )
				{
					isShotHit = true;
					player.HitShot( power, ObjectShot.Parent.Enemy );
				}
			}
			else if( isPlayer )
			{
				isShotHit = true;
				// A player laser carries no side of its own; its damage counts as player 1's.
				player.HitShot( power, ObjectShot.Parent.Player1 );
			}
		}

		// 弾に命中
		if( !isShotHit && objShot != null )
		{
			// Only breakable shots from the other side are damaged, and the damage is credited to
			// the struck shot's own type.
			if( (isPlayer && !ObjectShot.thisShotPlayer( objShot.shotType )) ||
				(!isPlayer && objShot.shotType != ObjectShot.Parent.Enemy) )
			{
				if( objShot.isBreakable )
				{
					objShot.Damage( this.power, objShot.shotType );
					isShotHit = true;
				}
			}
		}

		// エフェクト生成
		if( isShotHit )
		{
			EffectManager.Call( this.effHitId, pos, Vector3.zero, Vector3.one, false );
		}
	}


	protected override void OnEnable()
	{
		base.OnEnable();
		// The sound plays each time the object becomes enabled, not when ShotLaser is called.
		if( !string.IsNullOrEmpty( this.callSE ) )
		{
			SoundManager.CallSE( this.callSE );
		}
	}

	private void Update()
	{
		// 念の為更新するかを確認
		if( !this.isUpdate ){ return; }

		// ロックオンの回転用Transformが指定されていないなら、自分を使用
		if( rotTrans == null ){ rotTrans = this.trans; }

		if( isTarget )
		{
			lockPos = target.position;
		}

		if( isEnable )
		{
			if( laserShotEffect != null )
			{
				laserShotEffect.SetActive( true );
			}
			if( lockPos != null )
			{
				rotTrans.LookAt( lockPos.Value );
			}

			float laserLength = 0;
			// ターゲットが指定されているなら
			if( isTarget )
			{
				laserLength = Vector3.Distance( target.position, rotTrans.position );
			}
			// いないなら、デフォルトのサイズにする
			else
			{
				laserLength = defaultLength;
			}

			laserShotTimer += Time.deltaTime;
			// Only z changes, so the beam keeps its x and y scale.
			var scale = this.trans.localScale;
			scale.z = laserLength;
			this.trans.localScale = scale;
		}
		else
		{
			// A zero z scale collapses the beam while it is off.
			var scale = this.trans.localScale;
			scale.z = 0.0f;
			this.trans.localScale = scale;
			laserShotTimer = 0.0f;

			if( laserShotEffect != null )
			{
				laserShotEffect.SetActive( false );
			}
		}
	}

	public void ShotLaser()
	{
		isEnable = true;
		isShooting = true;
		laserShotTimer = 0.0f;
	}

	public void StopLaser()
	{
		isEnable = false;
		isShooting = false;
	}
}
