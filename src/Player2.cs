/*
 * Second player's ship: it mirrors Player1 but uses player 2's PlayerInfo fields, input slot 2 and
 * the true side of the PlayerInfo and UI calls. Score, lives and option energy are stored in
 * PlayerInfo rather than on the object, and the stage counters are copied, changed and stored
 * back. Awake registers the first instance and destroys any later copy. Unlike Player1, it also
 * supplies its own bomb cost.
 */
using UnityEngine;

public class Player2 : ObjectPlayer<Player2> , IObjectPlayer
{
	private int player = 2;

	public override int score
	{
		get{ return PlayerInfo.p2_score; }
		protected set{ PlayerInfo.p2_score = value; }
	}
	public override int score_notShotDown
	{
		get{ return PlayerInfo.p2_score_notShotdown; }
		protected set{ PlayerInfo.p2_score_notShotdown = value; }
	}
	public override int optionEnergy
	{
		get{ return PlayerInfo.p2_bomb; }
		protected set
		{
			// Writes are clamped to the range 0 to bomb_max(true), so adding or spending energy
			// can never leave that range.
			PlayerInfo.p2_bomb = value;
			if( PlayerInfo.p2_bomb > PlayerInfo.bomb_max( true ) )
			{
				PlayerInfo.p2_bomb = PlayerInfo.bomb_max( true );
			}
			if( PlayerInfo.p2_bomb < 0 )
			{
				PlayerInfo.p2_bomb = 0;
			}
		}
	}
	public override int rest
	{
		get{ return PlayerInfo.p2_stamina; }
		set{ PlayerInfo.p2_stamina = value; }
	}
	/// <summary>
	/// Unlike Player1, this class replaces the base bomb cost with PlayerInfo.bomb_cost(true).
	/// </summary>
	protected override int bomb_cost{ get{ return PlayerInfo.bomb_cost( true ); } }
	public override ObjectShot.Parent shotParent
	{
		// Always reports Player2; assignments are ignored.
		get{ return ObjectShot.Parent.Player2; }
		set{ }
	}

	protected override void Awake()
	{
		base.Awake();

		if( ObjectPlayer<Player2>.instance == null )
		{
			ObjectPlayer<Player2>.instance = this;
			_isNotHoming = true;
		}
		else
		{
			Object.Destroy( gameObject );
			return;
		}
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// The slot is cleared only when this object holds it, so destroying a rejected duplicate
		// does not unregister the live ship.
		if( ObjectPlayer<Player2>.instance == this ){ ObjectPlayer<Player2>.instance = null; }
	}
	protected override void AddScore()				{ shooting.SCORE score = PlayerInfo.p2_stage_score; score.shotDown++; PlayerInfo.p2_stage_score = (score); }
	protected override void AddExplosionScore( int explosionAddScore )
	{
		PlayerInfo.p2_score += explosionAddScore;
	}
	protected override void SetupInit()
	{
		base.SetupInit();
		shotLevel = PlayerInfo.p2_shot_level;
		if( Rensaren.Singleton<PlayerUI>.Instance != null )
		{
			Rensaren.Singleton<PlayerUI>.Instance.Init( true );
		}
	}
	protected override void CreateOptionObject( ObjectOption option )
	{
		option.Init( this, optionData, parentShot );
	}
	protected override void AddOptionCnt()			{ shooting.SCORE score = PlayerInfo.p2_stage_score; score.optionCount++; PlayerInfo.p2_stage_score = (score); }
	protected override void OptionAtkCoolTime()
	{
		if( isAutoChargeOption )
		{
			// Auto-charge adds about bomb_start(true) per second, with each frame's step rounded
			// up: for example, 60 at a 0.02 s frame adds 2. It stops at bomb_start, and stops
			// immediately if energy is already at that level.
			if( optionEnergy < PlayerInfo.bomb_start( true ) )
			{
				optionEnergy += Mathf.CeilToInt( PlayerInfo.bomb_start( true ) * Time.deltaTime );
				if( optionEnergy >= PlayerInfo.bomb_start( true ) )
				{
					optionEnergy = PlayerInfo.bomb_start( true );
					isAutoChargeOption = false;
				}
			}
			else { isAutoChargeOption = false; }
		}
		if( Rensaren.Singleton<PlayerUI>.Instance != null )
		{
			Rensaren.Singleton<PlayerUI>.Instance.P2_Bomb_Cool = isCoolTimeOption;
		}
	}
	protected override void ItemGet( shooting.ITEM_PARAM item )	{ shooting.SCORE score = PlayerInfo.p2_stage_score; switch( item.type ) {
			case shooting.ItemType.PowerUp: score.getPowerCount++; break;
			case shooting.ItemType.OptionEnergyS: score.getEnergyCountS++; break;
			case shooting.ItemType.OptionEnergyL: score.getEnergyCountL++; break;
		} PlayerInfo.p2_stage_score = (score); }
	protected override void AddBreakDown(){ shooting.SCORE score = PlayerInfo.p2_stage_score; score.breakDown++; PlayerInfo.p2_stage_score = (score); }
	protected override void AddContinueCnt(){
		// After a continue, rest becomes the machine count less the ship in play, so 3 machines
		// give 2; score attack always sets 2.
		PlayerInfo.p2_stamina = OptionSetting.Instance.ownMachine - 1;
		if( PlayerInfo.scoreAttack ){ PlayerInfo.p2_stamina = 2; }
		shooting.SCORE score = PlayerInfo.p2_stage_score; score.continueCount++; PlayerInfo.p2_stage_score = (score); }
	protected override void BackupShotLevel(){ PlayerInfo.p2_shot_level = shotLevel; }

