using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The ship select screen (id 3) and the stage scenes of the Screen data: StageManager with its
/// stage animator, camera and play field, the parents of the enemies, players and shots, the
/// players' turn markers and the stage's section objects.
/// </summary>
public static class Stages
{
	public static void Register()
	{
		Enemies.Register();
		UnityEngine.SceneManagement.SceneManager.Register("jiki_select", BuildJikiSelect);
		UnityEngine.SceneManagement.SceneManager.Register("stage1", () => BuildStage(11, "SubmergenceCity"));
		UnityEngine.SceneManagement.SceneManager.Register("stage2", () => BuildStage(12, "MarineBase"));
	}

	static void BuildJikiSelect()
	{
		GameObject root = Obj("JikiSelectManager");
		JikiSelectManager select = Add<JikiSelectManager>(root);
		GameObject canvas = Ui<Canvas>("Canvas", root, false).gameObject;
		Set(select, "screenID", 3, "MainObj", new[] { canvas }, "jikiSelectImg", Ui<Image>("Ship", canvas),
			"jikiSprites", new[] { Sprite("apache"), Sprite("comanche"), Sprite("hokum") });
	}

	static void BuildStage(int id, string identifier)
	{
		GameObject root = Obj("StageManager");
		StageManager stage = Add<StageManager>(root);
		Animator animator = Animator(root, ("stageAnimation", 60f,
			new[] { Event(0f, "OnCallStageA"), Event(30f, "OnCallStageB"), Event(45f, "OnCallStageC"),
				Event(55f, "OnCallBossEffect1") }));

		GameObject cameraObj = Obj("StageCamera", root);
		cameraObj.transform.localPosition = new Vector3(0f, 0f, -100f);
		Add<Camera>(cameraObj);
		Add<Camera>(Obj("BGCamera", cameraObj));
		Add<ShakeTrace>(cameraObj);
		CameraRect cameraRect = Add<CameraRect>(cameraObj);
		Set(cameraRect, "transAnchorZ", Obj("AnchorZ", root).transform);
		Add<PlayField>(Obj("PlayField", root));
		Tools.LetterBox();

		GameObject[] sections = { Obj("StageA", root, false), Obj("StageB", root, false), Obj("StageC", root, false) };
		LoopBG(sections[0]);
		Set(stage, "screenID", id, "MainObj", new GameObject[0], "_stageIdentifier", identifier, "mainAnimator", animator,
			"cameraRect", cameraRect, "EnemyParent", Obj("Enemies", root).transform, "bulletArea", Obj("BulletArea", root),
			"lightTarget", Add<Light>(Obj("Light", root)),
			"parentPlayer", Obj("Players", root).transform, "parentPlayerShot", Obj("PlayerShots", root).transform,
			"turnMarker", TurnMarker(root, "TurnMarker1"), "turnMarker2", TurnMarker(root, "TurnMarker2"),
			"playerPath", new[] { "Prefab/Player/apache", "Prefab/Player/comanche", "Prefab/Player/hokum",
				"Prefab/Player/apache_2P", "Prefab/Player/comanche_2P", "Prefab/Player/hokum_2P" },
			"StageList", sections, "bgmInfo", Music(id == 11 ? new[] { 1, -1, 2, 3, 5 } : new[] { 6, 6, 7, 8, 9 }), "fogInfo", Fog());
		Enemies.Build(stage, root);
		Bosses.Build(stage, root, animator, id - 10);
	}

	/// <summary>
	/// The music of sections A, B, C and of the two bosses (indices of the BGM list); -1 leaves a
	/// section's music to the stage clip (its flag, the index left at 0), as stage 1's section B,
	/// whose clip keeps section A's.
	/// </summary>
	static StageManager.StageBGMInfo[] Music(int[] ids)
	{
		string[] keys = { "A part", "B part", "C part", "BOSS 1st", "BOSS 2nd" };
		StageManager.StageBGMInfo[] music = new StageManager.StageBGMInfo[keys.Length];
		for (int i = 0; i < keys.Length; i++)
			music[i] = new StageManager.StageBGMInfo { inKey = keys[i], bgmID = Mathf.Max(ids[i], 0), isBGMAnimatorCall = ids[i] < 0 };
		return music;
	}

	/// <summary>No fog in sections A and B; from section C on, a fog that fades in.</summary>
	static StageManager.StageFogInfo[] Fog()
	{
		string[] keys = { "STAGEA", "STAGEB", "STAGEC", "BOSS 1st", "BOSS 2nd" };
		StageManager.StageFogInfo[] fog = new StageManager.StageFogInfo[keys.Length];
		for (int i = 0; i < keys.Length; i++)
			fog[i] = new StageManager.StageFogInfo { inKey = keys[i], isEnableFog = i >= 2, fogColor = Color.gray, fogRangeStart = 200f, fogRangeEnd = 800f, isFade = i == 2 };
		return fog;
	}

	/// <summary>The ground of section A: three blocks scrolled down and looped by StageLoopBG.</summary>
	static void LoopBG(GameObject section)
	{
		GameObject loop = Obj("LoopBG", section);
		Transform[] blocks = new Transform[3];
		for (int i = 0; i < blocks.Length; i++) blocks[i] = Obj("Block" + i, loop).transform;
		Set(Add<StageLoopBG>(loop), "axis", Vector3.down, "speed", 20f, "loopObjTrans", blocks, "gridSize", new Vector3(0f, 100f, 0f));
	}

	static PlayerTurnMarker TurnMarker(GameObject root, string name)
	{
		return Add<PlayerTurnMarker>(Obj(name, root, false));
	}
}
