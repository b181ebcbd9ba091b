/*
 * Runs a boss's defeat sequence with set delays, object swaps and an optional stage advance, and
 * drives its leg, body and two arm Animators separately. Explosion and ExplosionOnly start nearly
 * the same coroutine. ExplosionOnly uses its own effect id, skips the score reward and camera
 * shake, and passes false as the last argument of the dead request. Each part plays a named state
 * forward from its start or backward from its end through a "direction" Animator float. Its pause
 * call toggles that float between 0 and the stored direction. Aimed bullets are held back while
 * either arm's guard object is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ST5Boss1st 用 BossParameter
/// </summary>
public class BossParameterST5Boss1st : BossParameterBase {

	[Header("爆破エフェクト → deadモーション再生までのディレイ")]
	public float delayAnimDead = 0.9f;

	[Header("爆発エフェクトの発生位置のずれ幅（オブジェクトから見た上方向のみ）")]
	public float upHeight = 30.0f;

	[Header("爆発後 ステージを強制進行させるか")]
	public bool isExplosionSkipStage = true;
	public bool isExplosionStopBossSE = true;
	public Animator legAnimator;
	public Animator BodyAnimator;
	public Animator leftArm;
	public Animator rightArm;
	[Tooltip("撃破された際に表示オブジェクトの切り替えを行いたいとき（大体、ST1のボス1st用）")]
	[Header("アクティブを切りたいオブジェクト")]
	public GameObject[] switchObject1;
	[Header("アクティブを入れたいオブジェクト")]
	public GameObject[] switchObject2;
	[Header("Switch Object の処理 → シーン状態の遷移までのディレイ")]
	public float delayNextScene;
	[Header("deadモーション再生後 AnimatorのEnableを切るか")]
	public bool isDisableDeadEnd;
	/// <summary>
	/// Pause flags, one per part. The Anim calls clear them, so a newly started animation is never
	/// paused.
	/// </summary>
	bool isLegPause;
	bool isBodyPause;
	bool isLeftArm;
	bool isRightArm;
	/// <summary>
	/// Last direction given to each part, restored when its pause is toggled off.
	/// </summary>
	float legDirection;
	float bodyDirection;
	float leftArmDirection;
	float rightArmDirection;

	[Header("deadモーションの終了を待たずに次の処理へ移動するか")]
	public bool isSkipDeadWait;

	[Header("爆破時にカメラシェイクを発生させるか")]
	public bool isCameraShakeInExplosion;

	Transform transEffExplosionParent;
	[Header("爆破エフェクトの親 Noneの場合は自身")]
	public Transform explosionEffParent;

	protected override void Awake(){
		base.Awake();
		//エフェクト用の親Object作成
		GameObject effObj = new GameObject(name + "_ExplosionParent");
		transEffExplosionParent = effObj.transform;
		transEffExplosionParent.SetParent(trans.parent);
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if(transEffExplosionParent != null){
			Destroy(transEffExplosionParent.gameObject);
		}
	}

	//爆発
	public override void Explosion () {
		// isExplosion is set inside the coroutine before its first yield, so a second call in the
		// same frame already returns here.
		if ( isExplosion ) { return; }
		StartCoroutine(IEExplosion());
	}

	[Header("爆発エフェクトの発生位置のずらし幅")]
	public GameObject shiftWidth;
	public int explosionOnlyEffectID;
	[Header("")]
	public GameObject explosionDisableLeftArm;
	public GameObject explosionDisableRightArm;

	IEnumerator IEExplosion () {
		if ( isExplosionStopBossSE ) {
			SoundManager.StopBossSE ( "ALL DELETE SE" );
		}
		isExplosion = true;
		// Sub weapons are exploded with item drops turned off, and only when
		// isSubTogetherExplosion is set.
		if ( subWeaponS != null && subWeaponS.Length > 0 && isSubTogetherExplosion ) {
			for ( int i = 0 ; i < subWeaponS.Length ; i++ ) {
				subWeaponS[i].enableItemDrop = false;
				subWeaponS[i].Explosion ();
			}
		}

		// Bullets are cleared only when the stage will be advanced at the end.
		if ( isExplosionSkipStage ) {
			s_manager.ClearBullet ( false, true );
		}

		PlayMeshEffectDefault();

		// 撃破報酬スコア
		if ( explosionAddScore > 0 ) {
			if ( ObjectPlayer<Player1>.instance != null && life < 0.1f ) {
				PlayerInfo.p1_score += explosionAddScore;
			}
			if ( ObjectPlayer<Player2>.instance != null && life < 0.1f ) {
				PlayerInfo.p2_score += explosionAddScore;
			}
		}

		if ( ModelMove ) { ModelMove.Pause(); }

		// With shiftWidth, the effect is offset by the vector from the effect parent to that
		// object. For example, parent at (0,0,0) and shiftWidth at (5,20,0) gives (5,20,0).
		// Otherwise the float upHeight is passed.
		if(shiftWidth != null){
			EffectManager.CallWithBoss ( explosionEffId, transEffExplosionParent, shiftWidth.transform.position - transEffExplosionParent.transform.position, true );
		}else{
			EffectManager.CallWithBoss ( explosionEffId, transEffExplosionParent, upHeight, true );
		}
		Invincible ( float.MaxValue, false );

		if(isCameraShakeInExplosion && Rensaren.Singleton<CameraRect>.Instance != null){
			Rensaren.Singleton<CameraRect>.Instance.PlayShake(2.0f, 0.75f, 0.01f);
		}

		yield return new WaitForSeconds ( delayAnimDead );
		// Nullable because no state is read when ModelMotion is missing. It is only read back when
		// ModelMotion exists and dead was accepted.
		AnimatorStateInfo? motionInfo = null;
		bool isDeadMotion = false;
		if ( ModelMotion ) {
			motionInfo = ModelMotion.getAnimatorStateInfo;
			isDeadMotion = ModelMotion.AnimatorAnim ( 0, "dead", true, true);
		}
		if(!isSkipDeadWait){
			if ( ModelMotion && isDeadMotion ) {
				// Waits until the Animator has left the state read before the dead request and is
				// playing, then until the animation ends. isSkipDeadWait skips both loops.
				while ( motionInfo.Value.fullPathHash == ModelMotion.getAnimatorStateInfo.fullPathHash || !ModelMotion.isPlay ) {
					yield return null;
				}
				while ( ModelMotion.isAnimation ) {
					yield return null;
				}
			}
		}
		// Runs after that wait, or right after the dead request when isSkipDeadWait is set.
		if ( isDisableDeadEnd ) {
			if ( ModelMotion ) {
				ModelMotion.AnimatorDisable ();
			}
			if ( ModelMove ) {
				ModelMove.AnimatorDisable ();
			}
		}

		if ( ModelTurret ) {
			ModelTurret.GetAnimator.enabled = false;
		}

		// The object swaps happen after the dead motion. delayNextScene seconds then pass before
		// the blasting object and the stage change.
		if(switchObject1 != null && switchObject1.Length > 0){
			for(int i=0; i<switchObject1.Length; ++i){
				if(switchObject1[i] != null){
					switchObject1[i].SetActive(false);
				}
			}
		}
		if(switchObject2 != null && switchObject2.Length > 0){
			for(int i=0; i<switchObject2.Length; ++i){
				if(switchObject2[i] != null){
					switchObject2[i].SetActive(true);
				}
			}
		}

		yield return new WaitForSeconds(delayNextScene);

		if ( blasting ) {
			blasting.transform.SetParent ( null );
			blasting.SetActive ( true );
			gameObject.transform.GetChild(0).gameObject.SetActive ( false );

			for ( int i = 0 ; i < ExplosionHideObj.Length ;i++ ) {
				ExplosionHideObj[i].SetActive ( false );
			}
			yield return new WaitForSeconds ( 1.5f );
		}

		// Without a stage advance, the boss only deactivates itself.
		if ( isExplosionSkipStage ) {
			s_manager.SeekStage();
		}else{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shares isExplosion with Explosion, so only one of the two sequences can run.
	/// </summary>
	public void ExplosionOnly () {
		if ( isExplosion ) { return; }
		StartCoroutine(IEExplosionOnly());
	}

	IEnumerator IEExplosionOnly () {
		if ( isExplosionStopBossSE ) {
			SoundManager.StopBossSE ( "ALL DELETE SE" );
		}
		isExplosion = true;
		if ( subWeaponS != null && subWeaponS.Length > 0 && isSubTogetherExplosion ) {
			for ( int i = 0 ; i < subWeaponS.Length ; i++ ) {
				subWeaponS[i].enableItemDrop = false;
				subWeaponS[i].Explosion ();
			}
		}

		if ( isExplosionSkipStage ) {
			s_manager.ClearBullet ( false, true );
		}

		PlayMeshEffectDefault();

		if ( ModelMove ) { ModelMove.Pause(); }

		if(shiftWidth != null){
			EffectManager.CallWithBoss ( explosionOnlyEffectID, transEffExplosionParent, shiftWidth.transform.position - transEffExplosionParent.transform.position, true );
		}else{
			EffectManager.CallWithBoss ( explosionOnlyEffectID, transEffExplosionParent, upHeight, true );
		}
		Invincible ( float.MaxValue, false );

		yield return new WaitForSeconds ( delayAnimDead );
		AnimatorStateInfo? motionInfo = null;
		bool isDeadMotion = false;
		if ( ModelMotion ) {
			motionInfo = ModelMotion.getAnimatorStateInfo;
			isDeadMotion = ModelMotion.AnimatorAnim ( 0, "dead", true, false );
		}
		if(!isSkipDeadWait){
			if ( ModelMotion && isDeadMotion ) {
				while ( motionInfo.Value.fullPathHash == ModelMotion.getAnimatorStateInfo.fullPathHash || !ModelMotion.isPlay ) {
					yield return null;
				}
				while ( ModelMotion.isAnimation ) {
					yield return null;
				}
			}
		}
		if ( isDisableDeadEnd ) {
			if ( ModelMotion ) {
				ModelMotion.AnimatorDisable ();
			}
			if ( ModelMove ) {
				ModelMove.AnimatorDisable ();
			}
		}

		if ( ModelTurret ) {
			ModelTurret.GetAnimator.enabled = false;
		}

		if(switchObject1 != null && switchObject1.Length > 0){
			for(int i=0; i<switchObject1.Length; ++i){
				if(switchObject1[i] != null){
					switchObject1[i].SetActive(false);
				}
			}
		}
		if(switchObject2 != null && switchObject2.Length > 0){
			for(int i=0; i<switchObject2.Length; ++i){
				if(switchObject2[i] != null){
					switchObject2[i].SetActive(true);
				}
			}
		}

		yield return new WaitForSeconds(delayNextScene);

		if ( blasting ) {
			blasting.transform.SetParent ( null );
			blasting.SetActive ( true );
			gameObject.transform.GetChild(0).gameObject.SetActive ( false );

			for ( int i = 0 ; i < ExplosionHideObj.Length ;i++ ) {
				ExplosionHideObj[i].SetActive ( false );
			}
			yield return new WaitForSeconds ( 1.5f );
		}

		if ( isExplosionSkipStage ) {
			s_manager.SeekStage();
		}else{
			gameObject.SetActive(false);
		}
	}



	//-------------------------アームいろいろ---------------------------

	public void ST5LegAnim(string animName) {
		if ( isExplosion ) { return; }
		// Forward playback from normalized time 0. The direction is stored so that a later unpause
		// can restore it.
		legDirection = 1.0f;
		if ( isLegPause ) { isLegPause = false; }
		StartCoroutine( IEPlayAnimation( legAnimator ,animName, legDirection,0.0f));
	}

	public void ST5LegAnimR(string animName) {
		if ( isExplosion ) { return; }
		// Reverse playback: direction -1, starting at normalized time 1, the end of the state.
		legDirection = -1.0f;
		if ( isLegPause ) { isLegPause = false; }
		StartCoroutine( IEPlayAnimation( legAnimator ,animName, legDirection,1.0f));
	}

	/// <summary>
	/// The first call sets direction to 0 and the next restores the stored direction. Unlike the
	/// Anim calls, it still runs after the explosion.
	/// </summary>
	public void ST5LegPause() {
		if ( isLegPause ) {
			isLegPause = false;
			legAnimator.SetFloat("direction",legDirection);
		}
		else {
			isLegPause = true;
			legAnimator.SetFloat("direction",0.0f);
		}
	}

	public void ST5BodyAnim(string animName) {
		if ( isExplosion ) { return; }
		bodyDirection = 1.0f;
		if ( isBodyPause ) { isBodyPause = false; }
		StartCoroutine( IEPlayAnimation( BodyAnimator ,animName, bodyDirection,0.0f));
	}

	public void ST5BodyAnimR(string animName) {
		if ( isExplosion ) { return; }
		bodyDirection = -1.0f;
		if ( isBodyPause ) { isBodyPause = false; }
		StartCoroutine( IEPlayAnimation( BodyAnimator ,animName, bodyDirection,1.0f));
	}

	public void ST5BodyPause() {
		if ( isBodyPause ) {
			isBodyPause = false;
			BodyAnimator.SetFloat("direction",bodyDirection);
		}
		else {
			isBodyPause = true;
			BodyAnimator.SetFloat("direction",0.0f);
		}
	}

	/// <summary>
	/// The arms follow the leg's pattern, with isLeftArm and isRightArm as their pause flags.
	/// </summary>
	public void ST5LeftArmAnim(string animName) {
		if ( isExplosion ) { return; }
		leftArmDirection = 1.0f;
		if ( isLeftArm ) { isLeftArm = false; }
		StartCoroutine( IEPlayAnimation( leftArm ,animName, leftArmDirection,0.0f));
	}

	public void ST5LeftArmAnimR(string animName) {
		if ( isExplosion ) { return; }
		leftArmDirection = -1.0f;
		if ( isLeftArm ) { isLeftArm = false; }
		StartCoroutine( IEPlayAnimation( leftArm ,animName, leftArmDirection,1.0f));
	}

	public void ST5LeftArmPause() {
		if ( isLeftArm ) {
			isLeftArm = false;
			leftArm.SetFloat ( "direction", leftArmDirection );
		}
		else {
			isLeftArm = true;
			leftArm.SetFloat ( "direction", 0.0f );
		}
	}

	public void ST5RightArmAnim(string animName) {
		if ( isExplosion ) { return; }
		rightArmDirection = 1.0f;
		if ( isRightArm ) { isRightArm = false; }
		StartCoroutine( IEPlayAnimation( rightArm ,animName, rightArmDirection,0.0f));
	}

	public void ST5RightArmAnimR(string animName) {
		if ( isExplosion ) { return; }
		rightArmDirection = -1.0f;
		if ( isRightArm ) { isRightArm = false; }
		StartCoroutine( IEPlayAnimation( rightArm ,animName, rightArmDirection,1.0f));
	}

	public void ST5RightArmPause() {
		if ( isRightArm ) {
			isRightArm = false;
			rightArm.SetFloat ( "direction", rightArmDirection );
		}
		else {
			isRightArm = true;
			rightArm.SetFloat ( "direction", 0.0f );
		}
	}

	/// <summary>
	/// Starts both arms forward on the same state name in the same frame.
	/// </summary>
	public void ST5ArmsAnim(string animName) {
		ST5LeftArmAnim(animName);
		ST5RightArmAnim(animName);
	}

	public void STArmsAnimR(string animName) {
		ST5LeftArmAnimR(animName);
		ST5RightArmAnimR(animName);
	}

	/// <summary>
	/// Each arm toggles its own flag. If only one arm was paused, this call unpauses it and pauses
	/// the other.
	/// </summary>
	public void ST5ArmsPause() {
		ST5LeftArmPause();
		ST5RightArmPause();
	}

	/// <summary>
	/// Sets the direction first and calls Play one frame later at normalized time seek. Callers
	/// passing 1 therefore start reversed playback at the end of the state.
	/// </summary>
	IEnumerator IEPlayAnimation(Animator anim ,string animName ,float direction ,float seek) {
		anim.SetFloat ( "direction", direction );
		yield return null;
		anim.Play ( animName, 0, seek );
	}

	//		サブウエポンを優先的に狙うように
	public void ST5SubWeaponCheckShot ( int bulletID ) {
		// A missing guard object counts as inactive. The bullet fires only when no assigned guard
		// is active; for example, left switched off but right still active blocks the shot.
		if ( ( explosionDisableLeftArm != null && explosionDisableLeftArm.activeSelf ) || ( explosionDisableRightArm != null && explosionDisableRightArm.activeSelf ) ) {
			return;
		}

		CallBullet ( bulletID );
	}

	//撃破モードへ
	public void ST5SubExplosionLeftArm () {
		// Switching this guard off lets ST5SubWeaponCheckShot fire once the other arm's guard is
		// also off or missing.
		if ( explosionDisableLeftArm != null ) {
			explosionDisableLeftArm.SetActive ( false );
		}
	}

	public void ST5SubExplosionRightArm () {
		if ( explosionDisableRightArm != null ) {
			explosionDisableRightArm.SetActive ( false );
		}
	}
}