	protected override void GameOverPlayer(){
		Rensaren.Singleton<PlayerUI>.Instance.OpenGameOverUI( true );
	}

	protected override bool isShotKey()
	{
		// Input is blocked while the play field is missing or has cleared shots, while time is
		// paused, or while isItemGet is false; Comeback sets that flag to true.
		if( Rensaren.Singleton<PlayField>.Instance == null || Rensaren.Singleton<PlayField>.Instance.isShotSeared || Time.timeScale == 0.0f ){ return false; }
		if( !isItemGet ){ return false; }
		return InputApp.isShot( player );
	}
	protected override bool isTurnMarker()
	{
		if( Rensaren.Singleton<PlayField>.Instance == null || Rensaren.Singleton<PlayField>.Instance.isShotSeared || Time.timeScale == 0.0f ){ return false; }
		if( !isItemGet ){ return false; }
		return InputApp.isTurnMarker( player );
	}
	protected override bool isOption()
	{
		if( Rensaren.Singleton<PlayField>.Instance == null || Rensaren.Singleton<PlayField>.Instance.isShotSeared || Time.timeScale == 0.0f ){ return false; }
		if( !isItemGet ){ return false; }
		return InputApp.isOption( player );
	}
	protected override float GetPCMoveH(){ if( !isItemGet ){ return 0.0f; } return InputApp.GetPCMoveH( player ); }
	protected override float GetPCMoveV(){ if( !isItemGet ){ return 0.0f; } return InputApp.GetPCMoveV( player ); }

	/// 復活
	public override void Comeback( bool isAutoCharge = true )
	{
		// Rest below zero means no ship remains, for example 0 reduced to -1 by the Explosion
		// state, so the game-over UI opens in place of a respawn.
		if( rest < 0 )
		{
			Rensaren.Singleton<PlayerUI>.Instance.OpenGameOverUI( true );
			return;
		}

		isAutoChargeOption = isAutoCharge;
		// The ship is invincible for the comeback time and its comeback animation plays from the
		// first frame. The outline switched on here is turned off when the Comeback animator state
		// exits.
		Invincible( animData.invincibleTime.comeback, true );
		enableOutline = true;
		animator.Play( animData.animatorName.comeback, 0, 0.0f );
		isItemGet = true;
		// Player 2 is reported to enemies as index 1.
		EnemyParameter.OnPlayerDead( 1 );
	}
}
