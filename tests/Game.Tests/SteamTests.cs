/*
 * Checks achievements and the online leaderboard through the Steam manager. Two host runs share
 * one data folder, so the second run's ranking screen lists the first run's score; the user and
 * board names come from environment variables. Keys joins a fixed start, the run's own play and
 * the way into the options' online ranking into one timed key script. The last test reports one
 * achievement twice in this process and reads the console log and the store file it writes.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Job 15: Steam achievements and the online leaderboard, on the Steam stand-in's store.
public class SteamTests
{
	// From the title: Score Attack, a ship, the shot held until the ship is lost; then the options'
	// online ranking.
	static readonly string[] OnlineRanking = { "75 Return", "76 DownArrow", "76.5 DownArrow", "77 DownArrow", "77.5 DownArrow", "78 DownArrow", "79 X" };

	static string[] Keys(string[] play)
	{
		// The start keys come first and the ranking keys, from 75 s on, come last, so each run's
		// play keys fall between them.
		string[] start = { "6 X", "7 DownArrow", "7.5 X" };
		string[] keys = new string[start.Length + play.Length + OnlineRanking.Length];
		start.CopyTo(keys, 0);
		play.CopyTo(keys, start.Length);
		OnlineRanking.CopyTo(keys, start.Length + play.Length);
		return keys;
	}

	[Fact]
	public void ScoreAttackScoresAreInTheOnlineRankingInScoreOrder()
	{
		// The folder is shared, so the board kept by the first run is read by the second.
		string data = HostRun.NewDataFolder();
		// Alice: hokum, 3200; the continue's countdown runs out.
		string alice = HostRun.Run(new string[0], data, 82f, Keys(new[] { "10 RightArrow", "10.5 RightArrow", "11 X", "15.5 Z 2.5",
			"16.1 RightArrow 1.2", "18.8 S", "19 Z 30", "52 X" }), ("STEAM_USER_NAME", "Alice"), ("STEAM_USER_ID", "1"));
		Assert.Contains("text: name: Alice", alice);
		Assert.Contains("text: score: 3200", alice);

		// Bob: comanche, 1600; No on the continue.
		string bob = HostRun.Run(new string[0], data, 82f, Keys(new[] { "10 RightArrow", "11 X", "15.5 Z 2.5", "16.1 RightArrow 1.2",
			"18.8 S", "19 Z 10", "31 RightArrow 0.5", "32 X" }), ("STEAM_USER_NAME", "Bob"), ("STEAM_USER_ID", "2"));
		// The 3200 row must be at rank 1 and come before the 1600 row at rank 2.
		int first = bob.IndexOf("text: rank: 1.\n[4742] text: name: Alice\n[4742] text: jiki: HOKUM\n[4742] text: stage: 1-1\n[4742] text: score: 3200", StringComparison.Ordinal);
		int second = bob.IndexOf("text: rank: 2.\n[4742] text: name: Bob\n[4742] text: jiki: COMANCHE\n[4742] text: stage: 1-1\n[4742] text: score: 1600", StringComparison.Ordinal);
		Assert.True(first >= 0 && second > first, bob);
		// Bob's own row follows the list.
		Assert.True(bob.IndexOf("text: rank: 2.", second + 1, StringComparison.Ordinal) > second);
	}

	[Fact]
	public void ABoardTheAppDoesNotHaveIsNotFound()
	{
		// The board named here is not one the app has, so only the not-found warning may appear.
		string output = HostRun.Run(new string[0], null, 1f, new string[0], ("STEAM_LEADERBOARDS", "Other"));
		Assert.Contains("Warning: リーダーボードが見つかりませんでした", output);
		Assert.DoesNotContain("リーダーボードの名前", output);
	}

	[Fact]
	public void AnAchievementAlreadySetIsNotSetAgain()
	{
		DataTests.UseFreshDataFolder();
		string dir = Application.persistentDataPath;
		new GameObject("Steam").AddComponent<SteamManager>();
		// The console is redirected to collect the log and restored in finally, even if a report
		// throws.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Defeat_07);
			Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Defeat_07);
		}
		finally
		{
			Console.SetOut(console);
		}
		// Exactly two lines are expected, one per report. The second line differs from the first,
		// showing the second report sets nothing, and the id is still kept in the store file.
		string[] lines = log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		Assert.Equal(new[] { "ACHIEVEMENT_009 の実績開放 直前の状態", "ACHIEVEMENT_009 は実績開放済み" }, lines);
		Assert.Contains("ACHIEVEMENT_009", File.ReadAllText(Path.Combine(dir, "steam_store.json")));
	}
}
