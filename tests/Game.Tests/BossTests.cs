using System.Reflection;
using UnityEngine;
using Xunit;
using static Build;

// These tests and the data tests drive the one engine loop of the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The boss fights: the stages run through their bosses to the next stage and the ending, and the
// boss rules that can break: invincibility, BossParameter2nd's phases, a sub weapon's break score, a
// turret pattern per difficulty.
public class BossTests
{
	// The played run of the boss job and the ending's job (RankingTests), from bosses.keys: apache
	// with nine ships and unlimited continues shoots down every boss of both stages, then at the
	// ending OK confirms three letters.
	[Fact]
	public void BossesShotDownInPlayThenTheEndingTakesTheNameAndShowsTheNewRow()
	{
		string output = HostRun.Run(240f, System.IO.File.ReadAllLines(System.IO.Path.Combine(System.AppContext.BaseDirectory, "bosses.keys")));
		// Each kill, in order: the boss's score paid (a rise of the score), then its dead or down
		// state within a second. The mini bosses and the arms are sub weapons, with no state of their
		// own; stage 2's first boss dies on its Body; stage 2's last boss pays 800 more for each of
		// its two option units.
		var kills = new (int score, string state)[] { (2000, null), (2000, null), (5000, "MidBoss1 enters dead"), (20000, "Boss1_1st enters dead"),
			(5000, "Boss1_2nd enters down"), (30000, "Boss1_2nd enters dead"), (5000, "MidBoss2 enters dead"), (3000, null), (3000, null),
			(20000, "anim: Body enters dead"), (5000, "Boss2_2nd enters down"), (31600, "Boss2_2nd enters dead") };
		var rises = new System.Collections.Generic.List<(int frame, int rise)>();
		int score = 0;
		foreach (string line in output.Split('\n'))
			if (line.Contains("] sprites: Score: "))
			{
				int now = int.Parse(line.Substring(line.IndexOf("Score: ") + 7, 8));
				rises.Add((HostRun.Frames(line, "]")[0], now - score));
				score = now;
			}
		int next = 0;
		foreach (var kill in kills)
		{
			next = rises.FindIndex(next, r => r.rise == kill.score) + 1;
			Assert.True(next > 0, "no kill paying " + kill.score);
			if (kill.state != null)
				Assert.InRange(HostRun.Frames(output, kill.state)[0] - rises[next - 1].frame, 0, 60);
		}
		// The last bosses are shot down, not ended by their attack count.
		Assert.DoesNotContain("plays BOSS_DEAD", output);
		Assert.Contains("SoundManager plays ST6_BIT_SUNDER", output);
		Assert.True(output.IndexOf("Boss1_2nd enters dead") < output.IndexOf("scene: load stage2"));
		Assert.Contains("Boss2_2nd enters attack3", output);
		// Its relay laser: the first, started by the attack clip, starts the second once it reaches it.
		Assert.True(output.IndexOf("RelayLaser1Glow enters glow") < output.IndexOf("RelayLaser2Glow enters glow"));
		// The ending: each view, the stage count, the name entered and the new row marked.
		foreach (string view in new[] { "show: Results", "show: ThankYou", "show: TheEnd", "show: GameOver", "hide: GameOver" })
			Assert.Contains(view, output);
		Assert.Contains("sprites: StageNumber: 2", output);
		Assert.Contains("sprites: P1Name: AAA", output);
		Assert.Contains("sprites: Row0: AAA [ALL] 00164500 [apache]", output);
		Assert.Contains("mark: P1Selecter: on Row0", output);
		// Each stage's clear sets its Steam achievement.
		Assert.Contains("ACHIEVEMENT_003 の実績開放 直前の状態", output);
		Assert.Contains("ACHIEVEMENT_004 の実績開放 直前の状態", output);
		Assert.Contains("state: screen=201", output);
		Assert.DoesNotContain("Exception", output);
	}

