using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Jobs 16, 17, 19 and 20: the pause screen, the touch joystick, the camera aspect, the debug
// overlay and the opening demo.
public class PauseTests
{
	static readonly string[] ToStage = { "6 X", "7.5 X", "11 X" };

	[Fact]
	public void PauseButtonStopsTimeAndCancelResumes()
	{
		string output = HostRun.Run(14.5f, ToStage.Concat(new[] { "13 touch 1860 1020 down", "13.1 touch 1860 1020 up", "14 Z" }).ToArray());
		int stop = output.IndexOf("time: timeScale 0"), back = output.IndexOf("time: timeScale 1");
		Assert.True(stop > 0 && back > stop, output);
		// The pause button is a JoyBreak graphic: the touch on it leaves the move stick alone.
		Assert.DoesNotContain("axis: Horizontal", output);
		Assert.Contains("state: screen=11 scene=stage1", output);
	}

	[Fact]
	public void TouchDragMovesTheStickAxisAndReleaseCentresIt()
	{
		string output = HostRun.Run(2f, "1 touch 400 300 down", "1.2 touch 450 300 move", "1.4 touch 450 300 up");
		int moved = output.IndexOf("axis: Horizontal 0.5"), centred = output.IndexOf("axis: Horizontal 0\n");
		Assert.True(moved > 0 && centred > moved, output);
	}

	[Fact]
	public void AScreenPointKeepsItsPlaceOnACanvasWithAPerspectiveCamera()
	{
		// As the HUD's canvas, where the score popups are placed: an overlay canvas, its camera a
		// perspective one.
		GameObject go = new GameObject("Canvas");
		go.SetActive(false);
		Canvas canvas = go.AddComponent<Canvas>();
		canvas.worldCamera = go.AddComponent<Camera>();
		UIInputPosition input = Build.Set(go.AddComponent<UIInputPosition>(), "canvas", canvas);
		Vector2 point = input.ScreenToCanvasPosition(new Vector2(400f, 300f));
		Assert.True((point - new Vector2(400f, 300f)).magnitude < 0.01f, point.ToString());
	}

	[Fact]
	public void NarrowScreenGivesTheStageCameraALetterboxRect()
	{
		string output = HostRun.Run(new[] { "--screen", "1440x1080" }, 12f, ToStage);
		Assert.Contains("camera: StageCamera rect (x:0.00, y:0.12, width:1.00, height:0.75)", output);
	}

	[Fact]
	public void OverlayLogLabelKeepsTheLastINumLogLines()
	{
		string output = HostRun.Run(new[] { "--development" }, 7f, "6 X");
		string label = output.Substring(output.LastIndexOf("text: LogLabel: ")).Split("\n[")[0].Split("\nstate:")[0];
		string[] lines = label.Trim().Split('\n');
		Assert.Equal(5, lines.Length);
		Assert.EndsWith("key id : 120</color>", lines[4]);
		Assert.DoesNotContain("Player", label);
	}

	[Fact]
	public void ReleaseBuildOverlayCollectsNothing()
	{
		string output = HostRun.Run(2f);
		Assert.DoesNotContain("text: LogLabel", output);
		Assert.DoesNotContain("text: FPS", output);
	}

	[Fact]
	public void OpeningDemoEndCallsBackAndStartsTheGame()
	{
		string output = HostRun.Run(new[] { "--scene", "OpeningDemo" }, 4f);
		int demo = output.IndexOf("OpeningDemo(Clone) enters Demo"), end = output.IndexOf("OpeningDemo(Clone) enters End");
		Assert.True(demo > 0 && end > demo, output);
		Assert.True(output.IndexOf("scene: load Init (Single)") > end, output);
	}

	[Fact]
	public void OpeningDemoPlayerTurnedOffAndOnKeepsItsOneDemo()
	{
		// The demo player turned off and on while its demo plays: still one demo under it.
		EngineLoop.Reset();
		Scenes.Register();
		SceneManager.LoadScene("OpeningDemo");
		for (int i = 0; i < 5; i++) EngineLoop.Frame();
		GameObject player = UnityEngine.Object.FindObjectOfType<OpeningDemoPlayer>().gameObject;
		player.SetActive(false);
		player.SetActive(true);
		for (int i = 0; i < 5; i++) EngineLoop.Frame();
		Assert.Single(player.GetComponentsInChildren<Animator>(true));
	}
}
