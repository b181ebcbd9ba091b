/*
 * First player's ship: it binds the shared ObjectPlayer logic to player 1's static PlayerInfo
 * fields, input slot 1 and the player UI. Score, lives and option energy are read and written
 * through PlayerInfo, so their values live there and not on this object. Stage counters are
 * updated by copying the stage score, changing one counter and storing it back. Awake lets only
 * one instance register and destroys any later copy. In PlayerInfo and UI calls this class passes
 * false where Player2 passes true.
 */
using UnityEngine;

public class Player1 : ObjectPlayer<Player1> , IObjectPlayer
{
	private int player = 1;

	public override int score
	{
		get{ return PlayerInfo.p1_score; }
		protected set{ PlayerInfo.p1_score = value; }
	}
	public override int score_notShotDown
	{
		get{ return PlayerInfo.p1_score_notShotdown; }
		protected set{ PlayerInfo.p1_score_notShotdown = value; }
	}
	public override int optionEnergy
	{
		get{ return PlayerInfo.p1_bomb; }
		protected set
		{
			PlayerInfo.p1_bomb = value;
			// Every write is clamped to the range 0 to bomb_max(false), so callers may add or
			// subtract freely.
			if( PlayerInfo.p1_bomb > PlayerInfo.bomb_max( false ) )
			{
				PlayerInfo.p1_bomb = PlayerInfo.bomb_max( false );
			}
			if( PlayerInfo.p1_bomb < 0 )
			{
				PlayerInfo.p1_bomb = 0;
			}
		}
	}
	public override int rest
	{
		get{ return PlayerInfo.p1_stamina; }
		set{ PlayerInfo.p1_stamina = value; }
	}
	public override ObjectShot.Parent shotParent
	{
		// Always reports Player1; assignments are ignored.
		get{ return ObjectShot.Parent.Player1; }
		set{ }
	}

	protected override void Awake()
	{
		base.Awake();

		if( ObjectPlayer<Player1>.instance == null )
		{
			ObjectPlayer<Player1>.instance = this;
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
		// The slot is cleared only when this object is the registered one, so a destroyed
		// duplicate leaves the first instance in place.
		if( ObjectPlayer<Player1>.instance == this ){ ObjectPlayer<Player1>.instance = null; }
	}
	protected override void AddScore()				{ shooting.SCORE score = PlayerInfo.p1_stage_score; score.shotDown++; PlayerInfo.p1_stage_score = (score); }
	protected override void AddExplosionScore( int explosionAddScore )
	{
		PlayerInfo.p1_score += explosionAddScore;
	}
	protected override void SetupInit()
	{
		base.SetupInit();
		shotLevel = PlayerInfo.p1_shot_level;
		if( Rensaren.Singleton<PlayerUI>.Instance != null )
		{
			Rensaren.Singleton<PlayerUI>.Instance.Init( false );
		}
	}
	protected override void CreateOptionObject( ObjectOption option )
	{
		option.Init( this, optionData, parentShot );
	}
	protected override void AddOptionCnt(){	shooting.SCORE score = PlayerInfo.p1_stage_score; score.optionCount++; PlayerInfo.p1_stage_score = (score); }

	protected override void OptionAtkCoolTime()
	{
		// Auto-charge refills energy toward bomb_start at about bomb_start per second, rounding
		// each frame's step up: with bomb_start 100 and a 0.016 s frame, each step adds 2. It
		// stops on reaching bomb_start, and stops at once if energy is already there.
		if( isAutoChargeOption )
		{
			if( optionEnergy < PlayerInfo.bomb_start( false ) )
			{
				optionEnergy += Mathf.CeilToInt( PlayerInfo.bomb_start( false ) * Time.deltaTime );
				if( optionEnergy >= PlayerInfo.bomb_start( false ) )
				{
					optionEnergy = PlayerInfo.bomb_start( false );
					isAutoChargeOption = false;
				}
			}
			else { isAutoChargeOption = false; }
		}
		if( Rensaren.Singleton<PlayerUI>.Instance != null )
		{
			Rensaren.Singleton<PlayerUI>.Instance.P1_Bomb_Cool = isCoolTimeOption;
		}
	}
	protected override void ItemGet( shooting.ITEM_PARAM item )	{ shooting.SCORE score = PlayerInfo.p1_stage_score; switch( item.type ) {
			case shooting.ItemType.PowerUp: score.getPowerCount++; break;
			case shooting.ItemType.OptionEnergyS: score.getEnergyCountS++; break;
			case shooting.ItemType.OptionEnergyL: score.getEnergyCountL++; break;
		} PlayerInfo.p1_stage_score = (score); }
	protected override void AddBreakDown(){ shooting.SCORE score = PlayerInfo.p1_stage_score; score.breakDown++; PlayerInfo.p1_stage_score = (score); }
	protected override void AddContinueCnt(){
		// Lives after a continue are the machine count minus the ship in play, so 3 gives 2; score
		// attack always sets 2.
		PlayerInfo.p1_stamina = OptionSetting.Instance.ownMachine - 1;
		if( PlayerInfo.scoreAttack ){ PlayerInfo.p1_stamina = 2; }
		shooting.SCORE score = PlayerInfo.p1_stage_score; score.continueCount++; PlayerInfo.p1_stage_score = (score); }
	protected override void BackupShotLevel(){ PlayerInfo.p1_shot_level = shotLevel; }

	protected override void GameOverPlayer(){
		Rensaren.Singleton<PlayerUI>.Instance.OpenGameOverUI( false );
	}

	protected override bool isShotKey()
	{
		// Input is ignored while the play field is missing or has cleared shots, while time is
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
		// A negative rest means no ship is left, for example after the Explosion state dropped
		// rest from 0 to -1, so the game-over UI opens instead of a respawn.
		if( rest < 0 )
		{
			Rensaren.Singleton<PlayerUI>.Instance.OpenGameOverUI( false );
			return;
		}

		isAutoChargeOption = isAutoCharge;
		// The ship turns invincible for the comeback time and the comeback animation restarts from
		// its first frame. The outline set here is cleared when an animator state marked Comeback
		// exits.
		Invincible( animData.invincibleTime.comeback, true );
		enableOutline = true;
		animator.Play( animData.animatorName.comeback, 0, 0.0f );
		isItemGet = true;
		// Player 1 is reported to enemies as index 0.
		EnemyParameter.OnPlayerDead( 0 );
	}
}
