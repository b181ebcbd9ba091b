using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 3, 12, 13, 14: the options menu run from the host, its settings saved and loaded.
public class OptionTests
{
	[Fact]
	public void ASettingChangedInTheMenuIsLoadedByTheNextRun()
	{
		string data = HostRun.NewDataFolder();
		// Options, Sound, BGM one step down, back; Game, Language one step left (Japanese), back, close.
		string first = HostRun.RunIn(data, 20, "8 Return", "9 DownArrow", "10 X", "11 DownArrow", "12 LeftArrow 0.1", "13 Z",
			"14 DownArrow", "14.5 DownArrow", "15 X", "16 DownArrow", "16.5 DownArrow", "17 DownArrow", "17.5 LeftArrow", "18 Z", "19 Z");
		Assert.Contains("audio: SoundManager volume 0.45", first);
		Assert.Contains("text: Value: 日本語", first);
		Assert.DoesNotContain("Exception", first);

		string second = HostRun.RunIn(data, 9, "8 Return");
		Assert.Contains("audio: SoundManager volume 0.45", second);
		Assert.Contains("text: Title: オプション", second);
		Assert.DoesNotContain("Exception", second);
	}

	[Fact]
	public void TheSettingsAreSavedInThePersistentDataFolder()
	{
		// Closing the options saves them; the save lands under --data, not in the game's own folder.
		string data = HostRun.NewDataFolder();
		HostRun.RunIn(data, 10, "8 Return", "9 Z");
		Assert.True(File.Exists(Path.Combine(data, "Preservation", "User.save")));
	}

}

[CollectionDefinition("Engine alone", DisableParallelization = true)]
public class EngineAlone { }

// The rules the options and the input rest on, with the host's first scene in this process.
[Collection("Engine alone")]
public class OptionRuleTests
{
	static readonly string config = Path.Combine(Path.GetTempPath(), "game-config-" + Guid.NewGuid().ToString("N"));

	/// <summary>The first scene, its launcher settings read from a folder of the test's own.</summary>
	static void Boot()
	{
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
		Application.dataPath = Application.persistentDataPath = config;
		EngineLoop.Reset();
		Scenes.Register();
		SceneManager.LoadScene(Scenes.First);
		EngineLoop.Frame();
	}

