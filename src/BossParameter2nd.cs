/*
 * Drives a boss whose health is split into phases and whose attacks are driven by Animator events.
 * Call_Entry sums lifeList into life and lifeMax. HitShot drains only the current phase; when a
 * phase empties it advances lifeListIndex and sets isTransformer. SalfRandomUpdate acts on that
 * while isAnimationTransFormer is 0, and CallNewAnimationDown later moves it from 1 to 2. Animator
 * events call CallNewAnimation, AnimatorCallEnd and the move handlers, which pick random state
 * names from animationIDList and count plays in inPlayAnimation. Losing the last phase runs
 * IEExplosion, reaching animationCnt plays runs IEExplosionSuicide, and both set isExplosion so
 * that Update and most handlers return early.
 */
using System.Collections;
using UnityEngine;
using shooting;

public class BossParameter2nd : BossParameterBase {
	//==================================================================
	// 外部参照
	//==================================================================

	[SerializeField]
	[Header("アニメーションセルフランダム")]
	[Tooltip("ランダムで挙動を選択するか")]
	private bool isSalfRandom = true;
	/// <summary>
	/// Once inPlayAnimation exceeds this, Update stops. Once AnimatorCallEnd sees inPlayAnimation
	/// at or above it and lastAttackAnimationName is empty, it starts the self-destruct.
	/// </summary>
	[SerializeField]
	[Tooltip("ランダムでアニメーションを行う回数")]
	private int animationCnt = 10;
	/// <summary>
	/// Velocity in local units per second, added each frame to mainAnimator's transform while
	/// isNoneAnimatorMove is true; set by AnimatorCallMoveStart.
	/// </summary>
	private Vector3 movePos = Vector3.zero;

	//フェイズ変化するタイミングのHP
	[SerializeField]
	private float[] lifeList = null;
	//今現在のフェイズのインデックス
	private int lifeListIndex = 0;

	/// <summary>
	/// Each entry wraps one string array of Animator state names. selectAnimationIDList chooses the
	/// entry, and CallNewAnimation picks one name from it at random.
	/// </summary>
	[SerializeField]
	[Tooltip("アニメーション呼び出しのIDリスト")]
	private GenericList[] animationIDList = null;
	//今現在呼び出しているID
	private int selectAnimationIDList = 0;
	//今現在行われている回数
	private int inPlayAnimation = 0;

	//フェイズ変化のアニメーションのリセット時に呼びたいアニメーション名
	[SerializeField]
	[Tooltip("Down時に呼び出しを行いたいアニメーション名 必要のない場合空")]
	private string downAnimationName;

	/// <summary>
	/// Per-axis target for the local position; an axis left at 0 is ignored. A positive value
	/// pushes the position up to at least that value, and a negative value pushes it down to at
	/// most that value.
	/// </summary>
	[SerializeField]
	private Vector3 downMaxPos = new Vector3();

	/// <summary>
	/// When this is set, AnimatorCallEnd does not start the self-destruct after the last counted
	/// play.
	/// </summary>
	[SerializeField]
	[Tooltip("最終攻撃時に呼び出しを行いたいアニメーション名")]
	private string lastAttackAnimationName;

	/// <summary>
	/// Disabled in Call_Start when isSalfRandom is on; its transform is the one moved by movePos.
	/// </summary>
	[SerializeField]
	[Tooltip("モデル表示に利用しているカメラ")]
	Animator mainAnimator;
	/// <summary>
	/// True between AnimatorCallMoveStart and AnimatorCallMoveStop. It is also cleared whenever
	/// downMaxPos snaps an axis, or when the boss explodes.
	/// </summary>
	private bool isNoneAnimatorMove = false;

	//爆発演出用//--------------------------
	[Header("deadモーション再生直前に現在のアニメーションをリプレイするか")]
	public bool isReplayJustbeforeDead = false;

	/// <summary>
	/// Seconds between the explosion effect and the "dead" state being requested, in both explosion
	/// coroutines.
	/// </summary>
	[Header("爆破エフェクト → deadモーション再生までのディレイ")]
	public float delayAnimDead = 0.9f;

