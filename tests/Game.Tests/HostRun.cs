using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Runs the start as a player would (the host program, in its own process) with a key script and
/// a data folder (a fresh one unless given), and returns what it printed.
/// </summary>
static class HostRun
{
	/// <summary>The frame of each trace line ("[F] ...") that holds the text, in order.</summary>
	public static List<int> Frames(string output, string text)
	{
		return output.Split('\n').Where(l => l.Contains(text))
			.Select(l => int.Parse(l.Substring(1, l.IndexOf(']') - 1))).ToList();
	}

	public static string Run(float seconds, params string[] keys)
	{
		return Run(new string[0], null, seconds, keys);
	}

	/// <summary>With host options (--scene, --screen, --development) before the run's own.</summary>
	public static string Run(string[] options, float seconds, params string[] keys)
	{
		return Run(options, null, seconds, keys);
	}

	/// <summary>Runs the host with a system language (a language name such as JAPANESE).</summary>
	public static string RunWith(string language, float seconds, params string[] keys)
	{
		return Run(new string[0], null, seconds, keys, ("SYSTEM_LANGUAGE", language));
	}

	/// <summary>Runs the host on a data folder kept between runs (saves, settings, the Steam store).</summary>
	public static string RunIn(string dir, float seconds, params string[] keys)
	{
		return Run(new string[0], dir, seconds, keys);
	}

	public static string NewDataFolder()
	{
		return Path.Combine(Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N"));
	}

	/// <summary>The whole form: options, data folder (null: a fresh one), keys and environment settings.</summary>
	public static string Run(string[] options, string dir, float seconds, string[] keys, params (string name, string value)[] environment)
	{
		dir = dir ?? NewDataFolder();
		Directory.CreateDirectory(dir);
		string keyFile = Path.Combine(dir, "keys.txt");
		File.WriteAllLines(keyFile, keys);
		ProcessStartInfo start = new ProcessStartInfo("dotnet")
		{
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		foreach (var setting in environment) start.Environment[setting.name] = setting.value;
		foreach (string arg in new[] { "exec", Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--trace", "--seconds",
			seconds.ToString(System.Globalization.CultureInfo.InvariantCulture), "--keys", keyFile, "--data", dir })
			start.ArgumentList.Add(arg);
		foreach (string arg in options) start.ArgumentList.Add(arg);
		using (Process process = Process.Start(start))
		{
			string output = process.StandardOutput.ReadToEnd();
			string errors = process.StandardError.ReadToEnd();
			process.WaitForExit();
			if (process.ExitCode != 0) throw new Exception("host failed: " + errors + output);
			return output;
		}
	}
}
