// The start, the main menu and its screens (sound, graphics, help, credits, quit), the map and its stage info,
// Play Games and the notifications.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	// Saved progress, written by the game's own save methods, then a restart: the stage reached, the gold bars and
	// the scores of stages 1, 2, ...
	void Saved(int stage, int goldbars, params int[] scores)
	{
		// The first start gives a running SaveManager to write through; the second restarts the
		// game so every screen reads the values back, with scores[0] as stage 1, scores[1] as
		// stage 2 and so on.
		Start();
		SaveManager.Instance.CurrentStage = stage;
		SaveManager.Instance.Goldbars = goldbars;
		for (int i = 0; i < scores.Length; i++) SaveManager.Instance.SetStageScore(i + 1, scores[i]);
		Start();
	}

	/// <summary>
	/// Looks up a map button by the child named with the stage number; a missing child gives null,
	/// and the GetComponent call on it then throws.
	/// </summary>
	static ButtonSelectStage Pin(int stage)
	{
		return ScreenManager.Instance.screenStageSelect.selectStageButtons.FindChild(stage.ToString()).GetComponent<ButtonSelectStage>();
	}

	[Fact]
	public void StartLoadsTheSaveThenShowsTheMenuWithMusic()
	{
		Start();
		PlayerPrefs.SetInt("Sound", 0);
		SaveManager.Instance.SetQualityLevel(3);
		SaveManager.Instance.CurrentStage = 12;
		// A save from before the gold-bar multiply: the stages passed get their 2-star score, the current one none.
		PlayerPrefs.SetInt("GoldbarsMultiplied", 0);

		// A fresh Host starts the game from scratch, so everything checked below comes from the
		// prefs written by the run above: sound off, quality 3, stage 12.
		host = new Host();
		Assert.Contains("+ScreenLoading", host.Output);
		Assert.True(SoundManager.Instance.mutedSFX);
		Assert.True(SaveManager.Instance.music);
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.Equal(12, StageManager.Instance.currentStage.number);
		// The stages list is zero-based, so stage 11 is stages[10]; the migration gave it that
		// entry's scoreStars[1], and the current stage 12 gets nothing.
		Assert.Equal(StageManager.Instance.stages[10].scoreStars[1], SaveManager.Instance.GetStageScore(11));
		Assert.Equal(0, SaveManager.Instance.GetStageScore(12));
		// The loading screen stays up for at least 1.9 s and is gone by 2.1 s.
		Assert.DoesNotContain("-ScreenLoading", Run("wait 1.9"));
		Assert.Contains("-ScreenLoading", Run("wait 0.2"));
		Assert.True(ScreenManager.Instance.screenMainMenu.spriteSoundOff.enabled);
		Assert.Same(MusicFiles.Instance.musicMainMenu, SoundManager.GetCurrentAudioSource().clip);
		// Starting schedules the comeback notification, ID 2, two days ahead; the range allows one
		// minute for the time the test has taken since.
		ELANNotification comeback = Assert.Single(ELANNotification.pending, n => n.ID == 2);
		Assert.InRange(comeback.fireDate, DateTime.Now.AddDays(2).AddMinutes(-1), DateTime.Now.AddDays(2));
	}

	[Fact]
	public void SoundAndMusicTogglesAreSavedFromTheMenuAndThePause()
	{
		Start();
		// Toggled on the menu, both mutes survive a restart; the pause screen of a stage then
		// turns them back on, and that survives another restart.
		string o = Run("click UI Root/ScreenMainMenu ScreenMainMenu.ButtonSound", "click UI Root/ScreenMainMenu ScreenMainMenu.ButtonMusic");
		Assert.Contains("spriteSoundOff=sound-off", o);
		Assert.Contains("spriteMusicOff=music-off", o);
		Assert.True(SoundManager.Instance.mutedSFX && SoundManager.Instance.mutedMusic);

		Start();
		Assert.True(ScreenManager.Instance.screenMainMenu.spriteSoundOff.enabled && ScreenManager.Instance.screenMainMenu.spriteMusicOff.enabled);
		Assert.True(SoundManager.Instance.mutedSFX && SoundManager.Instance.mutedMusic);
		// The playing screen comes up with both off sprites already shown.
		Assert.Contains("spriteSoundOff=sound-off spriteMusicOff=music-off", PlayStage(1));
		o = Run("click UI Root/ScreenPlaying ScreenPlaying.ButtonPause", "wait 0.5",
			"click UI Root/ScreenPlaying ScreenPlaying.ButtonSound", "click UI Root/ScreenPlaying ScreenPlaying.ButtonMusic");
		Assert.Contains("spriteSoundOff=-", o);
		Assert.Contains("spriteMusicOff=-", o);
		Assert.False(SoundManager.Instance.mutedSFX || SoundManager.Instance.mutedMusic);

		Start();
		Assert.True(SaveManager.Instance.sound && SaveManager.Instance.music);
		Assert.False(SoundManager.Instance.mutedSFX || SoundManager.Instance.mutedMusic);
	}

	[Fact]
	public void GraphicsQualityShowsTheSavedLevelAndApplies()
	{
		Start();
		// A fresh start shows Medium, with high textures and low shadows.
		string o = Run("click UI Root/ScreenMainMenu ScreenMainMenu.ButtonGraphics", "wait 0.5");
		Assert.Contains("labelQuality=\"Texture: High\\nShadow: Low\" labelPopupQuality=\"Medium\"", o);
		// Very high applies as quality level 5, which is saved and shown again after the restart.
		o = Run("click UI Root/ScreenGraphicsQuality/popupListQuality ScreenGraphicsQuality.SetSelectedQuality VeryHigh",
			"click UI Root/ScreenGraphicsQuality ScreenGraphicsQuality.ButtonApply");
		Assert.Contains("labelQuality=\"Texture: High\\nShadow: High\"", o);
		Assert.Contains("labelPopupQuality=\"Very high\"", o);
		Assert.Contains("popup/labelMessage=\"Graphics settings changed.\"", o);
		Assert.Equal(5, QualitySettings.GetQualityLevel());

		Start();
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		Assert.Contains("labelQuality=\"Texture: High\\nShadow: High\" labelPopupQuality=\"Very high\"",
			Run("click UI Root/ScreenMainMenu ScreenMainMenu.ButtonGraphics", "wait 0.5"));
	}

	[Fact]
	public void HelpPagesTurnWithinTheirEndsAndCreditsClose()
	{
		Start();
		// Seven pages: six Next presses go from 1/7 to 7/7, where Next is disabled and a click on
		// it is refused; one Previous and five more return to 1/7.
		string o = Run("click UI Root/ScreenMainMenu ScreenMainMenu.ButtonHelp", "wait 0.5");
		Assert.Contains("labelIndex=\"1/7\"", o);
		Assert.Contains("buttonPrevious=(disabled)", o);
		for (int i = 0; i < 6; i++) o = Run("click UI Root/ScreenHelp/buttonNext ScreenHelp.ButtonNext");
		Assert.Contains("labelIndex=\"7/7\"", o);
		Assert.Contains("buttonNext=(disabled)", o);
		Assert.Contains("is disabled", Run("click UI Root/ScreenHelp/buttonNext ScreenHelp.ButtonNext"));
		o = Run("click UI Root/ScreenHelp/buttonPrevious ScreenHelp.ButtonPrevious");
		Assert.Contains("labelIndex=\"6/7\"", o);
		Assert.Contains("buttonNext=-", o);
		for (int i = 0; i < 5; i++) o = Run("click UI Root/ScreenHelp/buttonPrevious ScreenHelp.ButtonPrevious");
		Assert.Contains("labelIndex=\"1/7\"", o);
		Assert.Contains("buttonPrevious=(disabled)", o);
		Assert.Contains("-ScreenHelp", Run("click UI Root/ScreenHelp ScreenHelp.ButtonClose", "wait 0.5"));

		Assert.Contains("+ScreenCredits", Run("click UI Root/ScreenMainMenu ScreenMainMenu.ButtonCredits", "wait 0.5"));
		Assert.Contains("-ScreenCredits", Run("click UI Root/ScreenCredits ScreenCredits.ButtonClose", "wait 0.5"));
	}

	[Fact]
	public void BackOnTheMenuAsksAndQuits()
	{
		Start();
		// Escape on the main menu asks before quitting; Yes ends the game, after which host.Done
		// is true.
		Assert.Contains("popup/labelTitle=\"Quit game\"", Run("key escape"));
		Assert.Contains("the game quit", Run("click UI Root/ScreenPopup/popup/buttonYes ScreenPopup.ButtonYes", "wait 0.1"));
		Assert.True(host.Done);
	}

	[Fact]
	public void MapShowsPinsStarsGatesAndGoesBack()
	{
		// Stage 30 reached, 42 gold bars, and scores for stages 1 to 3 only.
		Saved(30, 42, 20000, 30000, 10000);
		string o = Run("click UI Root/ScreenMainMenu ScreenMainMenu.ButtonPlay", "wait 1");
		Assert.Contains("+ScreenStageSelect", o);
		// Pins exist only up to the current stage: 30 has a label and is enabled, while 31 has
		// none and shows its disabled sprite.
		Assert.Contains("selectStageButtons/30/labelStageNumber=\"30\"", o);
		Assert.DoesNotContain("selectStageButtons/31/labelStageNumber", o);
		Assert.True(Pin(30).isEnabled);
		Assert.False(Pin(31).isEnabled);
		Assert.EndsWith("-disabled", Pin(31).buttonSprite.spriteName);
		// Stage 2 shows its third star and stage 3 only its first; stage 4 has no score and no
		// stars, and the counter totals 7.
		Assert.Contains("selectStageButtons/2/starsParent/stars 2=star", o);
		Assert.Contains("selectStageButtons/3/starsParent/stars 0=star", o);
		Assert.DoesNotContain("selectStageButtons/4/starsParent", o);
		Assert.Contains("labelQtyGoldbar=\"42\" labelQtyStars=\"7\"", o);
		// At stage 30 the first gate is open; the second is not drawn.
		Assert.Contains("gates 0/spriteGate=fence-unlocked", o);
		Assert.DoesNotContain("gates 1/spriteGate", o);
		// The offers button is hidden here, so the click on it is refused.
		Assert.Contains("is not shown", Run("click UI Root/ScreenStageSelect/buttonOffers ScreenStageSelect.ButtonOffers"));
		o = Run("click UI Root/ScreenStageSelect ScreenStageSelect.ButtonBackToMenu", "wait 1");
		Assert.Contains("+ScreenMainMenu -ScreenStageSelect", o);
		// Going back leaves the main menu as the only open screen.
		Assert.Equal(new IScreen[] { ScreenManager.Instance.screenMainMenu }, ScreenManager.Instance.openScreens);
	}

	[Fact]
	public void MapHeldAtAGateShowsItClosed()
	{
		// With stage 27 current and each of stages 1 to 27 scored 1, the first gate stays closed
		// and pin 28 stays locked.
		Saved(27, 0, Enumerable.Repeat(1, 27).ToArray());
		string o = Run("click UI Root/ScreenMainMenu ScreenMainMenu.ButtonPlay", "wait 1");
		Assert.Contains("gates 0/spriteGate=fence", o);
		Assert.DoesNotContain("fence-unlocked", o);
		Assert.True(Pin(27).isEnabled);
		Assert.False(Pin(28).isEnabled);
	}

	[Fact]
	public void StageInfoShowsTheStageAndPlaysIt()
	{
		// Stage 3's saved best of 15000 is shown as its high score, earns two stars and puts the
		// player first in the ranking.
		Saved(3, 0, 20000, 25000, 15000);
		Run("click UI Root/ScreenMainMenu ScreenMainMenu.ButtonPlay", "wait 1");
		string o = Run("click selectStageButtons/3 ScreenStageSelect.ButtonSelectStage", "wait 0.5");
		Assert.Contains("labelStageNumber=\"Stage 3\" labelGoal=\"Land the donuts on all the targets\" labelHighscore=\"15000\"", o);
		Assert.Contains("{stars 0,stars 1}=star", o);
		Assert.Contains("ranking/firstPosition/labelName=\"You\" ranking/firstPosition/labelScore=\"15000\"", o);
		o = Run("click UI Root/ScreenStageInfo ScreenStageInfo.ButtonPlay", "wait 2");
		Assert.Contains("+ScreenPlaying", o);
		Assert.Contains("play: stage 3", o);
	}

	[Fact]
	public void PlayGamesButtonsTrySignInAndSaveTheRefusal()
	{
		Start();
		Run("click UI Root/ScreenMainMenu ScreenMainMenu.ButtonPlay", "wait 1");
		// The flag is cleared before each button so that each one must set it again; the sign-in
		// reports failure, so no screen opens and the refusal is stored as 1.
		foreach (string button in new[] { "ButtonAchievement", "ButtonLeaderboard" })
		{
			PlayerPrefs.SetInt("DeclinedLogin", 0);
			Assert.DoesNotContain("screens:", Run("click UI Root/ScreenStageSelect ScreenStageSelect." + button, "wait 0.5"));
			Assert.Equal(1, PlayerPrefs.GetInt("DeclinedLogin"));
		}
	}

	[Fact]
	public void NotificationTestButtonsSchedule()
	{
		Start();
		// The three buttons schedule IDs 0 to 2; the checks accept 25 to 30 s for ID 0 and 5 to 10
		// s for the others, leaving room for the time the test takes.
		Run("click PushNotificationTest PushNotificationTest.Button1", "click PushNotificationTest PushNotificationTest.Button2",
			"click PushNotificationTest PushNotificationTest.Button3");
		Assert.Equal(new[] { 0, 1, 2 }, ELANNotification.pending.Select(n => n.ID).OrderBy(id => id));
		Assert.InRange((ELANNotification.pending.Single(n => n.ID == 0).fireDate - DateTime.Now).TotalSeconds, 25, 30);
		Assert.InRange((ELANNotification.pending.Single(n => n.ID == 1).fireDate - DateTime.Now).TotalSeconds, 5, 10);
		Assert.InRange((ELANNotification.pending.Single(n => n.ID == 2).fireDate - DateTime.Now).TotalSeconds, 5, 10);
	}

	[Theory]
	[InlineData(NotificationManager.NotificationType.Roulette, 1)]
	public void ReschedulingReplacesOnlyItsOwnType(NotificationManager.NotificationType type, int id)
	{
		Start();
		// Every type gets one notification an hour ahead; rescheduling one type five days out
		// replaces only its own, so four IDs remain, one per type, and only the Roulette one, ID
		// 1, carries the new date.
		foreach (NotificationManager.NotificationType t in Enum.GetValues(typeof(NotificationManager.NotificationType)))
			NotificationManager.Instance.Schedule(t, DateTime.Now.AddHours(1));
		DateTime later = DateTime.Now.AddDays(5);
		NotificationManager.Instance.Schedule(type, later);
		Assert.Equal(new[] { 0, 1, 2, 3 }, ELANNotification.pending.Select(n => n.ID).OrderBy(i => i));
		Assert.Equal(id, Assert.Single(ELANNotification.pending, n => n.fireDate == later).ID);
	}
}