	static void Press(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys) Input.SetKey(key, true);
		EngineLoop.Frame();
		foreach (KeyCode key in keys) Input.SetKey(key, false);
	}

	[Fact]
	public void EachButtonTriggersTheActionItsKeyConfigGivesIt()
	{
		Boot();
		OptionSetting o = OptionSetting.Instance;
		o.key1PA = OptionSetting.KeyConfig.OptionAttack;
		o.key1PB = OptionSetting.KeyConfig.Marker;
		o.key1PX = OptionSetting.KeyConfig.None;
		o.key1PY = OptionSetting.KeyConfig.Shot;
		o.key1PL = OptionSetting.KeyConfig.Marker;
		o.key1PR = OptionSetting.KeyConfig.OptionAttack;
		o.key2PA = OptionSetting.KeyConfig.Shot;
		// The launcher defaults: A = X, B = Z, X = S, Y = A, LB = 1, RB = 2, LT = Q, RT = W; 2P A = L.
		var cases = new (KeyCode key, int player, bool shot, bool marker, bool option)[]
		{
			(KeyCode.X, 1, false, false, true), (KeyCode.Z, 1, false, true, false), (KeyCode.S, 1, false, false, false),
			(KeyCode.A, 1, true, false, false), (KeyCode.Alpha1, 1, false, true, false), (KeyCode.Q, 1, false, true, false),
			(KeyCode.Alpha2, 1, false, false, true), (KeyCode.W, 1, false, false, true), (KeyCode.L, 2, true, false, false),
			(KeyCode.L, 1, false, false, false),
		};
		foreach (var c in cases)
		{
			Press(c.key);
			Assert.Equal((c.key, c.shot, c.marker, c.option),
				(c.key, InputApp.isShot(c.player), InputApp.isTurnMarker(c.player), InputApp.isOption(c.player)));
		}
	}

	[Fact]
	public void IsEnterWithAllReadsBothPlayers()
	{
		Boot();
		Press(KeyCode.Keypad4); // 2P left by the launcher defaults
		Assert.False(InputEx.isEnter(InputEx.Btn.LEFT, 1));
		Assert.True(InputApp.isEnterWithAll(InputEx.Btn.LEFT));
		Press(KeyCode.LeftArrow);
		Assert.True(InputApp.isEnterWithAll(InputEx.Btn.LEFT));
	}

	[Fact]
	public void TheLauncherFileBytesBecomeTheBindingsAndAMissingFileKeepsTheDefaults()
	{
		Boot();
		Assert.Equal(KeyCode.DownArrow, SettingManager.getKeyCode(0, InputEx.Btn.DOWN));
		Assert.Equal(KeyCode.X, SettingManager.getKeyCode(0, InputEx.Btn.OK));

		byte[] file = new byte[1357];
		file[18] = 57; // 1P A: Space
		file[27] = 37; // 1P down: K
		file[51] = 36; // 2P down: J
		file[672] = 3; // 1P pad A: button 3
		string path = LauncherPath();
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, file);
		try
		{
			Boot();
			Assert.Equal(KeyCode.Space, SettingManager.getKeyCode(0, InputEx.Btn.OK));
			Assert.Equal(KeyCode.K, SettingManager.getKeyCode(0, InputEx.Btn.DOWN));
			Assert.Equal(KeyCode.None, SettingManager.getKeyCode(0, InputEx.Btn.UP));
			Assert.Equal(KeyCode.J, SettingManager.getKeyCode(1, InputEx.Btn.DOWN));
			Input.SetJoystickNames("Xbox Controller");
			Press(KeyCode.Joystick1Button3);
			Assert.True(InputApp.isOK(1));
		}
		finally
		{
			Input.SetJoystickNames();
			Directory.Delete(config, true);
		}
	}

	/// <summary>The launcher file's path as SettingManager builds it, from the string in its code.</summary>
	static string LauncherPath()
	{
		MethodInfo method = typeof(SettingManager).GetMethod("setSettingSet", BindingFlags.Instance | BindingFlags.NonPublic);
		byte[] il = method.GetMethodBody().GetILAsByteArray();
		for (int i = 0; i + 4 < il.Length; i++)
		{
			if (il[i] != 0x72) continue; // ldstr
			string s = method.Module.ResolveString(BitConverter.ToInt32(il, i + 1));
			if (s.EndsWith("setting.bin")) return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + s;
		}
		throw new InvalidOperationException("no settings path");
	}

	[Fact]
	public void APadConfirmsAndItsStickMovesTheTitleMenu()
	{
		string output = HostRun.Run(new[] { "--pads", "Xbox Controller" }, 10f, "6 Joystick1Button0",
			"7 axis Horizontal_joy1s 1 0.1");
		Assert.Contains("audio: SoundManager plays COIN_INSERT", output);
		Assert.Contains("text: Label: VERY HARD", output);
	}

	[Fact]
	public void WithAPadOfTheOtherTypeBesideItTheBoundPadKeepsItsOwnMapping()
	{
		// The second slot's pad reads buttons with another layout (OK is button 1 there).
		string output = HostRun.Run(new[] { "--pads", "Xbox Controller,Wireless Controller" }, 7f, "6 Joystick1Button0");
		Assert.Contains("audio: SoundManager plays COIN_INSERT", output);
	}

	[Fact]
	public void AGaugeStaysWithinItsBounds()
	{
		GameObject go = new GameObject("Gauge");
		go.SetActive(false);
		Slider slider = go.AddComponent<Slider>();
		slider.maxValue = 20f;
		MenuOptionSelectGauge gauge = Build.Set(go.AddComponent<MenuOptionSelectGauge>(), "gauge", slider);
		List<int> changes = new List<int>();
		gauge.onChange = changes.Add;
		gauge.Value = 0;
		gauge.Value = 21;
		Assert.Equal(new[] { 1, 20 }, changes);
		Assert.Equal(20f, slider.value);
	}

	[Fact]
	public void TheTextsFollowTheLanguageOfTheOptionsWithEnglishForAMissingText()
	{
		Boot();
		OptionSetting.Instance.language = (int)NXNativePlugins.Language.JAPANESE;
		Localize.Instance.Load();
		Assert.Equal("戻る", Localize.Instance.GetText("item_back"));
		OptionSetting.Instance.language = (int)NXNativePlugins.Language.KOREAN;
		Localize.Instance.Load();
		Assert.Equal("ko", Localize.Instance.Language);
		Assert.Equal("Back", Localize.Instance.GetText("item_back"));
		Assert.Equal("Localize/ko/Manual/1", Localize.Instance.GetManualSpritePath(1));
		Assert.Equal("no_such_key", Localize.Instance.GetText("no_such_key"));
	}
}