	[Header("deadモーション再生 → クリア処理実行までのディレイ")]
	public float delayClear = 0.0f;

	[Header("爆破時にカメラシェイクを発生させるか")]
	public bool isCameraShakeInExplosion = true;

	/// <summary>
	/// Also used as the effect parent when transforming between phases.
	/// </summary>
	[Header("爆破エフェクトの親 Noneの場合は自身")]
	public Transform explosionEffParent = null;

	[Header("爆破エフェクトの発生位置のずれ幅（オブジェクトから見た上方向のみ）")]
	public float upHeight = 30;

	/// <summary>
	/// When set, the effect offset is this object's world position minus the parent's, and upHeight
	/// is not used.
	/// </summary>
	[Header("爆発エフェクトの発生位置のずらし幅")]
	public GameObject shiftWidth = null;

	//フェイズ変化演出用//-----------------
	[Header("形態変化時に画面リフレッシュ処理を呼び出すか")]
	public bool isRefreshInTransformer = false;

	[Header("形態変化時にカメラシェイクを発生させるか")]
	public bool isCameraShakeInTransformer = false;

	[Header("deadモーション終了後特定のオブジェクトのアクティブを切るか")]
	public bool isDisableObjectDeadEnd = false;

	/// <summary>
	/// 0 falls back to explosionEffId.
	/// </summary>
	[Header("形態変化時に出したいエフェクトID(撃破時と別の物を出したい場合)")]
	public int transformerEffectId;

	//撃破時にアイテムをドロップさせるか//-----------
	[SerializeField]
	[Header("ダウン時のドロップアイテム設定")]
	private ItemType[] dropItems = null;

	[SerializeField]
	[Header("ダウン時スコア加算")]
	public int downAddScore = 0;

	/// <summary>
	/// Its position is used for drops on phase change; if it is null, the boss's own position is
	/// used.
	/// </summary>
	[SerializeField]
	[Header("アイテムドロップの親(未設定ならこのオブジェクト)")]
	private Transform transItemDropParent = null;


	/// <summary>
	/// Read only by IEExplosion; the self-destruct path does not stop the boss SE.
	/// </summary>
	public bool isExplosionStopBossSE = true;
	/// <summary>
	/// Disables every collider in ColloderList so the boss cannot hit anything until other code
	/// enables them, and looks up the self-destruct attack component when none is assigned.
	/// </summary>
	protected override void Awake () {
		base.Awake();

		//攻撃停止
		if(ColloderList != null && ColloderList.Length != 0){
			for(int i = 0;i < ColloderList.Length;i++){
				ColloderList[i].enabled = false;
			}
		}

		//自爆処理用のスクリプト読み込み
		if(bossExAtk == null){
			bossExAtk = GetComponent<BossExplosionAttack>();
		}
	}
	
	/// <summary>
	/// Turns each 0 entry into 1 so every phase takes at least one hit to clear, then makes the
	/// total the boss's full life. For example {0, 200} becomes {1, 200}, so life = lifeMax = 201.
	/// </summary>
	protected override void Call_Entry(){
		//もしライフが個別に割り振られてる場合
		if(lifeList != null && lifeList.Length != 0){
			float totalLife = 0;
			for(int i = 0;i < lifeList.Length;i++){
				if(lifeList[i] == 0){
					lifeList[i] = 1;
				}
				totalLife += lifeList[i];
			}
			life = lifeMax = totalLife;
			lifeListIndex = 0;
		}
	}

	protected override void Call_Start(){
		// Sub weapons take the boss's aim target and are marked as past their entry.
		if(subWeaponS != null && subWeaponS.Length != 0){
			for(int i = 0;i < subWeaponS.Length;i++){
				subWeaponS[i].lookObj = lookObj;
				subWeaponS[i].isEndEntry = true;;
			}
		}

		// In self-random mode the main Animator is switched off and time seeking is started on the
		// manager.
		if (isSalfRandom && mainAnimator != null) {
			mainAnimator.enabled = false;
			s_manager.timeSeek_C.Start ();
		}
	}

