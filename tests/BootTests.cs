using Xunit;

public class BootTests
{
	[Fact]
	public void BootsToTitleScreenAndRunsFrames()
	{
		using GameRun run = new GameRun();
		// A mistyped command prints one line and the host reads on.
		string output = run.Play("cLevelScrollMap.OnLevelButtonPressed abc", "cGameManager.m_State.ToString", "wait 1", "screen", "quit");
		GameRun.InOrder(output, "Cannot run cLevelScrollMap.OnLevelButtonPressed abc: ", "Cannot run cGameManager.m_State.ToString: ", "page ");
		Assert.DoesNotContain("Exception", output);
	}
}
