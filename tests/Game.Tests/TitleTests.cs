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
}