	private void Update(){
		if(isExplosion) {
			return;
		}

		// Stops all per-frame work once more than animationCnt animations have been played.
		if(inPlayAnimation > animationCnt){
			return;
		}

		//ターレット捜査
		if(isEndEntry && isAnimationTransFormer != 1) {
			for (int i = 0; i < turretList.Length; i++) {
				turretList [i].UpdateTurret (lookObj, (isEndEntry && !isExplosion), ((isAnimationTransFormer == 0 ? false : (isAnimationTransFormer == 2 ? true : false))));
			}
		}

		SalfRandomUpdate ();
	}

	private void SalfRandomUpdate(){
		if (!isSalfRandom) {
			return;
		}

		// Worked example: downMaxPos.x = 5 and local x = 2 gives x = 5; local x = 7 stays 7. With
		// downMaxPos.x = -3 and local x = 0, x becomes -3.
		if(downMaxPos.x != 0 || downMaxPos.y != 0 || downMaxPos.z != 0){
			Vector3 maxPos = trans.localPosition;
			if (downMaxPos.x != 0) {
				if (downMaxPos.x >= 0 && downMaxPos.x > maxPos.x) {
					maxPos.x = downMaxPos.x;
					isNoneAnimatorMove = false;
				}
				if (downMaxPos.x < 0 && downMaxPos.x < maxPos.x) {
					maxPos.x = downMaxPos.x;
					isNoneAnimatorMove = false;
				}
			} 
			if (downMaxPos.y != 0) {
				if (downMaxPos.y >= 0 && downMaxPos.y > maxPos.y) {
					maxPos.y = downMaxPos.y;
					isNoneAnimatorMove = false;
				}
				if (downMaxPos.y < 0 && downMaxPos.y < maxPos.y) {
					maxPos.y = downMaxPos.y;
					isNoneAnimatorMove = false;
				}
			} 
			if (downMaxPos.z != 0) {
				if (downMaxPos.z >= 0 && downMaxPos.z > maxPos.z) {
					maxPos.z = downMaxPos.z;
					isNoneAnimatorMove = false;
				}
				if (downMaxPos.z < 0 && downMaxPos.z < maxPos.z) {
					maxPos.z = downMaxPos.z;
					isNoneAnimatorMove = false;
				}
			}
			trans.localPosition = maxPos;
		}

		if(isNoneAnimatorMove){
			//モデルを移動がアニメーションを行うモデルと異なる場合
			mainAnimator.gameObject.transform.localPosition += movePos * Time.deltaTime;
		}

		//フェイズ変化を行うならアニメーションUpdateを落として切り替わり処理を行う
		if(isTransformer && isAnimationTransFormer == 0){
			StopCoroutine("IECallBullet");
			isAnimationTransFormer++;

			//もともと所持してる生成を切る
			for(int i = 0;i < turretList.Length;i++){
				turretList[i].TurretStop();
			}

			//フェイズ中にこわされた時再生するアニメーションが呼び出されていたら呼び出す
			if(!string.IsNullOrEmpty(downAnimationName)){
				if(ModelMotion != null){
					ModelMotion.AnimatorAnim(0, downAnimationName, true, false);
				}
				if(ModelMove != null){
					ModelMove.AnimatorAnim(0, downAnimationName, true, false);
				}
			}

			//アイテム生成
			if(enableItemDrop && dropItems != null && dropItems.Length != 0){
				Vector3 rotate = ObjectItem.GetDropItemAxis(this);

				ObjectItem.CreateItemObject(dropItems, transItemDropParent == null ? trans.position : 
					transItemDropParent.position, rotate);
			}

			//スコア加算
			if(downAddScore > 0) {
				if (ObjectPlayer<Player1>.instance != null) {
					PlayerInfo.p1_score += downAddScore;
				}
				if (ObjectPlayer<Player2>.instance != null) {
					PlayerInfo.p2_score += downAddScore;
				}
			}

			//エフェクト生成
			int effID = transformerEffectId == 0 ? explosionEffId : transformerEffectId;
			Transform parent = explosionEffParent == null ? trans : explosionEffParent;

			if(shiftWidth != null) {
				EffectManager.CallWithBoss(effID, parent, shiftWidth.transform.position - parent.transform.position);
			} else {
				EffectManager.CallWithBoss(effID, parent, upHeight);
			}

			//画面リフレッシュ処理を呼び出すか
			if(isRefreshInTransformer){
				s_manager.ClearBullet(false, false);
			}

			//画面シェイク処理を呼び出すか
			if(isCameraShakeInTransformer && Rensaren.Singleton<CameraRect>.Instance != null) {
				//画面シェイク
				Rensaren.Singleton<CameraRect>.Instance.PlayShake (2, 0.75f, 0.01f);
			}
		}
	}

