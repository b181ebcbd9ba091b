using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The camera helpers' and debug tools' objects: the stage's letterbox canvas, the log / FPS /
/// memory overlay of the first scene, and the scenes of their own (started with --scene NAME):
/// "Menu" (the menu kit: MenuSceneLoader's menu with the scene / URL loader and level reset, and
/// the camera switch with a lock-at camera), "SoundTest", "AnimationTest", "EnemyAnimationEdit"
/// and "OpeningDemo". Buttons sit at fixed screen points for the key script's touch lines.
/// </summary>
public static class Tools
{
	public const string DemoPath = "Prefab/OpeningDemo";

	public static void Register()
	{
		SceneManager.Register("Menu", BuildMenu);
		SceneManager.Register("SoundTest", () => Set(Add<SoundTest>(Obj("SoundTest")), "source", Source()));
		SceneManager.Register("AnimationTest", () => Set(Add<AnimationTest>(Obj("AnimationTest")), "anim",
			Animator(Obj("Model"), ("Attack", 1f, null), ("Damage", 0.5f, null))));
		SceneManager.Register("EnemyAnimationEdit", BuildEnemyAnimationEdit);
		SceneManager.Register("OpeningDemo", BuildOpeningDemo);
		Resources.Register(DemoPath, EngineLoop.BuildAsset(() =>
		{
			GameObject demo = Obj("OpeningDemo");
			RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "OpeningDemo", entryState = "Demo" };
			controller.AddState("Demo", 3f, false, "End").behaviours.Add(ScriptableObject.CreateInstance<OpeningDemoPlayer_Animator>());
			controller.AddState("End", 1f, true);
			Add<Animator>(demo).runtimeAnimatorController = controller;
			return demo;
		}));
	}

	/// <summary>The enemy editor over a play field, reading the first stage's data.</summary>
	static void BuildEnemyAnimationEdit()
	{
		Add<PlayField>(Obj("PlayField"));
		Add<OptionSetting>(Obj("OptionSetting"));
		Add<ObjectPoolManager>(Obj("ObjectPoolManager"));
		GameObject camera = Obj("StageCamera", null, false);
		camera.transform.localPosition = new Vector3(0f, 0f, -100f);
		Add<Camera>(camera);
		Set(Add<CameraRect>(camera), "transAnchorZ", Obj("AnchorZ").transform).gameObject.SetActive(true);
		Set(Add<EnemyAnimationEdit>(Obj("EnemyAnimationEdit", null, false)), "FileID", "stage1_01_01",
			"EnemyParent", Obj("Enemies").transform).gameObject.SetActive(true);
	}

	static AudioSource Source()
	{
		AudioSource source = Add<AudioSource>(Obj("Speaker"));
		source.playOnAwake = false;
		source.clip = AudioClip.Create("TestClip", 1f);
		return source;
	}

	/// <summary>The stage's letterbox: a canvas of its own with the four bars.</summary>
	public static void LetterBox()
	{
		GameObject canvas = Obj("LetterBox", null, false);
		Add<Canvas>(canvas);
		CanvasScaler scaler = Add<CanvasScaler>(canvas);
		scaler.referenceResolution = new Vector2(1920f, 1080f);
		Set(Add<CameraAspecter_LetterBox>(canvas), "rtTop", Bar(canvas, "Top"), "rtBottom", Bar(canvas, "Bottom"),
			"rtLeft", Bar(canvas, "Left"), "rtRight", Bar(canvas, "Right"), "scaler", scaler);
		canvas.SetActive(true);
	}

	static RectTransform Bar(GameObject canvas, string name)
	{
		return Ui<Image>(name, canvas, false).rectTransform;
	}

	/// <summary>The debug overlay: mini and full windows, the log of one type, FPS and memory.</summary>
	public static void Overlay(GameObject canvas)
	{
		debugger overlay = Ui<debugger>("Debugger", canvas, false);
		CanvasGroup mini = Ui<CanvasGroup>("MiniWindow", overlay.gameObject), full = Ui<CanvasGroup>("FullWindow", overlay.gameObject);
		overlay.logScroll = Ui<ScrollRect>("LogScroll", mini.gameObject);
		overlay.logScroll.verticalScrollbar = Ui<Scrollbar>("Scrollbar", overlay.logScroll.gameObject);
		overlay.logLabel = Label("LogLabel", overlay.logScroll.gameObject);
		overlay.FPSLabel = Label("FPS", mini.gameObject);
		overlay.MAXFPSLabel = Label("MaxFPS", mini.gameObject);
		overlay.currentAllocLabel = Label("CurrentAlloc", full.gameObject);
		overlay.peakAllocLabel = Label("PeakAlloc", full.gameObject);
		overlay.peakLastAllocLabel = Label("PeakLastAlloc", full.gameObject);
		overlay.allocationRateLabel = Label("AllocationRate", full.gameObject);
		overlay.collectionFreqLabel = Label("CollectionFreq", full.gameObject);
		overlay.lastCollectLabel = Label("LastCollect", full.gameObject);
		overlay.viewLogType = Rensaren.Debugger.ViewLogType.Log;
		overlay.iNumLog = 5;
		Set(overlay, "miniWindow", mini, "fullWindow", full, "miniWindowLog", new[] { overlay.logScroll.gameObject },
			"miniWindowFPS", new[] { overlay.FPSLabel.gameObject }, "miniWindowOther", new[] { full.gameObject });
		overlay.gameObject.SetActive(true);
	}

	/// <summary>
	/// The menu kit's scene: MenuSceneLoader spawns its menu (event system, PauseMenu, the loader's
	/// Title and URL buttons, the level reset); the camera switch cycles three cameras, the second
	/// locked at a target.
	/// </summary>
	static void BuildMenu()
	{
		GameObject menu = EngineLoop.BuildAsset(() =>
		{
			GameObject root = Obj("MenuUI");
			Add<EventSystem>(root);
			Add<Canvas>(root);
			SceneAndURLLoader loader = Add<SceneAndURLLoader>(root);
			Add<PauseMenu>(Obj("PauseMenu", root)).isOn = true;
			Button title = Place(Ui<Button>("Title", root), 900f);
			title.onClick.AddStringPersistentListener(loader.SceneLoad, Scenes.First);
			Button url = Place(Ui<Button>("URL", root), 700f);
			url.onClick.AddStringPersistentListener(loader.LoadURL, "https://example.com/");
			Place(Ui<LevelReset>("Reset", root), 500f);
			return root;
		});
		MenuSceneLoader menuLoader = Add<MenuSceneLoader>(Obj("MenuSceneLoader", null, false));
		menuLoader.menuUI = menu;

		GameObject canvas = Ui<Canvas>("CameraCanvas", Obj("Cameras", null, false)).gameObject;
		GameObject target = Obj("Target");
		target.transform.position = new Vector3(0f, 0f, 20f);
		GameObject[] cameras = { Obj("FrontCamera"), Obj("LockAtCamera", null, false), Obj("TopCamera", null, false) };
		foreach (GameObject c in cameras) Add<Camera>(c);
		cameras[1].transform.position = new Vector3(10f, 5f, 0f);
		Set(Add<CameraLockAt>(cameras[1]), "target", target);
		CameraSwitch cameraSwitch = Add<CameraSwitch>(canvas);
		cameraSwitch.objects = cameras;
		cameraSwitch.text = Label("CameraName", canvas);
		Place(Ui<Button>("NextCamera", canvas), 300f).onClick.AddPersistentListener(cameraSwitch.NextCamera);
		menuLoader.gameObject.SetActive(true);
		canvas.transform.parent.gameObject.SetActive(true);
	}

	/// <summary>A button's graphic at (200, y) on the screen.</summary>
	static T Place<T>(T widget, float y) where T : Component
	{
		if (widget.GetComponent<Graphic>() == null) Add<Image>(widget.gameObject);
		widget.transform.localPosition = new Vector3(200f, y, 0f);
		return widget;
	}

	/// <summary>The demo player with the parent of its demo; the demo's end starts the game.</summary>
	static void BuildOpeningDemo()
	{
		GameObject root = Obj("OpeningDemoPlayer", null, false);
		Set(Add<OpeningDemoPlayer>(root), "path", DemoPath, "transParent", Obj("Screen", root).transform,
			"callBack", Listen(() => SceneManager.LoadScene(Scenes.First)));
		root.SetActive(true);
	}
}
