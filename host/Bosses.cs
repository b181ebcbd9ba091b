using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// The bosses of the stage scenes (the mid boss of section B, the first and the second boss) with
/// their parts, the boss states of the stage animator, and the enemy bullet the bosses fire.
/// Each boss's animator clips are blank and carry the events its code waits for.
/// Stage 1: BossParameterMultiple (two mini bosses on an iTweenPath and an LTweenOffset),
/// BossParameter (a sub weapon, transforms below half its life), BossParameter2nd (two phases).
/// Stage 2: BossParameter as mid boss (starts itself from its entry clip),
/// BossParameterST5Boss1st (two arms before the body), BossParameter2nd (three phases, a weak spot for
/// homing shots, a relay laser).
/// </summary>
public static class Bosses
{
	const string Bullet = "Prefab/Shot/BossBullet";

	public static void Build(StageManager stage, GameObject root, Animator stageAnimator, int stageNo)
	{
		if (Resources.Load<GameObject>(Bullet) == null) Resources.Register(Bullet, EngineLoop.BuildAsset(BuildBullet));
		StageStates(stageAnimator.runtimeAnimatorController);
		GameObject parent = Obj("Bosses", root);
		GameObject bulletArea = (GameObject)typeof(StageManager).GetField("bulletArea", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(stage);
		Scriptableobject_Shot shots = Data<Scriptableobject_Shot>("Data/Boss/SHOT_DATA_BOSS");
		Context c = new Context { stage = stage, parent = parent, bulletArea = bulletArea, shots = shots };
		if (stageNo == 1)
			Set(stage, "MBoss", MidBossMultiple(c), "Boss1st", FirstBoss(c), "Boss2st", SecondBoss(c, "Boss1_2nd", new float[] { 50f, 50f }, 4));
		else
			Set(stage, "MBoss", MidBoss(c), "Boss1st", St5Boss(c), "Boss2st", SecondBoss(c, "Boss2_2nd", new float[] { 40f, 40f, 40f }, 5));
	}

	class Context
	{
		public StageManager stage;
		public GameObject parent, bulletArea;
		public Scriptableobject_Shot shots;
	}

	// The stage animator's boss states; each entry ends with OnCallEndBossEffect, and the first
	// boss's fight ends at 25 s with OnCallBossEffect2 (it leaves, the second boss enters) unless it
	// is beaten before.
	static void StageStates(RuntimeAnimatorController controller)
	{
		controller.AddState("BossEntry1", 4f, false, null, Event(4f, "OnCallEndBossEffect"));
		controller.AddState("BossAnimation1", 25f, false, null, Event(25f, "OnCallBossEffect2"));
		controller.AddState("BossEntry2", 4f, false, null, Event(4f, "OnCallEndBossEffect"));
		controller.AddState("BossAnimation2", 60f, true);
	}

	static GameObject BuildBullet()
	{
		GameObject go = new GameObject("BossBullet");
		Add<ObjectShot>(go);
		Add<SphereCollider>(go).isTrigger = true;
		return go;
	}

	static AnimationEvent Ev(float time, string function, int i = 0, string s = null, float f = 0f)
	{
		AnimationEvent e = Event(time, function);
		e.intParameter = i;
		e.stringParameter = s;
		e.floatParameter = f;
		return e;
	}

	/// <summary>A BossAnimator on go: an "Idle" loop, then the given (name, length, loop, events) states.</summary>
	static BossAnimator Model(GameObject go, params (string name, float length, bool loop, AnimationEvent[] events)[] states)
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController { name = go.name };
		controller.AddState("Idle", 1f, true);
		foreach (var s in states) controller.AddState(s.name, s.length, s.loop, null, s.events ?? new AnimationEvent[0]);
		Animator animator = Add<Animator>(go);
		animator.runtimeAnimatorController = controller;
		return Set(Add<BossAnimator>(go), "anim", animator);
	}

	static int[] PerDifficulty(int v) { return new[] { v, v, v, v, v, v, v }; }
	static float[] PerDifficulty(float v) { return new[] { v, v, v, v, v, v, v }; }

