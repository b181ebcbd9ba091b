/*
 * Runs a boss through its entry, fight and end phases. It resets and plays three BossAnimator
 * tracks (motion, movement and turret), switches its hit colliders on and off, and passes string
 * commands on to turrets, sub weapons, option units and extra animations. CallEntry resets the
 * boss state and plays "entry". CallStart enables the colliders and plays "move". CallEnd disables
 * the colliders and plays "change". Each of the three ends with a virtual hook for subclasses.
 * Turret fire runs as a timed coroutine over a ScriptableObject action list, sub weapons can come
 * back on per-slot countdowns, and the firing methods do nothing once isExplosion is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossParameterBase : ObjectCharacter
{
	[SerializeField, Tooltip("このシーンのStageManager")]
	protected StageManager s_manager;
	public StageManager get_s_manager  { get { return s_manager; } }
	[SerializeField] [Header("変形する体力")]
	protected int Transformer = 50;
	[SerializeField] [Header("ボスのモデルアニメーション")]
	protected BossAnimator ModelMotion;
	[SerializeField] [Header("ボスの挙動アニメーション")]
	protected BossAnimator ModelMove;
	[SerializeField] [Header("タレットの挙動アニメーション")]
	protected BossAnimator ModelTurret;
	[SerializeField]
	protected ScriptableObject_BossTurretAction turretAction;
	/// <summary>
	/// Decides which turret actions IECallBullet fires: shotSeek 1 fires only while this is false
	/// and shotSeek 2 only while it is true. CallEntry sets it back to false.
	/// </summary>
	protected bool isTransformer;
	protected int isAnimationTransFormer;
	[SerializeField] [Header("独立挙動を行うサブ武器")]
	protected BossSubWeapon[] subWeaponS;
	[SerializeField] [Header("各サブ武器が自動で復活するか")]
	protected bool isSubWeaponAutoRevival;
	[SerializeField] [Header("サブ武器が自動で復活する場合 復活にかかる時間")]
	protected float subWeaponAutoRevivalTime = 10.0f;
	[SerializeField] [Header("サブ武器が自動で復活する場合 復活時に再生するアニメーション")]
	protected string subWeaponAutoRevivalAnim;
	[SerializeField] [Header("完全に独立した武器( Animatorの起動のみこちらが行う )")]
	protected BossIndependentWeapon[] indepWeapon;
	[SerializeField] [Header("別枠としてアニメーションを再生したい")]
	protected BossAnimation[] bossSubAnimations;
	[SerializeField] [Header("完璧に別枠なオプション的な攻撃手段")]
	protected BossOptionUnitManager opManager;
	[SerializeField] [Header("開始位置の設定(相対操作の時に有効)")]
	protected bool isRelative;
	[SerializeField]
	protected Vector3 startPosition;
	[SerializeField]
	protected Vector3 startRotate;

	/// <summary>
	/// Layer index passed to every AnimatorAnim and ReversePlay call. AnimatorCallChangeModelLayer
	/// sets it, and CallEntry leaves it unchanged.
	/// </summary>
	protected int modelLayer = 0;
	protected StageManager manager;
	public GameObject lookObj;
	[SerializeField]
	protected BossTurret[] turretList;
	[SerializeField]
	protected Collider[] ColloderList;
	[SerializeField]
	protected GameObject[] ExplosionHideObj;
	[SerializeField]
	protected BossExplosionAttack bossExAtk;
	[SerializeField]
	protected Scriptableobject_Shot shotData;
	protected Vector3 lookLock = new Vector3(0, 1, 0);
	[SerializeField] [Header("ショット中動かないようにするか")]
	protected bool isShotWait;
	[SerializeField]
	protected GameObject bulletArea;

	public GameObject get_bulletArea { get { return bulletArea; } }
	[SerializeField]
	protected GameObject blasting;
	[SerializeField]
	protected bool isExplosion;
	public bool get_isExplosion { get { return isExplosion; } }
	[SerializeField] [Header("StageManagerがInitを呼んだ時にActiveをONにするか")]
	public bool isInitEnable = true;
	[SerializeField]
	protected bool isSubTogetherExplosion;
	protected bool isEndEntry;
	/// <summary>
	/// One countdown per subWeaponS slot, indexed the same way. A value of zero or below means no
	/// revival is pending; a positive value is the seconds left before that slot is revived.
	/// </summary>
	protected float[] subWeaponAutoRevivalCooltime;
	public bool isFunctionWait;
	protected bool isDeadFuncrionEnd;

	public BossSubWeapon[] get_subWeapon { get { return subWeaponS; } }

	public bool NoneStopExplosion; //爆発を止めない

	public void CallEntry()
	{
		// Colliders stay disabled for the whole entry; CallStart turns them back on.
		gameObject.SetActive(true);
		for (int i = 0; i < ColloderList.Length; i++)
		{
			ColloderList[i].enabled = false;
		}
		if (ModelMotion != null)
		{
			if (!ModelMotion.enabled)
				ModelMotion.AnimatorEnable();
		}
		if (ModelMove != null)
		{
			if (!ModelMove.enabled)
				ModelMove.AnimatorEnable();
		}
		if (ModelMotion != null)
			ModelMotion.Reset();
		if (ModelMove != null)
			ModelMove.Reset();
		if (ModelTurret != null)
			ModelTurret.Reset();
		isAnimationTransFormer = 0;
		isTransformer = false;
		gameObject.transform.GetChild(0).gameObject.SetActive(true);

		// Only in relative mode does the boss snap to its configured local position and Euler
		// rotation; otherwise it keeps its current transform.
		if (isRelative)
		{
			gameObject.transform.localPosition = startPosition;
			Quaternion q = gameObject.transform.localRotation;
			q.eulerAngles = startRotate;
			gameObject.transform.localRotation = q;
		}
		if (ModelMove != null)
			ModelMove.AnimatorAnim(modelLayer, "entry", true, false);
		if (ModelMotion != null)
			ModelMotion.AnimatorAnim(modelLayer, "entry", true, false);

		//自動再生成を行うSubWeapon系統の設定用カウントを初期化
		if (isSubWeaponAutoRevival)
		{
			// The array is rebuilt on every entry, so each slot starts at -1, meaning active with
			// no countdown, before the revival coroutine starts.
			subWeaponAutoRevivalCooltime = new float[subWeaponS.Length];
			for (int i = 0; i < subWeaponAutoRevivalCooltime.Length; i++)
			{
				//初期配置時に時間は0なのでアクティブ状態で開始
				subWeaponAutoRevivalCooltime[i] = -1;

				//SubWeaponには親を読ませておく
				if (subWeaponS[i] != null)
					subWeaponS[i].SetParentBoss(this, i);

			}

			//自動再生成関数を動かす
			StartCoroutine(IESubWeaponAutoRevival());
		}

		// The subclass hook runs after all of the base setup above.
		Call_Entry();
	}

	public void CallStart()
	{
		for (int i = 0; i < ColloderList.Length; i++)
		{
			ColloderList[i].enabled = true;
		}
		gameObject.transform.GetChild(0).gameObject.SetActive(true);
		if (ModelMove != null)
			ModelMove.AnimatorAnim(modelLayer, "move", true, false);
		if (ModelMotion != null)
			ModelMotion.AnimatorAnim(modelLayer, "move", true, false);

		if (indepWeapon != null)
		{
			for (int i = 0; i < indepWeapon.Length; i++)
			{
				if (indepWeapon[i] != null)
				{
					indepWeapon[i].IwAnimatorStart();
				}
			}
		}
		Call_Start();

	}

	public void CallEnd()
	{
		// Clears the isDeadAnim flags on all three animators before "change" plays.
		AnimatorReset();

		for (int i = 0; i < ColloderList.Length; i++)
		{
			ColloderList[i].enabled = false;
		}
		gameObject.transform.GetChild(0).gameObject.SetActive(true);
		if (ModelMove != null)
			ModelMove.AnimatorAnim(modelLayer, "change", true, false);
		if (ModelMotion != null)
			ModelMotion.AnimatorAnim(modelLayer, "change", true, false);
		Call_End();
	}

	protected virtual void Call_Start() { }

	protected virtual void Call_End() { }

	protected virtual void Call_Entry() { }

	public void AnimatorCallStartEntry()
	{
		AnimatorReset();
		isEndEntry = false;
		if (blasting != null)
			blasting.SetActive(false);

	}

	public void AnimatorCallEndEntry()
	{
		isEndEntry = true;
		// Gives each sub weapon the look target and the finished-entry flag, so sub weapons start
		// their behaviour at the same moment as the boss.
		if (subWeaponS != null && subWeaponS.Length > 0)
		{
			for (int i = 0; i < subWeaponS.Length; i++)
			{
				subWeaponS[i].lookObj = lookObj;
				subWeaponS[i].isEndEntry = isEndEntry;
			}
		}
	}

	public void AnimatorCallEndEntryMBoss()
	{
		isEndEntry = true;
		if (subWeaponS != null && subWeaponS.Length > 0)
		{
			for (int i = 0; i < subWeaponS.Length; i++)
			{
				subWeaponS[i].lookObj = lookObj;
				subWeaponS[i].isEndEntry = isEndEntry;
			}
		}
		// This variant goes straight into the fight phase, so no separate CallStart is needed.
		CallStart();
	}

	public void AnimatorCallEndDead()
	{
		isDeadFuncrionEnd = true;
	}

	public void AnimatorCallModelMotion(string animationName)
	{
		if (ModelMotion == null)
			return;
		ModelMotion.AnimatorAnim(modelLayer, animationName, true, false);
	}

	public void AnimatorCallModelReverseMotion(string animationName)
	{
		if (ModelMotion == null)
			return;
		ModelMotion.ReversePlay(modelLayer, animationName, true, false);
	}

	public void AnimatorCallSubModelMotion(string animationName)
	{
		// The argument lists bossSubAnimations indices separated by commas; for example "0,2"
		// plays entries 0 and 2, and "3" plays entry 3 only.
		string[] s = animationName.IndexOf(",") > 0 ? animationName.Split(',') : new string[] { animationName };
		for (int i = 0; i < s.Length; i++)
		{
			bossSubAnimations[int.Parse(s[i])].Play();
		}
	}

	public void AnimatorCallSubModelReverseMotion(string animationName)
	{
		string[] s = animationName.IndexOf(",") > 0 ? animationName.Split(',') : new string[] { animationName };
		for (int i = 0; i < s.Length; i++)
		{
			bossSubAnimations[int.Parse(s[i])].ReversePlay();
		}
	}

	public void AnimatorCallTurretModel(string animationName)
	{
		if (ModelTurret != null)
			ModelTurret.AnimatorAnim(modelLayer, animationName, true, false);
	}

	public void AnimatorCallChangeModelLayer(int _layer)
	{
		modelLayer = _layer;
	}

	public void AnimatorCallFadeIN(int speed = 1)
	{
		ScreenManager.CallFadeIn(speed);
	}

	public void AnimtorCallFadeOUT(int speed = 1)
	{
		ScreenManager.CallFadeOut(speed);
	}

	public void AnimatorCallInvincibleON()
	{
		// Paired with turning all colliders off; AnimatorCallInvincibleOFF reverses both steps.
		Invincible(float.MaxValue, false);
		for (int i = 0; i < ColloderList.Length; i++)
		{
			ColloderList[i].enabled = false;
		}
	}

	public void AnimatorCallInvincibleOFF()
	{
		Invincible(0, true);
		for (int i = 0; i < ColloderList.Length; i++)
		{
			ColloderList[i].enabled = true;
		}

	}

	public void AnimatorCallShot(string shotStr)
	{
		if (isExplosion)
			return;
		//1:0:500,0:0:0:500
		string[] s = shotStr.Split(',');
		for (int i = 0; i < s.Length; i++)
		{
			// Fields are turret:action:shot:wait. Tracing "1:0:500" gives turret 1, action 0, shot
			// 500 and a default wait of 0, while "0:0:0:500" gives turret 0, action 0, shot 0 and
			// wait 500.
			string[] s_ID = s[i].Split(':');
			// An empty first field becomes -1 and that group is skipped, as is a turret index past
			// the end of turretList.
			int tID = s_ID[0].Length > 0 ? int.Parse(s_ID[0]) : -1;
			int actionID = s_ID.Length > 1 ? int.Parse(s_ID[1]) : 0;
			int sID = s_ID.Length > 2 ? int.Parse(s_ID[2]) : 0;
			int sWaitID = s_ID.Length > 3 ? int.Parse(s_ID[3]) : 0;
			if (tID != -1 && turretList.Length > tID)
				turretList[tID].CallShot(actionID, shotData, sID, bulletArea, lookObj, sWaitID);
		}
	}

	public void AnimatorCallEffective(int effectID)
	{
		EffectManager.Call(effectID, this.gameObject.transform, false, ObjectShot.Parent.Enemy);
	}

	public void AnimatorCallSubWeaponReturn(string animName)
	{
		//1つでもActive状態にある場合は呼ばない
		if (subWeaponS != null && subWeaponS.Length > 0)
		{
			for (int i = 0; i < subWeaponS.Length; i++)
			{
				if (subWeaponS[i] != null && subWeaponS[i].gameObject.activeSelf)
					return;
			}

			for (int i = 0; i < subWeaponS.Length; i++)
			{
				if (subWeaponS[i] != null)
				{
					subWeaponS[i].gameObject.SetActive(true);
					subWeaponS[i].Resurrection();
				}

			}
			AnimatorPlay(animName);
			AnimatorCallSubWeapon(animName);
		}
	}

	public void AnimatorCallSubWeapon(string animName)
	{
		if (subWeaponS != null && subWeaponS.Length > 0)
		{
			for (int i = 0; i < subWeaponS.Length; i++)
			{
				subWeaponS[i].CallAnimator(animName);
			}
		}
	}

	public void AnimatorCallSubWeaponReverse(string animName)
	{
		if (subWeaponS != null && subWeaponS.Length > 0)
		{
			for (int i = 0; i < subWeaponS.Length; i++)
			{
				subWeaponS[i].CallAnimatorReverse(animName);
			}
		}
	}

	public void AnimatorCallSubWeaponShot(int id)
	{
		if (isExplosion)
			return;
		if (subWeaponS != null && subWeaponS.Length > 0)
		{
			for (int i = 0; i < subWeaponS.Length; i++)
			{
				subWeaponS[i].CallShot(id, shotData, bulletArea, lookObj);
			}
		}
	}

	public void AnimatorCallSubWeaponShotToDelay(string intId_comma_floatDelay)
	{
		if (isExplosion)
			return;
		if (subWeaponS != null && subWeaponS.Length > 0)
		{
			try
			{
				// The expected format is "id,delay", for example "2,0.5". A missing or unparsable
				// part throws inside the try block and is ignored, so nothing fires.
				string[] s = intId_comma_floatDelay.Split(',');
				StartCoroutine(IESubWeaponShotToDelay(int.Parse(s[0]), float.Parse(s[1])));
			}
			catch (System.Exception)
			{

			}

		}
	}

	/// <summary>
	/// Fires the sub weapons one at a time, waiting delay seconds after each shot and skipping null
	/// or exploded ones. With "2,0.5" and three live weapons, the shots come at 0, 0.5 and 1.0
	/// seconds. The loop stops as soon as the boss explodes.
	/// </summary>
	private IEnumerator IESubWeaponShotToDelay(int id, float delay)
	{
		for (int i = 0; i < subWeaponS.Length; i++)
		{
			if (subWeaponS[i] == null || subWeaponS[i].isExplosion)
			{
				continue;
			}
			subWeaponS[i].CallShot(id, shotData, bulletArea, lookObj);
			yield return new WaitForSeconds(delay);
			if (isExplosion)
				yield break;
		}
	}

	public void AnimatorPlay(string animName)
	{
		ModelMove.AnimatorAnim(modelLayer, animName, true, false);
	}

	public void AnimatorModelMotionPause()
	{
		ModelMotion.Pause();
	}

	public void AnimatorMovePause()
	{
		ModelMove.Pause();
	}

	public void AnimatorPause()
	{
		AnimatorModelMotionPause();
		AnimatorMovePause();
	}

	public void CallBulletBreakSubWeapon(int id)
	{
		// Fires only once every non-null sub weapon has exploded; a single surviving weapon
		// returns early.
		for (int i = 0; i < subWeaponS.Length; i++)
		{
			if (subWeaponS[i] != null && !subWeaponS[i].isExplosion)
				return;
		}
		CallBullet(id);
	}

	public void CallBullet(int id)
	{
		if (isExplosion)
			return;
		bool isPlay = false;

		// An id outside the configured action list is ignored.
		if (turretAction != null && turretAction.actionList.Count > id)
		{
			isPlay = true;
		}

		if (isPlay)
		{
			// With isShotWait set, the motion and movement animators pause here, and IECallBullet
			// replays them when its sequence ends.
			if (isShotWait)
				AnimatorPause();
			// Stopping by name ends any running IECallBullet, so only one action sequence runs at
			// a time.
			StopCoroutine("IECallBullet");
			StartCoroutine("IECallBullet", id);


		}
	}

	public void CallBullets(string ids)
	{
		if (isExplosion)
			return;
		string[] strs = ids.Split(',');

		for (int i = 0; i < strs.Length; i++)
		{
			int x = 0;
			if (int.TryParse(strs[i], out x))
			{
				int id = int.Parse(strs[i]);
				bool isPlay = false;

				if (turretAction != null && turretAction.actionList.Count > id)
				{

					isPlay = true;
				}

				if (isPlay)
				{
					if (isShotWait)
						AnimatorPause();
					// Each start stops the previous sequence before that sequence has passed its
					// first yield. As a result only the last valid id keeps running; for example
					// "2,5" ends up running list 5.
					StopCoroutine("IECallBullet");
					StartCoroutine("IECallBullet", id);


				}
			}
		}
	}

	/// <summary>
	/// A three-phase loop over one action list. It picks a due action, fires its turret actions,
	/// then waits for the turrets to finish plus the action's waitTime. Cnt counts completed
	/// actions, and the loop ends when all maxCnt have run or the boss explodes.
	/// </summary>
	private IEnumerator IECallBullet(int id)
	{
		shooting.ActionList actionList = turretAction.actionList[id];

		shooting.Action? actionData = null;

		float delta = 0;

		int Cnt = 0, maxCnt = actionList.actions.Count;

		bool isPlay = false, isShot = false;

		List<int> endCallActions = new List<int>();

		float oldTime = Time.time;

		yield return null;

		while (Cnt < maxCnt)
		{
			if (isExplosion)
				break;
			if (!isPlay)
			{
				// Takes the first action, in list order, that has not run yet and whose Time has
				// been reached. If none is due, the frame just passes and time accumulates.
				for (int i = 0; i < maxCnt; i++)
				{
					if (!endCallActions.Contains(i) && actionList.actions[i].Time <= delta)
					{
						actionData = actionList.actions[i];
						isPlay = true;
						endCallActions.Add(i);
						break;
					}
				}
			}
			else if (!isShot)
			{
				for (int i = 0; i < actionData.Value.turretActions.Count; i++)
				{
					// shotSeek 0 always fires; 1 fires before the transformation and 2 after it.
					if (actionData.Value.turretActions[i].shotSeek == 0 || (actionData.Value.turretActions[i].shotSeek == 1 && !isTransformer) || (actionData.Value.turretActions[i].shotSeek == 2 && isTransformer))
						turretList[actionData.Value.turretActions[i].turretID].CallShot(actionData.Value.turretActions[i].turretActionID, shotData, actionData.Value.turretActions[i].B_ID(), bulletArea, lookObj, actionData.Value.turretActions[i].startWait);
				}
				isShot = true;
			}
			else
			{
				bool isTurretAction = false;
				//ターレット挙動中待ち
				for (int i = 0; i < actionData.Value.turretActions.Count; i++)
				{
					if (turretList[actionData.Value.turretActions[i].turretID].isTurretAction)
					{
						isTurretAction = true;
						break;
					}
				}
				if (!isTurretAction)
				{
					float wait = actionData.Value.waitTime;
					isPlay = false;
					isShot = false;
					Cnt++;
					actionData = null;
					if (wait > 0)
						yield return new WaitForSeconds(wait);
					else
						yield return null;
				}



			}
			// delta is the time elapsed since the sequence started, and it includes the waitTime
			// yields. An action with Time 1.5 therefore starts on the first check at or after 1.5
			// seconds.
			delta += Mathf.Abs(oldTime - Time.time);
			oldTime = Time.time;
			yield return null;
		}
		if (isShotWait)
		{
			// Resumes the animators that CallBullet paused, whether the sequence finished or was
			// cut short by an explosion.
			ModelMotion.RePlay();
			ModelMove.RePlay();
		}
	}

	public void AnimatorIsShotWaitOn()
	{
		isShotWait = true;
	}

	public void AnimatorIsShotWaitOff()
	{
		isShotWait = false;
	}

	public void AnimatorCallOptionCheck(string animName)
	{
		if (opManager == null)
			return;
		if (!opManager.isPlay)
		{
			AnimatorPlay(animName);
		}
	}

	public void AnimatorCallOptionPlay()
	{
		if (opManager == null)
			return;
		opManager.Play();
	}

	public void AnimatorCallOptionLaser()
	{
		if (opManager == null)
			return;
		opManager.ShotLaser();
	}

	/// <summary>
	/// オプションが出したレーザーの動きが終わるまで待機する動きに移行する
	/// </summary>
	public void AnimatorCallWaitMotionWithOptionLaser()
	{
		StartCoroutine(IEAnimatorCallWaitModelMotion());
	}

	/// <summary>
	/// Holds both model tracks paused until the option manager reports that its laser has finished,
	/// then resumes them.
	/// </summary>
	private IEnumerator IEAnimatorCallWaitModelMotion()
	{
		ModelMove.Pause();
		ModelMotion.Pause();
		while (opManager.isLaser)
		{
			yield return null;
		}
		ModelMove.RePlay();
		ModelMotion.RePlay();
	}

	protected virtual void AnimatorReset()
	{
		if (ModelMotion != null)
		{
			ModelMotion.isDeadAnim = false;
		}
		if (ModelMove != null)
		{
			ModelMove.isDeadAnim = false;
		}
		if (ModelTurret != null)
		{
			ModelTurret.isDeadAnim = false;
		}
	}

	/// <summary>
	/// Advances only the animators that are currently playing.
	/// </summary>
	public void Skipframe()
	{
		if (ModelMotion != null && ModelMotion.isAnimation)
			ModelMotion.SkipFrame();
		if (ModelMove != null && ModelMove.isAnimation)
			ModelMove.SkipFrame();
		if (ModelTurret != null && ModelTurret.isAnimation)
			ModelTurret.SkipFrame();
	}

	public bool isAnimation()
	{
		// ModelMotion is not considered; the result is true while either the movement track or the
		// turret track is playing, and a missing animator counts as not playing.
		bool isMoveAnimation = ModelMove != null ? ModelMove.isAnimation : false;
		bool isTurretAnimation = ModelTurret != null ? ModelTurret.isAnimation : false;
		return isMoveAnimation || isTurretAnimation;
	}

	public void SetAnimationMoveSpeed(float speed)
	{
		ModelMove.animationSpeed = speed;
	}

	/// <summary>
	/// Runs every frame until the boss explodes. Each positive countdown drops by the frame time,
	/// and the slot revives on the frame it reaches zero or below. The value then stays at or below
	/// zero, so the slot is ignored until OnExplotionSubWeapon sets it again. With the default time
	/// of 10, a slot comes back about ten seconds after it explodes.
	/// </summary>
	protected IEnumerator IESubWeaponAutoRevival()
	{
		if (!isSubWeaponAutoRevival)
			yield break;
		while (!isExplosion)
		{
			//復活関数
			for (int i = 0; i < subWeaponAutoRevivalCooltime.Length; i++)
			{
				//カウントが0以下の時は無視
				if (subWeaponAutoRevivalCooltime[i] <= 0)
					continue;
				subWeaponAutoRevivalCooltime[i] -= Time.deltaTime;
				//カウントが0以下になったら復活させる
				if (subWeaponAutoRevivalCooltime[i] <= 0 && subWeaponS[i] != null)
				{
					subWeaponS[i].gameObject.SetActive(true);
					subWeaponS[i].Resurrection();
					if (!string.IsNullOrEmpty(subWeaponAutoRevivalAnim))
						subWeaponS[i].CallAnimator(subWeaponAutoRevivalAnim);
				}
			}
			yield return null;
		}
	}

	public void OnExplotionSubWeapon(int id)
	{
		// Out-of-range slot indices are ignored; a valid index starts that slot's revival
		// countdown at subWeaponAutoRevivalTime.
		if (id < 0 || id >= subWeaponAutoRevivalCooltime.Length)
			return;
		subWeaponAutoRevivalCooltime[id] = subWeaponAutoRevivalTime;
	}
}
