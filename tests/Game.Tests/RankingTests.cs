using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's statics are shared in this process: these tests run alone, after the others.
[CollectionDefinition("Ranking", DisableParallelization = true)]
public class RankingCollection { }

// Jobs 10 and 11: the ending, the name entry and the local ranking.
[Collection("Ranking")]
public class RankingTests
{
	static RankingTests()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Application.dataPath = dir;
		Application.persistentDataPath = dir;
	}

	[Fact]
	public void EndingAfterTheLastClearGoesToTheTitleWithoutNameEntryForAScoreThatDoesNotRank()
	{
		// F9: the clear that a stage's last boss sends; score 0 ranks nowhere.
		string output = HostRun.Run(63f, "6 X", "7.5 X", "10 RightArrow", "11 X", "16 F9", "26 F9", "56 X", "59 X",
			"60 DownArrow", "60.5 DownArrow", "61 X");
		Assert.Contains("scene: load ending (Additive)", output);
		foreach (string view in new[] { "show: Results", "show: ThankYou", "show: TheEnd", "show: GameOver", "hide: GameOver" })
			Assert.Contains(view, output);
		Assert.Contains("sprites: StageNumber: 2", output);
		Assert.DoesNotContain("P1Name: A", output);
		Assert.Contains("show: MultRanking", output);
		Assert.Contains("sprites: Entry0: PSI 1 00010000 [comanche]", output);
		Assert.Contains("state: screen=2 scene=title", output);
	}

	[Fact]
	public void RowsStayInDescendingOrderATieRanksBelowAndTheTableIsCutAtTen()
	{
		RankingManager.Ranking table = new RankingManager.Ranking();
		Assert.Equal(5, table.UpdateRanking(5500, 3, 1, 2, 10, 11, 12));
		Assert.Equal(8, table.UpdateRanking(4000, 1, 1, 2, 13, 14, 15));
		Assert.Equal(new[] { 10000, 9000, 8000, 7000, 6000, 5500, 5000, 4000, 4000, 3000 }, table.rankingData.Select(r => r.score));
		Assert.Equal(13, table.rankingData[8].name_1);
		Assert.Equal(1, table.rankingData[8].jiki);
	}

	[Fact]
	public void AScoreThatBeatsNoRowIsNotRankedAndLeavesTheTable()
	{
		RankingManager.Ranking table = new RankingManager.Ranking();
		string before = table.GetRanking();
		Assert.False(table.CheckRankingInsert(1000));
		Assert.Equal(11, table.UpdateRanking(1000, 1, 1, 1, 10, 11, 12));
		Assert.Equal(before, table.GetRanking());
	}

	/// <summary>A manager with the default tables, not woken: no scene around it.</summary>
	static RankingManager Manager()
	{
		GameObject go = new GameObject("RankingManager");
		go.SetActive(false);
		RankingManager manager = go.AddComponent<RankingManager>();
		Build.Set(manager, "sceneObject", new GameObject[0], "canvas", new GameObject("Canvas"));
		RankingManager._instance = manager;
		RankingManager.ResetRanking();
		return manager;
	}

	[Fact]
	public void CloseLeavesBothPlayersNotRanked()
	{
		RankingManager manager = Manager();
		manager.p1_rank = 0;
		manager.p2_rank = 4;
		Assert.True(RankingManager.isRanking);
		manager.Close();
		Assert.False(RankingManager.isRanking);
	}

	[Fact]
	public void EachDifficultyKeepsItsOwnTableAndAnEntryComesBackFromTheSave()
	{
		Manager();
		RankingManager.UpdateRankingDataP1(6, 20000, 2, 3, 10, 12, 36);
		Assert.False(RankingManager.CheckRankingInsert(20000, 7));
		Assert.False(RankingManager.CheckRankingInsert(1500, 6));
		Assert.True(RankingManager.CheckRankingInsert(1500, 5));

		// The tables in memory go back to the defaults without a save; the load brings the entry back.
		RankingManager.SetRanking(string.Join("~", Enumerable.Repeat(new RankingManager.Ranking().GetRanking(), 7)));
		SaveUser.RankingData = "";
		SaveUser.loadLocalUserSaveData();
		RankingManager.SetRanking(SaveUser.RankingData);
		string[] tables = RankingManager.GetRanking().Split('~');
		Assert.Equal(7, tables.Length);
		string top = tables[6].Split('|')[0];
		Assert.StartsWith("10+12+36_2_", top);
		Assert.EndsWith("_3_20000", top);
		Assert.Equal(new RankingManager.Ranking().GetRanking(), tables[5]);
	}

	static string Press(RankingInput entry, KeyCode key)
	{
		// Held two frames: left and right repeat from a key's second frame.
		Input.SetKey(key, true);
		EngineLoop.Frame();
		entry._Update(10f, false);
		EngineLoop.Frame();
		entry._Update(10f, false);
		Input.SetKey(key, false);
		EngineLoop.Frame();
		entry._Update(10f, false);
		return string.Concat(entry.GetComponentsInChildren<Image>().Select(i => i.sprite.name.Length == 1 ? i.sprite.name : "_"));
	}

	[Fact]
	public void NameEntryBackStepsToTheSlotBeforeAndEndCommitsWithASpace()
	{
		// The key settings and the input, as the host's first scene holds them.
		Scenes.Register();
		SceneManager.LoadScene(Scenes.First);
		GameObject canvas = new GameObject("Canvas");
		Object.DontDestroyOnLoad(canvas);
		RankingInput entry = EndingScreen.NameEntry(canvas, "Name");
		EngineLoop.Frame();
		entry.Init();
		Assert.Equal("AA_", Press(entry, KeyCode.X));
		Assert.Equal("AB_", Press(entry, KeyCode.RightArrow));
		Assert.Equal("ABB", Press(entry, KeyCode.X));
		Press(entry, KeyCode.LeftArrow);
		Press(entry, KeyCode.LeftArrow);
		Press(entry, KeyCode.LeftArrow);
		Assert.Equal("AB_", Press(entry, KeyCode.X));
		Assert.False(entry.isCommit);
		Assert.Equal("AC_", Press(entry, KeyCode.RightArrow));
		Press(entry, KeyCode.X);
		Press(entry, KeyCode.LeftArrow);
		Press(entry, KeyCode.LeftArrow);
		Press(entry, KeyCode.LeftArrow);
		Assert.Equal("AC_", Press(entry, KeyCode.X));
		Assert.True(entry.isCommit);
	}
}