	/// <summary>Turret patterns by id: 1 aimed, 2 ring, 3 swing, 4 overlook, 5 slow lock.</summary>
	public static BossTurret Turret(GameObject owner, string name, int type = 0)
	{
		GameObject go = Obj(name, owner);
		GameObject muzzle = Obj("Muzzle", go);
		BossTurret turret = Add<BossTurret>(go);
		BossTurret.Data aimed = Pattern(1, 3, 0.2f);
		aimed.isLockTarget = true;
		aimed.isLockTargetFixed = true;
		aimed.shotNum = new[] { 2, 2, 3, 3, 4, 4, 5 };
		BossTurret.Data ring = Pattern(2, 2, 0.5f);
		ring.isCircle = true;
		ring.circleSpan = new[] { 45f, 45f, 30f, 30f, 20f, 20f, 15f };
		BossTurret.Data swing = Pattern(3, 6, 0.1f);
		swing.isSwing = true;
		swing.startRotate = -45f;
		swing.endRotate = 45f;
		swing.swingTime = 1f;
		BossTurret.Data overlook = Pattern(4, 3, 0.2f);
		overlook.isOverLook = true;
		BossTurret.Data slow = Pattern(5, 3, 0.3f);
		slow.isSlowRotate = true;
		slow.speed = 90f;
		Set(turret, "TurretType", type, "bulletShot", new[] { muzzle }, "bulletRotate", new[] { go },
			"data", new List<BossTurret.Data> { aimed, ring, swing, overlook, slow }, "defDataID", 1);
		return turret;
	}

	static BossTurret.Data Pattern(int id, int shots, float span)
	{
		return new BossTurret.Data
		{
			id = id, shotNum = PerDifficulty(shots), shotSpan = PerDifficulty(span), injectionTiming = PerDifficulty(0f),
			circleSpan = PerDifficulty(30f), isShotRotate = new bool[7], probNoShot = new float[0],
			syncShotBullets = PerDifficulty(1), bulletshotWaitNum = PerDifficulty(1), bulletshotWaitTime = PerDifficulty(0f)
		};
	}

	static T Boss<T>(Context c, string name, float life, int score) where T : BossParameterBase
	{
		GameObject go = Obj(name, c.parent, false);
		go.transform.localPosition = new Vector3(0f, 60f, 0f);
		Obj("Model", go);
		Add<ObjectDamageMaster>(Obj("DamageMaster", go));
		T boss = Add<T>(go);
		SphereCollider body = Add<SphereCollider>(go);
		body.radius = 8f;
		Set(boss, "s_manager", c.stage, "bulletArea", c.bulletArea, "shotData", c.shots, "lifeMax", life, "explosionAddScore", score, "isInitEnable", false,
			"ColloderList", new[] { body }, "turretAction", Data<ScriptableObject_BossTurretAction>("Data/Boss/TURRET_ACTION_BOSS"));
		return boss;
	}

	static BossSubWeapon SubWeapon(Context c, GameObject owner, string name, float life, int score, Vector3 at)
	{
		GameObject go = Obj(name, owner);
		go.transform.localPosition = at;
		Add<ObjectDamageMaster>(Obj("DamageMaster", go));
		BossSubWeapon weapon = Add<BossSubWeapon>(go);
		SphereCollider hit = Add<SphereCollider>(go);
		hit.isTrigger = true;
		hit.radius = 6f;
		BossAnimator turretModel = Model(Obj("TurretModel", go), ("open", 1f, false, null), ("swing", 1f, false, null), ("dead", 0.5f, false, null));
		Set(weapon, "isMixLife", false, "lifeMax", life, "explosionAddScore", score, "disableDelay", 0.5f,
			"turretList", new[] { Turret(go, name + "Turret") }, "turretAnimator", turretModel,
			"turretAction", Data<ScriptableObject_BossTurretAction>("Data/Boss/TURRET_ACTION_SUB"));
		return weapon;
	}

	// Stage 1, section B: two mini bosses, each a sub weapon resting at the end of its path; it is beaten when
	// every weapon is broken.
	static BossParameterMultiple MidBossMultiple(Context c)
	{
		BossParameterMultiple boss = Boss<BossParameterMultiple>(c, "MidBoss1", 0f, 5000);
		GameObject left = Obj("PathLeft", boss.gameObject), right = Obj("PathRight", boss.gameObject);
		Set(Add<iTweenPath>(left), "nodes", new List<Vector3> { new Vector3(-60f, 80f, 0f), new Vector3(-40f, 40f, 0f), new Vector3(-60f, 0f, 0f) }, "isLocal", true);
		iTweenPath rightPath = Add<iTweenPath>(Obj("RightNodes", boss.gameObject));
		Set(rightPath, "nodes", new List<Vector3> { new Vector3(60f, 80f, 0f), new Vector3(40f, 40f, 0f), new Vector3(60f, 0f, 0f) }, "isLocal", true);
		Set(Add<LTweenOffset>(right), "offset", 1f).SetPath(rightPath);
		left.transform.localPosition = new Vector3(-60f, 0f, 0f);
		BossSubWeapon leftWeapon = SubWeapon(c, left, "MiniBossLeft", 40f, 2000, Vector3.zero);
		BossParameterMultiple.MiniBoss a = MiniBoss(c, left, leftWeapon);
		BossParameterMultiple.MiniBoss b = MiniBoss(c, right, SubWeapon(c, right, "MiniBossRight", 40f, 2000, Vector3.zero));
		Set(boss, "bossList", new[] { a, b }, "isCameraShakeInExplosion", true, "ModelMotion", Model(boss.gameObject, ("dead", 1f, false, null)));
		BossParts.MidBoss(right.GetComponent<LTweenOffset>(), rightPath, leftWeapon);
		return boss;
	}