	static float Field(object target, string name)
	{
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return System.Convert.ToSingle(f.GetValue(target));
		}
		throw new System.MissingFieldException(name);
	}

	static BossParameter2nd SecondBoss(params float[] lives)
	{
		EngineLoop.Reset();
		GameObject go = Obj("Boss", null, false);
		Obj("Model", go);
		BossParameter2nd boss = Add<BossParameter2nd>(go);
		Set(boss, "lifeList", lives, "downAnimationName", "");
		go.SetActive(true);
		boss.CallEntry();
		EngineLoop.Frame();
		return boss;
	}

	[Fact]
	public void NoDamageWhileInvincibleAndDamageAgainOnceItIsOff()
	{
		BossParameter2nd boss = SecondBoss(50f, 50f);
		boss.AnimatorCallInvincibleON();
		boss.HitShot(30f, ObjectShot.Parent.Player1);
		Assert.Equal(100f, Field(boss, "life"));

		boss.AnimatorCallInvincibleOFF();
		EngineLoop.Frame();
		boss.HitShot(30f, ObjectShot.Parent.Player1);
		Assert.Equal(70f, Field(boss, "life"));
	}

	[Fact]
	public void EachPhaseOfBossParameter2ndEndsOnlyWithItsOwnLife()
	{
		BossParameter2nd boss = SecondBoss(40f, 40f, 40f);
		boss.HitShot(100f, ObjectShot.Parent.Player1);
		// The overflow does not carry into the next phase.
		Assert.Equal(80f, Field(boss, "life"));
		Assert.Equal(1f, Field(boss, "lifeListIndex"));
		Assert.True(((bool)typeof(BossParameterBase).GetField("isTransformer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(boss)));

		boss.HitShot(40f, ObjectShot.Parent.Player1);
		Assert.Equal(2f, Field(boss, "lifeListIndex"));
		Assert.False(boss.get_isExplosion);
	}

	// The break of a sub weapon pays its explosionAddScore to every player present, not only the shooter.
	[Fact]
	public void ABrokenSubWeaponPaysItsScoreToEachPlayer()
	{
		EngineLoop.Reset();
		Add<PlayerInfo>(Obj("PlayerInfo"));
		GameObject go = Obj("Arm", Obj("Boss"), false);
		Add<ObjectDamageMaster>(Obj("DamageMaster", go));
		BossSubWeapon weapon = Set(Add<BossSubWeapon>(go), "isMixLife", false, "lifeMax", 10f, "explosionAddScore", 3000);
		go.SetActive(true);
		ObjectPlayer<Player1>.instance = Add<Player1>(Obj("P1", null, false));
		ObjectPlayer<Player2>.instance = Add<Player2>(Obj("P2", null, false));
		try
		{
			weapon.HitShot(10f, ObjectShot.Parent.Player1);
			EngineLoop.Frame();
			Assert.Equal(3000, PlayerInfo.p1_score);
			Assert.Equal(3000, PlayerInfo.p2_score);
		}
		finally
		{
			ObjectPlayer<Player1>.instance = null;
			ObjectPlayer<Player2>.instance = null;
		}
	}

	[Fact]
	public void ARingPatternFiresMoreBulletsOnAHarderDifficulty()
	{
		Assert.Equal(16, RingBullets(0));
		Assert.Equal(48, RingBullets(6));
	}

	static int RingBullets(int difficulty)
	{
		EngineLoop.Reset();
		BossTurret.Data ring = new BossTurret.Data
		{
			id = 2, isCircle = true, circleSpan = new[] { 45f, 45f, 30f, 30f, 20f, 20f, 15f }, shotNum = new[] { 2, 2, 2, 2, 2, 2, 2 },
			shotSpan = new float[7], injectionTiming = new float[7], isShotRotate = new bool[7], probNoShot = new float[0]
		};
		BossTurret turret = TestTurret(ring);
		PlayerInfo.difficulty = difficulty;
		GameObject area = Obj("BulletArea");
		turret.CallShot(2, Shots(), 0, area, null);
		Frames(30);
		return area.GetComponentsInChildren<ObjectShot>(true).Length;
	}

	// A turret with the patterns given, its muzzle and the boss bullet registered.
	static BossTurret TestTurret(params BossTurret.Data[] patterns)
	{
		Add<PlayerInfo>(Obj("PlayerInfo"));
		PlayerInfo.difficulty = 0;
		GameObject bullet = EngineLoop.BuildAsset(() => { GameObject b = new GameObject("BossBullet"); Add<ObjectShot>(b); return b; });
		Resources.Register("Prefab/Shot/BossBullet", bullet);
		GameObject turretObj = Obj("Turret", null, false);
		BossTurret turret = Add<BossTurret>(turretObj);
		Set(turret, "bulletShot", new[] { Obj("Muzzle", turretObj) }, "bulletRotate", new[] { turretObj }, "data", new System.Collections.Generic.List<BossTurret.Data>(patterns), "defDataID", 1);
		turretObj.SetActive(true);
		EngineLoop.Frame();
		return turret;
	}

	static BossTurret.Data Pattern(int id)
	{
		return new BossTurret.Data
		{
			id = id, shotNum = new[] { 2, 2, 2, 2, 2, 2, 2 }, shotSpan = new[] { 9f, 9f, 9f, 9f, 9f, 9f, 9f }, injectionTiming = new float[7], circleSpan = new[] { 45f, 45f, 45f, 45f, 45f, 45f, 45f },
			isShotRotate = new bool[7], probNoShot = new float[0], swingTime = 2f
		};
	}

	static Scriptableobject_Shot Shots() { return Data<Scriptableobject_Shot>("Data/Boss/SHOT_DATA_BOSS"); }

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) EngineLoop.Frame();
	}

	// A shot entry of an animation event, "turret:action[:shot[:wait]]", fires with two fields too.
	[Fact]
	public void AShotEntryWithTurretAndActionFiresThatAction()
	{
		BossParameter2nd boss = SecondBoss(50f);
		BossTurret.Data ring = Pattern(2);
		ring.isCircle = true;
		BossTurret turret = TestTurret(ring);
		GameObject area = Obj("BulletArea");
		Set(boss, "turretList", new[] { turret }, "shotData", Shots(), "bulletArea", area);
		boss.AnimatorCallShot("0:2");
		Frames(2);
		Assert.Equal(8, area.GetComponentsInChildren<ObjectShot>(true).Length);
	}

	// A fixed-rotation swing to an end angle below zero, and one whose reverse turn goes back to a
	// start angle of zero, each end: the pattern is over and the turret is back at its start angle.
	[Fact]
	public void AFixedRotationSwingEndsBackAtItsStartAngle()
	{
		foreach (var (start, end, reverse, last) in new[] { (30f, -60f, false, 30f), (0f, 90f, true, 0f) })
		{
			EngineLoop.Reset();
			BossTurret.Data swing = Pattern(3);
			swing.isSwing = swing.isSwingEnforce = true;
			swing.startRotate = start;
			swing.endRotate = end;
			swing.isReverse = reverse;
			BossTurret turret = TestTurret(swing);
			turret.CallShot(3, Shots(), 0, Obj("BulletArea"), null);
			Frames(240);
			Assert.False(turret.isTurretAction);
			Assert.Equal(last, turret.transform.eulerAngles.y, 0.01f);
		}
	}

	// A swing sweep whose angle rises below zero (from -45 to 45, and from -90 back to -10 on its
	// reverse) turns the turret that way: it changes direction only where a reverse sweep turns back.
	[Fact]
	public void ASwingSweepTurnsTheWayItsAngleGoesBelowZero()
	{
		foreach (var (start, end, reverse) in new[] { (-45f, 45f, false), (-10f, -90f, true) })
		{
			EngineLoop.Reset();
			BossTurret.Data swing = Pattern(3);
			swing.isSwing = true;
			swing.isReverse = reverse;
			swing.startRotate = start;
			swing.endRotate = end;
			swing.swingTime = 1f;
			BossTurret turret = TestTurret(swing);
			var angles = new System.Collections.Generic.List<float>();
			turret.CallShot(3, Shots(), 0, Obj("BulletArea"), null, 0, () => angles.Add(turret.transform.eulerAngles.y));
			Frames(600);
			Assert.True(angles.Count > 50);
			// From the second frame's step on (the first jumps to the start angle).
			int turns = 0;
			for (int i = 3; i < angles.Count; i++)
				if (Mathf.DeltaAngle(angles[i - 2], angles[i - 1]) * Mathf.DeltaAngle(angles[i - 1], angles[i]) < 0f) turns++;
			Assert.Equal(reverse ? 1 : 0, turns);
		}
	}

	// A pattern stops counting as running when it ends (a slow lock too, which gives back the
	// turret's own pattern) or when the turret is stopped.
	[Fact]
	public void ATurretPatternIsOverWhenItEndsOrIsStopped()
	{
		EngineLoop.Reset();
		BossTurret.Data aimed = Pattern(1);
		BossTurret.Data slow = Pattern(5);
		slow.isSlowRotate = true;
		slow.shotSpan = new float[7];
		slow.speed = 90f;
		BossTurret turret = TestTurret(aimed, slow);
		turret.CallShot(5, Shots(), 0, Obj("BulletArea"), null);
		Frames(120);
		Assert.False(turret.isTurretAction);
		Assert.Equal(1, turret.defDataID);

		turret.CallShot(1, Shots(), 0, Obj("BulletArea"), null);
		Frames(2);
		Assert.True(turret.isTurretAction);
		turret.TurretStop();
		Assert.False(turret.isTurretAction);
	}

	// A difficulty's blank bullet id takes an easier one's; with none below it, the action's bulletID.
	[Fact]
	public void ABlankBulletIdWithNoneBelowItTakesTheBulletId()
	{
		EngineLoop.Reset();
		Add<PlayerInfo>(Obj("PlayerInfo"));
		PlayerInfo.difficulty = 0;
		Assert.Equal(2, new shooting.TurretAction { bulletID = 2, bulletIDs = ",1,1" }.B_ID());
		PlayerInfo.difficulty = 6;
		Assert.Equal(2, new shooting.TurretAction { bulletID = 2, bulletIDs = ",," }.B_ID());
	}

	// The conduction thunder whose only part is shot down while it waits ends, ready to be started again.
	[Fact]
	public void TheThunderEndsWhenItsPartIsShotDownWhileItWaits()
	{
		EngineLoop.Reset();
		Add<OptionSetting>(Obj("OptionSetting"));
		GameObject go = Obj("Boss", Obj("Stage"), false);
		GameObject armObj = Obj("Arm", go);
		Add<ObjectDamageMaster>(Obj("DamageMaster", armObj));
		BossSubWeapon arm = Set(Add<BossSubWeapon>(armObj), "isMixLife", false, "lifeMax", 10f);
		BossParameter boss = Set(Add<BossParameter>(go), "subWeaponS", new[] { arm }, "turretList", new BossTurret[0]);
		GameObject thunder = Obj("Thunder", go);
		BossConductionTunder tunder = Set(Add<BossConductionTunder>(thunder), "effectA", Add<ParticleSystem>(Obj("EffectA", thunder)),
			"effectB", Add<ParticleSystem>(Obj("EffectB", thunder)), "laserConduction", Obj("Conduction", thunder, false).transform,
			"laserMain", Obj("LaserMain", thunder, false).transform, "boss", boss);
		tunder.enabled = false;
		go.SetActive(true);
		tunder.enabled = true;
		arm.HitShot(10f, ObjectShot.Parent.Player1);
		Frames(90);
		Assert.False(tunder.enabled);
	}

	// Shots hitting the last boss while its barrage plays, after a skip passed its last phase, do nothing.
	[Fact]
	public void HitsDuringTheBarrageAfterTheLastPhaseIsSkippedDoNothing()
	{
		BossParameter2nd boss = SecondBoss(50f);
		Set(boss, "turretList", new BossTurret[0], "bossExAtk", Set(Add<BossExplosionAttack>(boss.gameObject), "targetObject", boss.gameObject));
		boss.AnimatorCallSkipHP();
		boss.HitShot(10f, ObjectShot.Parent.Player1);
		Assert.Equal(0f, Field(boss, "life"));
	}

	// A last boss without a motion model, its attack count spent, goes through its self-destruct to
	// the hiding of its model.
	[Fact]
	public void ABossWithoutAMotionModelEndsItsSelfDestruct()
	{
		BossParameter2nd boss = SecondBoss(50f);
		Set(boss, "turretList", new BossTurret[0], "animationCnt", 0, "isDisableObjectDeadEnd", true);
		boss.AnimatorCallEnd(0);
		Frames(120);
		Assert.False(boss.transform.GetChild(0).gameObject.activeSelf);
	}

	// A part brought back to its rest angle turns the short way across zero: halfway from 350 to
	// 10 it faces 0, not 180.
	[Fact]
	public void APartBroughtBackToItsRestAngleTurnsTheShortWay()
	{
		EngineLoop.Reset();
		BossMotionSAnim part = Set(Add<BossMotionSAnim>(Obj("Wing")), "isRotateUpdate", true);
		part.SetRotate_z = 10f;
		part.transform.localEulerAngles = new Vector3(0f, 0f, 350f);
		part.RePosition(1);
		Frames(30);
		Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(0f, part.transform.localEulerAngles.z)), 0f, 5f);
	}

	// A part turning to its target angle gets there within a few of its smoothing times.
	[Fact]
	public void APartTurnsToItsTargetAngle()
	{
		EngineLoop.Reset();
		GameObject go = Obj("Pod");
		ObjectCharacter pod = Add<ObjectCharacter>(go);
		BossMove2D move = Add<BossMove2D>(go);
		move.isRotate = true;
		move.rotTo = 90f;
		move.rotTime = 0.25f;
		Frames(120);
		Assert.InRange(pod.angle.z, 89f, 91f);
	}

	// The water wave's mesh of an earlier frame is let go.
	[Fact]
	public void TheWaterWaveLetsGoOfItsEarlierMesh()
	{
		EngineLoop.Reset();
		MeshFilter filter = Add<MeshFilter>(Obj("Wave"));
		filter.gameObject.AddComponent<st1_boss01_wave>();
		EngineLoop.Frame();
		Mesh first = filter.sharedMesh;
		EngineLoop.Frame();
		Assert.True(first == null);
	}
}
