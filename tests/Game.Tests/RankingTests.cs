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
		DataTests.UseFreshDataFolder();
	}

	[Fact]
	public void AGameOverScoreThatRanksIsEnteredShownAndKeptForTheNextRun()
	{
		string data = HostRun.NewDataFolder();
		// Hokum scores in stage 1 and is shot down; the countdown runs out, three letters are
		// confirmed in the name entry, OK leaves for the ranking screen.
		string first = HostRun.RunIn(data, 56f, "6 X", "7.5 X", "10 RightArrow", "10.5 RightArrow", "11 X", "15.5 Z 2.5",
			"16.1 RightArrow 1.2", "18.8 S", "19 Z 30", "41 X", "42 X", "43 X", "52 X");
		Assert.Contains("GameOverText enters GameOver", first);
		Assert.Contains("sprites: Row7: AAA 1 00003200 [hokum]", first);
		Assert.Contains("mark: P1Selecter: on Row7", first);
		Assert.DoesNotContain("Exception", first);

		string second = HostRun.RunIn(data, 9f, "6 X", "7 DownArrow", "7.5 DownArrow", "8 X");
		Assert.Contains("text: Difficulty: HARD", second);
		Assert.Contains("sprites: Entry7: AAA 1 00003200 [hokum]", second);
	}

	// The ending after the last boss, its name entry and the new row: the played run of
	// BossTests.BossesShotDownInPlayThenTheEndingTakesTheNameAndShowsTheNewRow.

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