	static BossParameterMultiple.MiniBoss MiniBoss(Context c, GameObject parent, BossSubWeapon weapon)
	{
		BossParameterMultiple.MiniBoss mini = new BossParameterMultiple.MiniBoss();
		return Set(mini, "weaponList", new[] { weapon }, "parent", parent, "lastExplosionEffPoint", weapon.transform,
			"turretAction", Data<ScriptableObject_BossTurretAction>("Data/Boss/TURRET_ACTION_SUB"), "shotData", c.shots,
			"shakeObject", new ObjectShake[0], "switchObject1", new GameObject[0], "switchObject2", new GameObject[0],
			"listData", new[] {
				new BossParameterMultiple.MiniBoss.AnimationList { time = 1f, actionId = 0, weaponID = 0, animName = "open" },
				new BossParameterMultiple.MiniBoss.AnimationList { time = 4f, actionId = 1, weaponID = 0 },
				new BossParameterMultiple.MiniBoss.AnimationList { time = 8f, actionId = 0, weaponID = 0 } });
	}

	// Stage 1, first boss: aimed shots and rings from its turret, a swing after it transforms below
	// half its life, a sub weapon that fires with it; beaten, it moves the stage on.
	static BossParameter FirstBoss(Context c)
	{
		BossParameter boss = Boss<BossParameter>(c, "Boss1_1st", 120f, 20000);
		BossSubWeapon arm = SubWeapon(c, boss.gameObject, "Boss1Arm", 60f, 3000, new Vector3(30f, 0f, 0f));
		var parts = BossParts.FirstBoss(boss, arm);
		Model(boss.gameObject,
			("entry", 3f, false, new[] { Ev(0f, "AnimatorCallStartEntry"), Ev(0.5f, "CallSE", 0), Ev(3f, "AnimatorCallEndEntry") }),
			("move", 6f, true, Join(parts.move, Ev(1f, "CallBullet", 0), Ev(3f, "CallBullet", 1), Ev(4f, "AnimatorCallSubWeaponShot", 0), Ev(5.5f, "AnimatorCallShot", 0, "0:3:0:0:0"))),
			("change", 1f, false, null),
			("dead", 1.5f, false, Join(parts.dead, Ev(1.4f, "AnimatorCallEndDead"))));
		// Its entry roar, a boss SE of the animation's sound list.
		Add<AnimationSound>(boss.gameObject).soundList.Add(new AnimationSound.Sound { callSE = "ROTOR_ATK", type = AnimationSound.SoundType.BOSS_SE });
		Set(boss, "ModelMove", boss.GetComponent<BossAnimator>(), "Transformer", 60, "turretList", new[] { Turret(boss.gameObject, "Turret") },
			"subWeaponS", new[] { arm }, "isFunctionWait", true, "isCameraShakeInExplosion", true);
		return boss;
	}

	// Stage 2, section B: a plain boss that starts its own fight at the end of its entry clip.
	static BossParameter MidBoss(Context c)
	{
		BossParameter boss = Boss<BossParameter>(c, "MidBoss2", 120f, 5000);
		Model(boss.gameObject,
			("entry", 2f, false, new[] { Ev(2f, "AnimatorCallEndEntryMBoss") }),
			("move", 4f, true, new[] { Ev(1f, "CallBullets", 0, "0,1"), Ev(3f, "CallBullet", 2) }),
			("dead", 1f, false, null));
		Set(boss, "ModelMove", boss.GetComponent<BossAnimator>(), "Transformer", 0, "turretList", new[] { Turret(boss.gameObject, "Turret") });
		return boss;
	}

