// Playing a stage: throws, hits, winning and losing, power-ups, the pause menu, the screens after a stage, tutorials
// and stage help, test mode; and the rules under them: scores and stars, Stages.xml, power-up counts, obstacle hits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds on GameTest: a fresh PlayerPrefs file per test, a Start that runs the host 2.5
/// s to reach the main menu, and a Run that joins every command's printout, so one assertion
/// searches the text of a whole sequence. No server is started here, so these tests play offline.
/// </summary>
public class PlayTests : GameTest
{
	// Progress saved at the stage through the game's own setter, then a restart and that stage played from the map.
	string AtStage(int stage)
	{
		Start();
		SaveManager.Instance.CurrentStage = stage;
		// The first host only writes the stage to PlayerPrefs; this second Start builds a new host
		// that loads it, so the map opens that pin before PlayStage clicks it.
		Start();
		return PlayStage(stage);
	}

	// From the map: the pin, its stage info, Play.
	string Pin(int stage)
	{
		// Unlike PlayStage it starts on the map, not the main menu, and does not close a tutorial:
		// callers close one with Ok when the stage has one.
		return Run("click selectStageButtons/" + stage + " ScreenStageSelect.ButtonSelectStage", "wait 1",
			"click UI Root/ScreenStageInfo ScreenStageInfo.ButtonPlay", "wait 2");
	}

	// Every launch thrown wide, then the last donut's time runs out.
	string Miss(int launches)
	{
		string output = "";
		// The 0.6 s after each throw lets the next donut come before the next drag; the final 8 s
		// lets the last donut's time run out, so with no launches and a target left the fail
		// screen shows.
		for (int i = 0; i < launches; i++) output += Throw() + Run("wait 0.6");
		return output + Run("wait 8");
	}

	string Ok()
	{
		return Run("click UI Root/ScreenTutorial ScreenTutorial.ButtonOk", "wait 1");
	}

	// Pause, then back on the options.
	string PauseAndBack()
	{
		// The pause click must come first in the same Run, as optionsButtons only take taps while
		// the options show; the 4 s wait covers the move back to the map.
		return Run("click UI Root/ScreenPlaying ScreenPlaying.ButtonPause", "click UI Root/ScreenPlaying/optionsButtons 0 ScreenPlaying.ButtonBackToMenu", "wait 4");
	}

	static Hoop Thrown()
	{
		// The launched donut is the one just thrown; First throws when no donut has been launched
		// yet.
		return UnityEngine.Object.FindObjectsOfType<Hoop>().First(h => h.launched);
	}

	[Fact]
	public void WinningAStageSavesScoreAndStarsAndUnlocksTheNext()
	{
		Start();
		string o = PlayStage(1);
		// Stage 1 starts with 3 launches and a single target.
		Assert.Contains("play: stage 1  score 0  launches 3  targets 0/1", o);
		Assert.Contains("stage objects: StageManager/stageObjectsParent/TargetNormal(Clone)\n", o);
		Assert.True(StageManager.Instance.floorPresets[0].activeSelf);
		// Each throw takes a launch, so after two throws the printout reads launches 1.
		o = Throw() + Run("wait 0.6") + Throw();
		Assert.Contains("launches 1", o);
		o = Run("contact @thrown stageObjectsParent/TargetNormal(Clone)");
		Assert.Contains("labelProgress=\"1/1\" labelScore=\"10000\"", o);
		// 10000 for the target and 5000 for the launch left: 2 stars
		o = Run("wait 6");
		// stars 0 and stars 1 lit is the 2-star result.
		Assert.Contains("ScreenLevelCompleted: {stars 0,stars 1}=star labelScore=\"15000\"", o);
		Run("click UI Root/ScreenLevelCompleted ScreenLevelCompleted.ButtonClose", "wait 4");
		ScreenStageSelect map = ScreenManager.Instance.screenStageSelect;
		// After closing, the player marker on the map stands 360 above the pin of the next stage,
		// stage 2.
		Assert.Equal(map.selectStageButtons.FindChild("2").localPosition.y + 360, map.player.localPosition.y);

		// A new host reloads from the prefs file, so what follows checks what was saved rather
		// than what was in memory.
		Start();
		Assert.Equal(2, SaveManager.Instance.CurrentStage);
		Assert.Equal(15000, StageManager.Instance.stages[0].Score);
		o = Run("click UI Root/ScreenMainMenu ScreenMainMenu.ButtonPlay", "wait 1");
		Assert.Contains("selectStageButtons/{1,2}=map-pin-donut", o);
		Assert.Contains("labelQtyStars=\"2\"", o);
	}

