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
		Add<PlayerInfo>(Obj("PlayerInfo"));
		PlayerInfo.difficulty = difficulty;
		GameObject bullet = EngineLoop.BuildAsset(() => { GameObject b = new GameObject("BossBullet"); Add<ObjectShot>(b); return b; });
		Resources.Register("Prefab/Shot/BossBullet", bullet);
		Scriptableobject_Shot shots = Data<Scriptableobject_Shot>("Data/Boss/SHOT_DATA_BOSS");
		GameObject area = Obj("BulletArea");
		GameObject turretObj = Obj("Turret");
		BossTurret turret = Add<BossTurret>(turretObj);
		BossTurret.Data ring = new BossTurret.Data
		{
			id = 2, isCircle = true, circleSpan = new[] { 45f, 45f, 30f, 30f, 20f, 20f, 15f }, shotNum = new[] { 2, 2, 2, 2, 2, 2, 2 },
			shotSpan = new float[7], injectionTiming = new float[7], isShotRotate = new bool[7], probNoShot = new float[0]
		};
		Set(turret, "bulletShot", new[] { Obj("Muzzle", turretObj) }, "data", new System.Collections.Generic.List<BossTurret.Data> { ring });
		EngineLoop.Frame();
		turret.CallShot(2, shots, 0, area, null);
		for (int i = 0; i < 30; i++) EngineLoop.Frame();
		return area.GetComponentsInChildren<ObjectShot>(true).Length;
	}
}
