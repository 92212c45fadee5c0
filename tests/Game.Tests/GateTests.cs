// Gates at stages 27 and 46, opened by 70 and 120 stars, and the gate rules.
using Xunit;

public class GateTests : GameTest
{
	// Stage 27 won with 3 stars on every stage before it (81 stars) or 1 star (29): Next goes to the gate.
	[Theory]
	[InlineData(3, 28, "gates 0/spriteGate=fence-unlocked", "ScreenStageInfo: labelStageNumber=\"Stage 28\"")]
	[InlineData(1, 27, "+ScreenUnlockGate", "ScreenUnlockGate: labelQtyStars=\"29\" labelQtyGoal=\"70\"")]
	public void TheGateOpensWithEnoughStarsOrShowsTheStarsAgainstTheGoal(int stars, int stageAfter, string shown, string shownToo)
	{
		Start();
		SaveManager.Instance.CurrentStage = 27;
		for (int s = 1; s <= 26; s++) SaveManager.Instance.SetStageScore(s, StageManager.Instance.stages[s - 1].scoreStars[stars - 1]);
		Start();
		PlayStage(27);
		HitAllTargets();
		string o = Run("click UI Root/ScreenLevelCompleted ScreenLevelCompleted.ButtonNextLevel", "wait 4");
		Assert.Contains(shown, o);
		Assert.Contains(shownToo, o);
		Assert.Equal(stageAfter, SaveManager.Instance.CurrentStage);
	}

	// Stage played, saved stage, stars held → next stage blocked, gate open, saved stage after winning the stage.
	[Theory]
	[InlineData(27, 27, 69, true, false, 27)]
	[InlineData(46, 46, 120, true, true, 46)]
	[InlineData(27, 30, 70, false, false, 30)]
	[InlineData(26, 26, 70, false, false, 27)]
	public void GateRules(int played, int saved, int stars, bool blocked, bool unlocked, int savedAfterWin)
	{
		Start();
		StageManager.Instance.currentStage = StageManager.Instance.stages[played - 1];
		SaveManager.Instance.CurrentStage = saved;
		SaveManager.Instance.totalStars = stars;
		Assert.Equal(blocked, StageManager.Instance.CheckNextStageBlocked());
		Assert.Equal(unlocked, StageManager.Instance.GateUnlocked());
		SaveManager.Instance.SaveStage(played, 50000);
		Assert.Equal(savedAfterWin, SaveManager.Instance.CurrentStage);
	}
}
