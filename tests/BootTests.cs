using Xunit;

public class BootTests
{
	[Fact]
	public void BootsToTitleScreenAndRunsFrames()
	{
		using GameRun run = new GameRun();
		string output = run.Play("wait 1", "screen", "quit");
		Assert.Contains("page ", output);
		Assert.DoesNotContain("Exception", output);
	}
}