	[Fact]
	public void OutOfDonutsWithTargetsLeftFailsTheStage()
	{
		Start();
		PlayStage(1);
		string o = Miss(3);
		Assert.Contains("launches 0  targets 0/1", o);
		Assert.Contains("+ScreenLevelFail", o);
		// A lost stage leaves the saved stage at 1.
		Assert.Equal(1, SaveManager.Instance.CurrentStage);
	}

	[Fact]
	public void PowerupsWorkInPlayAndEachUseTakesOne()
	{
		AtStage(28);
		// Shield: the next donut is not blown off by the bomb
		string o = Run("click Powerup1 ScreenPlaying.ButtonUsePowerup");
		// After one use, Shield's count shows 1.
		Assert.Contains("labelQtyPowerups 1=\"1\"", o);
		Throw();
		Hoop shielded = Thrown();
		Run("contact @thrown/Donut/Colliders/Ring stageObjectsParent/ObstacleBomb(Clone)");
		// The bomb hit is not recorded on the shielded donut.
		Assert.Null(shielded.nameLastObstacledHit);
		// Aim: the trajectory dots for one throw
		Run("wait 0.6", "click Powerup0 ScreenPlaying.ButtonUsePowerup");
		Aim aim = GameController.Instance.aim;
		Assert.True(aim.gameObject.activeSelf);
		// Aim shows at least 30 trajectory dots while active and hides them once the throw is
		// made.
		Assert.True(aim.transform.Cast<Transform>().Count(d => d.gameObject.activeSelf) >= 30);
		Throw();
		Assert.False(aim.gameObject.activeSelf);
		// Freeze: the sky stops for 7 s
		o = Run("wait 0.6", "click Powerup2 ScreenPlaying.ButtonUsePowerup", "wait 0.1");
		// Freeze's button is disabled while it runs.
		Assert.Contains("Powerup2=(disabled)", o);
		float sun = StageManager.Instance.sunAndMoon.localPosition.x;
		Run("wait 6");
		// 6 s after Freeze the sun has not moved; at 7.5 s it has moved on.
		Assert.Equal(sun, StageManager.Instance.sunAndMoon.localPosition.x);
		Run("wait 1.5");
		Assert.True(StageManager.Instance.sunAndMoon.localPosition.x > sun);
		// Magic: the donut follows the finger
		o = Run("click Powerup3 ScreenPlaying.ButtonUsePowerup", "wait 1");
		Assert.Contains("launches 1", o);
		float x = GameController.Instance.currentHoop.transform.position.x;
		Run("drag 418 110 700 300");
		// Dragging to 700,300 moves the held donut more than 3 units right instead of throwing it.
		Assert.True(GameController.Instance.currentHoop.transform.position.x > x + 3);
		Run("contact @thrown stageObjectsParent/TargetNormal(Clone)", "wait 1");
		// New players start with 2,2,2,1; each of the four power-ups used once leaves 1,1,1,0.
		Assert.Equal("1,1,1,0", PlayerPrefs.GetString("QtyPowerups"));
	}

