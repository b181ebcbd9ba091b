using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// The bosses' lesser parts, each on the boss or part whose code calls it, with the events of the
/// clips that drive them. Stage 1's first boss: a head turned to the player (BossRotateLookAt), a
/// wing played by the boss (BossAnimation) that its own clip pushes out and brings back
/// (BossForcePosition, BossMotionSAnim), debris dropped into the play field at death
/// (BossSpaceChanger), effects called from its clip (BossAnimCall), a conduction thunder from its sub
/// weapon started through AnimatorFunction (BossConductionTunder, its laser growing with
/// BossScaling, hidden when the boss explodes by BossExplosionDisable), the arm turned to the player
/// (BossLockPlayer), the water wave (st1_boss01_wave). The mid boss: a second path picked by
/// LTweenOffsetMultible, a shell passing hits to its mini boss (BossSubWeaponChild). Stage 2's first
/// boss: a drone that runs on its own (BossIndependentWeapon, BossMove2D, BossMoveAnimation) and
/// four generators of pods (ObjectGenerator with each IdSetter and BossMove2D / Circle / Fowerd /
/// Simple). Stage 2's last boss: two option units (BossOptionUnitManager / BossOptionUnit) and a relay
/// laser (ObjectShot_LockAtLaser).
/// </summary>
public static class BossParts
{
	static AnimationEvent Ev(float time, string function, int i = 0, string s = null)
	{
		AnimationEvent e = Event(time, function);
		e.intParameter = i;
		e.stringParameter = s;
		return e;
	}

