using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Job 9: the ship shot down by stage 1's enemy fire (3 lives, 2 credits by default), the continue
// window with its advice and countdown, game over, and the second player joining.
public class ContinueTests
{
	static readonly string[] start = { "6 X", "7.5 X", "11 X" };

	// Up into the fire at 15.2 s: three hits, then the continue (26 s); Yes; right into the fire
	// again: three hits, then the continue (38.5 s); right selects No, OK; OK closes game over.
	static readonly Lazy<string> job = new Lazy<string>(() => HostRun.Run(43f, start.Concat(new[] {
		"15.2 UpArrow 0.6", "26.5 X", "27.7 RightArrow 1.0", "39 RightArrow", "39.5 X", "41 X" }).ToArray()));

	static string State(string output)
	{
		return output.Split('\n').Last(l => l.StartsWith("state:"));
	}

	[Fact]
	public void LivesRunOutTheContinueIsTakenPlayGoesOnAndNoEndsTheGame()
	{
		string output = job.Value;
		List<int> hits = HostRun.Frames(output, "plays JIKI_EXPL"), comebacks = HostRun.Frames(output, "Model enters Comeback");
		int advice = HostRun.Frames(output, "text: Advice: ")[0];
		// Three hits before the continue, three after it; a comeback after each hit but the last of
		// a credit, and one on the Yes.
		Assert.Equal(6, hits.Count);
		Assert.Equal(3, hits.Count(f => f < advice));
		Assert.Equal(1 + 2 + 1 + 2, comebacks.Count);
		// The Yes brings the ship back with its lives (two shown) and the continue counted in the
		// score's last digit.
		Assert.Contains("[" + comebacks[3] + "] sprites: Score: 00000001  [apache][apache]", output);
		Assert.Single(HostRun.Frames(output, "GameOverText enters GameOver"));
		Assert.True(HostRun.Frames(output, "GameOverText enters GameOver")[0] > hits[5]);
		Assert.Contains("scene: unload stage1", output.Substring(output.IndexOf("GameOverText enters GameOver")));
		Assert.Contains("screen=2 ", State(output));
		Assert.Contains("credits=0 ", State(output));
	}

	[Fact]
	public void TheShipIsInvincibleForTheComebackTimeAfterEachRespawn()
	{
		// 1.5 s of explosion, then 2 s of blinking from the comeback: no hit sooner than 3.5 s apart.
		List<int> hits = HostRun.Frames(job.Value, "plays JIKI_EXPL");
		for (int i = 1; i < hits.Count; i++)
			Assert.True(hits[i] - hits[i - 1] >= 210, "hit at " + hits[i]);
	}

	[Fact]
	public void TheCountdownRunningOutDeclinesTheContinue()
	{
		string output = HostRun.Run(38f, start);
		int advice = HostRun.Frames(output, "text: Advice: ")[0];
		int over = HostRun.Frames(output, "GameOverText enters GameOver")[0];
		// The ten counter images, one a second.
		Assert.InRange(over - advice, 595, 605);
		Assert.DoesNotContain(HostRun.Frames(output, "Model enters Comeback"), f => f > advice);
		string state = State(output);
		Assert.Contains("credits=0 ", state);
		Assert.Contains("p1_ship=NONE", state);
	}

	[Fact]
	public void ThePlayer2JoinsWithItsStartKeyAndPicksAShip()
	{
		// Player 2's keyboard: L is OK, the keypad's 6 is right; its ship select starts on the
		// ship after player 1's (apache): comanche, then hokum.
		string state = State(HostRun.Run(20f, start.Concat(new[] { "16 L", "17 Keypad6", "18 L" }).ToArray()));
		Assert.Contains("p2_ship=hokum", state);
		Assert.Contains("p2_lives=2 ", state);
		Assert.Contains("credits=1 ", state);
	}

	[Fact]
	public void TheAdviceIsInTheLanguageOfTheOptions()
	{
		// Japanese boots with the splash first, 7.45 s longer.
		string output = HostRun.RunWith("JAPANESE", 36f, "13.45 X", "14.95 X", "18.45 X");
		string advice = output.Split('\n').First(l => l.Contains("text: Advice: "));
		Assert.Contains("よう。", advice);
		Assert.DoesNotMatch("Advice: .*[A-Za-z]", advice);
	}

	[Fact]
	public void WithNoContinuesSetTheLastLossGoesStraightToGameOver()
	{
		// Options, Game, continues 2 -> 0, saved; then a game whose ship is shot down three times.
		string output = HostRun.Run(42f, "8 Return", "9 DownArrow", "9.5 DownArrow", "10 X", "11 DownArrow", "11.5 DownArrow",
			"12 LeftArrow 0.05", "12.5 LeftArrow 0.05", "14 Z", "15 Z", "16 X", "18 X", "19.5 X", "23 X");
		Assert.Contains("text: Value: 0", output);
		Assert.Contains("GameOverText enters GameOver", output);
		Assert.DoesNotContain("text: Advice", output);
		Assert.Contains("credits=0", output);
	}
}
