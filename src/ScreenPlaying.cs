/*
 * Drives the in-stage HUD. Show pulls powerup counts, stage progress, score and sound settings
 * from SaveManager, GameManager and StageManager, and other code pushes later changes through
 * UpdateScore, UpdateProgress and UpdatePowerup. ButtonPause opens and closes the options with
 * Time.timeScale at 0, so its fades run in real time. ButtonUsePowerup spends one powerup and
 * disables the buttons it records until ResetPowerupButtons. On a win, AnimateEndStage turns the
 * remaining launches into bonus points with pooled donuts, and its end or
 * ButtonSkipAnimationDonuts sets the same final score and opens the level-complete screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public partial class ScreenPlaying : MonoBehaviour, IScreen
{
	public UILabel labelAvailableLaunches;
	public UILabel[] labelQtyPowerups;
	public Transform[] qtysPowerups;
	public Transform[] addPowerups;
	public UILabel labelQtyLives;
	public UILabel labelTimeNextLive;
	public UILabel labelQtyGoldbar;
	public UILabel labelProgress;
	public UIButton buttonAddLives;
	public UISprite[] spritesProgress;
	public UIWidget freezeEffect;
	public UISprite spriteFreezeTime;
	public UISprite spriteTutorialHand;
	public UISprite spriteTutorialMagic;
	public UISprite[] tutorialHandsPowerup;
	public UIButton[] powerupsButtons;
	public GameObject[] powerupsQtyAndAdd;
	public UISprite spriteBackgroundPowerups;
	public Transform anchorTopRight;
	public Transform anchorTopLeft;
	public Transform anchorBottomRight;
	public Transform anchorBottomLeft;
	public Transform[] optionsButtons;
	public Transform buttonOptions;
	public UISprite spriteSoundOff;
	public UISprite spriteMusicOff;
	public UISprite backgroundMask;
	public GameObject buttonUnpause;
	public UILabel labelScore;
	public UIProgressBar progressBarScore;
	public Transform spriteDonut;
	public Transform availableLaunchesTransform;
	public Transform[] scoreStarsTransform;
	public UISprite[] scoreStarsSprites;
	float donutsAnimationTime;
	
	public UISprite spriteBlackMaskVictory;
	public GameObject textVictory;
	float[] originalDuration;
	public Animator animatorTextVictory;
	public UISprite[] textsVictory;
	public BoxCollider colliderEndGame;
	public GameObject buttonSkipAnimationDonuts;
	public UILabel labelScoreDonuts;
	
	public UISprite spriteUsePowerup;
	/// <summary>
	/// Indices of powerup buttons that were disabled by use; ResetPowerupButtons re-enables each of
	/// them and empties the list, and repeated indices only re-enable a button twice.
	/// </summary>
	List<int> buttonsPowerupUsed = new List<int>();
	
	public Transform particleExlposion;
	
	public Transform buttonNeedHelp;

	public bool optionsOpen = false;
	bool animatingPause = false;
	/// <summary>
	/// GameController's enabled state saved when the options open, so closing them restores
	/// whatever it was rather than forcing it on.
	/// </summary>
	bool controllerEnabled;
	/// <summary>
	/// Freeze time left, counted down from 7 in steps of 0.1 by CountdownFreeze.
	/// </summary>
	float secondsLeft;
	bool checkScoreStarSprites = false;
	
	public float delayAnimation;

	/// <summary>
	/// True only while the donut count of AnimateEndStage runs; the skip button does nothing
	/// otherwise.
	/// </summary>
	bool animatingDonuts;
	int qtyRemainingDonuts;
	/// <summary>
	/// Score at the end of the bonus count, set before the count starts so both the natural end and
	/// the skip give the same result.
	/// </summary>
	int scoreFinal;
	
	void Start(){
		particleExlposion.CreatePool(5);
		
		labelScoreDonuts.text = GameManager.pointsRemainingHoops.ToString();
		labelScoreDonuts.cachedTransform.CreatePool(5);
		
		spriteDonut.CreatePool(5);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		SetPowerupsQty();
		SetProgressSprite();
		UpdateProgress();
		UpdateScore(GameManager.Instance.Score);
		spriteSoundOff.enabled = !SaveManager.Instance.sound;
		spriteMusicOff.enabled = !SaveManager.Instance.music;
		if (SaveManager.Instance.music)
		{
			SoundManager.Play(MusicFiles.Instance.musicPlaying, true);
		}
		// What the last win left on screen is cleared.
		colliderEndGame.enabled = false;
		textVictory.SetActive(false);
		spriteBlackMaskVictory.alpha = 0;
		buttonSkipAnimationDonuts.SetActive(false);
		GameManager.Instance.particleFireworks.SetActive(false);
		ScreenManager.Instance.canPause = true;
		// Effects play at full volume again: a stage end halves them and the shop buttons mute them.
		SoundManager.Instance.volumeSFX = 1f;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Back()
	{
		ButtonPause();
	}

	/// <summary>
	/// Opens or closes the options. Time stops while they are open, so their tweens run in real time.
	/// </summary>
	public void ButtonPause()
	{
		// A second press while the previous fade is still running is ignored, as is any press
		// while pausing is barred.
		if (!ScreenManager.Instance.canPause || animatingPause)
		{
			return;
		}
		float duration = 0.3f;
		TweenParams realTime = new TweenParams();
		// SetUpdate(true) makes the fades ignore Time.timeScale; with time stopped they would
		// never advance otherwise.
		realTime.SetUpdate(true);
		animatingPause = true;
		optionsOpen = !optionsOpen;
		if (optionsOpen)
		{
			Time.timeScale = 0;
			// Play input is off while the options are open, and as it was once they close.
			controllerEnabled = GameController.Instance.enabled;
			GameController.Instance.enabled = false;
			buttonUnpause.SetActive(true);
			for (int i = 0; i < optionsButtons.Length; i++)
			{
				optionsButtons[i].gameObject.SetActive(true);
			}
			backgroundMask.DOFade(0.5f, duration).SetAs(realTime);
			// Opening waits in real seconds because Invoke uses scaled time, which stands still at
			// timeScale 0; closing sets timeScale back to 1 first, so Invoke works there.
			StartCoroutine(AnimatingOffCoroutine(duration));
		}
		else
		{
			Time.timeScale = 1;
			GameController.Instance.enabled = controllerEnabled;
			buttonUnpause.SetActive(false);
			backgroundMask.DOFade(0, duration).SetAs(realTime);
			Invoke("AnimatingOff", duration);
		}
	}

	void SetPowerupsQty()
	{
		// Four powerups, indices 0 to 3, matching the button, label and quantity arrays.
		for (int i = 0; i < 4; i++)
		{
			int qty = SaveManager.Instance.GetQtyPowerups(i);
			UpdatePowerup(i, qty);
		}
	}
	
	void SetProgressSprite(){
		// Only the progress sprite whose index equals the stage type is shown, so stageType is
		// expected to be 0, 1 or 2.
		for (int i = 0; i < 3; i++){
			spritesProgress[i].enabled = i == StageManager.Instance.currentStage.stageType;
		}
	}
	
	public void UpdateProgress()
	{
		labelProgress.text = string.Format("{0}/{1}", GameManager.Instance.targetsReached, StageManager.Instance.currentStage.qtyTargets);
	}

	/// <summary>
	/// The bar is full at the third star's score, and each star lights at its own score.
	/// </summary>
	public void UpdateScore(int score)
	{
		int[] scoreStars = StageManager.Instance.currentStage.scoreStars;
		labelScore.text = score.ToString();
		// With scoreStars {1000, 2000, 3000} and score 1500, the bar is at 0.5 and only the first
		// star is lit; scoreStars needs at least three entries and one per star sprite.
		progressBarScore.value = Mathf.Clamp((float)score / scoreStars[2], 0f, 1f);
		for (int i = 0; i < scoreStarsSprites.Length; i++)
		{
			scoreStarsSprites[i].enabled = score >= scoreStars[i];
		}
	}

	public void UpdatePowerup(int powerupNumber, int qty)
	{
		// A positive stock shows the count; zero or less shows the add button instead.
		if (qty > 0)
		{
			qtysPowerups[powerupNumber].gameObject.SetActive(true);
			addPowerups[powerupNumber].gameObject.SetActive(false);

			labelQtyPowerups[powerupNumber].text = qty.ToString();
		}
		else
		{
			qtysPowerups[powerupNumber].gameObject.SetActive(false);
			addPowerups[powerupNumber].gameObject.SetActive(true);
		}
	}
		
	public void UpdateGoldbar(decimal qtyGoldbars)
	{
		labelQtyGoldbar.text = qtyGoldbars.ToString();
	}
	
	public void UpdateLives(int qtyLives)
	{
	}

	public void ButtonUsePowerup()
	{
		// The index is the eighth character of the pressed button's name, so a name like
		// "Powerup2" gives 2; a name without a digit there makes int.Parse throw.
		int powerupIndex = int.Parse(UIButton.current.name[7].ToString());

		// Powerups can be used or bought only while launches remain.
		if (GameManager.Instance.Launches > 0)
		{
			if (SaveManager.Instance.GetQtyPowerups(powerupIndex) > 0)
			{
				bool powerupEnabled = false;
				// Each case allows use only when that powerup is not already active; on stage 2
				// for aim, 28 for shield and 5 for freeze, use also re-enables play input, the
				// camera and pausing.
				switch (powerupIndex)
				{
					case 0:
						powerupEnabled = !GameManager.Instance.Aim;
						if (powerupEnabled)
						{
							if (StageManager.Instance.currentStage.number == 2)
							{
								GameController.Instance.enabled = true;
								CameraController.Instance.enabled = true;
								ScreenManager.Instance.canPause = true;
							}
						}
						break;
					case 1:
						powerupEnabled = !GameController.Instance.currentHoop.shield;
						if (powerupEnabled)
						{
							if (StageManager.Instance.currentStage.number == 28)
							{
								GameController.Instance.enabled = true;
								CameraController.Instance.enabled = true;
								ScreenManager.Instance.canPause = true;
							}
						}
						break;
					case 2:
						powerupEnabled = !GameManager.Instance.freezePowerupEnabled;
						if (powerupEnabled)
						{
							if (StageManager.Instance.currentStage.number == 5)
							{
								GameController.Instance.enabled = true;
								CameraController.Instance.enabled = true;
								ScreenManager.Instance.canPause = true;
							}
						}
						break;
					case 3:
						powerupEnabled = !GameManager.Instance.dragPowerupEnabled;
						// The last powerup checks tutorial step 6 instead of a stage number and
						// shows the magic hint sprite.
						if (ScreenManager.Instance.screenTutorial.tutorialIndex == 6 && powerupEnabled)
						{
							ScreenManager.Instance.screenPlaying.spriteTutorialMagic.gameObject.SetActive(true);
							ScreenManager.Instance.screenPlaying.spriteTutorialMagic.DOFade(1, 0.1f);
							GameController.Instance.enabled = true;
							ScreenManager.Instance.canPause = true;
						}
						break;
					default:
						break;
				}

				if (powerupEnabled)
				{
					powerupsButtons[powerupIndex].isEnabled = false;
					// The freeze button is disabled but not recorded, so ResetPowerupButtons
					// leaves it off, and it plays no particle here. Using index 3 records 3, 0, 1,
					// 2 and disables all four buttons.
					if(powerupIndex != 2)
					{
						buttonsPowerupUsed.Add(powerupIndex);
						GameManager.Instance.PlayParticleUsePowerup();
						if (powerupIndex == 3)
						{
							for (int i = 0; i < 3; i++)
							{
								buttonsPowerupUsed.Add(i);
								powerupsButtons[i].isEnabled = false;
							}
						}
					}
					// Stock is spent only when use was accepted; the tutorial hand is hidden
					// either way.
					SaveManager.Instance.UsePowerup(powerupIndex);
				}

				ScreenManager.Instance.screenTutorial.DisableHand();
			}
			else
			{
				// With no stock the purchase screen opens with this powerup preselected.
				ScreenManager.Instance.screenBuyPowerup.selectedPowerup = powerupIndex;
				ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenBuyPowerup);
			}
		}
	}

	public void ButtonAddGoldbars()
	{
		if (ScreenManager.Instance.canPause)
		{
			// Effects are muted while the shop is open; Show sets the volume back to 1.
			SoundManager.Instance.volumeSFX = 0f;
			ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenBuyGoldBar);
		}
	}

	public void ButtonAddLives()
	{
		SoundManager.Instance.volumeSFX = 0f;
	}

	void AnimatingOff()
	{
		animatingPause = false;
		// Buttons are hidden only if the options are still closed when the fade ends, so a quick
		// reopen keeps them.
		if (!optionsOpen)
		{
			for (int i = 0; i < optionsButtons.Length; i++)
			{
				optionsButtons[i].gameObject.SetActive(false);
			}
		}
	}
	
	IEnumerator AnimatingOffCoroutine(float seconds)
	{
		// Real seconds are needed because the options stop time.
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(seconds));
		animatingPause = false;
	}

	public void ButtonHelp()
	{
		ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenHelp);
	}

	public void ButtonNeedHelp()
	{
		ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenStageHelp);
	}

	public void ButtonSound()
	{
		bool soundON = !SaveManager.Instance.sound;
		SaveManager.Instance.sound = soundON;
		// The volume is exactly 1 or 0, so the int cast stores 1 or 0 under "Sound".
		NGUITools.soundVolume = soundON ? 1 : 0;
		PlayerPrefs.SetInt("Sound", (int)NGUITools.soundVolume);
		SoundManager.Instance.mutedSFX = !soundON;
		spriteSoundOff.enabled = !soundON;
	}

	public void ButtonMusic()
	{
		bool music = !SaveManager.Instance.music;
		SaveManager.Instance.music = music;
		PlayerPrefs.SetInt("Music", music ? 1 : 0);
		SoundManager.Instance.mutedMusic = !music;
		spriteMusicOff.enabled = !music;
		if (music)
		{
			SoundManager.Play(MusicFiles.Instance.musicPlaying, true);
			SoundManager.SetCrossDuration(0.05F);
		}
	}

	public void ButtonGraphics()
	{
		ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenGraphicsQuality);
	}

	public void ButtonBackToMenu()
	{
		BackToMenu();
	}

	void ConfirmBackMenu()
	{
		BackToMenu();
	}

	void BackToMenu()
	{
		// The music position is saved for later playback whenever a source is playing.
		if (SoundManager.GetCurrentAudioSource() != null)
		{
			MusicFiles.Instance.musicPlayingTime = SoundManager.GetCurrentAudioSource().time;
		}
		GameManager.Instance.gameState = GameManager.GameState.End;
		// Stops a running stage-complete animation so it doesn't run on after leaving.
		GameManager.Instance.StopCoroutine("AnimateStageComplete");
		Time.timeScale = 1;
		// Resets are delayed so the options stay in place while the loading screen covers them.
		Invoke("ResetOptionsMenu", 1f);
		StageManager.Instance.Invoke("EndStage", 0.5f);
		// An unfinished stage goes to stage select; a finished stage that is the last unlocked one
		// continues straight to the next stage, and any other finished stage goes to stage select.
		if (!GameManager.Instance.stageCompleted)
		{
			ScreenManager.Instance.ShowWithLoading(ScreenManager.Instance.screenStageSelect, 0);
		}
		else
		{
			if (StageManager.Instance.PlayingLastUnlockedStage())
			{
				ScreenManager.Instance.screenStageSelect.autoOpenStage = false;
				GameManager.Instance.ContinueToNextStage();
			}
			else
			{
				ScreenManager.Instance.ShowWithLoading(ScreenManager.Instance.screenStageSelect, 0);
			}
		}
		if (spriteTutorialHand.alpha > 0)
		{
			spriteTutorialHand.DOFade(0, 0.15f).OnComplete(() =>
			{
				spriteTutorialHand.gameObject.SetActive(false);
			});
		}
	}

	public void ButtonRestart()
	{
		// Only the button counts restarts; ConfirmRestart restarts without counting.
		GameManager.Instance.qtyRestart++;
		Restart();
	}
	
	void ConfirmRestart()
	{
		Restart();
	}
	
	public void Restart()
	{
		// Order matters: the game is ended and hoop spawning stopped before anything else, and
		// timeScale is set to 1 so the 0.3 s Invokes can fire after the loading screen starts at
		// 0.25 s.
		GameManager.Instance.gameState = GameManager.GameState.End;
		GameManager.Instance.StopCoroutine("AnimateStageComplete");
		GameController.Instance.CancelInvoke("SpawnHoop");
		GameController.Instance.StopCoroutine("ActivateNextHoop");
		Time.timeScale = 1;
		GameManager.Instance.restartedStage = true;
		Invoke("ResetOptionsMenu", 0.3f);
		Invoke("RestartCurrentStage", 0.3f);
		ScreenManager.Instance.ShowWithLoading(ScreenManager.Instance.screenPlaying, 0.25f);
	}
	
	void RestartCurrentStage()
	{
		GameManager.Instance.PlayStage(StageManager.Instance.currentStage.number);
		ScreenManager.Instance.screenTutorial.DisableHand();
	}
	
	public void EnableFreeze()
	{
		freezeEffect.DOFade(1, 0.3f);
		// The fill runs from 1 down to 0 over about 7 seconds of scaled time, at 0.5 after 35
		// ticks.
		secondsLeft = 7f;
		InvokeRepeating("CountdownFreeze", 0.1f, 0.1f);
	}
	
	void CountdownFreeze()
	{
		secondsLeft -= 0.1f;
		spriteFreezeTime.fillAmount = secondsLeft / 7f;
		if (secondsLeft <= 0)
		{
			CancelInvoke("CountdownFreeze");
		}
	}
	
	/// <summary>
	/// enabledPowerups needs at least four entries and one per button.
	/// </summary>
	public void SetActivePowerups(bool[] enabledPowerups)
	{
		for (int i = 0; i < powerupsButtons.Length; i++)
		{
			powerupsButtons[i].gameObject.SetActive(enabledPowerups[i]);
		}
		// Background widths: with button 3, 504 if button 1 is also on, else 385, and button 3
		// moves left to fit; without button 3, 385 if button 1 is on, hidden if button 0 is off,
		// 167 if only button 0 is on, and 276 when buttons 0 and 2 are on.
		if (enabledPowerups[3])
		{
			spriteBackgroundPowerups.enabled = true;
			if (enabledPowerups[1])
			{
				spriteBackgroundPowerups.width = 504;
				powerupsButtons[3].transform.SetLocalPositionX(-390);
			}
			else
			{
				spriteBackgroundPowerups.width = 385;
				powerupsButtons[3].transform.SetLocalPositionX(-283);
			}
		}
		else if (enabledPowerups[1])
		{
			spriteBackgroundPowerups.width = 385;
			spriteBackgroundPowerups.enabled = true;
		}
		else if (!enabledPowerups[0])
		{
			spriteBackgroundPowerups.enabled = false;
		}
		else if (!enabledPowerups[2])
		{
			spriteBackgroundPowerups.width = 167;
			spriteBackgroundPowerups.enabled = true;
		}
		else if (!enabledPowerups[1])
		{
			spriteBackgroundPowerups.width = 276;
			spriteBackgroundPowerups.enabled = true;
		}
	}
	
	public void ResetPowerupButtons()
	{
		for (int i = 0; i < buttonsPowerupUsed.Count; i++)
		{
			powerupsButtons[buttonsPowerupUsed[i]].isEnabled = true;
		}
		buttonsPowerupUsed.Clear();
	}
	
	void ResetOptionsMenu()
	{
		buttonUnpause.SetActive(false);
		optionsOpen = false;
		// A clear color removes the mask's fade at once, without waiting for a tween.
		backgroundMask.color = Color.clear;
		for (int i = 0; i < optionsButtons.Length; i++)
		{
			optionsButtons[i].gameObject.SetActive(false);
		}
	}

	public IEnumerator AnimateEndStage()
	{
		GameManager.Instance.particleFireworks.SetActive(true);
		
		// Progress is forced to full for the win.
		GameManager.Instance.targetsReached = StageManager.Instance.currentStage.qtyTargets;
		int scoreInitial = GameManager.Instance.Score;

		Invoke("ShowSprintiesVictory", 0);
		// Stars are worked out from the score before the bonus is added.
		int qtyStarsGained = GameManager.Instance.CalculateStarsGained();

		yield return new WaitForSeconds(1.5f);

		qtyRemainingDonuts = GameManager.Instance.Launches;
		// With 4 launches left and pointsRemainingHoops at 100, the bonus is 400, plus 20000 if
		// the stage's stars and the new ones together reach 3.
		int scoreIncrementTotal = qtyRemainingDonuts * GameManager.pointsRemainingHoops;
		if (StageManager.Instance.currentStage.qtyStars + qtyStarsGained >= 3)
		{
			scoreIncrementTotal += 20000;
		}
		scoreFinal = scoreInitial + scoreIncrementTotal;
		
		buttonSkipAnimationDonuts.SetActive(true);
		
		animatingDonuts = true;
		// One donut leaves every 0.03 real seconds from the launch counter and moves 1080 units
		// down over 1.3 s, while the counter drops by one.
		while (qtyRemainingDonuts > 0)
		{
			qtyRemainingDonuts--;
			Transform pooledDonut = spriteDonut.Spawn(availableLaunchesTransform.position, Quaternion.identity, ScreenManager.Instance.screenPlaying.transform);
			pooledDonut.localScale = new Vector3(1, 1, 1);
			// The donut shows characters 2 to 4 of the zero-padded five-digit score at that point;
			// with scoreInitial 12000, points 100 and 3 left, the text is "12400", shown as "400".
			string s = ((scoreInitial + (GameManager.pointsRemainingHoops * (qtyRemainingDonuts + 1)))).ToString("D5");
			pooledDonut.GetComponent<UILabel>().text = s[2].ToString() + s[3] + s[4];
			TweenParams tweenParms = new TweenParams();
			tweenParms.SetUpdate(true);
			Vector3 endValue = new Vector3(0, -1080, 0);
			pooledDonut.DOLocalMove(endValue, 1.3f).SetAs(tweenParms);
			labelAvailableLaunches.text = string.Format("{0}x ", qtyRemainingDonuts);
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.03f));
		}
		// The extra wait lets the last donuts finish before the results open.
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.25f - 0.3f));
		qtyRemainingDonuts = GameManager.Instance.Launches;
		UpdateFinalScoreLabels();
		
		buttonSkipAnimationDonuts.SetActive(false);
	}
	
	void ShowSprintiesVictory()
	{
		spriteBlackMaskVictory.DOFade(0.6f, 0.3f);
		textVictory.SetActive(true);
	}

	/// <summary>
	/// Ends the count as the skip button does: the final score, then the results.
	/// </summary>
	void UpdateFinalScoreLabels()
	{
		animatingDonuts = false;
		GameManager.Instance.Score = scoreFinal;
		labelAvailableLaunches.text = "0";
		GameManager.Instance.ShowScreenLevelComplete();
	}
	
	IEnumerator ExplodeHoop(ParticleSystem particle)
	{
		yield return new WaitForSeconds(0.7f);
		particle.Play();
		yield break;
	}
	
	public void ButtonSkipAnimationDonuts()
	{
		// Skipping uses the same final score and screen as the natural end, so the result is the
		// same.
		if (animatingDonuts)
		{
			StopAllCoroutines();
			StopCoroutine(AnimateEndStage());
			animatingDonuts = false;
			buttonSkipAnimationDonuts.SetActive(false);
			GameManager.Instance.Score = scoreFinal;
			GameManager.Instance.ShowScreenLevelComplete();
			
			labelAvailableLaunches.text = "0";
			qtyRemainingDonuts = 0;
		}
	}
	
	void AnimateProgressBar()
	{
		if (animatingDonuts)
		{
			GameManager.Instance.Score += GameManager.pointsRemainingHoops;

			float soundPitch = UnityEngine.Random.Range(-3F, 3F);
			SoundManager.PlaySFX("firework", false, 0F, 0.1F, soundPitch);
			SoundManager.PlaySFX("smoke-poof", false, 0F, float.MaxValue, float.MaxValue);
		}
	}
	
	void DecrementLabelLaunches()
	{
		qtyRemainingDonuts--;
		if (qtyRemainingDonuts >= 0)
		{
			labelAvailableLaunches.text = qtyRemainingDonuts.ToString();
		}
	}
	
	public void SetAspect(float screenSizeMultiplier)
	{
		anchorTopRight.localScale = new Vector3(screenSizeMultiplier, screenSizeMultiplier, 1);
		anchorTopLeft.SetScale(screenSizeMultiplier);
		anchorBottomRight.SetScale(screenSizeMultiplier);
		anchorBottomLeft.SetScale(screenSizeMultiplier);
		textVictory.transform.SetScale(screenSizeMultiplier);
	}
}