	/// <summary>
	/// アニメーション開始時呼び出される・カウント進める
	/// </summary>
	public void CallNewAnimation(){
		// State 1 means the boss is mid-transform, so no new attack animation is started.
		if(isExplosion) return;

		if (isAnimationTransFormer == 1) {
			return;
		}

		// inPlayAnimation counts each started animation, including those started through
		// AnimatorCallStart and CallNewAnimationDown.
		string[] animationNames = animationIDList[selectAnimationIDList].someField;
		int randomValue = Random.Range(0, animationNames.Length);

		inPlayAnimation++;

		//通常挙動呼び出し
		if(ModelMove != null){
			ModelMove.AnimatorAnim(0, animationNames [randomValue], true, false);
		}
	}

	/// <summary>
	/// アニメーションが減った時呼び出される
	/// </summary>
	/// <param name="isUpdateState">リストを更新するか</param>
	public void CallNewAnimationDown(int isUpdateState){
		//Listが1以上ある場合
		if(isUpdateState != 0){
			//Listに次があるならインデックスを1繰り上げる
			if(animationIDList.Length-1 > selectAnimationIDList){
				selectAnimationIDList++;
			} else {
				//ないなら0に戻す
				selectAnimationIDList = 0;
			}
		}

		//Animatorがタイミングリセットを行うとアニメーションの呼び出しを行わないのでこちらで切り替わり後のアニメーションを呼び出す
		if(isTransformer && isAnimationTransFormer == 1){
			isAnimationTransFormer++;
		}

		CallNewAnimation();
	}

	/// <summary>
	/// 攻撃を行ったタレットを探索・生存していたら次のアニメーションを呼び出さない
	/// AnimatorCallEnd(int isUpdateState) の代わり
	/// </summary>
	/// <param name="isUpdateState">リストを更新するか</param>
	public void AnimatorCheckSubWeaponAlive(int isUpdateState){
		// Ends the animation only when every sub weapon is null or inactive. With no sub weapons
		// configured, nothing happens at all.
		if(subWeaponS != null && subWeaponS.Length != 0){
			for(int i = 0;i < subWeaponS.Length;i++){
				if (subWeaponS[i] != null && subWeaponS[i].gameObject.activeSelf) {
					return;
				}
			}
			AnimatorCallEnd (isUpdateState);
		}
	}

	/// <summary>
	/// アニメーション重複再生
	/// </summary>
	public void AnimatorCallStart(){
		// Starts another animation on top of the current one, which also counts toward
		// animationCnt.
		if(isExplosion) return;

		CallNewAnimation();
	}

