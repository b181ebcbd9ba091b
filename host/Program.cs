using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: what the Unity player does for this game. It registers the scene builders, loads the
/// first scene and runs frames of 1/60 s, pressing keys from a key script, until the given game
/// time has passed or the game quits; then it prints one line of the game's state.
/// Usage: Host [--keys FILE] [--seconds N] [--trace] [--data DIR] [--scene NAME] [--screen WxH] [--development]
/// </summary>
public static class Program
{
	class KeyEvent
	{
		public float at, until;
		public KeyCode key;
		public string axis;
		public float value;
		public int pressedFrame = -1;
		public bool released;
	}

	public static int Main(string[] args)
	{
		float seconds = 10f;
		string keyFile = null, dataDir = null, scene = Scenes.First;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--keys": keyFile = args[++i]; break;
				case "--seconds": seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
				case "--trace": EngineTrace.Enabled = true; break;
				case "--data": dataDir = args[++i]; break;
				case "--scene": scene = args[++i]; break;
				case "--development": Debug.isDebugBuild = true; break;
				case "--pads": Input.SetJoystickNames(args[++i].Split(',')); break;
				case "--screen": string[] wh = args[++i].Split('x'); Screen.SetFixedSize(int.Parse(wh[0]), int.Parse(wh[1])); break;
				default:
					Console.Error.WriteLine("usage: Host [--keys FILE] [--seconds N] [--trace] [--data DIR] [--scene NAME] [--screen WxH] [--development] [--pads NAME,...]");
					return 2;
			}
		}
		List<KeyEvent> keys = keyFile == null ? new List<KeyEvent>() : ReadKeys(keyFile);
		dataDir = Path.GetFullPath(dataDir ?? Application.persistentDataPath);
		Directory.CreateDirectory(dataDir);
		Application.persistentDataPath = dataDir;

		Scenes.Register();
		SceneManager.LoadScene(scene);
		int frames = (int)Math.Round(seconds / EngineLoop.FrameSeconds);
		for (int frame = 0; frame < frames && !Application.isQuitting; frame++)
		{
			float now = frame * EngineLoop.FrameSeconds;
			foreach (KeyEvent k in keys)
			{
				if (k.pressedFrame < 0 && now >= k.at - 1e-4f)
				{
					k.pressedFrame = frame;
					if (k.axis != null) Input.SetAxis(k.axis, k.value);
					else Input.SetKey(k.key, true);
				}
				else if (k.pressedFrame >= 0 && k.pressedFrame < frame && !k.released && now >= k.until - 1e-4f)
				{
					k.released = true;
					if (k.axis != null) Input.SetAxis(k.axis, 0f);
					else Input.SetKey(k.key, false);
				}
			}
			Pointer.Frame(now);
			EngineLoop.Frame();
		}
		Console.WriteLine(State());
		return 0;
	}

	/// <summary>
	/// One line per key event: SECONDS KEYCODE [HELD_SECONDS]; held one frame without the third
	/// field; SECONDS axis NAME VALUE [HELD_SECONDS] moves a joystick axis; '#' starts a comment.
	/// Touch, click and type lines go to Pointer.
	/// </summary>
	static List<KeyEvent> ReadKeys(string file)
	{
		List<KeyEvent> keys = new List<KeyEvent>();
		foreach (string raw in File.ReadAllLines(file))
		{
			string line = raw.Split('#')[0].Trim();
			if (line.Length == 0) continue;
			string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			float at = float.Parse(f[0], CultureInfo.InvariantCulture);
			if (Pointer.Read(at, f)) continue;
			if (f[1] == "axis")
			{
				float axisHeld = f.Length > 4 ? float.Parse(f[4], CultureInfo.InvariantCulture) : EngineLoop.FrameSeconds;
				keys.Add(new KeyEvent { at = at, until = at + axisHeld, axis = f[2], value = float.Parse(f[3], CultureInfo.InvariantCulture) });
				continue;
			}
			float held = f.Length > 2 ? float.Parse(f[2], CultureInfo.InvariantCulture) : EngineLoop.FrameSeconds;
			keys.Add(new KeyEvent { at = at, until = at + held, key = (KeyCode)Enum.Parse(typeof(KeyCode), f[1], true) });
		}
		return keys;
	}

	/// <summary>
	/// The game's state read from its own statics: current screen id, active scene, scores, lives,
	/// credits and stage.
	/// </summary>
	public static string State()
	{
		ScreenManager screens = ScreenManager.Instance;
		object screen = screens == null ? -1 : typeof(ScreenManager).GetField("s_name", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screens);
		return string.Format(CultureInfo.InvariantCulture,
			"state: screen={0} scene={1} p1_score={2} p2_score={3} p1_lives={4} p2_lives={5} credits={6} stage={7} stage_name={8} difficulty={9} p1_ship={10} p2_ship={11}",
			screen, SceneManager.GetActiveScene().name, PlayerInfo.p1_score, PlayerInfo.p2_score,
			PlayerInfo.p1_stamina, PlayerInfo.p2_stamina, PlayerInfo.credit, PlayerInfo.stageUnderWay, PlayerInfo.Instance == null ? null : PlayerInfo.SelectStageName(),
			PlayerInfo.difficulty, PlayerInfo.playChara_p1, PlayerInfo.playChara_p2);
	}
}
