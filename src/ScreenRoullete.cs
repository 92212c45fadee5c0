/*
 * Runs a daily prize wheel popup. Show dims the wheel or lights it, depending on whether a spin is
 * available. ButtonPlay spins it to a random one of eight slots, GetPrize pays that slot out
 * through SaveManager, and OpenPrizeWindow shows the result until ButtonOk hides the screen. The
 * steps are chained by DOTween and Invoke timers: the wheel turn and the lights sound both last
 * 5.5 s, a fast blink follows for 1.5 s, then the prize appears. The spining flag is shared state
 * that keeps the light chase going, blocks a second spin and blocks closing mid-spin, while
 * isRewardedSpin lets one spin through when none is due.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public partial class ScreenRoullete : MonoBehaviour, IScreen
{
    public UISprite roulleteWheel;
    public Transform prize;
    /// <summary>
    /// Slot chosen by Play, 0 to 7; it sets both the wheel's stop angle and the prize in GetPrize,
    /// and names the child "Prize" + prizeIndex that is shown and later hidden in the prize panel.
    /// </summary>
    int prizeIndex;
    /// <summary>
    /// True from Play until GetPrize; while set, the light chase repeats and ButtonPlay and
    /// ButtonClose do nothing.
    /// </summary>
    bool spining;
    public Color colorDisabled;
    public UISprite spriteRigidParts;
    public GameObject lightsOn;
    public GameObject lightsOffEnabled, lightsOffDisabled;
    public UIWidget lightsOffEnabledWidget;
    public UISprite[] spritesLightOn;
    public GameObject lightsOnBlink, lightsOnBlink2;
    public UISprite backgroundMask;
    public UISprite backgroundMaskPrize;
    public UISprite spriteGlow;
    public UISprite spritePowerupPrize;
    public UISprite spriteCenterLight;
    public Transform currentPrize;
    public Transform prizePowerup;
    public Transform prize3Powerups;
    public Transform prizeDiamonds;
    public UILabel labelDiamonds;
    public Transform transformObjects;
    
    public Transform buttonsSpin;
    public Transform buttonClose;
    private AudioSource sfxLoop;

    public GameObject buttonSpin, buttonEarnSpin;
    public UILabel labelTimeRemaining;
    public GameObject nextSpinMessage;
    /// <summary>
    /// Set by EarnedSpin and cleared by the next Play, so each earned reward buys one spin past the
    /// CanSpin check.
    /// </summary>
    public bool isRewardedSpin;
    public AnimationCurve curveRoullete;
    public Transform content;
    /// <summary>
    /// Seconds between steps of the light chase; at the default 0.1, one pass of 14 steps takes 1.4
    /// s.
    /// </summary>
    public float delayLightOn = 0.1f;


    /// <summary>
    /// A shown prize is accepted rather than skipped; otherwise this acts like the close button,
    /// including its refusal while spinning or animating.
    /// </summary>
    public void Back()
    {
        if(prize.gameObject.activeSelf)
        {
            ButtonOk();
        }
        else
        {
            ButtonClose();
        }        
    }

    public void Show()
    {
        ScreenManager.Instance.screenStageSelect.PauseAnimations();
        ScreenPopup.AnimateShow(gameObject, backgroundMask, content, EndAnimation);
        // SetEnable(true) starts the blink and the centre light again, so earlier ones are stopped
        // first.
        CancelInvoke("AnimateBlink");
        DOTween.Kill("centerLight");
        SetEnable(DailySpinManager.Instance.CanSpin());
    }

    public void Hide()
    {
        ScreenPopup.AnimateHide(gameObject, backgroundMask, content, EndHide);
    }

    void EndAnimation()
    {
        ScreenManager.Instance.animating = false;
    }

    void EndHide()
    {
        ScreenManager.Instance.screenStageSelect.PlayAnimations();
        ScreenManager.Instance.animating = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the wheel in its ready or waiting look at once, with no fade. Ready starts the 0.35 s
    /// blink and the looping centre-light pulse and offers the spin button. Waiting offers the
    /// earn-spin button when DailySpinManager allows another spin, or else the next-spin message,
    /// and refreshes the countdown label every second.
    /// </summary>
    void SetEnable(bool enabled)
    {

        lightsOnBlink.SetActive(enabled);
        lightsOnBlink2.SetActive(false);

        if (enabled)
        {
            InvokeRepeating("AnimateBlink", 0f, 0.35f);
            spriteCenterLight.alpha = 0.4f;

            // The pulse goes between alpha 0.4 and 1 in 0.55 s halves, for 999 yoyo loops; its id
            // lets Show and Play kill it by name.
            spriteCenterLight.DOFade(1, 0.55f).SetLoops(999, LoopType.Yoyo).SetId<Tweener>("centerLight").SetEase(Ease.InOutQuad);

            buttonSpin.SetActive(true);
            buttonEarnSpin.SetActive(false);
            nextSpinMessage.SetActive(false);
        }
        else
        {
            nextSpinMessage.SetActive(!DailySpinManager.Instance.canGetAnotherSpin);

            buttonSpin.SetActive(false);
            buttonEarnSpin.SetActive(DailySpinManager.Instance.canGetAnotherSpin);

            // The repeater is cancelled first, so repeated calls leave a single countdown repeater
            // rather than several.
            CancelInvoke("UpdateTimeRemaining");

            // The label is set now because the repeater's first tick comes one second later.
            labelTimeRemaining.text = DailySpinManager.Instance.GetTimeToNextSpin();
            InvokeRepeating("UpdateTimeRemaining", 1, 1);

        }

        spriteRigidParts.color = enabled ? Color.white : colorDisabled;
        roulleteWheel.color = enabled ? Color.white : colorDisabled;

        lightsOffEnabled.SetActive(enabled);
        lightsOffDisabled.SetActive(!enabled);


    }

    /// <summary>
    /// Spends the spin, runs the light chase and its sound, and turns the wheel to a random slot of
    /// 45 degrees, five full turns along curveRoullete; GetPrize grants that slot's prize.
    /// </summary>
    void Play()
    {
        // A spin goes through when one is due or a rewarded spin was earned; the rewarded flag is
        // then spent even if a daily spin was also due.
        if (!DailySpinManager.Instance.CanSpin() && !isRewardedSpin)
            return;
        spining = true;
        isRewardedSpin = false;
        buttonSpin.SetActive(false);
        DailySpinManager.Instance.Spin();
        // The idle blink and pulse give way to the full lights and the chase.
        CancelInvoke("AnimateBlink");
        DOTween.Kill("centerLight");
        lightsOn.SetActive(true);
        StartCoroutine(AnimateMediumCirc());
        LoopDelay();

        // The integer overload excludes the upper bound, so the result is 0 to 7.
        prizeIndex = UnityEngine.Random.Range(0, 8);
        float angle = roulleteWheel.cachedTransform.localEulerAngles.z;
        // Tweens a local float from the wheel's current z to an absolute target of five full turns
        // plus 45 degrees per slot; e.g. slot 3 gives -(1800 + 135) = -1935. Writing
        // localEulerAngles on each step lets the value pass 360 for several turns. The 5.5 s
        // duration matches the sound stop in LoopDelay.
        DOTween.To(() => angle, x => { angle = x; roulleteWheel.cachedTransform.localEulerAngles = new Vector3(0, 0, x); }, -(1800f + 45f * prizeIndex), 5.5f).SetEase(curveRoullete).OnComplete(GetPrize);
    }

    void LoopDelay()
    {
        // The returned source is kept so that DestroyAudioLoop can stop it when the wheel stops.
        sfxLoop = SoundManager.PlaySFXLoop(gameObject, "lights-loop", true, float.MaxValue, float.MaxValue, 0, null, SoundDuckingSetting.DoNotDuck, 0, 1);
        Invoke("DestroyAudioLoop", 5.5f);
    }

    void DestroyAudioLoop()
    {
        if (sfxLoop != null)
        {
            sfxLoop.Stop();
            sfxLoop.playOnAwake = false;
        }
    }
    

    /// <summary>
    /// Each step flips sprite i and its mirror 27 - i, so spritesLightOn needs 28 entries and the
    /// two ends move toward the middle; one pass flips every sprite once. A new pass starts only
    /// while spining is true.
    /// </summary>
    IEnumerator AnimateMediumCirc()
    {
        for (int i = 0; i < 14; i++)
        {
            spritesLightOn[i].enabled = !spritesLightOn[i].enabled;
            spritesLightOn[27 - i].enabled = !spritesLightOn[27 - i].enabled;

            yield return new WaitForSeconds(delayLightOn);
        }

        if (spining)
        {
            StartCoroutine(AnimateMediumCirc());
        }
    }
    /// <summary>
    /// Both groups are flipped together; SetEnable starts them in opposite states, so they
    /// alternate.
    /// </summary>
    void AnimateBlink()
    {
        lightsOnBlink.SetActive(!lightsOnBlink.activeSelf);
        lightsOnBlink2.SetActive(!lightsOnBlink2.activeSelf);
    }

    /// <summary>
    /// Runs when the wheel tween completes. Slots 0, 1, 3 and 5 add 250, 10, 20 and 5 gold bars and
    /// write that amount into labelDiamonds; slots 2, 6 and 7 add one Aim, Freeze or Shield; slot 4
    /// adds one of each. When the save is linked to Facebook, a per-account PlayerPrefs flag marks
    /// that kind as needing sync, and a server call named by string goes through InternetChecker.
    /// </summary>
    void GetPrize()
    {
        switch (prizeIndex)
        {
            case 0:
                currentPrize = prizeDiamonds;

				SaveManager.Instance.Goldbars += 250;
				labelDiamonds.text = "250";

                if(SaveManager.Instance.syncedWithFacebook)
                {
                    PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncGoldbar", 1);
                    InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncGoldbars");
                }
                break;
            case 1:
                currentPrize = prizeDiamonds;

				SaveManager.Instance.Goldbars += 10;
				labelDiamonds.text = "10";
                if (SaveManager.Instance.syncedWithFacebook)
                {
                    PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncGoldbar", 1);
                    InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncGoldbars");
                }
                break;
            case 2:
                SaveManager.Instance.UpdatePowerupQty(1, (int)Powerup.AIM);
                currentPrize = prizePowerup;
                spritePowerupPrize.spriteName = "PowerUp-AIM";
                break;
            case 3:
                currentPrize = prizeDiamonds;

				SaveManager.Instance.Goldbars += 20;
				labelDiamonds.text = "20";
                if (SaveManager.Instance.syncedWithFacebook)
                {
                    PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncGoldbar", 1);
                    InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncGoldbars");
                }
                break;
            case 4:
                SaveManager.Instance.UpdatePowerupQty(1, (int)Powerup.AIM);
                SaveManager.Instance.UpdatePowerupQty(1, (int)Powerup.SHIELD);
                SaveManager.Instance.UpdatePowerupQty(1, (int)Powerup.FREEZE);
                currentPrize = prize3Powerups;
                break;
            case 5:
                currentPrize = prizeDiamonds;

				SaveManager.Instance.Goldbars += 5;
				labelDiamonds.text = "5";
                if (SaveManager.Instance.syncedWithFacebook)
                {
                    PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncGoldbar", 1);
                    InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncGoldbars");
                }
                break;
            case 6:
                SaveManager.Instance.UpdatePowerupQty(1, (int)Powerup.FREEZE);
                currentPrize = prizePowerup;
                spritePowerupPrize.spriteName = "PowerUp-FREEZE";
                break;
            case 7:
                SaveManager.Instance.UpdatePowerupQty(1, (int)Powerup.SHIELD);
                currentPrize = prizePowerup;
                spritePowerupPrize.spriteName = "PowerUp-SHIELD";
                break;
        }

        // For the power-up slots, the sprite is sized to its new image and shrunk to 0 here;
        // OpenPrizeWindow sets it back to scale 1.
        if (prizeIndex == 2 || prizeIndex == 4 || prizeIndex == 6 || prizeIndex == 7)
        {
            spritePowerupPrize.MakePixelPerfect();
            spritePowerupPrize.cachedTransform.SetScale(0);

            if (SaveManager.Instance.syncedWithFacebook)
            {
                PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncPowerup", 1);
                InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncPowerups");
            }
        }

        // Clearing spining lets the chase coroutine end its current pass without starting another.
        spining = false;
        StopCoroutine(AnimateMediumCirc());

        lightsOn.SetActive(false);
        lightsOnBlink.SetActive(true);
        // A faster 0.15 s blink marks the stop until OpenPrizeWindow cancels it 1.5 s later.
        InvokeRepeating("AnimateBlink", 0.3f, 0.15f);


        Invoke("OpenPrizeWindow", 1.5f);
    }

    /// <summary>
    /// Reverse of DisablePrize: the won prize shows over its mask, and the wheel waits for the next
    /// spin.
    /// </summary>
    void OpenPrizeWindow()
    {
        CancelInvoke("AnimateBlink");
        prize.gameObject.SetActive(true);
        // Only the won slot's child is turned on; DisablePrize turns the same child off by
        // prizeIndex, so the index must not change in between.
        prize.FindChild("Prize" + prizeIndex).gameObject.SetActive(true);
        backgroundMaskPrize.alpha = 0;
        backgroundMaskPrize.DOFade(0.7f, 0.3f);
        spritePowerupPrize.cachedTransform.SetScale(1);
        SetEnable(false);
    }

    /// <summary>
    /// Fades the wheel back to full colour and shows the ready state; it is used after an earned
    /// spin or when the countdown ends.
    /// </summary>
    void AnimateTurnOn()
    {
        lightsOffDisabled.SetActive(false);
        lightsOffEnabledWidget.DOFade(1, 0.4f);
        spriteRigidParts.DOColor(Color.white, 0.4f);
        roulleteWheel.DOColor(Color.white, 0.4f);
        SetEnable(true);
    }

    void AnimateTurnOff()
    {
        lightsOffDisabled.SetActive(true);
        lightsOffEnabledWidget.DOFade(0, 0.4f);
        spriteRigidParts.DOColor(colorDisabled, 0.4f);
        roulleteWheel.DOColor(colorDisabled, 0.4f);
    }



    void UpdateTimeRemaining()
    {
        labelTimeRemaining.text = DailySpinManager.Instance.GetTimeToNextSpin();
    }

    /// <summary>
    /// Play makes its own availability check; this only blocks presses during a running spin.
    /// </summary>
    public void ButtonPlay()
    {
        if (spining)
            return;
        Play();
    }

    /// <summary>
    /// Records the reward with DailySpinManager and sets isRewardedSpin so that Play's check
    /// passes.
    /// </summary>
    public void EarnedSpin()
    {
        DailySpinManager.Instance.EarnedRewardedSpin();
        isRewardedSpin = true;
        AnimateTurnOn();
            
    }

    /// <summary>
    /// The mask fade and DisablePrize share 0.55 s, so the prize is hidden once the fade ends.
    /// </summary>
    public void ButtonOk()
    {
        backgroundMask.DOFade(0, 0.55f);
        Invoke("DisablePrize", 0.55f);
        ScreenManager.Instance.Hide(this);
    }

    void DisablePrize()
    {
        prize.FindChild("Prize" + prizeIndex).gameObject.SetActive(false);
        prize.gameObject.SetActive(false);
    }

    public void ButtonClose()
    {
        if (spining || ScreenManager.Instance.animating)
            return;

        ScreenManager.Instance.Hide(this);
    }

    /// <summary>
    /// Countdown end: the wheel lights up only when the next-spin message is showing; when the
    /// earn-spin button is up instead, the screen stays as it is.
    /// </summary>
    public void TimeRemainingEnd()
    {
        CancelInvoke("UpdateTimeRemaining");
        if(nextSpinMessage.activeSelf)
        {
            AnimateTurnOn();



        }
    }
}