	/// <summary>
	/// アニメーション終了時呼び出される
	/// アニメーションから呼び出し時呼び出されるので引数はAnimatorから値を受け取る
	/// </summary>
	/// <param name="isUpdateState">リストを更新するか</param>
	public void AnimatorCallEnd(int isUpdateState){
		if (isExplosion) {
			return;
		}

		//Listが1以上ある場合
		if(isUpdateState != 0){
			//Listに次があるならインデックスを1繰り上げる
			if(animationIDList.Length-1 > selectAnimationIDList){
				selectAnimationIDList++;
			} else {
				//ないなら0に戻す
				selectAnimationIDList = 0;
			}
		}

		// With animationCnt = 10, the tenth started animation brings inPlayAnimation to 10, so its
		// end event starts the self-destruct instead of another animation.
		if(inPlayAnimation >= animationCnt){
			if (string.IsNullOrEmpty (lastAttackAnimationName)) {
				StartCoroutine (IEExplosionSuicide ());
			}
		} else {
			CallNewAnimation();
		}
	}

	/// <summary>
	/// アニメーション呼び出しによって移動を開始する
	/// </summary>
	/// <param name="posstr">位置値 "1,2,3"</param>
	public void AnimatorCallMoveStart(string posstr){
		if(isExplosion) {
			return;
		}

		// Each part is parsed as an integer, and missing parts become 0: "4" gives (4, 0, 0). A
		// part like "1.5" or an empty string makes int.Parse throw.
		string[] values = posstr.Split(',');
		int x = values.Length > 0 ? int.Parse(values[0]) : 0;
		int y = values.Length > 1 ? int.Parse(values[1]) : 0;
		int z = values.Length > 2 ? int.Parse(values[2]) : 0;

		isNoneAnimatorMove = true;
		movePos = new Vector3(x, y, z);
	}

	/// <summary>
	/// アニメーション呼び出しによって移動をとめる
	/// </summary>
	public void AnimatorCallMoveStop(){
		if(isExplosion) {
			return;
		}

		isNoneAnimatorMove = false;
		movePos = Vector3.zero;
		// Clearing downMaxPos also stops the position snapping in SalfRandomUpdate.
		downMaxPos = Vector3.zero;
	}

	//アニメーションから呼び出しできないのでフェイズ変化時の位置移動を行えない
	/// <summary>
	/// フェイズ変化時の位置移動値を渡す
	/// </summary>
	/// <param name="pos">渡す移動位置値 Ex "1,2,3" </param>
	private void AnimatorCallMaxMove(string pos){
		if(isExplosion) {
			return;
		}
		// Requires isRelative and exactly-ordered x,y,z parts; fewer than three parts makes the
		// index access throw.
		if(!isRelative){
			return;
		}
		string[] values = pos.Split(',');
		float x = float.Parse(values[0]);
		float y = float.Parse(values[1]);
		float z = float.Parse(values[2]);

		downMaxPos = new Vector3(x, y, z);
	}
	/// <summary>
	/// アニメーション再生をスキップさせて次に遷移
	/// StateのTransitionに各最終フレームで入れる
	/// </summary>
	public void AnimatorCallSkipHP(){
		float damage = 0;
		// Removes whatever is left of the current phase from life, without going through HitShot.
		// A negative remainder is left as it is. After the last phase it counts a shot-down for
		// player 1 and self-destructs; otherwise the next phase begins.
		if(lifeList[lifeListIndex] >= 0){
			damage = lifeList[lifeListIndex];
		}
		lifeList[lifeListIndex] -= damage;
		life -= damage;
		lifeListIndex++;
		if(lifeListIndex >= lifeList.Length) {
			SCORE score = PlayerInfo.p1_stage_score;
			score.shotDown++;
			PlayerInfo.p1_stage_score = score;
			StartCoroutine (IEExplosionSuicide ());
		}else if(!isTransformer) {
			isTransformer = true;
		}
		isTransformer = true;
	}

	/// <summary>
	/// IDを変更
	/// </summary>
	/// <param name="value">値 アニメーションのIDリストに該当する値</param>
	public void AnimatorCallSetAnimationIdList(int value){
		// The same value becomes both the list index and the play count, so later count checks
		// start from it.
		selectAnimationIDList = value;
		inPlayAnimation = value;
	}

