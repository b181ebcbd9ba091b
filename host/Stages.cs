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
		CameraRect cameraRect = Add<CameraRect>(cameraObj);
		Set(cameraRect, "transAnchorZ", Obj("AnchorZ", root).transform);
		Add<PlayField>(Obj("PlayField", root));
		Tools.LetterBox();

		GameObject[] sections = { Obj("StageA", root, false), Obj("StageB", root, false), Obj("StageC", root, false) };
		Set(stage, "screenID", id, "MainObj", new GameObject[0], "_stageIdentifier", identifier, "mainAnimator", animator,
			"cameraRect", cameraRect, "EnemyParent", Obj("Enemies", root).transform, "bulletArea", Obj("BulletArea", root),
			"lightTarget", Add<Light>(Obj("Light", root)),
			"parentPlayer", Obj("Players", root).transform, "parentPlayerShot", Obj("PlayerShots", root).transform,
			"turnMarker", TurnMarker(root, "TurnMarker1"), "turnMarker2", TurnMarker(root, "TurnMarker2"),
			"playerPath", new[] { "Prefab/Player/apache", "Prefab/Player/comanche", "Prefab/Player/hokum",
				"Prefab/Player/apache_2P", "Prefab/Player/comanche_2P", "Prefab/Player/hokum_2P" },
			"StageList", sections);
		Enemies.Build(stage, root);
		Bosses.Build(stage, root, animator, id - 10);
	}

	static PlayerTurnMarker TurnMarker(GameObject root, string name)
	{
		return Add<PlayerTurnMarker>(Obj(name, root, false));
	}
}
