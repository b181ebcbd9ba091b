using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The scenes the game loads, built in code: the first scene with the managers that live for the
/// whole run, "Main", and one scene per screen of the Screen data.
/// </summary>
public static class Scenes
{
	public const string First = "Init";

	public static void Register()
	{
		LayerMask.SetLayerName(8, "ShotInPlayer");
		LayerMask.SetLayerName(9, "ShotInEnemy");
		SceneManager.Register(First, BuildFirst);
		SceneManager.Register("Main", BuildMain);
		SceneManager.Register("title", BuildTitle);
		RankingScreen.Register();
		Stages.Register();
		Tools.Register();
		Ships.Register();
	}

	/// <summary>
	/// The managers: ScreenManager's tree (kept across loads) holds the options, settings, asset
	/// bundles, player info, sound and the fade and splash UI; InputEx, OptionMenu, Achievement and
	/// Steam sit beside it.
	/// </summary>
	static void BuildFirst()
	{
		GameObject root = Obj("ScreenManager");
		ScreenManager screens = Add<ScreenManager>(root);
		Animator splashAnimator = Animator(root);
		// The splash goes back to Idle at its end, so the next screen change can play it again.
		splashAnimator.runtimeAnimatorController.AddState("Stage_Fade_slideIn", 1f, false, "Idle", Event(1f, "OnEndAnimation"));

		GameObject options = Obj("OptionSetting", root);
		Add<OptionSetting>(options);
		Set(Add<ScreenFilter>(options), "filterObj", Obj("Filter", options, false));
		Add<SettingManager>(Obj("SettingManager", root));
		Add<CustomAssetBundle.AB_Manager>(Obj("AB_Manager", root));
		Add<PlayerInfo>(Obj("PlayerInfo", root));
		SoundManager sound = Add<SoundManager>(Obj("SoundManager", root));
		sound.SEsoundList = Data<Scriptableobject_SOUNDLIST>("Data/SE_LIST");
		sound.BGMsoundList = Data<Scriptableobject_SOUNDLIST>("Data/BGM_LIST");
		sound.JinglesoundList = Data<Scriptableobject_SOUNDLIST>("Data/JINGLE_LIST");
		Add<EventSystem>(Obj("EventSystem", root));

		GameObject canvas = Obj("Canvas", root);
		Add<Canvas>(canvas);
		Image fade = Ui<Image>("Fade", canvas, false);
		GameObject splashParent = Ui<CanvasGroup>("StageSplash", canvas, false).gameObject;
		ScreenManager.StageSplash stageSplash = new ScreenManager.StageSplash();
		Set(stageSplash, "parent", splashParent, "splashAnimator", splashAnimator,
			"splashCanvas", splashParent.GetComponent<CanvasGroup>(),
			"StageLabelImage", Ui<Image>("StageLabel", splashParent), "stageIDs", Sprites("StageNumber", 10),
			"stageID", Ui<Image>("StageNumber", splashParent), "stageNameList", new ScreenManager.StageSplash.StageNameData[0],
			"stageName", Ui<Image>("StageName", splashParent), "symbolImages", Sprites("Symbol", 3),
			"symbol", Ui<Image>("Symbol", splashParent));
		Splash splash = Ui<Splash>("Splash", canvas);
		Set(splash, "splash", SplashImages(splash.gameObject, 3), "startWaitTime", 0.5f, "endWaitTime", 0.2f,
			"splashTime", 1f, "splashFadeInTime", 0.5f, "splashFadeOutTime", 0.5f,
			"callBack", Listen(screens.WaitSplash));
		splash.isEnablePlay = false;
		GameObject mainGameUI = Obj("MainGameUI", canvas, false);
		Hud.Build(mainGameUI);
		Tools.Overlay(canvas);
		Set(screens, "screenData", Data<Scriptableobject_Screen>("Data/SCREEN_DATA"), "fade", fade, "stageSplash", stageSplash,
			"mainGameUI", mainGameUI, "_virtualPadObj", TouchPad.Build(canvas),
			"splash", splash, "resourceEnemys", new GameObject[0], "resourceEnemyAnimations", new GameObject[0]);

		Add<InputEx>(Obj("InputEx"));
		Options.Build(sound);
		Add<Achievement>(Obj("Achievement"));
		GameObject steam = Obj("SteamManager");
		Add<SteamManager>(steam);
		Add<SteamScript>(steam);
	}

	static Image[] SplashImages(GameObject parent, int count)
	{
		Image[] images = new Image[count];
		for (int i = 0; i < count; i++)
		{
			images[i] = Ui<Image>("Image" + i, parent);
			images[i].sprite = Sprite(parent.name + i);
		}
		return images;
	}