	//ダウン時処理管轄class//--------------------
	public override void HitShot(float power, ObjectShot.Parent shotType) {
		//敵への攻撃処理
		if (isInvincible) {
			return;
		}

		//ライフが個数に応じて割り振られている場合
		if(lifeList != null && lifeList.Length != 0){
			// Past the last phase the boss is already destroying itself and takes no more damage.
			if (lifeListIndex >= lifeList.Length) {
				return;
			}
			// Damage beyond the current phase is not carried over. With lifeList {100, 50}, a 120
			// hit clamps phase 0 to 0, life becomes 50, and the index moves to phase 1.
			lifeList [lifeListIndex] -= power;
			if (lifeList [lifeListIndex] <= 0) {
				lifeList [lifeListIndex] = 0;
			}

			// life is rebuilt from every remaining phase, so it always matches the sum of lifeList
			// after a hit.
			life = 0;
			//今現在持っているのをlifeに渡して総合hpを計算させる
			for(int i = 0;i < lifeList.Length;i++){
				life += lifeList [i];
			}

			//各ライフが0に到達したら次のフェイズへ。最後のフェイズだったら倒したことにする
			if(lifeList [lifeListIndex] == 0){
				lifeListIndex++;
				//最後のライフまで行ったら倒す
				if (lifeListIndex >= lifeList.Length) {
					SCORE score = PlayerInfo.p1_stage_score;
					score.shotDown++;
					PlayerInfo.p1_stage_score = score;
					Explosion ();
				} else {
					if(!isTransformer) {
						isTransformer = true;
					}
				}
			} else {
				// Below a quarter of total life the crisis mesh effect plays in addition to the
				// damage effect; for example, 40 of 201.
				if ((life / lifeMax) < 0.25f) {
					PlayMeshEffectCrisis ();
				}
				PlayMeshEffectDamage ();
			}
		}else {
			//指定されたライフがない場合は通常処理
			base.HitShot (power, shotType);
		}
	}

	//爆破演出を行う//--------------------------
	public override void Explosion() {
		// The isExplosion guard is checked here, but the flag is set inside IEExplosion, so
		// movement is cancelled before the coroutine's first step.
		if (isExplosion) {
			return;
		}

		//壊されたらいろいろキャンセル
		isNoneAnimatorMove = false;
		movePos = Vector3.zero;
		downMaxPos = Vector3.zero;

		//自爆バレットを生成する
		StopCoroutine("IECallBullet");

		StartCoroutine (IEExplosion ());
	}