	// Stage 2, first boss: legs, body and two arms animated apart; the arms are sub weapons, and the
	// body fires its own pattern only once both arms are broken.
	static BossParameterST5Boss1st St5Boss(Context c)
	{
		BossParameterST5Boss1st boss = Boss<BossParameterST5Boss1st>(c, "Boss2_1st", 50f, 20000);
		GameObject go = boss.gameObject;
		Animator Part(string name) => Model(Obj(name, go), ("walk", 2f, true, null), ("swing", 1f, false, null), ("dead", 1f, false, null)).GetAnimator;
		Animator legs = Part("Legs"), body = Part("Body");
		BossSubWeapon left = SubWeapon(c, go, "LeftArm", 25f, 3000, new Vector3(-30f, 0f, 0f));
		BossSubWeapon right = SubWeapon(c, go, "RightArm", 25f, 3000, new Vector3(30f, 0f, 0f));
		Set(left, "explosionCall", Listen(boss.ST5SubExplosionLeftArm));
		Set(right, "explosionCall", Listen(boss.ST5SubExplosionRightArm));
		Model(go,
			("entry", 3f, false, new[] { Ev(0f, "ST5LegAnim", 0, "walk"), Ev(3f, "AnimatorCallEndEntry") }),
			("move", 5f, true, Join(BossParts.St5Boss(boss, c.shots), Ev(0.5f, "ST5ArmsAnim", 0, "swing"), Ev(1f, "AnimatorCallSubWeaponShot", 0), Ev(2f, "ST5BodyAnim", 0, "swing"),
				Ev(3f, "ST5SubWeaponCheckShot", 2), Ev(4f, "AnimatorCallSubWeaponShotToDelay", 0, "1,0.25"))),
			("change", 1f, false, null), ("dead", 1f, false, null));
		Set(boss, "ModelMove", go.GetComponent<BossAnimator>(), "ModelMotion", body.GetComponent<BossAnimator>(), "legAnimator", legs, "BodyAnimator", body,
			"leftArm", left.GetComponentInChildren<Animator>(true), "rightArm", right.GetComponentInChildren<Animator>(true),
			"explosionDisableLeftArm", left.gameObject, "explosionDisableRightArm", right.gameObject,
			"turretList", new[] { Turret(go, "BodyTurret") }, "subWeaponS", new[] { left, right }, "isCameraShakeInExplosion", true);
		return boss;
	}

	// The last boss of a stage: a life per phase, attacks picked from the phase's list; after its
	// attack count runs out it destroys itself with a parting barrage, and the stage is cleared.
	static BossParameter2nd SecondBoss(Context c, string name, float[] lifeList, int attacks)
	{
		BossParameter2nd boss = Boss<BossParameter2nd>(c, name, 1f, 30000);
		bool options = name == "Boss2_2nd";
		GameObject go = boss.gameObject;
		BossAnimator motion = Model(go.transform.GetChild(0).gameObject, ("entry", 3f, false, null), ("move", 1f, true, null), ("dead", 2f, false, null));
		Model(go,
			("entry", 3f, false, new[] { Ev(3f, "AnimatorCallEndEntry") }),
			("move", 1f, false, new[] { Ev(0.5f, "AnimatorCallStart") }),
			("attack0", 3f, false, new[] { Ev(0.5f, "CallBullet", 0), Ev(3f, "AnimatorCallEnd", 0) }),
			("attack1", 3f, false, new[] { Ev(0.5f, "CallBullets", 0, "1"), Ev(3f, "AnimatorCallEnd", 1) }),
			("attack2", 3f, false, Join(options ? BossParts.RelayLaser(boss) : new AnimationEvent[0], Ev(0.5f, "CallBullet", 2), Ev(3f, "AnimatorCallEnd", 0))),
			("attack3", 4f, false, options ? BossParts.OptionUnits(boss, c.shots, c.bulletArea) : null),
			("down", 2f, false, new[] { Ev(2f, "CallNewAnimationDown", 1) }),
			("dead", 2f, false, new[] { Ev(1.9f, "AnimatorCallEndDead") }));
		GameObject core = Obj("Core", go);
		// Its weak spot below the core, which homing shots also lock on.
		Add<ObjectHomingPointer>(Obj("WeakSpot", go)).transform.localPosition = new Vector3(0f, -6f, 0f);
		BossExplosionAttack parting = Set(Add<BossExplosionAttack>(go), "targetObject", core, "shotData", c.shots, "bulletArea", c.bulletArea);
		Set(boss, "ModelMove", go.GetComponent<BossAnimator>(), "ModelMotion", motion, "lifeList", lifeList, "animationCnt", attacks,
			"animationIDList", options ? new[] { Ids("attack3"), Ids("attack0", "attack1"), Ids("attack2") } : new[] { Ids("attack0", "attack1"), Ids("attack2") }, "downAnimationName", "down", "downAddScore", 5000,
			"turretList", new[] { Turret(go, "Turret") }, "bossExAtk", parting, "isFunctionWait", true, "dropItems", new shooting.ItemType[0]);
		return boss;
	}

	static AnimationEvent[] Join(AnimationEvent[] parts, params AnimationEvent[] events)
	{
		return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(events, parts));
	}

	static BossParameter2nd.GenericList Ids(params string[] names)
	{
		return new BossParameter2nd.GenericList { someField = names };
	}
}
