using Xunit;

public class SmokeTests : GameTest
{
	[Fact]
	public void Stage1Wins()
	{
		Start();
		PlayStage(1);
		string o = HitAllTargets();
		Assert.Contains("+ScreenLevelCompleted", o);
	}
}