	/// <summary>
	/// 撃破時の爆発演出 deadモーションあり
	/// 基本的には子機はここで爆破しない
	/// その場合、HITOBJ等に設定して別途処理しても良い
	/// </summary>
	/// <returns>The explossion.</returns>
	private IEnumerator IEExplosion() {
		//爆発SE消防関数を呼び出し
		if(isExplosionStopBossSE){
			SoundManager.StopBossSE("ALL DELETE SE");
		}

		// From here on, Update and the Animator handlers return early.
		isExplosion = true;

		//子機がいたら子機も爆発させる
		if(subWeaponS != null && subWeaponS.Length != 0 && isSubTogetherExplosion){
			for(int i = 0;i < subWeaponS.Length;i++){
				// Sub weapons destroyed along with the boss do not drop items.
				subWeaponS [i].enableItemDrop = false;
				subWeaponS[i].Explosion ();
			}
		}

		//ターレット切る
		for(int i = 0;i < turretList.Length;i++){
			turretList[i].ExplostionTurretStop ();
		}
			
		if (opManager != null) {
			opManager.Stop ();
		}

		//残ってる弾幕すべて消して終了させる
		s_manager.ClearBullet (false, true);

		PlayMeshEffectDefault ();

		//onCallEndでスコアを入れておくとアイテムドロップ設定時に特殊アイテムが出現しなくなるのでそれを回避・暫定措置
		if (explosionAddScore > 0 && life < 0.1f) {
			if (ObjectPlayer<Player1>.instance != null) {
				PlayerInfo.p1_score += explosionAddScore;
			}
			if (ObjectPlayer<Player2>.instance != null) {
				PlayerInfo.p2_score += explosionAddScore;
			}
		}

		//エフェクト
		Transform parent = explosionEffParent == null ? trans : explosionEffParent;

		if(shiftWidth != null) {
			EffectManager.CallWithBoss(explosionEffId, parent, shiftWidth.transform.position - parent.transform.position);
		} else {
			EffectManager.CallWithBoss(explosionEffId, parent, upHeight);
		}

		//チョー降悪
		Invincible(float.MaxValue, false);

		//画面シェイク
		if(isCameraShakeInExplosion && Rensaren.Singleton<CameraRect>.Instance != null) {
			Rensaren.Singleton<CameraRect>.Instance.PlayShake (2, 0.75f, 0.01f);
		}
 
		yield return new WaitForSeconds (delayAnimDead);

		//アニメーションリセットを行うかmotionのみ
		if(isReplayJustbeforeDead){
			if(ModelMotion != null){
				ModelMotion.RePlay ();
			}
			if(ModelMove != null){
				ModelMove.RePlay ();
			}
			yield return null;
		}

		isDeadFuncrionEnd = false;
		// The state before "dead" is requested is kept so the wait further down can tell when the
		// dead state has actually taken over.
		AnimatorStateInfo? preCurrentAnimatorStateInfo = null;
		bool isMotionPlay = false;

		if(ModelMotion != null){
			preCurrentAnimatorStateInfo = ModelMotion.getAnimatorStateInfo;
			isMotionPlay = ModelMotion.AnimatorAnim (0, "dead", true, true);
		}
		if(ModelMove != null){
			ModelMove.AnimatorAnim (0, "dead", true, true);
		}

		if (isFunctionWait) {
			// isDeadFuncrionEnd was just reset, so this waits until something sets it again.
			while (!isDeadFuncrionEnd) {
				yield return null;
			}
		}

		yield return new WaitForSeconds (delayClear);

		//クリア処理
		if (s_manager != null) {
			s_manager.OnCallClear ();
		}

		if(ModelMotion != null && isMotionPlay) {
			// First waits until the Animator has left the recorded state and is playing, then
			// waits until that animation finishes.
			while(preCurrentAnimatorStateInfo.Value.fullPathHash == ModelMotion.getAnimatorStateInfo.fullPathHash || ! ModelMotion.isPlay){
				yield return null;
			}
			while(ModelMotion.isAnimation) {
				yield return null;
			}
		}
					
		// The blasting object is detached before being shown so it stays active when the first
		// child and the listed objects are hidden.
		if(blasting != null){
			blasting.transform.SetParent(null);
			blasting.SetActive(true);
			gameObject.transform.GetChild(0).gameObject.SetActive(false);

			for(int i = 0;i < ExplosionHideObj.Length;i++) {
				ExplosionHideObj[i].SetActive(false);
			}

			yield return new WaitForSeconds(1.5f);
		}

		if(isDisableObjectDeadEnd){
			gameObject.transform.GetChild(0).gameObject.SetActive(false);
			yield return new WaitForSeconds(1.5f);
		}
	}

