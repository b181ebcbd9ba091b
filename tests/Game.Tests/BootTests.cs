using Xunit;

// Job 1: the boot from the first scene to the title screen.
public class BootTests
{
	[Fact]
	public void BootLoadsMainAndTheScreensAndShowsTheTitle()
	{
		string output = HostRun.Run(6f);
		Assert.Contains("scene: load Main (Single)", output);
		Assert.Contains("scene: load title (Additive)", output);
		Assert.Contains("scene: load ranking (Additive)", output);
		Assert.Contains("anim: TitleManager enters TitleLogo", output);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("state: screen=2 scene=Main", output);
	}
}
