/*
 * Runs a boss built from several separately scripted mini bosses, and explodes it once every mini
 * boss has lost all of its weapons. Call_Entry gives each MiniBoss the bullet area and look
 * target, and starts a clock. After that, each frame passes the seconds since the clock started to
 * every MiniBoss, which fires each of its timed attack entries once that time has passed. Each
 * frame first checks whether all mini bosses are broken; that check also sets off each mini boss's
 * own explosion the first time its weapons are all gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 複数人の頭を持つボス キメラみたいな感じ
/// </summary>
public class BossParameterMultiple : BossParameterBase {

	[SerializeField] MiniBoss[] bossList;
	public bool isExplosionStopBossSE = true;
	[Header("爆破時にカメラシェイクを発生させるか")]
	public bool isCameraShakeInExplosion;
	[Header("CallEntryが呼ばれてもこのチェックを外すまでは動作しない")]
	public bool isSeekFrieze;
	/// <summary>
	/// Level time at which the attack clock started. 0 means not started, and while it is 0 Update
	/// passes nothing to the mini bosses.
	/// </summary>
	float seek = 0.0f; //止まっている間は動かさない
	/// <summary>
	/// Set by Call_Entry. Update can start the clock when isSeekFrieze is unchecked, but only after
	/// entry has happened.
	/// </summary>
	bool isCallEntry = false; //止まっている間は動かさない
	/// <summary>
	/// Effect point of the first mini boss found still fighting in the latest check, so the final
	/// effect appears where a last survivor broke.
	/// </summary>
	Transform transLastExplosionEffPoint = null;

  /// <summary>
  /// Returns true only when every mini boss reports all weapons broken. It stops at the first one
  /// that doesn't and records that one's effect point. isAllBreakWeapon also explodes a mini boss,
  /// so this check is what triggers the per part explosions.
  /// </summary>
  bool checkBossClear(){
		if(bossList == null){ return true; }
    for(int i=0; i<bossList.Length; ++i){
      if(!bossList[i].isAllBreakWeapon()){
				transLastExplosionEffPoint = bossList[i].lastExplosionEffPoint;
        return false;
      }
    }
    return true;
  }

	protected override void Awake() {
		base.Awake();
		_isNotHoming = true;
	}

  /// <summary>
  /// This runs every frame even after clearing. Repeated Explosion calls return early because
  /// IEExplosion sets isExplosion before its first yield.
  /// </summary>
  void Update(){
    if(checkBossClear()){
			Explosion();
			return;
		}
		// Starts the clock on the first frame after entry in which isSeekFrieze is off. Example:
		// entry at 5 s with the box checked, then unchecked at 8 s, gives seek 8, so attack times
		// count from 8 s.
		if(seek <= float.Epsilon && !isSeekFrieze && isCallEntry){
			seek = Time.timeSinceLevelLoad;
		}
		if(bossList == null){ return; }
		if(seek <= float.Epsilon){ return; }
    for(int i=0; i<bossList.Length; ++i){
      // With seek at 10 and level time 12.5, each mini boss receives 2.5 and fires the entries
      // whose time is below that.
      bossList[i].Update(Mathf.Abs(Time.timeSinceLevelLoad - seek));
    }
  }

	/// <summary>
	/// Init also clears every entry's fired flag, so a second entry replays the attack list from
	/// the start.
	/// </summary>
	protected override void Call_Entry() {
		if(bossList == null){ return; }
    for(int i=0; i<bossList.Length; ++i){
      bossList[i].Init(bulletArea, lookObj);
    }
		isCallEntry = true;
		if(!isSeekFrieze){
			seek = Time.timeSinceLevelLoad;
		}
	}

	public override void Explosion() {
		if ( isExplosion ) { return; }
		// Refuses to explode while any mini boss still has a working weapon, whoever calls it.
		if(!checkBossClear()){ return; }
		StartCoroutine(IEExplosion());
	}

	IEnumerator IEExplosion() {
		if ( isExplosionStopBossSE ){
			SoundManager.StopBossSE("ALL DELETE SE");
		}
		isExplosion = true;

		s_manager.ClearBullet(false, true);
		PlayMeshEffectDefault();

		// 撃破報酬スコア
		if ( explosionAddScore > 0 ) {
			// Score goes only to players whose instance exists, and only if life has fallen below
			// 0.1.
			if ( ObjectPlayer<Player1>.instance != null && life < 0.1f ) {
				PlayerInfo.p1_score += explosionAddScore;
			}
			if ( ObjectPlayer<Player2>.instance != null && life < 0.1f ) {
				PlayerInfo.p2_score += explosionAddScore;
			}
		}

		if(isCameraShakeInExplosion && Rensaren.Singleton<CameraRect>.Instance != null){
			Rensaren.Singleton<CameraRect>.Instance.PlayShake(2.0f, 0.75f, 0.01f);
		}

		if ( ModelMove  ) { ModelMove.Pause(); }
		if(transLastExplosionEffPoint != null){
			EffectManager.CallWithBoss(explosionEffId, transLastExplosionEffPoint, 30.0f, true);
		}
		Invincible ( float.MaxValue, false );

		yield return new WaitForSeconds ( 0.9f );
		if ( ModelMotion ) {
			// The current state is read before dead is requested. The first loop waits until the
			// Animator has left that state and is playing; the second waits for the dead motion to
			// finish.
			AnimatorStateInfo motionInfo = ModelMotion.getAnimatorStateInfo;
			if ( ModelMotion.AnimatorAnim( 0, "dead", true, true ) ) {
				while ( motionInfo.fullPathHash == ModelMotion.getAnimatorStateInfo.fullPathHash || !ModelMotion.isPlay ) {
					yield return null;
				}
				while ( ModelMotion.isAnimation ) {
					yield return null;
				}
			}
		}
		if ( ModelTurret ) {
			ModelTurret.GetAnimator.enabled = false;
		}
		if ( blasting ) {
			// The blasting object is unparented before the boss's first child is hidden, so it
			// stays visible on its own.
			blasting.transform.SetParent ( null );
			blasting.SetActive ( true );
			gameObject.transform.GetChild(0).gameObject.SetActive ( false );

			for ( int i = 0 ; i < ExplosionHideObj.Length ;i++ ) {
				ExplosionHideObj[i].SetActive ( false );
			}
			yield return new WaitForSeconds ( 1.5f );
		}
		s_manager.SeekStage();
	}

  //シグネチャ用
  public void AnimatorCallShotAllBoss(int actionId){
    // Null mini bosses are skipped. Each remaining one fires actionId on every one of its weapons.
    for(int i=0; i<bossList.Length; ++i){
			if(bossList[i] != null){
				bossList[i].Shot(actionId);
			}
    }
  }
	public void AnimatorCallShotAllBossStr(string actionId){
		// Takes comma separated ids; for example "3,5" fires action 3 and then action 5. An id
		// that fails to parse ends the rest of the list for that mini boss only, and the next mini
		// boss starts again from the first id.
		string[] actArr = actionId.Split(',');
		if(actArr == null || actArr.Length == 0){ return; }
    for(int i=0; i<bossList.Length; ++i){
			if(bossList[i] != null){
				try{
					for(int x=0; x<actArr.Length; ++x){
						bossList[i].Shot(int.Parse(actArr[x]));
					}
				}catch(System.Exception){}
			}
    }
  }


	[System.Serializable]
	public class MiniBoss{
		/// <summary>武器リスト</summary>
		[SerializeField] BossSubWeapon[] weaponList;
		/// <summary>アニメーションする時のエネミーの親</summary>
		[SerializeField] GameObject parent;
		[SerializeField] ScriptableObject_BossTurretAction turretAction;
		[SerializeField] Scriptableobject_Shot shotData;
		[Header("最後に撃破された時に出すエフェクト( Explosion Eff Id )の表示位置")]
		public Transform lastExplosionEffPoint = null;
		[Header("爆発時 シェイクさせたいオブジェクト")]
		public ObjectShake[] shakeObject;
		[Header("爆発時 アクティブを切りたいオブジェクト")]
		public GameObject[] switchObject1;
		[Header("爆発時 アクティブを入れたいオブジェクト")]
		public GameObject[] switchObject2;
		[SerializeField, Header("攻撃情報の設定")] AnimationList[] listData;

		GameObject bulletArea;
		GameObject lookObj;

		bool isInit = false;
		bool isExplosion = false;
		bool isExplosionEffect = false;

		[System.Serializable]
		public struct AnimationList{
			/// <summary>
			/// Seconds after the clock start after which this entry fires.
			/// </summary>
			public float time;
			public int actionId;
			/// <summary>
			/// Index into weaponList of the weapon that animates and shoots.
			/// </summary>
			public int weaponID;
			public string animName;
			public bool isReverse;
			/// <summary>
			/// Fired flag that exists only at run time and is reset by Init. Unity does not
			/// serialize it because it is a property.
			/// </summary>
			public bool isCall { get; set; }
		}

		SortedDictionary<float,int> sortListData;

		//----------------------------------------------------------

		public void Init(GameObject _bulletArea, GameObject _lookObj){
			bulletArea = _bulletArea;
			lookObj = _lookObj;
			for(int i=0; i<listData.Length; ++i){
				// AnimationList is a struct, so the element is copied, changed and written back.
				// Changing only the copy would leave the array untouched.
				AnimationList al = listData[i];
				al.isCall = false;
				listData[i] = al;
			}
			isInit = true;
			isExplosion = false;
			isExplosionEffect = false;
		}

		public void Update(float seek){
			// A mini boss whose weapons are all broken stops firing. This check also sets off its
			// explosion the first time.
			if(isAllBreakWeapon()){ return; }
			for(int i=0; i<listData.Length; ++i){
				// Every unfired entry whose time has passed goes off in the same frame, so entries
				// that share a time fire together.
				if(!listData[i].isCall && listData[i].time < seek){
					AnimationList al = listData[i];
					//コール済みにして2回目以降を排除
					al.isCall = true;
					listData[i] = al;
					//アニメーション再生
					if(!string.IsNullOrEmpty(al.animName)){
						if(al.isReverse){
							weaponList[al.weaponID].CallAnimatorReverse(al.animName);
						}else{
								weaponList[al.weaponID].CallAnimator(al.animName);
						}
					}
					//撃つ
					weaponList[al.weaponID].CallShot(al.actionId, shotData, bulletArea, lookObj);
				}
			}
		}

    /// <summary>
    /// An empty weapon list counts as all broken. Explosion runs at most once per Init, guarded by
    /// isExplosion.
    /// </summary>
    public bool isAllBreakWeapon(){
			if(weaponList == null){ return true; }
      bool ret = true;
      for(int i=0; i<weaponList.Length; ++i){
        if(!weaponList[i].isExplosion){
          ret = false;
        }
      }
      if(ret && !isExplosion){
        Explosion();
      }
      return ret;
    }
		/// <summary>
		/// Shakes and swaps the listed objects. It then disables the iTweenPath on parent and the
		/// LTweenOffset and LTTrainFollow components under it, which stops the broken part's
		/// movement.
		/// </summary>
		public void Explosion(){
			if(shakeObject != null && shakeObject.Length > 0){
				for(int i=0; i<shakeObject.Length; ++i){
					shakeObject[i].PlayShake();
				}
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
			isExplosion = true;

			//移動部分を暫く止める移動
			iTweenPath path = parent.GetComponent<iTweenPath>();
			if(path != null){ path.enabled = false; }
			LTweenOffset[] lt = parent.transform.GetComponentsInChildren<LTweenOffset>();
			LTTrainFollow[] ltt = parent.transform.GetComponentsInChildren<LTTrainFollow>();
			if(lt != null){
				for(int i=0; i<lt.Length; ++i){
					lt[i].enabled = false;
				}
			}
			if(ltt != null){
				for(int i=0; i<ltt.Length; ++i){
					ltt[i].enabled = false;
				}
			}

			isExplosionEffect = true;
		}

		public void Shot(int weaponId, int actionId){
			weaponList[weaponId].CallShot(actionId, shotData, bulletArea, lookObj);
		}
		/// <summary>
		/// Fires actionId on each weapon index in turn.
		/// </summary>
		public void Shot(int actionId){
			for(int i=0; i<weaponList.Length; ++i){
				Shot(i, actionId);
			}
		}
	}
}