	/// <summary>
	/// 自爆時の爆発演出
	/// hpを減らした状態で一定時間たった後呼び出されることを前提
	/// </summary>
	/// <returns>The explosion suicide.</returns>
	private IEnumerator IEExplosionSuicide() {
		// Set first so the update loop and Animator handlers stop while the self-destruct attack
		// is running.
		isExplosion = true;

		//コルーチン残ってるものを切る
		StopCoroutine("IECallBullet");

		//動作キャンセル
		isNoneAnimatorMove = false;
		movePos = Vector3.zero;
		downMaxPos = Vector3.zero;

		//ボスの設定した自爆弾幕が呼び出されていれば間に挟む
		if(bossExAtk != null){
			bossExAtk.Call (bulletArea);

			while (bossExAtk.isPlay) {
				yield return null;
			}
		}

		//子機がいたら子機も爆発させる
		if(subWeaponS != null && subWeaponS.Length != 0 && isSubTogetherExplosion){
			for(int i = 0;i < subWeaponS.Length;i++){
				// Unlike IEExplosion, item drops of the sub weapons are left as they are, and
				// remaining bullets are not cleared.
				subWeaponS[i].Explosion ();
			}
		}

		//ターレット切る
		for(int i = 0;i < turretList.Length;i++){
			turretList[i].ExplostionTurretStop ();
		}

		if (opManager != null) {
			opManager.Stop ();
		}

		PlayMeshEffectDefault ();

		//onCallEndでスコアを入れておくとアイテムドロップ設定時に特殊アイテムが出現しなくなるのでそれを回避・暫定措置
		if (explosionAddScore > 0 && life < 0.1f) {
			if (ObjectPlayer<Player1>.instance != null) {
				PlayerInfo.p1_score += explosionAddScore;
			}
			if (ObjectPlayer<Player2>.instance != null) {
				PlayerInfo.p2_score += explosionAddScore;
			}
		}

		//エフェクト
		Transform parent = explosionEffParent == null ? trans : explosionEffParent;

		if(shiftWidth != null) {
			EffectManager.CallWithBoss(explosionEffId, parent, shiftWidth.transform.position - parent.transform.position);
		} else {
			EffectManager.CallWithBoss(explosionEffId, parent, upHeight);
		}

		//チョー降悪
		Invincible(float.MaxValue, false);

		//画面シェイク
		if(isCameraShakeInExplosion && Rensaren.Singleton<CameraRect>.Instance != null) {
			Rensaren.Singleton<CameraRect>.Instance.PlayShake (2, 0.75f, 0.01f);
		}

		yield return new WaitForSeconds (delayAnimDead);

		//アニメーションリセットを行うかmotionのみ
		if(isReplayJustbeforeDead){
			if(ModelMotion != null){
				ModelMotion.RePlay ();
			}
			if(ModelMove != null){
				ModelMove.RePlay ();
			}
			yield return null;
		}

		isDeadFuncrionEnd = false;
		// Animators that were switched off, such as by self-random mode, are turned back on so the
		// "dead" state can play.
		if(ModelMotion != null && !ModelMotion.enabled) {
			ModelMotion.AnimatorEnable ();
		}
		if(ModelMove != null && !ModelMove.enabled) {
			ModelMove.AnimatorEnable ();
		}
		if(ModelMotion != null) {
			ModelMotion.AnimatorAnim (0, "dead", true, false);
		}
		if(ModelMove != null) {
			ModelMove.AnimatorAnim (0, "dead", true, false);
		}

		//フレームを待たないとアニメーションが始まらず終了してしまう
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();

		if (isFunctionWait) {
			while (!isDeadFuncrionEnd) {
				yield return null;
			}
		}

		yield return new WaitForSeconds (delayClear);

		if (s_manager != null) {
			s_manager.OnCallClear ();
		}

		// Waits while ModelMotion reports an animation playing; with no ModelMotion it does not
		// wait.
		while(ModelMotion != null && ModelMotion.isAnimation){
			yield return null;
		}

		if(blasting != null){
			blasting.transform.SetParent(null);
			blasting.SetActive(true);
			gameObject.transform.GetChild(0).gameObject.SetActive(false);

			for(int i = 0;i < ExplosionHideObj.Length;i++) {
				ExplosionHideObj[i].SetActive(false);
			}

			yield return new WaitForSeconds(1.5f);
		}

		if(isDisableObjectDeadEnd){
			gameObject.transform.GetChild(0).gameObject.SetActive(false);
			yield return new WaitForSeconds(1.5f);
		}
	}


	//variant//--------------------------
[System.Serializable]
public class GenericInspecter<T> 
{
    public T someField;
}
	/// <summary>
	/// Wrapping string[] in a class lets Unity's inspector serialize a list of string arrays, which
	/// it cannot do with a jagged array directly.
	/// </summary>
	[System.Serializable]
	public class GenericList : GenericInspecter<string[]>{}
}
