/*
 * Runs a boss enemy's life pool and its death sequence in a Unity scene. Awake folds the life of
 * sub-weapons flagged isMixLife into lifeMax and life, switches off the colliders, and builds a
 * helper transform that later holds the explosion effect. Update runs only after entry has
 * finished and while life is above zero. It drains life by the sub-weapons' losses, starts
 * Explosion below 0.1 and latches isTransformer. It also drives the turrets and applies any
 * per-frame move offset set by the MoveAnimationCall methods. Explosion and ExplosionOnly start
 * near-identical coroutines that stop parts, play the effect, wait on the "dead" motion and then
 * advance the stage or deactivate the boss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossParameter : BossParameterBase
{	//============================ メンバ変数 ================================================


	//======================================================================================
	/// <summary>
	/// Updateメソッド
	/// </summary>
	//======================================================================================
	void Update()
	{
		// Until isEndEntry is set (Awake clears it), or once life is zero or below, the boss does
		// nothing each frame: no damage, no turret updates and no move offset.
		if(!this.isEndEntry || life <= 0){ return; }
				
		if(subWeaponS != null && subWeaponS.Length > 0){
			for(int i = 0; i < subWeaponS.Length; i++){
				// Only isMixLife parts feed the boss's pool, the same parts whose life Awake added
				// to lifeMax. Whatever minusLift returns is subtracted every frame.
				if(subWeaponS[i].isMixLife){
					life -= subWeaponS[i].minusLift();
				}
			}

			// A threshold of 0.1 rather than 0 counts a small float remainder as destroyed; for
			// example, life 0.05 starts Explosion. This check sits inside the sub-weapon branch,
			// so bosses without sub-weapons never reach it here. Repeat calls on later frames
			// return at once through the isExplosion guard.
			if(life < 0.1f){
				Explosion();
			}
		}

		// Latches once life falls under the Transformer threshold; for example, with Transformer
		// 500, life 499 sets it. Nothing here clears it again.
		if(life < Transformer && !isTransformer){
			isTransformer = true;
		}

		for(int i = 0; i < turretList.Length;i++){
			// The second argument is true only while the boss is not exploding. Because Update
			// returns at life 0 or below, turrets stop being updated once life is gone.
			turretList[i].UpdateTurret(lookObj, (this.isEndEntry && !this.isExplosion), false);
		}

		if(isMoveAnimationCallPlay){
			// The offset is added every frame, so it is a per-frame step, not a target; for
			// example, (0, 0.5, 0) at 60 frames per second moves the boss 30 units up each second.
			// Both PlayMove and PlayPoint are handled the same way here.
			this.gameObject.transform.localPosition += moveAnimationCallPos;
		}
	}

	//=============================================================================
	/// <summary>
	/// AnimatorCall ムーブ系メンバ
	/// </summary>
	//=============================================================================
	private enum MoveAnimationMoveType{ None, Addtive, Moveing}

	//=============================================================================
	/// <summary>
	/// Awakeメソッド
	/// </summary>
	//=============================================================================
	protected override void Awake()
	{
		// The base Awake runs first, before this code reads subWeaponS, lifeMax, ColloderList and
		// trans.
		base.Awake();

		this.isEndEntry  = false;
		this.isExplosion = false;

		if(this.subWeaponS != null && this.subWeaponS.Length > 0){
			float all = 0;
			for(int i = 0; i < this.subWeaponS.Length; i++){
				if(this.subWeaponS[i].isMixLife){
					all += this.subWeaponS[i].GetLife();
				}
			}

			// Chained assignment: lifeMax grows by the parts' total and life is set to the new
			// lifeMax. For example, lifeMax 1000 with mixed parts of 200 and 300 gives lifeMax
			// 1500 and life 1500. Without sub-weapons, life is left as the base class set it.
			life = lifeMax += all;
		}

		if(ColloderList != null && ColloderList.Length > 0){
			for(int i = 0; i < ColloderList.Length; i++){
				// Colliders start disabled; nothing in this class turns them back on.
				ColloderList[i].enabled = false;
			}
		}

		// The helper is parented to the boss's parent, not the boss. When the boss is set inactive
		// at the end of the death sequence, effects under this helper stay active.
		GameObject g = new GameObject(this.name + "_ExplosionParent");
		transEffExplosionParent = g.transform;
		transEffExplosionParent.SetParent(this.trans.parent);
	}

	//============================================================================
	/// <summary>
	/// OnDestroyメソッド
	/// </summary>
	//============================================================================
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// The helper is not a child of the boss, so Unity would not destroy it along with the
		// boss; it is removed here by hand.
		if(transEffExplosionParent != null){
			Destroy(transEffExplosionParent.gameObject);
		}
	}

	//==============================================================================
	/// <summary>
	/// Explosionメソッド
	/// </summary>
	//==============================================================================
	public override void Explosion()
	{
		// StartCoroutine runs the coroutine up to its first yield straight away, so isExplosion is
		// already true when this call returns. A second call in the same frame is then blocked.
		if(isExplosion){ return; }

		StartCoroutine(this.IEExplosion());
	}

	//==============================================================================
	/// <summary>
	/// IEExplosionメソッド
	/// </summary>
	//==============================================================================
	private IEnumerator IEExplosion()
	{
		if(isExplosionStopBossSE){
			SoundManager.StopBossSE("ALL DELETE SE"); // 再生中のボスSEをすべて停止
		}

		// Set before any yield, which is what makes the guards in Explosion and ExplosionOnly
		// hold.
		this.isExplosion = true;

		// subWeapon爆発
		if(subWeaponS != null && subWeaponS.Length > 0 && this.isSubTogetherExplosion){
			for(int i = 0; i < subWeaponS.Length; i++){
				subWeaponS[i].enableItemDrop = false;	// 各サブパーツが持っている落ちるアイテムを殺す
				subWeaponS[i].Explosion();
			}
		}
		// タレット停止
		for(int i = 0; i < turretList.Length; i++){
			turretList[i].ExplostionTurretStop();
		}
		if(opManager != null){
			opManager.Stop();
		}
		// The same flag later decides between SeekStage and deactivation at the end of the
		// coroutine.
		if(isExplosionSkipStage){
			// 弾消し
			s_manager.ClearBullet(false, true);
		}

		PlayMeshEffectDefault();

		// Score is only awarded when life has actually been drained. For example, with
		// explosionAddScore 5000 and both players present, each player gains 5000; a call made
		// while life is still above 0.1 awards nothing.
		if(explosionAddScore > 0 && life < 0.1f){
			if(ObjectPlayer<Player1>.instance != null){	// プレイヤーがいるなら
				PlayerInfo.p1_score += explosionAddScore;
			}
			if(ObjectPlayer<Player2>.instance != null){
				PlayerInfo.p2_score += explosionAddScore;
			}
		}

		if(this.ModelMove != null){
			this.ModelMove.Pause();
		}

		// The helper copies the boss's current pose on every explosion, so the effect spawns where
		// the boss is now and with its orientation.
		transEffExplosionParent.position = trans.position;
		transEffExplosionParent.rotation = trans.rotation;
		transEffExplosionParent.localScale = trans.localScale;
		// エフェクト表示
		if(shiftWidth != null){
			// The offset passed is the world-space vector from the helper to the shiftWidth
			// object; without one, upHeight is passed instead.
			EffectManager.CallWithBoss(explosionEffId, transEffExplosionParent, shiftWidth.transform.position - transEffExplosionParent.transform.position, withEffExplosionRotation);
		}else{
			EffectManager.CallWithBoss(explosionEffId, transEffExplosionParent, upHeight, withEffExplosionRotation);
		}

		Invincible(float.MaxValue, false);

		// アイテム出す
		if(enableItemDrop){
			ObjectItemDrop itemDrop = this.GetComponent<ObjectItemDrop>();
			if(itemDrop != null){
				itemDrop.ItemDrop(this);
			}
		}

		if(multObjectItem != null && multObjectItem.Length != 0){
			for(int i = 0; i < multObjectItem.Length; i++){
				multObjectItem[i].ItemDrop();
			}
		}

		// This runs only when the option is on and a CameraRect singleton exists.
		if(isCameraShakeInExplosion && Rensaren.Singleton<CameraRect>.Instance != null){
			Rensaren.Singleton<CameraRect>.Instance.PlayShake(2f, 0.75f, 0.01f);
		}

		yield return new WaitForSeconds(delayAnimDead);	// 爆発サウンド直後のボス消滅をちょっと遅らせる
		// The extra frame comes after the configured delay and before the dead motion is
		// requested.
		yield return null;

		// Cleared before the dead motion starts, so a value left over from earlier cannot skip the
		// isFunctionWait loop; this class never sets it to true.
		isDeadFuncrionEnd = false;

		if(this.ModelMove != null){
			this.ModelMove.AnimatorAnim(0, "dead", true, true);
		}

		// ファンクションエンドを待つのは移動系モーションのみ
        AnimatorStateInfo? motionInfo = null;
		// Defaults to true, but it only matters when ModelMotion exists.
		bool working = true;
        if (this.ModelMotion != null){
            // The current state is captured before "dead" is requested, so the loop below can tell
            // when the animator has actually moved to a new state.
            motionInfo = this.ModelMotion.getAnimatorStateInfo;
            working = this.ModelMotion.AnimatorAnim(0, "dead", true, true);
        }

        if(!isSkipDeadWait){
            if (ModelMotion != null && motionInfo != null && working){
                // The first loop waits until the state hash differs from the captured one and the
                // motion is playing, meaning "dead" has begun. The second loop then waits for it
                // to finish. This is skipped if AnimatorAnim reported false.
                while (motionInfo?.fullPathHash == this.ModelMotion.getAnimatorStateInfo.fullPathHash || !this.ModelMotion.isPlay){
                    yield return null;
                }

                while (this.ModelMotion.isAnimation){
                    yield return null;
                }
            }
        }

        // This can wait without limit; it ends only when something outside this class sets
        // isDeadFuncrionEnd.
        if (isFunctionWait){
            while (!isDeadFuncrionEnd){
                yield return null;
            }   
        }

		// ファンクションエンド待ち後のモーション停止エフェクトの呼び出し
		if(isDisableDeadEnd){
			// Three end-of-frame waits let the last pose of the dead motion be applied before the
			// animators are disabled.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			if(this.ModelMotion != null){
				this.ModelMotion.AnimatorDisable();
			}
			if(this.ModelMove != null){
				this.ModelMove.AnimatorDisable();
			}
		}

		// 砲台のアニメーションは確実に止める
        if (this.ModelTurret != null){
            // The turret animator is disabled whether or not isDisableDeadEnd is set.
            this.ModelTurret.GetAnimator.enabled = false;
        }

		AnimatorCallSwitchObject();	// 表示切替のモーションを呼ぶ

		if(isDisableObjectDeadEndFast){
			// GetChild(0) takes the first child of the boss. This fast path hides it before
			// delayNextScene, then waits a further 1.5 seconds.
			this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
			yield return new WaitForSeconds(1.5f);
		}
		yield return new WaitForSeconds(delayNextScene);
		if(blasting != null){ // 爆発瞬間にモデルの非表示のみを行う処理をコール // 撃破の際に原子爆弾を見せるオプション
			// blasting is detached first, so it stays visible when the boss and its children are
			// later deactivated.
			blasting.transform.SetParent(null);
			blasting.SetActive(true);
			this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
			for(int i = 0; i < ExplosionHideObj.Length; i++){
				ExplosionHideObj[i].SetActive(false);
			}
			yield return new WaitForSeconds(1.5f);
		}
		// Skipped when the fast path already hid the child, so the 1.5-second wait is not paid
		// twice.
		if(isDisableObjectDeadEnd && !isDisableObjectDeadEndFast){ // Switch Object View2のオブジェクト消しよりも速く、ほかのオブジェクト表示・非表示を行いたいときは false
			this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
			yield return new WaitForSeconds(1.5f);
		}

		// With isExplosionSkipStage the boss object is left active and the stage manager advances;
		// otherwise the boss is only deactivated.
		if(isExplosionSkipStage){ // ステージを返さずにボスを破壊するタイプ // game_main 側で退場をせずに、コールバックで上限になったら遷移
			s_manager.SeekStage();
		}else{
			this.gameObject.SetActive(false);
		}
	}

	#region 爆発エフェクトで基本爆発
	//==============================================================================
	/// <summary>
	/// ExplosionOnlyメソッド
	/// </summary>
	//==============================================================================
	public void ExplosionOnly()
	{
		if(isExplosion){ return; }

		// The field is zeroed for good, so any later explosion of this boss also awards no score.
		explosionAddScore = 0;	// 爆発時のスコア取得は行わない

		StartCoroutine(IEExplosionOnly());
	}

	//==============================================================================
	/// <summary>
	/// IEExplosionOnlyメソッド
	/// </summary>
	//==============================================================================
	private IEnumerator IEExplosionOnly()
	{
		// Unlike IEExplosion, this version does not stop boss sounds, award score, drop items or
		// shake the camera. It also calls ExplosionOnly on sub-weapons, uses
		// explosionOnlyEffectID, and passes false as the last AnimatorAnim argument.
		this.isExplosion = true;

		// subWeapon爆発
		if(subWeaponS != null && subWeaponS.Length > 0 && this.isSubTogetherExplosion){
			for(int i = 0; i < subWeaponS.Length; i++){
				subWeaponS[i].enableItemDrop = false;	// 各サブパーツが持っている落ちるアイテムを殺す
				subWeaponS[i].ExplosionOnly();
			}
		}
		// タレット停止
		for(int i = 0; i < turretList.Length; i++){
			turretList[i].ExplostionTurretStop();
		}
		if(opManager != null){
			opManager.Stop();
		}
		if(isExplosionSkipStage){
			// 弾消し
			s_manager.ClearBullet(false, true);
		}

		PlayMeshEffectDefault();

		if(this.ModelMove != null){
			this.ModelMove.Pause();
		}

		transEffExplosionParent.position = trans.position;
		transEffExplosionParent.rotation = trans.rotation;
		transEffExplosionParent.localScale = trans.localScale;
		// エフェクト表示
		if(shiftWidth != null){
			EffectManager.CallWithBoss(explosionOnlyEffectID, transEffExplosionParent, shiftWidth.transform.position - transEffExplosionParent.transform.position, withEffExplosionRotation);
		}else{
			EffectManager.CallWithBoss(explosionOnlyEffectID, transEffExplosionParent, upHeight, withEffExplosionRotation);
		}

		Invincible(float.MaxValue, false);

		yield return new WaitForSeconds(delayAnimDead);	// 爆発サウンド直後のボス消滅をちょっと遅らせる
		yield return null;

		isDeadFuncrionEnd = false;

		if(this.ModelMove != null){
			this.ModelMove.AnimatorAnim(0, "dead", true, false);
		}

		// ファンクションエンドを待つのは移動系モーションのみ
        AnimatorStateInfo? motionInfo = null;
		bool working = true;
        if (this.ModelMotion != null){
            motionInfo = this.ModelMotion.getAnimatorStateInfo;
            working = this.ModelMotion.AnimatorAnim(0, "dead", true, false);
        }

        if(!isSkipDeadWait){
            if (ModelMotion != null && motionInfo != null && working){
                while (motionInfo?.fullPathHash == this.ModelMotion.getAnimatorStateInfo.fullPathHash || !this.ModelMotion.isPlay){
                    yield return null;
                }

                while (this.ModelMotion.isAnimation){
                    yield return null;
                }
            }
        }

        if (isFunctionWait){
            while (!isDeadFuncrionEnd){
                yield return null;
            }   
        }

		// ファンクションエンド待ち後のモーション停止エフェクトの呼び出し
		if(isDisableDeadEnd){
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			if(this.ModelMotion != null){
				this.ModelMotion.AnimatorDisable();
			}
			if(this.ModelMove != null){
				this.ModelMove.AnimatorDisable();
			}
		}

		// 砲台のアニメーションは確実に止める
        if (this.ModelTurret != null){
            this.ModelTurret.GetAnimator.enabled = false;
        }

		AnimatorCallSwitchObject();	// 表示切替のモーションを呼ぶ

		if(isDisableObjectDeadEndFast){
			this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
			yield return new WaitForSeconds(1.5f);
		}
		yield return new WaitForSeconds(delayNextScene);
		if(blasting != null){ // 爆発瞬間にモデルの非表示のみを行う処理をコール // 撃破の際に原子爆弾を見せるオプション
			blasting.transform.SetParent(null);
			blasting.SetActive(true);
			this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
			for(int i = 0; i < ExplosionHideObj.Length; i++){
				ExplosionHideObj[i].SetActive(false);
			}
			yield return new WaitForSeconds(1.5f);
		}
		if(isDisableObjectDeadEnd && !isDisableObjectDeadEndFast){ // Switch Object View2のオブジェクト消しよりも速く、ほかのオブジェクト表示・非表示を行いたいときは false
			this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
			yield return new WaitForSeconds(1.5f);
		}

		if(isExplosionSkipStage){ // ステージを返さずにボスを破壊するタイプ // game_main 側で退場をせずに、コールバックで上限になったら遷移
			s_manager.SeekStage();
		}else{
			this.gameObject.SetActive(false);
		}
	}
	#endregion

	//==============================================================================
	/// <summary>
	/// AnimatorCallPauseメソッド
	/// </summary>
	//==============================================================================
	public void AnimatorCallPause(float time = 0)
	{
		// Pauses every animator part that exists.
		if(this.ModelMotion != null){
			this.ModelMotion.Pause();
		}
		if(this.ModelMove != null){
			this.ModelMove.Pause();
		}
		if(this.ModelTurret != null){
			this.ModelTurret.Pause();
		}
	}

	//==============================================================================
	/// <summary>
	/// AnimatorCallSwitchObjectメソッド
	/// ・終了時、ボスの瞬間移動演出用
	/// </summary>
	//==============================================================================
	public void AnimatorCallSwitchObject()
	{
			// Hiding runs before showing and null entries are skipped, so one object listed in
			// both arrays ends up active.
			if(switchObject1 != null && switchObject1.Length > 0){
				for(int i = 0; i < switchObject1.Length; i++){
					if(switchObject1[i] != null){
						switchObject1[i].SetActive(false);
					}
				}
			}
			if(switchObject2 != null && switchObject2.Length > 0){
				for(int i = 0; i < switchObject2.Length; i++){
					if(switchObject2[i] != null){
						switchObject2[i].SetActive(true);
					}
				}
			}
	}

	//============================================================================
	/// =============<<始まり地点が0の + の移動>>=================================
	/// <summary>
	/// MoveAnimationCall_PlayMoveメソッド
	/// ・始まり地点が[0, 0, 0]の移動モーション用
	/// </summary>
	//============================================================================
	public void MoveAnimationCall_PlayMove(Vector3 pos)
	{
		// PlayMove and PlayPoint differ only in the mamt value they store. Both start the
		// per-frame offset that Update applies.
		mamt = BossParameter.MoveAnimationMoveType.Addtive;
		this.isMoveAnimationCallPlay = true;
		this.moveAnimationCallPos = pos;
	}
	//============================================================================
	/// <summary>=============<<始まり地点が違う += の移動>>=================================
	/// MoveAnimationCall_PlayPointメソッド
	/// ・始まり地点が[0, 0, 0]以外の移動モーション用
	/// </summary>
	//============================================================================
	public void MoveAnimationCall_PlayPoint(Vector3 pos)
	{
		mamt = BossParameter.MoveAnimationMoveType.Moveing;
		this.isMoveAnimationCallPlay = true;
		this.moveAnimationCallPos = pos;
	}
	//============================================================================
	/// <summary>================================================================
	/// MoveAnimationCall_StopPlayメソッド
	/// ・ムーブアニメーションのストップ
	/// </summary>
	//============================================================================
	public void MoveAnimationCall_StopMove()
	{
		// The boss stays wherever the offset last left it; the offset itself is kept until the
		// next play call.
		this.isMoveAnimationCallPlay = false;
	}
	//============================================================================
	/// <summary>
	/// MoveAnimationCall_PauseMoveメソッド
	/// ・ムーブアニメーションをストップさせる機能
	/// </summary>
	//============================================================================
	public void MoveAnimationCall_PauseMove(float PauseWait)
	{
		// Does nothing unless a move is playing; otherwise it stops the offset and pauses
		// ModelMove.
		if(isMoveAnimationCallPlay){
			isMoveAnimationCallPlay = false;

			if(this.ModelMove != null){
				this.ModelMove.Pause();
			}
		}
	}
	private IEnumerator IEMoveAnimationCall_PauseMove(float PauseWait)
	{
		yield return new WaitForSeconds(PauseWait);
	}

	//============================================================================
	/// <summary>
	/// MoveAnimationCall_Shotメソッド
	///・ムーブアニメーションのショットモーション
	/// </summary>
	//============================================================================
	public void MoveAnimationCall_Shot(string str)
	{
		// Hands the string straight to AnimatorCallShot.
		this.AnimatorCallShot(str);
	}
		public void MoveAnimationCall_EndAnimation()
		{
			
		}

	//=============================================================================
	/// <summary>
	/// BossParameterクラスのメンバ変数
	/// </summary>
	//=============================================================================
	[HeaderAttribute("爆破エフェクト → deadモーション再生までのディレイ")] 
	public float delayAnimDead = 0.9f;	// ディレイ

	[HeaderAttribute("爆発エフェクトの発生位置のずれ幅（オブジェクトから見た上方向のみ）")]
	public float upHeight = 30;	// 爆発位置

	[HeaderAttribute("爆発エフェクトの回転設定を親と同じにするか")]
	[SerializeField] private bool withEffExplosionRotation = true;

	[HeaderAttribute("爆発後 ステージを強制進行させるか")]
	public bool isExplosionSkipStage = true;

	/// <summary>
	/// Read only by IEExplosion; ExplosionOnly leaves boss sounds playing.
	/// </summary>
	public bool isExplosionStopBossSE = true; // 爆発時に再生中のボスSEを再生停止

	[Tooltip("撃破された際に表示オブジェクトの切り替えを行いたいとき（大体、ST1のボス1st用）")]
	[Header("アクティブを切りたいオブジェクト")]
	public GameObject[] switchObject1; // 切りたいオブジェクトを指定
	[Header("アクティブを入れたいオブジェクト")]
	public GameObject[] switchObject2; // 入れたいオブジェクトを指定

	//↑ for object change.

	//================================================================================//

	// for mvoe control
	private MoveAnimationMoveType mamt;
	/// <summary>
	/// Per-frame displacement set by the move calls and added to localPosition in Update.
	/// </summary>
	private Vector3 moveAnimationCallPos = Vector3.zero;
	/// <summary>
	/// Gates the offset in Update; set by both play calls and cleared by the stop and pause calls.
	/// </summary>
	private bool isMoveAnimationCallPlay = false;

	//=============================================================================
	/// <summary>
	/// システム変数
	/// </summary>
	//=============================================================================
	[HeaderAttribute("Switch Object の処理 → シーン状態の遷移までのディレイ")]
	public float delayNextScene;
	//=============================================================================
	[HeaderAttribute("deadモーション再生後 AnimatorのEnableを切るか")]
	public bool isDisableDeadEnd;
	//=============================================================================
	[HeaderAttribute("deadモーションの終了を待たずに次の処理へ移動するか")]
	public bool isSkipDeadWait;
	//=============================================================================
	[HeaderAttribute("deadモーション終了後特定のオブジェクトのアクティブを切るか")]
	public bool isDisableObjectDeadEnd;
	//=============================================================================
	[HeaderAttribute("deadモーション終了後特定のオブジェクトのアクティブを切るか")]
	public bool isDisableObjectDeadEndFast;
	//=============================================================================
	[HeaderAttribute("爆破時にカメラシェイクを発生させるか")]
	public bool isCameraShakeInExplosion = false;
	//=============================================================================
	private Transform transEffExplosionParent;	// 自分をコピー。子供に親Objの回転を反映させるための親。
	//=============================================================================
	[HeaderAttribute("爆発エフェクトの発生位置のずらし幅")]
	public GameObject shiftWidth;
	//=============================================================================
	public int explosionOnlyEffectID = 0;
	//=============================================================================
	[SerializeField]
	[HeaderAttribute("複数のところからアイテムを同時に出す")]
	private ObjectItemDrop[] multObjectItem;
}
