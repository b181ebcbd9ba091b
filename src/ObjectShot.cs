/*
 * Moves a single bullet and resolves what it hits. Init loads the shot data and records who fired
 * it, which also puts the object on the player-shot or enemy-shot layer. It mirrors the swing for
 * reversed shots and plays the launch sound. Update then steers, accelerates and drifts the shot
 * each frame and removes it once it leaves the screen. OnTriggerEnter hits characters of the
 * opposing side, damages breakable shots of another type through Damage, or stops at walls; in
 * each case the shot is removed with its hit effect.
 */
using UnityEngine;

public class ObjectShot : ObjectBase
{
	/// 弾発射者
	public enum Parent{ Player1, Player2, Enemy }

	public bool isExplosionNotDelete;
	public bool isRefreshNotDelete;

	/// <summary>
	/// True for either player side and false only for Enemy; used both for the layer choice and for
	/// deciding which characters a shot may hit.
	/// </summary>
	public static bool thisShotPlayer( Parent target ){ return target == Parent.Player1 || target == Parent.Player2; }
	protected Parent _shotParent;

	protected Vector3 axis = Vector3.zero;
	protected float timer;
	private float moveAngle = 90.0f;
	private Renderer render;

	private shooting.SHOT data;
	private float speed;
	private float life;

	protected Parent shotParent
	{
		get{ return _shotParent; }
		set
		{
			_shotParent = value;
			// Layer ids are looked up once and cached in the static fields. NameToLayer returns -1
			// for an unknown name, and in that case the object's layer is left as it was.
			if( shotLayerP == -1 )
			{
				shotLayerP = LayerMask.NameToLayer("ShotInPlayer");
			}
			if( shotLayerE == -1 )
			{
				shotLayerE = LayerMask.NameToLayer("ShotInEnemy");
			}
			int layer = thisShotPlayer( value ) ? shotLayerP : shotLayerE;
			if( layer != -1 )
			{
				gameObject.layer = layer;
			}
		}
	}
	public Parent shotType{ get{ return this.shotParent; } }
	public bool isBreakable	 { get{ return this.data.breakable.isBreakable; } }

	// コールSE
	public string shotSE = "";

	// レイヤーのチェンジ
	static protected int shotLayerP = -1;
	static protected int shotLayerE = -1;

	public void Init( shooting.SHOT data, bool isReverse, Parent parent, float swingScale = 1f )
	{
		// When the play field has cleared its shots, a newly fired shot is removed at once, with
		// no effect or sound.
		if( Rensaren.Singleton<PlayField>.Instance != null && Rensaren.Singleton<PlayField>.Instance.isShotSeared )
		{
			this.Delete( false );
			return;
		}
		this.data = data;
		this.shotParent = parent;
		this.moveAngle = 90.0f;
		// Scaling happens before mirroring, so a swingScale of 0.5 halves the drift and both
		// angles whatever the direction.
		this.data.swing.shotMoveX			*= swingScale;
		this.data.swing.shotAngle			*= swingScale;
		this.data.swing.shotAngleSwing	*= swingScale;
		// A reversed shot negates both angles and turns its sideways drift from +90 to -90
		// degrees, mirroring the whole path.
		if( isReverse )
		{
			this.data.swing.shotAngle			= -this.data.swing.shotAngle;
			this.data.swing.shotAngleSwing	= -this.data.swing.shotAngleSwing;
			moveAngle = -moveAngle;
		}
		angle += Vector3.forward * this.data.swing.shotAngle;
		speed = this.data.speed.speedMin;
		life =  this.data.breakable.life;
		timer = 0;

		if( render == null ){ render = GetComponentInChildren<Renderer>(true); }
		// 0でないならクランプ
		if( !Mathf.Approximately( pos.z, 0 ) )
		{
			Vector3 warldPos;
			// A shot spawned off the z=0 plane is mapped into game coordinates; if that mapping
			// fails, the shot is removed.
			if( Rensaren.Singleton<CameraRect>.Instance.WarldToGamePosition( trans.position, out warldPos ) )
			{
				pos = warldPos;
			}
			else
			{
				this.Delete( false );
			}
		}

		// コールSE
		SoundManager.CallSE( shotSE );
	}