	static Animator States(GameObject go, params (string name, float length, bool loop, AnimationEvent[] events)[] states)
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController { name = go.name };
		foreach (var s in states) controller.AddState(s.name, s.length, s.loop, null, s.events ?? new AnimationEvent[0]);
		Animator animator = Add<Animator>(go);
		animator.runtimeAnimatorController = controller;
		return animator;
	}

	static BossAnimator Seque(GameObject go, params (string name, float length, bool loop, AnimationEvent[] events)[] states)
	{
		return Set(Add<BossAnimator>(go), "anim", States(go, states));
	}

	static T Call<T>(UnityEngine.Events.UnityAction action) where T : UnityEngine.Events.UnityEvent, new()
	{
		T e = new T();
		e.AddPersistentListener(action);
		return e;
	}

	/// <summary>Stage 1's first boss; returns the events of its "move" and "dead" clips.</summary>
	public static (AnimationEvent[] move, AnimationEvent[] dead) FirstBoss(BossParameter boss, BossSubWeapon arm)
	{
		GameObject go = boss.gameObject;
		GameObject head = Obj("Head", go);
		Set(Add<BossRotateLookAt>(go), "target", head, "speed", 4f, "change", new Vector3(0f, 1f, 0f));
		Set(Add<BossAnimCall>(go), "target", head, "upper", 5f);
		Set(Add<BossLockPlayer>(arm.gameObject), "isFixedLock", false, "rotateSpeed", 45f);

		GameObject wing = Obj("Wing", go);
		wing.transform.localPosition = new Vector3(-20f, 0f, 0f);
		States(wing, ("Idle", 1f, true, null), ("open", 2f, false, new[] { Ev(0f, "ForcePostionPlay"), Ev(1f, "ForcePostionStop"), Ev(1.2f, "BossMotionSAnimPlay") }));
		Set(Add<BossAnimation>(wing), "animationName", "open");
		Set(Add<BossForcePosition>(wing), "pos", new Vector3(-0.1f, 0f, 0f));
		Set(Add<BossMotionSAnim>(wing), "pos", new Vector3(-20f, 0f, 0f), "isPositionUpdate", true, "curve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
		GameObject debris = Obj("Debris", go);
		States(debris, ("Idle", 1f, true, null), ("drop", 1f, false, new[] { Ev(0f, "ChangeSpace") }));
		Set(Add<BossAnimation>(debris), "animationName", "drop");
		Add<BossSpaceChanger>(debris);
		Add<MeshFilter>(Obj("Wave", go)).gameObject.AddComponent<st1_boss01_wave>();

		GameObject thunder = Obj("Thunder", go);
		GameObject laserMain = Obj("LaserMain", thunder, false);
		Add<BossScaling>(laserMain);
		BossConductionTunder tunder = Set(Add<BossConductionTunder>(thunder), "effectA", Add<ParticleSystem>(Obj("EffectA", thunder)),
			"effectB", Add<ParticleSystem>(Obj("EffectB", thunder)), "laserConduction", Obj("Conduction", thunder, false).transform,
			"laserMain", laserMain.transform, "boss", boss);
		tunder.enabled = false;
		Set(Add<BossExplosionDisable>(thunder), "boss", boss);
		Set(Add<AnimatorFunction>(go), "onCall", new[] { Call<AnimatorFunction.OnCall>(() => tunder.enabled = true) });

		Set(boss, "bossSubAnimations", new[] { wing.GetComponent<BossAnimation>(), debris.GetComponent<BossAnimation>() });
		return (new[] { Ev(0.2f, "AnimatorCallSubModelMotion", 0, "0"), Ev(0.5f, "BossRotateLookAtLookStart", 0, "0,15,0"),
				Ev(2f, "BossAnimCall_Effect", 2), Ev(2.5f, "CallFunction", 0), Ev(5f, "BossRotateLookAtLookEnd") },
			new[] { Ev(0.2f, "AnimatorCallSubModelMotion", 0, "1") });
	}

	/// <summary>Stage 1's mid boss: the right mini boss's second path, the left one's shell.</summary>
	public static void MidBoss(LTweenOffset rightTween, iTweenPath rightPath, BossSubWeapon left)
	{
		GameObject owner = rightPath.gameObject.transform.parent.gameObject;
		iTweenPath second = Add<iTweenPath>(Obj("RightNodes2", owner));
		Set(second, "nodes", new List<Vector3> { new Vector3(60f, 80f, 0f), new Vector3(20f, 30f, 0f), new Vector3(50f, -10f, 0f) }, "isLocal", true);
		Set(Add<LTweenOffsetMultible>(rightTween.gameObject), "tween", rightTween, "paths", new[] { rightPath, second });
		GameObject shell = Obj("Shell", left.gameObject);
		Add<SphereCollider>(shell).radius = 6f;
		Set(Add<BossSubWeaponChild>(shell), "parent", left, "lifeMax", 1f);
	}

	/// <summary>
	/// A part that runs on its own: BossIndependentWeapon with its sequence animator ("entry", then the
	/// "attack" of its pattern list, "dead"), a turret, a collider and a damage master.
	/// </summary>
	static BossIndependentWeapon Independent(GameObject go, Scriptableobject_Shot shots, float life, AnimationEvent[] entry, BossAnimator model = null)
	{
		Add<ObjectDamageMaster>(Obj("DamageMaster", go));
		Add<SphereCollider>(go).radius = 4f;
		BossIndependentWeapon weapon = Add<BossIndependentWeapon>(go);
		// "entry" and each "attack" lead to "wait", whose call picks the next attack of the pattern list.
		RuntimeAnimatorController controller = new RuntimeAnimatorController { name = go.name };
		controller.AddState("Idle", 1f, true);
		controller.AddState("entry", 2f, false, "wait", entry);
		controller.AddState("wait", 1f, true, null, Ev(0.5f, "IwAnimatorCall_Pattern", 0, "0.2,0.5"));
		controller.AddState("attack", 2f, false, "wait", Ev(0.5f, "IwAnimatorShot", 0));
		controller.AddState("dead", 1f, false);
		Animator animator = Add<Animator>(go);
		animator.runtimeAnimatorController = controller;
		BossAnimator seque = Set(Add<BossAnimator>(go), "anim", animator);
		Set(weapon, "animatorSeque", seque, "animatorModel", model, "shotData", shots, "lifeMax", life, "explosionAddScore", 1000, "explosionEffId", 2,
			"turretAction", Data<ScriptableObject_BossTurretAction>("Data/Boss/TURRET_ACTION_SUB"), "turretList", new[] { Bosses.Turret(go, go.name + "Turret") },
			"patternList", new[] { new BossParameter2nd.GenericList { someField = new[] { "attack" } } }, "dropItems", new shooting.ItemType[0]);
		return weapon;
	}

	/// <summary>
	/// Stage 2's first boss: its drone (started with the boss) and four pod generators, each set
	/// off by an AnimatorFunction call of the boss's clip; returns the events of its "move" clip.
	/// </summary>
	public static AnimationEvent[] St5Boss(BossParameterST5Boss1st boss, Scriptableobject_Shot shots)
	{
		GameObject go = boss.gameObject;
		GameObject drone = Obj("Drone", go, false);
		drone.transform.localPosition = new Vector3(-20f, -10f, 0f);
		GameObject droneModel = Obj("DroneModel", drone);
		BossAnimator model = Seque(droneModel, ("Idle", 1f, true, null), ("1", 1f, false, null), ("2", 1f, false, null), ("3", 1f, false, null),
			("4", 1f, false, null), ("entry", 1f, false, null), ("attack", 1f, false, null), ("dead", 1f, false, null));
		BossMove2D move = Add<BossMove2D>(drone);
		move.isMove = move.isMoveSpeed = move.isRotate = move.isLockPlayer = true;
		move.moveSpeed = 5f;
		Set(Add<BossMoveAnimation>(drone), "animator", model, "move", move);
		BossIndependentWeapon weapon = Independent(drone, shots, 20f,
			new[] { Ev(0f, "SetMoveToStr", 0, "-30,20,0"), Ev(0.1f, "ChangeMoveAnim"), Ev(1f, "IwAnimatorFunc", 0) }, model);
		Set(weapon, "parentBoss", boss);

		GameObject[] generators =
		{
			Generator<BossMove2DIdSetter, BossMove2D>(go, boss, shots, "Move2D", 2, (s, m) => { m.isMove = m.isMoveSpeed = true; Set(s, "tgtPos", new[] { new Vector3(-40f, -60f, 0f), new Vector3(40f, -60f, 0f) }); }),
			Generator<BossMoveCircleIdSetter, BossMoveCircle>(go, boss, shots, "Circle", 4, (s, m) => m.radiusSpeed = 15f),
			Generator<BossMoveFowerdIdSetter, BossMoveFowerd>(go, boss, shots, "Fowerd", 3, (s, m) => Set(s, "posY", new[] { 10f, 15f, 20f }, "angle", new[] { 160f, 180f, 200f })),
			Generator<BossMoveSimpleIdSetter, BossMoveSimple>(go, boss, shots, "Simple", 2, (s, m) => Set(s, "startPos", new[] { new Vector3(-60f, 40f, 0f), new Vector3(60f, 40f, 0f) }, "angle", new[] { 240f, 120f })),
		};
		UnityEngine.Events.UnityAction Restart(GameObject g) => () => { g.SetActive(false); g.SetActive(true); };
		Set(weapon, "onAnimatorFunc", new[] { Call<AnimatorFunction.OnCall>(Restart(generators[0])) });
		Set(Add<AnimatorFunction>(go), "onCall", new[] { Call<AnimatorFunction.OnCall>(Restart(generators[1])),
			Call<AnimatorFunction.OnCall>(Restart(generators[2])), Call<AnimatorFunction.OnCall>(Restart(generators[3])) });
		Set(boss, "indepWeapon", new[] { weapon });
		return new[] { Ev(1.5f, "CallFunction", 0), Ev(2.5f, "CallFunction", 1), Ev(3.5f, "CallFunction", 2) };
	}

	/// <summary>An object generator (inactive until called) with its id setter, making pods that move with M.</summary>
	static GameObject Generator<S, M>(GameObject boss, BossParameterBase parentBoss, Scriptableobject_Shot shots, string name, int count, System.Action<S, M> setup)
		where S : BossMoveIdSetter where M : MonoBehaviour
	{
		GameObject go = Obj("Generator" + name, boss, false);
		go.transform.localPosition = new Vector3(0f, -20f, 0f);
		M mover = null;
		GameObject pod = EngineLoop.BuildAsset(() =>
		{
			GameObject p = Obj("Pod" + name);
			mover = Set(Add<M>(p), "screenScaleBorder", 1.5f);
			Independent(p, shots, 3f, new[] { Ev(1f, "IwAnimatorShot", 0) });
			return p;
		});
		S setter = Add<S>(go);
		ObjectGenerator generator = Set(Add<ObjectGenerator>(go), "prefab", pod, "parent", boss.transform.parent, "msg", setter);
		generator.createTime = 0.3f;
		generator.createCount = count;
		Set(setter, "parentBoss", parentBoss, "generator", generator);
		setup(setter, mover);
		return go;
	}

	/// <summary>
	/// Stage 2's last boss: a relay of two lasers (ObjectShot_LockAtLaser). Its clip plays the first
	/// one's "shot" state, whose event ShotLaser starts it; grown to its target it starts the second,
	/// which has no target and turns from straight down toward the player's side. Each play of the
	/// clip starts the relay again. Returns the event that plays it.
	/// </summary>
	public static AnimationEvent[] RelayLaser(BossParameter2nd boss)
	{
		GameObject node = Obj("RelayNode", boss.gameObject);
		node.transform.localPosition = new Vector3(20f, 5f, 0f);
		ObjectShot_LockAtLaser first = RelayPart(Obj("RelayLaser1", boss.gameObject), node.transform);
		first.transform.localPosition = new Vector3(-20f, 5f, 0f);
		States(first.gameObject, ("Idle", 1f, true, null), ("shot", 1f, false, new[] { Ev(0f, "ShotLaser") }));
		Set(Add<BossAnimation>(first.gameObject), "animationName", "shot");
		RelayPart(Obj("RelayLaser2", node), null).transform.localEulerAngles = new Vector3(90f, 0f, 0f);
		Set(boss, "bossSubAnimations", new[] { first.GetComponent<BossAnimation>() });
		return new[] { Ev(0.2f, "AnimatorCallSubModelMotion", 0, "0") };
	}

	/// <summary>A laser of the relay: an enemy laser with its ray straight ahead and a glow shown while it fires.</summary>
	static ObjectShot_LockAtLaser RelayPart(GameObject go, Transform target)
	{
		ObjectShot_LockAtLaser laser = Add<ObjectShot_LockAtLaser>(go);
		laser.isPlayer = false;
		laser.shotP = ObjectShot.Parent.Enemy;
		laser.target = target;
		GameObject glow = Obj(go.name + "Glow", go, false);
		States(glow, ("glow", 1f, true, null));
		Set(laser, "raycaster", Add<Raycaster>(Obj("Ray", go)), "laserShotEffect", glow);
		return laser;
	}

	/// <summary>
	/// Stage 2's last boss: two option units that fly between points, fire from their turrets and
	/// send a laser; returns the events of its "attack3" clip.
	/// </summary>
	public static AnimationEvent[] OptionUnits(BossParameter2nd boss, Scriptableobject_Shot shots, GameObject bulletArea)
	{
		GameObject go = boss.gameObject;
		GameObject holder = Obj("Options", go);
		List<BossOptionUnit> units = new List<BossOptionUnit>();
		foreach (float x in new[] { -25f, 25f })
		{
			GameObject u = Obj("OptionUnit" + units.Count, holder, false);
			Add<ObjectDamageMaster>(Obj("DamageMaster", u));
			Add<SphereCollider>(u).radius = 4f;
			BossOptionUnit unit = Add<BossOptionUnit>(u);
			ObjectShot_ColliderLaser laser = Add<ObjectShot_ColliderLaser>(Obj("Laser", u));
			laser.isPlayer = false;
			laser.isUpdate = true;
			Animation model = Add<Animation>(Obj("Model", u));
			model.clip = new AnimationClip { name = "shot", length = 0.3f };
			Set(unit.moving, "pointer", new[] { new Vector3(x, 30f, 0f), new Vector3(x * 1.6f, 10f, 0f) });
			unit.rotate.rotate = new Vector3(0f, 0f, 90f);
			unit.shot.laser = laser;
			unit.shot.matScroll = new Material();
			unit.shot.textureList = new Texture[0];
			Set(unit.shot2, "turret", Bosses.Turret(u, u.name + "Turret"), "shot", shots, "bulletArea", bulletArea, "id", 1, "ModelAnim", model);
			Set(unit, "lifeMax", 15f, "explosionAddScore", 800, "explosionEffId", 2, "dropItems", new shooting.ItemType[0]);
			units.Add(unit);
		}
		BossOptionUnitManager manager = Add<BossOptionUnitManager>(holder);
		Set(manager, "units", new[] { new BossOptionUnitManager.Unit { startObj = go, unitList = units.ToArray() } });
		manager.SpanShot = 1.5f;
		Set(boss, "opManager", manager);
		return new[] { Ev(0.2f, "AnimatorCallOptionPlay"), Ev(1.5f, "AnimatorCallOptionLaser"), Ev(1.6f, "AnimatorCallWaitMotionWithOptionLaser"), Ev(3f, "AnimatorCallEnd", 1) };
	}
}