	/// <summary>The scene that stays loaded under every screen: camera, pools.</summary>
	static void BuildMain()
	{
		GameObject camera = Obj("Main Camera");
		camera.tag = "MainCamera";
		Add<Camera>(camera);
		Add<ObjectPoolManager>(Obj("ObjectPoolManager"));
		Ships.BuildManagers();
	}

	/// <summary>
	/// The title screen (id 2): splash, how-to-play, opening, title and end views, the logo
	/// animation whose end enables the tap prompt, and the title menu with its settings widgets.
	/// </summary>
	static void BuildTitle()
	{
		GameObject root = Obj("TitleManager");
		TitleManager title = Add<TitleManager>(root);
		Animator logo = Animator(root, ("TitleLogo", 1.5f, new[] { Event(1.5f, "OnEndLogoAnimation") }));
		GameObject canvas = Ui<Canvas>("Canvas", root).gameObject;

		Splash splash = Ui<Splash>("Splash", canvas, false);
		Set(splash, "splash", SplashImages(splash.gameObject, 2), "startWaitTime", 0.5f, "endWaitTime", 0.5f,
			"splashTime", 1f, "splashFadeInTime", 0.5f, "splashFadeOutTime", 0.5f, "callBack", new UnityEngine.Events.UnityEvent());
		GameObject titleView = Obj("Title", canvas);
		GameObject[] views = { splash.gameObject, Obj("HowToPlay", canvas, false), Obj("Opening", canvas, false), titleView, Obj("End", canvas, false) };
		Label("TapScreen", titleView, "PRESS BUTTON");
		Button openMenu = Ui<Button>("OpenMenu", titleView);
		openMenu.onClick = new Button.ButtonClickedEvent();
		openMenu.onClick.AddPersistentListener(title.Next);
		Slider slider = Ui<Slider>("Slider", titleView);

		GameObject menu = TitleMenu(canvas);
		OptionMenuHundle hundle = Add<OptionMenuHundle>(Obj("OptionMenuHundle", root));
		Set(title, "screenID", ScreenData.Screen.Main, "MainObj", new[] { canvas }, "scenes", views, "titleMenu", menu,
			"nowloadingObj", Obj("NowLoading", titleView), "slider", slider, "titleAnimation", logo,
			"buttonOpenMenu", openMenu, "particleSparks", new List<ParticleSystem>(), "optionHundler", hundle,
			"titleMenuView", menu, "tapScreenObject", titleView.transform.Find("TapScreen").gameObject);
	}

	/// <summary>
	/// The title menu: Game Start / Score Attack / Ranking, the speed and rotate sliders with Back,
	/// the hint line, the difficulty and the input type.
	/// </summary>
	static GameObject TitleMenu(GameObject canvas)
	{
		TitleMenu menu = Ui<TitleMenu>("TitleMenu", canvas, false);
		Add<CanvasGroup>(menu.gameObject);
		GameObject window = Obj("MenuWindow", menu.gameObject);
		GameObject main = Obj("Main", Obj("Base", window));
		foreach (string item in new[] { "GameStart_up", "ScoreAttack", "Ranking" })
			Label("Label", Ui<Button>(item, main).gameObject, item);
		GameObject option = Obj("Option", window.transform.Find("Base").gameObject);
		foreach (string item in new[] { "Speedfactor", "Rotatefactor" })
		{
			Slider slider = Ui<Slider>("Slider", Obj(item, option));
			SliderEX ex = Add<SliderEX>(slider.gameObject);
			ex.updateImg = new[] { Label("Label", slider.gameObject, item) };
			ex.EnterColor = Color.yellow;
		}
		Ui<Button>("Back", option);

		TitleMenuUnderText underText = Ui<TitleMenuUnderText>("UnderText", menu.gameObject);
		Set(underText, "text", Add<Text>(underText.gameObject));
		TitleMenuDifficultySetting difficulty = Ui<TitleMenuDifficultySetting>("Difficulty", menu.gameObject);
		Set(difficulty, "selectImage", Marks(difficulty.gameObject, 7), "data", Data<Scriptableobject_Difficulty>("Data/DIFFICULTY"),
			"label", Label("Label", difficulty.gameObject));
		TitleMenuInputSetting input = Ui<TitleMenuInputSetting>("InputType", menu.gameObject);
		Set(input, "selectImage", Marks(input.gameObject, 2));
		Set(menu, "underText", underText, "titleMenuDifficult", difficulty);
		return menu.gameObject;
	}

	static Graphic[] Marks(GameObject parent, int count)
	{
		Graphic[] marks = new Graphic[count];
		for (int i = 0; i < count; i++) marks[i] = Ui<Image>("Mark" + i, parent);
		return marks;
	}
}