	/// Update
	protected virtual void Update ()
	{
		// まっすぐ進んでないなら
		if( data.swing.swingTime > 0.0f && timer < data.swing.swingTime )
		{
			// 逆に角度を付けて反射で補正をかける
			axis = RotateVector( forward, Mathf.Lerp( data.swing.shotAngleSwing, 0.0f, timer / data.swing.swingTime ) );
			// The swing angle fades linearly to zero: with shotAngleSwing 30 and swingTime 1, at
			// timer 0.5 the forward vector is turned by 15 degrees before it is reflected about
			// forward.
			axis = Vector3.Reflect( axis, forward );
		}
		else
		{
			axis = forward;
		}
		// スピードが指定されているなら
		if( data.speed.speedTime > 0.0f )
		{
			// Mathf.Lerp clamps its factor, so speed holds at speedMax after speedTime. Example:
			// speedMin 2, speedMax 10, speedTime 2 and timer 1 give 6.
			speed = Mathf.Lerp( data.speed.speedMin, data.speed.speedMax, timer / data.speed.speedTime );
		}
		else
		{
			speed = data.speed.speedMax;
		}
		// 移動
		pos = pos + axis * speed * Time.deltaTime;
		// For the first moveTime seconds the shot also drifts sideways at shotMoveX units per
		// second, along the steered axis turned by moveAngle.
		if( timer < data.swing.moveTime )
		{
			// Y軸の移動を加味
			axis = RotateVector( axis, moveAngle );
			// 移動
			pos = pos + axis * data.swing.shotMoveX * Time.deltaTime;
		}

		// The timer advances after moving, so the first frame uses the start angle and speed.
		timer += Time.deltaTime;

		// 画面外に出たら削除
		if( !Rensaren.Singleton<CameraRect>.Instance.JudgeInScreen( pos, out dummy, CameraRect.ScaleBorder.Shot ) )
		{
			Delete( false );
		}
	}

	/// <summary>
	/// Receives the second output of JudgeInScreen, which Update does not read.
	/// </summary>
	Vector2 dummy = Vector2.zero;

	/// ベクトルだぞ
	private Vector3 RotateVector( Vector3 vec, float angle )
	{
		// Rotates in the xy plane about z, counterclockwise for positive degrees, and keeps z; for
		// example, (1,0,0) turned by 90 gives about (0,1,0).
		Vector3 result = vec;
		float rad = angle * Mathf.Deg2Rad;
		result.x = vec.x * Mathf.Cos( rad ) - vec.y * Mathf.Sin( rad );
		result.y = vec.x * Mathf.Sin( rad ) + vec.y * Mathf.Cos( rad );
		return result;
	}

	/// 弾を削除する
	public void Delete( bool isCallEffect = true )
	{
		if( isCallEffect )
		{
			// エフェクト呼び出し
			EffectManager.Call( data.commons.effHitId, trans.position, trans.localEulerAngles, Vector3.one, data.commons.isHitEffBul );
		}

		// Pooled objects are only deactivated so the pool can reuse them; anything else is
		// destroyed.
		if( ObjectPoolManager.isCheck( gameObject ) )
		{
			ObjectPoolManager.DeActive( gameObject );
			return;
		}
		Object.Destroy( gameObject );
	}

	protected virtual void OnTriggerEnter( Collider collision )
	{
		ObjectCharacter player = collision.GetComponentInParent<ObjectBase>() as ObjectCharacter;
		bool isShotHit = false;
		// Invincible characters are skipped. Player ships take only enemy shots, and any other
		// character takes only shots from either player.
		if( player != null && !player.isInvincible )
		{
			if( (player is Player1) || (player is Player2) )
			{
				if( shotParent == Parent.Enemy )
				{
					isShotHit = true;
					player.HitShot( data, shotParent );
				}
			}
			else if( thisShotPlayer( shotParent ) )
			{
				isShotHit = true;
				player.HitShot( data, shotParent );
			}
		}

		if( !isShotHit )
		{
			// 弾に衝突したか
			ObjectShot objShot = collision.gameObject.GetComponent<ObjectShot>();
			// Any two different shot types can damage each other here, including the two player
			// sides. The damage is credited to this shot's type, and this shot is removed too.
			if( objShot != null && shotType != objShot.shotType && objShot.data.breakable.isBreakable )
			{
				objShot.Damage( data.commons.power, shotType );
				isShotHit = true;
			}
		}

		// 画面内の壁に衝突したか
		if( !isShotHit && collision.CompareTag("Wall") )
		{
			isShotHit = true;
		}

		if( isShotHit )
		{
			Delete();
		}
	}



	public void Damage( float power, ObjectShot.Parent _shotType )
	{
		// Unbreakable shots ignore damage. Example: life 3 and power 1 break the shot on the third
		// hit.
		if( !data.breakable.isBreakable ){ return; }
		life -= power;
		if( life <= 0.0f )
		{
			// アイテムドロップ
			if( data.breakable.dropItems != null )
			{
				Vector3 axis = ObjectItem.GetDropItemAxis( this );
				ObjectItem.CreateItemObject( data.breakable.dropItems, trans.position, axis );
			}

			Debug.Log( "Damage" + _shotType );
			// スコア加算
			if( data.breakable.score > 0 )
			{
				// Score goes only to a player side; damage from Enemy adds none.
				if( _shotType == Parent.Player1 )
				{
					PlayerInfo.p1_score += data.breakable.score;
				}
				if( _shotType == Parent.Player2 )
				{
					PlayerInfo.p2_score += data.breakable.score;
				}
			}

			// 爆発エフェクトID指定
			int effExplosionId = data.breakable.effExplosionId;
			// 指定されていないなら、デフォルト
			if( effExplosionId <= 0 )
			{
				// Ids of zero or less fall back to effect 20, so every broken shot calls an
				// explosion effect.
				effExplosionId = 20;
			}
			// 削除
			if( effExplosionId > 0 )
			{
				EffectManager.Call( effExplosionId, trans, false, Parent.Enemy );
			}
			this.Delete();
		}
	}
}
