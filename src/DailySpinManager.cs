using UnityEngine;
using System;

/// <summary>
/// One roulette spin every 22 hours. The time of the last spin is kept per account, as ticks of
/// the device clock.
/// </summary>
public class DailySpinManager : MonoBehaviour {
    private static DailySpinManager instance;

    public static DailySpinManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<DailySpinManager>();
            }

            return instance;
        }
    }

    private const int hoursToNextSpin = 22;

    public bool canGetAnotherSpin;

    void Awake() {
        instance = this;
    }

    private DateTime NextSpinTime() {
        string lastSpin = PlayerPrefs.GetString(SaveManager.Instance.LastFacebookID + "LastSpinTime");
        if (lastSpin == string.Empty) {
            return DateTime.MinValue;
        }

        return new DateTime(long.Parse(lastSpin)).AddHours(hoursToNextSpin);
    }

    public bool CanSpin() {
        return DateTime.Now >= NextSpinTime();
    }

    /// <summary>
    /// Called by the roulette on every spin; a rewarded spin leaves the daily wait as it is.
    /// </summary>
    public void Spin() {
        if (!CanSpin()) {
            return;
        }

        PlayerPrefs.SetString(SaveManager.Instance.LastFacebookID + "LastSpinTime", DateTime.Now.Ticks.ToString());
        NotificationManager.Instance.Schedule(NotificationManager.NotificationType.Roulette, NextSpinTime());
    }

    public void EarnedRewardedSpin() {
        canGetAnotherSpin = false;
        PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "CanGetAnotherSpin", 0);
    }

    /// <summary>
    /// Polled every second by the roulette; once the wait is over the wheel is turned on again.
    /// </summary>
    public string GetTimeToNextSpin() {
        TimeSpan remaining = NextSpinTime() - DateTime.Now;
        if (remaining.TotalSeconds <= 0) {
            ScreenManager.Instance.screenRoullete.TimeRemainingEnd();
            return "00:00:00";
        }

        return string.Format("{0:00}:{1:00}:{2:00}", (int)remaining.TotalHours, remaining.Minutes, remaining.Seconds);
    }
}