	[Fact]
	public void PauseStopsTimeRestartsOrGoesBack()
	{
		Start();
		PlayStage(1);
		Throw();
		string o = Run("click UI Root/ScreenPlaying ScreenPlaying.ButtonPause", "wait 8");
		Assert.Contains("(paused)", o);
		// The 8 s wait while paused would have ended the donut's flight, yet it is still active.
		Assert.Equal(1, GameController.Instance.qtyActiveHoops);
		// Restart and back are on the options, which taps only reach while they show
		o = Run("click UI Root/ScreenPlaying/optionsButtons 0 ScreenPlaying.ButtonRestart", "wait 2");
		// A restart resets score and launches to stage 1's start.
		Assert.Contains("play: stage 1  score 0  launches 3  targets 0/1\n", o);
		o = Ok() + PauseAndBack();
		Assert.Contains("+ScreenStageSelect", o);
		// Going back from an unfinished stage keeps stage 1 as the current one.
		Assert.Equal(1, StageManager.Instance.currentStage.number);
		// After a win, back goes on to the next stage
		Pin(1);
		Ok();
		Run("click UI Root/ScreenPlaying ScreenPlaying.ButtonPause");
		// A drag while paused throws nothing, so launches do not drop from 3 to 2.
		Assert.DoesNotContain("launches 2", Throw());
		Run("click UI Root/ScreenPlaying ScreenPlaying.ButtonPause", "wait 0.5");
		HitAllTargets();
		o = PauseAndBack();
		Assert.Contains("+ScreenStageSelect", o);
		Assert.Equal(2, StageManager.Instance.currentStage.number);
		// Leaving through the pause menu restores normal time for the map.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void AfterAStageItsScreensLeadOn()
	{
		Start();
		PlayStage(1);
		HitAllTargets();
		string o = Run("click UI Root/ScreenLevelCompleted ScreenLevelCompleted.ButtonShare");
		// Stage 1 won with the first launch shows 40000 (20000 saved plus the 20000 three-star
		// bonus), both on the label and in the printed share line; the share keeps the completed
		// screen and the stage objects up.
		Assert.Contains("labelScoreShare=\"40000\"", o);
		Assert.Contains("| SHARE SCORE: 40000", o);
		Assert.True(ScreenManager.Instance.screenLevelCompleted.gameObject.activeSelf);
		Assert.True(StageManager.Instance.stageObjectsParent.gameObject.activeSelf);
		o = Run("click UI Root/ScreenLevelCompleted ScreenLevelCompleted.ButtonRestart", "wait 2");
		Assert.Contains("play: stage 1  score 0  launches 3  targets 0/1\n", o);
		Ok();
		HitAllTargets();
		o = Run("click UI Root/ScreenLevelCompleted ScreenLevelCompleted.ButtonNextLevel", "wait 2");
		// Next level loads stage 2 with 4 launches and 2 targets, leaving no donut sprite behind
		// on the playing screen.
		Assert.Contains("play: stage 2  score 0  launches 4  targets 0/2\n", o);
		Assert.Null(ScreenManager.Instance.screenPlaying.transform.Find("spriteDonut(Clone)"));
		Assert.Equal(1f, SoundManager.Instance.volumeSFX);
		// Stage 2 waits for its power-up after the tutorial
		Ok();
		Run("click Powerup0 ScreenPlaying.ButtonUsePowerup");
		Run("click UI Root/ScreenPlaying ScreenPlaying.ButtonAddGoldbars", "wait 1", "click UI Root/ScreenBuyGoldBar ScreenBuyGoldBar.ButtonClose", "wait 1");
		// Opening and closing the gold bar screen leaves the sound effects at full volume.
		Assert.Equal(1f, SoundManager.Instance.volumeSFX);
		HitAllTargets();
		o = Run("click UI Root/ScreenLevelCompleted ScreenLevelCompleted.ButtonClose", "wait 4");
		Assert.Contains("+ScreenStageSelect", o);
		// Stage 3 has 3 launches, all missed here.
		o = Pin(3) + Miss(3);
		Assert.Contains("+ScreenLevelFail", o);
		o = Run("click UI Root/ScreenLevelFail ScreenLevelFail.ButtonRetry", "wait 2");
		Assert.Contains("play: stage 3  score 0  launches 3  targets 0/1\n", o);
		o = Miss(3) + Run("click UI Root/ScreenLevelFail ScreenLevelFail.ButtonClose", "wait 2");
		Assert.Contains("+ScreenStageSelect", o);
	}

	[Fact]
	public void TutorialsShowOnTheirStagesAndStageHelpOpensTheBuyScreen()
	{
		Start();
		// Saving stage 29 opens every pin used below, up to stage 28.
		SaveManager.Instance.CurrentStage = 29;
		Start();
		Run("click UI Root/ScreenMainMenu ScreenMainMenu.ButtonPlay", "wait 1");
		ScreenPlaying playing = ScreenManager.Instance.screenPlaying;
		// Each entry is the stage, the start of its tutorial text and the hand sprite that must
		// show after the dialog closes.
		var tutorials = new[] { Tuple.Create(1, "Drag back", playing.spriteTutorialHand), Tuple.Create(2, "Aim shows", playing.tutorialHandsPowerup[0]),
			Tuple.Create(5, "Freeze stops", playing.tutorialHandsPowerup[2]), Tuple.Create(28, "Shield protects", playing.tutorialHandsPowerup[1]),
			Tuple.Create(7, "Magic lets", playing.tutorialHandsPowerup[3]) };
		foreach (var t in tutorials)
		{
			Assert.Contains("ScreenTutorial: labelDescription=\"" + t.Item2, Pin(t.Item1));
			Assert.Contains("-ScreenTutorial", Ok());
			Assert.True(t.Item3.gameObject.activeSelf);
			// A restart from the pause menu shows the tutorial again with its hand
			Run("click UI Root/ScreenPlaying ScreenPlaying.ButtonPause", "click UI Root/ScreenPlaying/optionsButtons 0 ScreenPlaying.ButtonRestart", "wait 2");
			Ok();
			Assert.True(t.Item3.gameObject.activeSelf);
			PauseAndBack();
		}
		// A stage without a tutorial leaves none behind, so Magic after stage 7 shows no tutorial sprite
		Assert.DoesNotContain("+ScreenTutorial", Pin(8));
		// An index of -1 means no tutorial is selected.
		Assert.Equal(-1, ScreenManager.Instance.screenTutorial.tutorialIndex);

		string o = Run("click UI Root/ScreenPlaying/buttonNeedHelp ScreenPlaying.ButtonNeedHelp", "wait 1");
		Assert.Contains("+ScreenStageHelp", o);
		Assert.Contains("spriteSecondPowerup=PowerUp-MAGIC", o);
		// Gameplay stops while the stage help shows; stage 8's help offers Magic as its second
		// power-up.
		Assert.False(GameController.Instance.enabled);
		o = Run("click UI Root/ScreenStageHelp/secondButton ScreenStageHelp.ButtonMore2", "wait 1");
		Assert.Contains("+ScreenBuyPowerup", o);
		Assert.Contains("labelTitle=\"Magic\"", o);
	}

	[Fact]
	public void TestModePlaysThePrototypeStageWith999Launches()
	{
		Start("--test-mode");
		// Start's printout is read from the transcript, since it is not returned through Run.
		Assert.Contains("play: stage 1  score 0  launches 999  targets 0/1", host.Transcript);
		Assert.Single(StageManager.Instance.stages);
		string o = Throw() + Run("wait 0.6") + Throw();
		// Two throws from 999 leave 997.
		Assert.Contains("launches 997", o);
	}

	[Fact]
	public void WinScoreAddsLeftoverLaunchesStarsBonusAndRecord()
	{
		Start();
		PlayStage(1);
		// The target with the last launch: 10000, 1 star; the first score of a stage is no record
		string o = Throw() + Run("wait 0.6") + Throw() + Run("wait 0.6") + Throw()
			+ Run("contact @thrown stageObjectsParent/TargetNormal(Clone)", "wait 6");
		Assert.Contains("ScreenLevelCompleted: stars 0=star labelScore=\"10000\"", o);
		Assert.Contains("labelStageCleared=\"Stage cleared!\"", o);
		// Again with the first launch: 10000 + 2 x 5000 = 20000 saved, 3 stars, a record; reaching 3 stars shows 20000 more
		o = Run("click UI Root/ScreenLevelCompleted ScreenLevelCompleted.ButtonRestart", "wait 2") + Ok()
			+ Throw() + Run("contact @thrown stageObjectsParent/TargetNormal(Clone)", "wait 6");
		Assert.Contains("labelScore=\"40000\"", o);
		Assert.Contains("labelStageCleared=\"New record!\"", o);
		// The saved score and the totals leave out the 20000 shown for reaching 3 stars.
		Assert.Equal(20000, StageManager.Instance.stages[0].Score);
		Assert.Equal(20000, SaveManager.Instance.totalScore);
		Assert.Equal(3, SaveManager.Instance.totalStars);
		Assert.Equal(1, SaveManager.Instance.qtyStages3Star);
	}

	[Fact]
	public void EveryStageInStagesXmlParsesAndLoads()
	{
		// On a phone whose locale writes decimals with a comma
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Stages.xml is loaded under a culture that writes decimals with a comma; 6.5 read right
		// proves the parse does not follow the locale. The culture is restored at once so the rest
		// runs as usual.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Start();
		CultureInfo.CurrentCulture = culture;
		StageManager sm = StageManager.Instance;
		Assert.Equal(6.5f, sm.stages[2].obstacles[0].position.x);
		// Stages run 1 to 59 with no gap or repeat.
		Assert.Equal(Enumerable.Range(1, 59), sm.stages.Select(s => s.number));
		var targetIds = new SortedSet<int>();
		var obstacleIds = new SortedSet<int>();
		foreach (Stage s in sm.stages)
		{
			Assert.NotEmpty(s.targets);
			Assert.True(s.scoreStars[0] < s.scoreStars[1] && s.scoreStars[1] < s.scoreStars[2]);
			// The type names the targets: 0 donut targets (ids 0-3), 1 bullseyes (4), 2 aliens (5)
			Assert.All(s.targets, t => Assert.Equal(s.stageType, t.id < 4 ? 0 : t.id - 3));
			targetIds.UnionWith(s.targets.Select(t => t.id));
			obstacleIds.UnionWith(s.obstacles.Select(t => t.id));
			// Loading each stage must show its floor preset, set its launches and create one
			// object per target and obstacle.
			sm.LoadStage(s.number);
			Assert.True(sm.floorPresets[s.floorPreset].activeSelf);
			Assert.Equal(s.launches, GameManager.Instance.Launches);
			Assert.Equal(s.targets.Count + s.obstacles.Count, sm.stageObjectsParent.Cast<Transform>()
				.Count(x => x.GetComponent(typeof(ITarget)) != null || x.GetComponent(typeof(IObstacle)) != null));
		}
		// Every target id 0-5 and obstacle id 0-7 is used by some stage.
		Assert.Equal(Enumerable.Range(0, 6), targetIds);
		Assert.Equal(Enumerable.Range(0, 8), obstacleIds);
	}

	[Fact]
	public void PowerupCountsLoadThreeCountSavesAndNoneLeftOpensTheBuyScreen()
	{
		Start();
		PlayerPrefs.SetString("QtyPowerups", "2,1,3");
		SaveManager.Instance.CurrentStage = 7;
		Start();
		// The saved string has three counts; the missing fourth loads as 0.
		Assert.Equal(new[] { 2, 1, 3, 0 }, SaveManager.Instance.qtyPowerups);
		PlayStage(7);
		string o = Run("click Powerup3 ScreenPlaying.ButtonUsePowerup", "wait 1");
		Assert.Contains("+ScreenBuyPowerup", o);
		// With Magic at 0 the tap opens the buy screen and takes nothing.
		Assert.Equal(0, SaveManager.Instance.GetQtyPowerups(3));
		o = Run("click UI Root/ScreenBuyPowerup ScreenBuyPowerup.ButtonClose", "wait 1", "click Powerup2 ScreenPlaying.ButtonUsePowerup");
		Assert.Contains("labelQtyPowerups 2=\"2\"", o);
		// Freeze goes from 3 to 2, saved as 2,1,2,0.
		Assert.Equal("2,1,2,0", PlayerPrefs.GetString("QtyPowerups"));
	}

	[Fact]
	public void ObstaclesScoreEachDonutOnceWithTheCombo()
	{
		// Stage 21 has both the bomb and the jump obstacle.
		AtStage(21);
		Throw();
		Hoop donut = Thrown();
		// The bomb blows the donut off, scores 800 and is gone
		string o = Run("contact @thrown/Donut/Colliders/Ring stageObjectsParent/ObstacleBomb(Clone)");
		Assert.Contains("score 800 ", o);
		Assert.Equal("ObstacleBomb(Clone)", donut.nameLastObstacledHit);
		Assert.False(StageManager.Instance.stageObjectsParent.FindChild("ObstacleBomb(Clone)").GetComponent<ObstacleBomb>().objects.activeSelf);
		// The donut's second obstacle scores 1000, once
		o = Run("contact @thrown stageObjectsParent/ObstacleJump(Clone)/Solid", "contact @thrown stageObjectsParent/ObstacleJump(Clone)/Solid");
		// 800 for the bomb plus 1000 for the jump as the donut's second obstacle; the repeated
		// contact adds nothing, leaving 1800.
		Assert.Equal(1800, GameManager.Instance.Score);
		// The next donut scores the same obstacle again, from the start of the combo
		o = Run("wait 0.6") + Throw() + Run("contact @thrown stageObjectsParent/ObstacleJump(Clone)/Solid");
		// A new donut restarts the combo, so the jump scores 800: 1800 + 800 = 2600.
		Assert.Contains("score 2600 ", o);
	}

	[Theory]
	[InlineData(4, "ObstacleFire(Clone)", -1)]
	[InlineData(14, "ObstacleWindDown(Clone)", -1)]
	[InlineData(15, "ObstacleWindUp(Clone)", 1)]
	public void FireAndWindChangeTheDonutsFlight(int stage, string obstacle, int direction)
	{
		AtStage(stage);
		Throw();
		Hoop donut = Thrown();
		float vy = donut.cachedRigidbody.velocity.y;
		Run("contact @thrown/Donut/Colliders/Ring stageObjectsParent/" + obstacle, "wait 0.2");
		// The sign of the change in vertical speed after contact: fire and down wind lower it
		// (-1), up wind raises it (1).
		Assert.Equal(direction, Math.Sign(donut.cachedRigidbody.velocity.y - vy));
	}
}
