using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Build;

// Jobs 4 and 7: stage 1's enemy timeline, from the title through ship select into the stage
// (which starts at frame 772, its data's clock at Load, about 1.8 s earlier); the sections'
// music and its fades, the stage cannons' aim, the planes' data in any locale.
public class StageTests
{
	// The ship flies up out of the way, so it loses its third life after 32 s: the continue window stops the stage.
	static readonly Lazy<string> stage1 = new Lazy<string>(() => HostRun.Run(32f, "6 X", "7.5 X", "11 X", "15.2 UpArrow 2"));

	[Fact]
	public void TheEnemiesOfTheDataSpawnAtTheirTimesInOrderAndFire()
	{
		string output = stage1.Value;
		// One spawn every 1.5 s of stage time (90 frames), from the first at the start of section A.
		string[] spawns = { "Zako enters EnemyMove", "F16Body enters Fly", "A10Body enters Fly", "F117Body enters Fly",
			"SU35Body enters Fly", "HawkeyeBody enters Fly", "JSFBody enters Fly", "DOP enters EnemyMove",
			"Spider enters EnemyMove", "St7MidZako02Body enters Fly", "AV8 enters EnemyMove" };
		int first = HostRun.Frames(output, spawns[0])[0];
		Assert.InRange(first, 772, 776);
		for (int i = 0; i < spawns.Length; i++)
			Assert.InRange(HostRun.Frames(output, spawns[i])[0] - first, i * 90 - 2, i * 90 + 2);
		// The map cannon opens and fires its ring, the hovering Zako aims its three shots.
		Assert.Contains("anim: St7CannonChild enters open", output);
		Assert.True(HostRun.Frames(output, "EnemyBullet enters Fly").Count >= 6);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AnEnemyOnAnAnimatorPathEndsWhenItsStateEndsAndGoesBackToThePool()
	{
		string output = stage1.Value;
		// Three Zako spawns: the first ends its 4 s "EnemyMove" before the second comes, which takes
		// the same pooled enemy (its body's Animator has run before); the third comes while the
		// second still plays, so the pool hands out a fresh one.
		List<int> spawns = HostRun.Frames(output, "Zako enters EnemyMove"), bodies = HostRun.Frames(output, "ZakoBody enters Fly");
		Assert.Equal(3, spawns.Count);
		Assert.Equal(2, bodies.Count);
		Assert.InRange(bodies[1] - spawns[2], 0, 1);
	}

	[Fact]
	public void AStageCannonsCueFiresOnlyWhileThePlayerIsMoreThan25UnitsAway()
	{
		string output = stage1.Value;
		// Both St3CannonA have a cue 0.1 s apart while the ship waits at its start (-25, -20): the one
		// 45 units away fires (its OnShot state), the one 15 units away drops its cue.
		Assert.Single(HostRun.Frames(output, "St3CannonA enters OnShot"));
		Assert.Empty(HostRun.Frames(output, "St3CannonNear enters OnShot"));
	}

	[Fact]
	public void SectionBsMusicIsLeftToTheClipWhenItsFlagSaysSo()
	{
		// Stage 1's section B leaves its music to the clip, which keeps section A's: the mid boss
		// comes (after two continues) and no other track starts.
		string output = HostRun.Run(46f, "6 X", "7.5 X", "11 X", "15.2 UpArrow 0.6", "26.5 X", "27.7 RightArrow 1.0", "38.5 X");
		Assert.Contains("MidBoss1 enters Idle", output);
		Assert.Single(HostRun.Frames(output, "plays BGM_"));
	}

	[Fact]
	public void AFadeChangeAskedDuringAnotherEndsOnItsTrackAtTheLevelFromBefore()
	{
		// Section music as the stage changes it: a fade to one track, then to another before the
		// first is done. The first scene in this process, on a data folder of its own.
		Application.persistentDataPath = Directory.CreateDirectory(HostRun.NewDataFolder()).FullName;
		EngineLoop.Reset();
		// A boot earlier in this process leaves the asset bundles marked as loaded.
		typeof(CustomAssetBundle.AB_Manager).GetField("_isEndInit", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
		Scenes.Register();
		SceneManager.LoadScene(Scenes.First);
		for (int i = 0; i < 20; i++) EngineLoop.Frame();
		SoundManager sound = UnityEngine.Object.FindObjectOfType<SoundManager>();
		SoundManager.CallBGM(1, false);
		SoundManager.CallBGM(2, true);
		for (int i = 0; i < 20; i++) EngineLoop.Frame();
		SoundManager.CallBGM(3, true);
		for (int i = 0; i < 120; i++) EngineLoop.Frame();
		// Only the last track plays, and the mixer is back at its level (0 dB).
		Assert.Equal(new[] { "BGM_03" }, new[] { "bgmSource1", "bgmSource2" }.Select(f => (AudioSource)typeof(SoundManager)
			.GetField(f, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(sound))
			.Where(s => s.isPlaying).Select(s => s.clip.name));
		sound.mixBgmGroup.audioMixer.GetFloat("BGMVolume", out float level);
		Assert.Equal(0f, level);
	}

	[Fact]
	public void AStageCannonAimsAtTheShipWhereItStands()
	{
		// The ship stops up right, at about (19, 3), before St3CannonA's second shot (0.5 s after its
		// cue): that shot, aimed from (0, 45), hits it first, before the F16's aimed shot arrives.
		string output = HostRun.Run(20f, "6 X", "7.5 X", "11 X", "15 RightArrow 0.875", "15 UpArrow 0.5");
		int cue = HostRun.Frames(output, "St3CannonA enters OnShot")[0];
		Assert.InRange(HostRun.Frames(output, "plays JIKI_EXPL")[0] - cue, 95, 105);
	}

	[Fact]
	public void ThePlanesReadTheirRollFromTheDataInACommaDecimalLocale()
	{
		// French writes 1.2 as 1,2 and groups digits with a space: the data's "1.2" is still read.
		string output = HostRun.Run(new string[0], null, 21f, new[] { "6 X", "7.5 X", "11 X" }, ("LANG", "fr_FR.UTF-8"));
		foreach (string plane in new[] { "F16", "A10", "F117", "SU35", "Hawkeye" })
			Assert.Single(HostRun.Frames(output, plane + "Body enters Fly"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AStageCannonWithNoPlayerToAimAtHoldsItsFire()
	{
		// A cue's volley runs on after its start; with no player left, no bullet is taken out.
		EngineLoop.Reset();
		GameObject bullet = EngineLoop.BuildAsset(() => { GameObject b = new GameObject("EnemyBullet"); Add<ObjectShot>(b); return b; });
		Resources.Register("Prefab/EnemyShot/Bullet", bullet);
		shooting.SHOT shot = Data<Scriptableobject_Shot>("Data/SHOT_DATA_ENEMY").setData[0];
		foreach (StageEnemyParameter cannon in new[] { Add<StageEnemyParameter>(Obj("Cannon")), Add<EnemySt2Cannon>(Obj("St2Cannon")), Add<EnemySt5Cannon>(Obj("St5Cannon")) })
			cannon.Shot(1, 1f, shot);
		EngineLoop.Frame();
		Assert.Null(UnityEngine.Object.FindObjectOfType<ObjectShot>());
	}
}
