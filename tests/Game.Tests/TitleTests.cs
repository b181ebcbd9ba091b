using Xunit;

// Job 2: the title menu, ship select and the way into the first stage.
public class TitleTests
{
	[Fact]
	public void GameStartWithDifficultyAndShipEntersTheFirstStage()
	{
		string output = HostRun.Run(13f, "6 X", "7 RightArrow", "7.5 X", "10 RightArrow", "11 X");
		Assert.Contains("scene: load stage1 (Additive)", output);
		Assert.Contains("state: screen=11 scene=stage1", output);
		Assert.Contains("difficulty=4 p1_ship=comanche p2_ship=NONE", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ThePlayerWhoPressedStartPicksTheShipAndPlaysAlone()
	{
		// Player 2's OK (L) starts the game; player 2's right (keypad 6) and OK pick comanche.
		string output = HostRun.Run(13f, "6 X", "7.5 L", "10 Keypad6", "11 L");
		Assert.Contains("state: screen=11 scene=stage1", output);
		Assert.Contains("p1_ship=NONE p2_ship=comanche", output);
	}

	[Fact]
	public void TheOKThatReopensTheMenuAfterACancelStartsNothingTheNextOKChooses()
	{
		// VERY HARD, the cursor down, Z closes the menu; X reopens it with the cursor back on Game
		// Start, and only the X after that starts the game, at the difficulty kept.
		string output = HostRun.Run(12f, "6 X", "6.5 RightArrow", "7 DownArrow", "7.5 Z", "9 X", "10 X");
		Assert.True(output.LastIndexOf("plays COIN_INSERT") > output.IndexOf("plays CURSOR_BACK"));
		int started = output.IndexOf("plays PUSH_START");
		Assert.Equal(started, output.IndexOf("[601] audio: SoundManager plays PUSH_START") + "[601] audio: SoundManager ".Length);
		Assert.Equal(started, output.LastIndexOf("plays PUSH_START"));
		Assert.Contains("state: screen=3 scene=jiki_select", output);
		Assert.Contains("difficulty=4", output);
	}
}
