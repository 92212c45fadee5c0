/*
 * Keeps the player's progress in PlayerPrefs and reports it to Google Play Games. Most keys are
 * prefixed with lastFacebookID, so each account has its own saved data. Awake sets the language
 * and runs LoadBasicInfo, which reads that prefix. Load must come after it, because Load restores
 * stages, gold bars, powerups and scores under the prefixed keys and then fills the stage-select
 * screen. Stage scores are stored as comma-separated strings, one per block of 25 stages. Property
 * setters write straight to PlayerPrefs, and several of them also refresh UI labels or ask the
 * server to sync.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using GooglePlayGames;

///Class that handles all save dependent variables and methods, contributing heavily to the guardian of data integrity
public class SaveManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake. Until then the Instance getter falls back to searching the scene, which yields
    /// null if no SaveManager exists.
    /// </summary>
    private static SaveManager instance;

    public static SaveManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SaveManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Play Games leaderboard and achievement IDs, passed to Social and PlayGamesPlatform by the
    /// reporting methods below.
    /// </summary>
    private const string leaderBoardTotalPoints = "YOUR_LEADERBOARD_TOTAL_POINTS_ID";
    private const string leaderBoardTotalStages = "YOUR_LEADERBOARD_TOTAL_STAGES_ID";
    private const string leaderBoard3Stars = "YOUR_LEADERBOARD_3_STARS_ID";
    private const string achievement3Star = "YOUR_ACHIEVEMENT_3_STAR_ID";
    private const string achievement4Star = "YOUR_ACHIEVEMENT_4_STAR_ID";
    private const string achievement5Star = "YOUR_ACHIEVEMENT_5_STAR_ID";
    private const string achievement1Gate = "YOUR_ACHIEVEMENT_1_GATE_ID";
    private const string achievement2Gate = "YOUR_ACHIEVEMENT_2_GATE_ID";
    private const string achievementPurppy = "YOUR_ACHIEVEMENT_PURPPY_ID";
    private const string achievementTarget = "YOUR_ACHIEVEMENT_TARGET_ID";
    private const string achievementStick = "YOUR_ACHIEVEMENT_STICK_ID";
    private const string achievementBomb = "YOUR_ACHIEVEMENT_BOMB_ID";

    public string googlePlayURL, itunesURL;

    private int goldbars;
    private int goldbarsToBeAdded;
	public int Goldbars
	{
		get{ return goldbars;}
		// Every assignment saves the value under the account-prefixed key and pushes it to three
		// UI spots, so ScreenManager and its screens must already exist before this is set.
		set 
		{ 
			goldbars = value;
			PlayerPrefs.SetInt(lastFacebookID + "GoldBars", goldbars);
			ScreenManager.Instance.screenPlaying.UpdateGoldbar(goldbars);
			ScreenManager.Instance.screenStageSelect.UpdateGoldbar(goldbars);
            ScreenManager.Instance.labelGoldbar.text = goldbars.ToString();
		}
	}
	
	public int GoldbarsToBeAdded
	{
		get { return goldbarsToBeAdded;}
		set
		{
			// Only saved to PlayerPrefs; no UI is refreshed.
			goldbarsToBeAdded = value;
			PlayerPrefs.SetInt(lastFacebookID + "GoldBarsToBeAdded", goldbarsToBeAdded);
		}
	}
	
	
	
	
	
	private int lives;
	public bool syncedWithFacebook;
	
	
	/// <summary>
	/// Evaluates to 1260.
	/// </summary>
	public const int minutesSendLive = 20 * 60 + 60;
	
	public int remainingSecondsToNextLive; 
	private DateTime lastTimeReceivedLife;
	
	private DateTime timeBlockedGate;
    /// <summary>
    /// 144000 seconds is 40 hours; RemainingSecondsToUnlockGate counts this down from
    /// timeBlockedGate.
    /// </summary>
    private int secondsToUnlockGate = 144000;
	
	//Stage
	public int currentStageNumber;
	
    //Option
	public bool sound, music;
	
	//Gates
	private bool blockedInGate;
	
	//IAP
	public bool liked;
	private bool rated;

    private int hoursToPlayRoulette = 22;

    private int daysToComebackNotification = 2;

    void Start()
    {
        // Each time the component starts, a comeback notification is scheduled two days ahead of
        // the current time.
        NotificationManager.Instance.Schedule(NotificationManager.NotificationType.Comeback, DateTime.Now.AddDays(daysToComebackNotification));
    }

    public int lastUnlockedStage = 1;

    public int totalStars;
    public int qtyStages3Star;
    public int totalScore;

    public bool loggedOutFacebook;

    public bool purchased;

    public bool showAds;

    public int qtyShowMap;

    private bool askedRateThisSession;

    private int stageShowRate = 10;

    public bool firstPlay;

    public bool declinedLogin;

    public string systemLanguage;

    public string lastFacebookIDBeforeLogin;

    public string playerID;

    public bool willShowRateScreen;


	/// <summary>
	/// The language is set first, then the singleton, then LoadBasicInfo, which reads
	/// LastFacebookID so that later prefixed reads find the right account.
	/// </summary>
	void Awake(){
        systemLanguage = Application.systemLanguage.ToString();

        SetLanguage();
        
        SoundManager.SetCrossDuration(1);

        // Stays 1 until Load reads the saved stage.
        lastUnlockedStage = 1;
		instance = this;
		LoadBasicInfo();	
	}

    /// <summary>
    /// Ads run only when enabled and qtyShowMap is a multiple of 3; for example 0, 3 and 6 give
    /// true, while 4 gives false.
    /// </summary>
    public bool CanShowAds()
    {
        return showAds && qtyShowMap % 3 == 0;
    }

    /// <summary>
    /// Five languages pass through unchanged and any other value falls back to English; for example
    /// "Japanese" gives English.
    /// </summary>
    void SetLanguage()
    {
        switch (systemLanguage)
        {
            case "Portuguese" :
                Localization.language = systemLanguage;
                break;
            case "Italian":
                Localization.language = systemLanguage;
                break;
            case "French" :
                Localization.language = systemLanguage;
                break;
            case "Spanish" :
                Localization.language = systemLanguage;
                break;
            case "German" :
                Localization.language = systemLanguage;
                break;
            default :
                Localization.language = "English";
                break;
            

        }
    }

    public void Load()
    {
        // GetInt returns 0 for a missing key, so an account that has never saved CurrentStage
        // counts as new; the read below uses a default of 1 instead.
        firstPlay = PlayerPrefs.GetInt(lastFacebookID + "CurrentStage") == 0; //new player

        // DeclinedLogin and Rated are stored per device, with no account prefix.
        declinedLogin = PlayerPrefs.GetInt("DeclinedLogin") == 1;

        qtyPurppy = PlayerPrefs.GetInt(lastFacebookID + "QtyPurppys");

        qtySticks = PlayerPrefs.GetInt(lastFacebookID + "QtySticks");

        qtyTarget = PlayerPrefs.GetInt(lastFacebookID + "QtyTargets");

        Liked = PlayerPrefs.GetInt(lastFacebookID + "Liked") == 1;

        Rated = PlayerPrefs.GetInt("Rated") == 1;

        DailySpinManager.Instance.canGetAnotherSpin = PlayerPrefs.GetInt(LastFacebookID + "CanGetAnotherSpin") == 1;

        currentStageNumber = PlayerPrefs.GetInt(lastFacebookID + "CurrentStage", 1);
        lastUnlockedStage = currentStageNumber;

		// Assigning through the property writes the same value back and refreshes the gold bar
		// labels.
		Goldbars = PlayerPrefs.GetInt(lastFacebookID + "GoldBars", 0);

		// Set through the field, so nothing is written back.
		goldbarsToBeAdded = PlayerPrefs.GetInt(lastFacebookID + "GoldBarsToBeAdded");

        Purchased = PlayerPrefs.GetInt(lastFacebookID + "Purchased") == 1;

		LoadPowerups();

        // A one-time step for returning players, guarded by the GoldbarsMultiplied flag. The saved
        // gold bars are multiplied by five (12 becomes 60), and the flag ensures this never
        // repeats for the account.
        if (!firstPlay)
        {
            //Goldbar multiplication
            if (PlayerPrefs.GetInt(lastFacebookID + "GoldbarsMultiplied") == 0)
            {
                PlayerPrefs.SetInt(lastFacebookID + "GoldBars", PlayerPrefs.GetInt(lastFacebookID + "GoldBars") * 5);
                PlayerPrefs.SetInt(lastFacebookID + "GoldbarsMultiplied", 1);
                Goldbars = PlayerPrefs.GetInt(lastFacebookID + "GoldBars", 0);
                print("MULTIPLICOU GOLDBARS!!");

                // On a synced device, the change is marked as needing a sync and a server sync of
                // the gold bars is requested.
                if (Instance.syncedWithFacebook)
                {
                    PlayerPrefs.SetInt(lastFacebookID + "NeedSyncGoldbar", 1);               
                    InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncGoldbars", false);
                }

                // Sets every stage below the current one to its scoreStars[1] value, for at most
                // 59 stages. With currentStageNumber 12, stages 1 to 11 (indices 0 to 10) are
                // rewritten.
                for (int i = 0; i < Mathf.Clamp(currentStageNumber - 1, 0, 59); i++)
                {
                    StageManager.Instance.stages[i].Score = StageManager.Instance.stages[i].scoreStars[1];
                }

                // Saves the rewritten scores before LoadStageScores reads them back further down.
                SaveStageScores();
            }

          
        }
        else
        {
            // New accounts get the flag at once, so the multiplication never applies to them.
            PlayerPrefs.SetInt(lastFacebookID + "GoldbarsMultiplied", 1);
        }

        // Runs after CurrentStage is read, because the number of 25-stage blocks it loads depends
        // on it.
        LoadStageScores();

        // Gate state, the stage-select screen and the star totals all rely on the scores loaded
        // just above.
        CheckBlockedInGate();
        ScreenManager.Instance.screenStageSelect.SetSpriteGates();
        ScreenManager.Instance.screenStageSelect.SetCurrentStage();
        ScreenManager.Instance.screenStageSelect.SetScreen();
        SetQtyStarsTotal();
        GameManager.Instance.canCheckApplicationPause = true;

        // The stage is clamped to 1..Count and converted to a zero-based index; with 150 stages, a
        // CurrentStage of 0 gives index 0 and 200 gives index 149.
        StageManager.Instance.currentStage = StageManager.Instance.stages[Mathf.Clamp(CurrentStage, 1, StageManager.Instance.stages.Count) - 1];
    }

    public void CacheFirstAd()
    {
        if (PlayerPrefs.GetInt("Played") == 1 && showAds)
        {
        }
    }

    /// <summary>
    /// On the first run on a device, "Played" is 0: it is set to 1, and ads stay off for this
    /// session.
    /// </summary>
    public void LoadLocalSave()
    {
        Load();

        if (PlayerPrefs.GetInt("Played") == 0)
        {
            PlayerPrefs.SetInt("Played", 1);
            showAds = false;
        }
     
    }

    #region Basic Info
    public void LoadBasicInfo()
    {
        LoadGraphics();

        // This is written before the read below, so stageShowRate starts at 10 on every launch.
        PlayerPrefs.SetInt("StageShowRate", 10);

        //Get prefs
        sound = PlayerPrefs.GetInt("Sound", 1) == 1;
        music = PlayerPrefs.GetInt("Music", 1) == 1;
        stageShowRate = PlayerPrefs.GetInt("StageShowRate", 10);

        // The same Sound key (0 or 1) sets the NGUI volume.
        NGUITools.soundVolume = PlayerPrefs.GetInt("Sound", 1);
        if (!sound)
            SoundManager.MuteSFX();

        SoundManager.Instance.mutedMusic = !music;
        // GetString returns an empty string when no account was saved, so in that case keys carry
        // no prefix.
        lastFacebookID = PlayerPrefs.GetString("LastFacebookID");
        lastFacebookIDBeforeLogin = lastFacebookID;
        loggedOutFacebook = PlayerPrefs.GetInt("LoggedOutFacebook") == 1;
        syncedWithFacebook = PlayerPrefs.GetInt("SyncedWithFacebook") == 1;
    }

    #region Powerups

    /// <summary>
    /// Loaded in Load. The matching properties trigger achievement updates when a count reaches a
    /// set value.
    /// </summary>
    int qtyPurppy, qtyTarget, qtySticks;

    /// <summary>
    /// Four powerup counts, indexed by powerup number.
    /// </summary>
    public int[] qtyPowerups = new int[4];
    /// <summary>
    /// With no account and no saved list, the defaults are copied from StoreManager.initialPowerups
    /// and saved. Otherwise the comma string is parsed, with "0,0,0,0" when the key is missing;
    /// int.Parse throws on any entry that is not a number.
    /// </summary>
    private void LoadPowerups()
    {
        if (lastFacebookID == string.Empty && PlayerPrefs.GetString("QtyPowerups") == string.Empty)
        {
            qtyPowerups = (int[])StoreManager.initialPowerups.Clone();

            PlayerPrefs.SetString("QtyPowerups", string.Join(",",
                      Array.ConvertAll<int, string>(qtyPowerups, item => item.ToString())));
        }
        else
        {
            qtyPowerups = Array.ConvertAll(
                PlayerPrefs.GetString(lastFacebookID + "QtyPowerups", "0,0,0,0").Split(','),
                s => int.Parse(s));

            // A saved list of three entries is padded to four; for example "2,1,5" becomes
            // {2,1,5,0}.
            if (qtyPowerups.Length == 3)
            {
                qtyPowerups = new int[] { qtyPowerups[0], qtyPowerups[1], qtyPowerups[2], 0 };
            }
        }

    }

    public void ResetPowerups(int[] powerups)
    {
        // Cloning keeps the caller's array separate from the stored counts.
        qtyPowerups = (int[])powerups.Clone();

        PlayerPrefs.SetString(lastFacebookID + "QtyPowerups", string.Join(",",
            Array.ConvertAll<int, string>(qtyPowerups, item => item.ToString())));
    }

#endregion

    private void LoadGraphics()
    {
        // The default is level 2. On first run, a low-end device drops to 0: for example 1 core,
        // width 480 and 512 MB, or width 800+ with under 1100 MB and 1 core.
        int qlSetting = 2;
        if (PlayerPrefs.GetString("QualityLevel") == string.Empty)
        {
            if((SystemInfo.processorCount < 2 && Screen.width <= 480 && SystemInfo.systemMemorySize < 800)
                || (Screen.width >= 800 && SystemInfo.systemMemorySize < 1100 && SystemInfo.processorCount < 2) )
            {
                qlSetting = 0;
            }
        }
        else
        {
            qlSetting = int.Parse(PlayerPrefs.GetString("QualityLevel", "2"));
        }
        // Saved back so later launches skip the device check.
        PlayerPrefs.SetString("QualityLevel", qlSetting.ToString());

        // Setting 4 maps to Unity quality index 5; every other setting is used directly as the
        // index.
        if (qlSetting == 4)
        {
            QualitySettings.SetQualityLevel(5);
        }
        else
        {
            QualitySettings.SetQualityLevel(qlSetting);
        }

        // The screen receives the setting number, not the Unity index.
        ScreenManager.Instance.screenGraphicsQuality.Initialize(qlSetting);
    }

    #region Option
    public bool LoggedOutFacebook
    {
        get { return loggedOutFacebook; }
        set
        {
            loggedOutFacebook = value;
            PlayerPrefs.SetInt("LoggedOutFacebook", loggedOutFacebook ? 1 : 0);
        }
    }

    public bool Purchased
    {
        get { return purchased; }
        // Setting purchased also sets showAds to its opposite, so the Purchased assignment in Load
        // restores the ad state.
        set
        {
            purchased = value;
            PlayerPrefs.SetInt(lastFacebookID + "Purchased", purchased ? 1 : 0);
            showAds = !purchased;
        }
    }

#endregion


#endregion

    #region BlockedGate
    /// <summary>
    /// The player is held at a gate when the stage after the current one is blocked and the current
    /// stage already has a score above 0. The gate shown on the stage-select screen is updated to
    /// match.
    /// </summary>
    public void CheckBlockedInGate()
    {
        if ( StageManager.Instance.CheckNextStageAfterCurrentBlocked() &&
                GetStageScore(Instance.CurrentStage) > 0 )
        {
            ScreenManager.Instance.screenStageSelect.SetCurrentGate();
            blockedInGate = true;
        }
        else
        {
            blockedInGate = false;
            ScreenManager.Instance.screenStageSelect.DisableCurrentGate();
        }
    }
    #endregion

    #region StageScores
    /// <summary>
    /// Writes ceil(CurrentStage/25) blocks; for example CurrentStage 30 writes scores_1to25 and
    /// scores_26to50, each built by GetScoreString.
    /// </summary>
    public void SaveStageScores()
    {
        for (int i = 0; i < Mathf.Ceil(CurrentStage / 25f); i++)
        {
            string keyname = string.Format("scores_{0}to{1}", 1 + (i * 25), 25 + (i * 25));

            PlayerPrefs.SetString(lastFacebookID + keyname, GetScoreString(1 + (i * 25), 25 + (i * 25)));
        }
     
    }

    /// <summary>
    /// Reads the same blocks in order, joins them into one list and assigns them to stages from the
    /// first, up to the stage count.
    /// </summary>
    public void LoadStageScores()
    {
        int stages = StageManager.Instance.stages.Count;

        List<int> scores = new List<int>();
        for (int i = 0; i < Mathf.Ceil(CurrentStage / 25f); i++)
        {
            string keyname = string.Format("scores_{0}to{1}", 1 + (i * 25), 25 + (i * 25));

            string scoresString = PlayerPrefs.GetString(lastFacebookID + keyname);

            if (scoresString != string.Empty)
            {
                int[] scoresArray = Array.ConvertAll(scoresString.Split(','), int.Parse);
                scores.AddRange(scoresArray);
            }
            else
            {
                // Stops at the first empty block, so no later block is read after a gap.
                break;
            }
        }

        for (int i = 0; i < Mathf.Clamp(scores.Count, 0, stages); i++)
        {
            StageManager.Instance.stages[i].Score = scores[i];
        }   
    }
    #endregion

    /// <summary>
    /// A device-wide flag, stored with no account prefix.
    /// </summary>
    public void SetDeviceSynced()
    {
        syncedWithFacebook = true;
        PlayerPrefs.SetInt("SyncedWithFacebook", 1);
    }

    public string LastFacebookID
    {
        // Changing the ID switches every prefixed key to another account's data; nothing is
        // reloaded here.
        set
        {
            PlayerPrefs.SetString("LastFacebookID", value);
            lastFacebookID = value;
        }
        get
        {
            return lastFacebookID;
        }
    }

    private string lastFacebookID = string.Empty;

    public void AddGoldBars(int qty)
    {
        // Goes through the property, so the new total is saved and shown. On a synced device the
        // purchase is also marked as needing a server sync.
        Goldbars += qty;

        if (syncedWithFacebook)
        {
            PlayerPrefs.SetInt(lastFacebookID + "NeedSyncPurchasedGoldbar", 1);               
            InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncPurchasedGoldbars", false);
        }
    }
    
    /// <summary>
    /// Stage numbers are 1-based and map to stages[stage - 1].
    /// </summary>
    public int GetStageStars(int stage)
    {
        return StageManager.Instance.stages[stage - 1].stars;
    }

    public void SetStageStar(int stage, int stars)
    {
        StageManager.Instance.stages[stage - 1].stars = stars;
    }

    public int GetStageScore(int stage)
    {
        // Stage numbers above the stage count give 0; GetScoreString relies on this when a block
        // runs past the last stage.
        if (stage <= StageManager.Instance.stages.Count)
        {
            return StageManager.Instance.stages[stage - 1].Score;
        }

        return 0;
    }

    public void SetStageScore(int stage, int score)
    {
        // A score is stored only if it beats the saved one, so scores never go down.
        if (score > StageManager.Instance.stages[stage-1].Score)
        {
                StageManager.Instance.stages[stage - 1].Score = score;

                // Finds the 25-stage block that holds the stage; stage 30 gives floor(29/25) = 1,
                // which is scores_26to50.
                int arrayNumber = Mathf.FloorToInt((stage - 1) / 25f);
                string keyname = string.Format("scores_{0}to{1}", 1 + arrayNumber* 25, 25 + arrayNumber* 25);

                string localArrayValue = GetScoreStringAndAddFromServer(1 + arrayNumber* 25, 25 + arrayNumber * 25, ServerManager.Instance.scoresServer);
                PlayerPrefs.SetString(lastFacebookID + keyname, localArrayValue);

                // The block string and stage number are sent to the server only while connected.
                if (ServerManager.Instance.connected)
                {
                    InternetChecker.Instance.CheckInternetAndExecuteOnServer("SetStageScore", new object[] { localArrayValue, stage }, false);
                }
        }
    }

    /// <summary>
    /// Returns empty when the first stage of the range has no score. Otherwise it joins scores from
    /// start to min(end, stage count), then drops the trailing comma; for example "100,250,0".
    /// </summary>
    public string GetScoreString(int start, int end)
    {
        StringBuilder sb = new StringBuilder();

        if (GetStageScore(start) == 0)
            return string.Empty;

        for (int i = start; i <= Mathf.Clamp(end, 0, StageManager.Instance.stages.Count); i++)
        {
            sb.Append(string.Format("{0},", GetStageScore(i)));
        }
 
        return sb.Remove(sb.Length - 1, 1).ToString();
    }

    public string GetScoreStringAndAddFromServer(int start, int end, List<int> scoresServer)
    {
        StringBuilder sb = new StringBuilder();

        if (GetStageScore(start) == 0)
            return string.Empty;

        for (int i = start; i <= Mathf.Clamp(end, 0, StageManager.Instance.stages.Count); i++)
        {
            sb.Append(string.Format("{0},", GetStageScore(i)));
        }

        // When the range runs past the local stages and the server knows more, server entries from
        // index Count onward are appended. With 60 stages, range 51-75 and 70 server scores, this
        // appends indices 60 to 69, which are stages 61 to 70.
        if (end > StageManager.Instance.stages.Count && scoresServer.Count > StageManager.Instance.stages.Count)
        {
            for (int i = Mathf.Clamp(end, 0, StageManager.Instance.stages.Count); i < scoresServer.Count; i++)
            {
                sb.Append(string.Format("{0},", scoresServer[i]));
            }
        }

        return sb.Remove(sb.Length - 1, 1).ToString();
    }

	public void SaveStage(int stage, int score){

        // The saved stage advances only when the next stage isn't blocked and the stage just
        // played is the current one or later. Otherwise the gate flag is set. The score is saved
        // in both cases.
        if (!StageManager.Instance.CheckNextStageBlocked())
        {
            if (stage >= currentStageNumber)
            {
                CurrentStage = stage + 1;
            }
        }
		else
		{
			SaveManager.Instance.SetBlockedGate();
		}
		
		SetStageScore(stage,score);
	}
	
	public int GetQtyPowerups(int number)
	{
		return qtyPowerups[number];
	}
	
	public void UsePowerup(int powerupNumber)
	{       
        // GameManager applies the powerup. On a synced device, a powerup sync is then flagged and
        // requested.
        GameManager.Instance.UsePowerup(powerupNumber);
		
		if (Instance.syncedWithFacebook)
        {
            PlayerPrefs.SetInt(LastFacebookID + "NeedSyncPowerup", 1);
            InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncPowerups", false);
			
		}
	}
	
	public void UpdatePowerupQty(int qty, int powerupNumber){
		// qty is added to the count, so a negative qty spends powerups. Both screens are refreshed
		// and the whole list is saved.
		qtyPowerups[powerupNumber] += qty;
		ScreenManager.Instance.screenPlaying.UpdatePowerup(powerupNumber, qtyPowerups[powerupNumber]);
        ScreenManager.Instance.screenOffers.UpdatePowerup(powerupNumber, qtyPowerups[powerupNumber]);
		
		string s = string.Join(",", qtyPowerups.Select(x => x.ToString()).ToArray());
		PlayerPrefs.SetString(lastFacebookID + "QtyPowerups", s);            
	}
	
    #region Stage selection

    public int CurrentStage
    {
        get
        {
            return currentStageNumber;
        }
        set
        {
            // Saved under the account-prefixed CurrentStage key, which Load also reads to decide
            // firstPlay.
            currentStageNumber = value;
            PlayerPrefs.SetInt(lastFacebookID + "CurrentStage", currentStageNumber);
        }
    }
    #endregion

	public void SetBlockedGate()
	{		
		// Only sets the flag; timeBlockedGate is left as it is.
		if(!blockedInGate)
		{			
			blockedInGate = true;
		}
	}
	
	public void UnlockGate()
	{
        // CurrentStage is set to the stage that StageManager currently holds. Reaching 28 or 47
        // reports the first or second gate achievement.
        CurrentStage = StageManager.Instance.currentStage.number;


        switch (CurrentStage)
        {
            case 28 :
                AchievementFirstGate();
                break;
            case 47 :
                AchievementSecondGate();
                break;
        }

        if (ServerManager.Instance.connected)
        {
            InternetChecker.Instance.CheckInternetAndExecuteOnServer("SetCurrentStage", true);
        }
	}
	
	public int RemainingSecondsToUnlockGate()
	{
		// 40 hours minus the time elapsed since timeBlockedGate; blocked 10 hours ago gives
		// 108000. The result goes negative once the time has passed.
		return secondsToUnlockGate - (int)(DateTime.Now - timeBlockedGate).TotalSeconds;
	}
	
	public void SetTimeSendLive(string fb_uid)
	{
		// One key per friend ID, holding the current local time as text.
		PlayerPrefs.SetString(lastFacebookID + "TimeSentLive" + fb_uid,DateTime.Now.ToString());
	}
	
	public void SetQualityLevel(int index)
	{
		// Only saved here; LoadGraphics applies it on the next start.
		PlayerPrefs.SetString("QualityLevel",index.ToString());
	}

	#region Social
	public bool Rated
    {
        get
        {
            return rated;
        }
        set
        {
            // Stored per device; once true, CheckRated is reset to 0.
            rated = value;
            PlayerPrefs.SetInt("Rated", rated ? 1 : 0);

            if (rated)
            {
                PlayerPrefs.SetInt("CheckRated", 0);
            }
        }
    }

    public bool Liked
    {
        get
        {
            return liked;
        }
        set
        {
            // Stored per account; once true, CheckLikedPage is reset to 0.
            liked = value;
            PlayerPrefs.SetInt(lastFacebookID + "Liked", liked ? 1 : 0);

            if (liked)
            {
                PlayerPrefs.SetInt(lastFacebookID + "CheckLikedPage", 0);
            }
        }
    }
    #endregion

    public void CheckShowRateScreen()
    {
        // Asks at most once per session, and only while not rated and at or past stageShowRate.
        // The screen opens 1.5 s later, and the saved threshold is raised by 15.
        if (!Rated && !askedRateThisSession && StageManager.Instance.currentStage.number >= stageShowRate)
        {
            willShowRateScreen = true;

            Invoke("ShowRateScreen", 1.5f);

            askedRateThisSession = true;
          
            PlayerPrefs.SetInt("StageShowRate",stageShowRate + 15);
        }
    }

    void ShowRateScreen()
    {
        // If the stage-select screen is still animating, nothing opens and willShowRateScreen
        // stays true; this method does not retry.
        if (!ScreenManager.Instance.screenStageSelect.animating)
        {
            willShowRateScreen = false;
            ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenRate);
        }
    }

    public void SetQtyStarsTotal()
    {
        // Recomputes star, score and three-star totals from every stage, so it must run after
        // scores and stars are loaded.
        totalStars = 0;
        totalScore = 0;
        qtyStages3Star = 0;
        foreach (Stage stage in StageManager.Instance.stages)
        {
            totalStars += stage.stars;

            totalScore += stage.Score;

            if (stage.stars == 3)
            {
                qtyStages3Star++;
            }
        }
        
        ScreenManager.Instance.screenStageSelect.labelQtyStars.text = totalStars.ToString();
    }

    public void ReportTotalScore()
    {
        // Leaderboard reports are sent only while signed in to Play Games, and the success result
        // is not used.
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Social.ReportScore(totalScore, leaderBoardTotalPoints, delegate(bool success)
            {
            });
        }
    }

    public void ReportCurrentStage()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Social.ReportScore(currentStageNumber, leaderBoardTotalStages, delegate(bool success)
            {
            });
        }
    }

    

    public void ReportTotalStages3Stars()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Social.ReportScore(qtyStages3Star, leaderBoard3Stars, delegate(bool success)
            {
            });
        }
    }

    public void UpdateAchievement3Stars()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            // Each of the three achievements that is still locked is incremented by the gap
            // between qtyStages3Star and its current steps, clamped to 0..99. For example, 12
            // three-star stages with 5 steps gives +7.
            if (!PlayGamesPlatform.Instance.GetAchievement(achievement3Star).IsUnlocked)
            {
                int currentAchievSteps3 = Mathf.Clamp(qtyStages3Star - PlayGamesPlatform.Instance.GetAchievement(achievement3Star).CurrentSteps, 0, 99);
                PlayGamesPlatform.Instance.IncrementAchievement(achievement3Star, currentAchievSteps3, delegate(bool success)
                {
                });
            }

            if (!PlayGamesPlatform.Instance.GetAchievement(achievement4Star).IsUnlocked)
            {
                int currentAchievSteps3 = Mathf.Clamp(qtyStages3Star - PlayGamesPlatform.Instance.GetAchievement(achievement4Star).CurrentSteps, 0, 99);
                PlayGamesPlatform.Instance.IncrementAchievement(achievement4Star, currentAchievSteps3, delegate(bool success)
                {
                });
            }

            if (!PlayGamesPlatform.Instance.GetAchievement(achievement5Star).IsUnlocked)
            {
                int currentAchievSteps3 = Mathf.Clamp(qtyStages3Star - PlayGamesPlatform.Instance.GetAchievement(achievement5Star).CurrentSteps, 0, 99);
                PlayGamesPlatform.Instance.IncrementAchievement(achievement5Star, currentAchievSteps3, delegate(bool success)
                {
                });
            }
        }
    }

    public void AchievementFirstGate()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            // Both gate achievements are reported as full 100 progress in one call.
            Social.ReportProgress(achievement1Gate, 100, delegate(bool success)
            {
            });
        }
    }

    public void AchievementSecondGate()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Social.ReportProgress(achievement2Gate, 100, delegate(bool success)
            {
            });
        }
    }

    public void CheckFirstSocialLogin()
    {
        // Runs once per device. It reports gates already passed and the current stage, because
        // these may predate the first login.
        if (PlayerPrefs.GetInt("SocialLogin") == 0)
        {
            PlayerPrefs.SetInt("SocialLogin", 1);

            if (CurrentStage >= 28)
            {
                AchievementFirstGate();
            }

            if (CurrentStage >= 47)
            {
                AchievementSecondGate();
            }

            Instance.ReportCurrentStage();
        }     
    }

    public void CheckAchievAndLeads()
    {
        // The flag is set only once signed in, so the check repeats on later calls until
        // authentication succeeds.
        if (PlayGamesPlatform.Instance.IsAuthenticated() &&  PlayerPrefs.GetInt("CheckAchievsAndLeads") == 0)
        {
            PlayerPrefs.SetInt("CheckAchievsAndLeads", 1);

            if (CurrentStage >= 28)
            {
                AchievementFirstGate();
            }

            if (CurrentStage >= 47)
            {
                AchievementSecondGate();
            }

            Instance.ReportCurrentStage();
        }
    }

    public int QtyPurppy
    {
        get
        {
            return qtyPurppy;
        }
        set
        {
            qtyPurppy = value;
            // Only an exact count of 60 triggers the update; any other value is just stored.
            if (qtyPurppy == 60)
            {
                UpdateAchievementPurppy();
            }
        }
    }

    public int QtyTarget
    {
        get
        {
            return qtyTarget;
        }
        set
        {
            qtyTarget = value;
            // Only an exact count of 120 triggers the update.
            if (qtyTarget == 120)
            {
                UpdateAchievementTarget();
            }
        }
    }

    public int QtySticks
    {
        get
        {
            return qtySticks;
        }
        set
        {
            qtySticks = value;
            // Only an exact count of 60 triggers the update.
            if (qtySticks == 60)
            {
                UpdateAchievementStick();
            }
        }
    }

    public void UpdateAchievementPurppy()
    {
        // The increment is the in-memory count minus the last saved count, which is then saved.
        // For example, saved 0 and now 60 gives +60. No report is sent once the count passes 140.
        int oldQtyPurppys = PlayerPrefs.GetInt(lastFacebookID + "QtyPurppys");
        int newQty = qtyPurppy - oldQtyPurppys;
        PlayerPrefs.SetInt(lastFacebookID + "QtyPurppys", qtyPurppy);

        if(qtyPurppy <= 140 && PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.IncrementAchievement(achievementPurppy, newQty, delegate(bool success)
            {
            });
        }
        
    }


    public void UpdateAchievementTarget()
    {
        // Same scheme for targets: the difference from the saved count is saved and reported, up
        // to a count of 140.
        int oldQtyTargets = PlayerPrefs.GetInt(lastFacebookID + "QtyTargets");
        int newQty = qtyTarget - oldQtyTargets;
        PlayerPrefs.SetInt(lastFacebookID + "QtyTargets", qtyTarget);

        
        if (qtyTarget <= 140 && PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.IncrementAchievement(achievementTarget, newQty, delegate(bool success)
            {
            });
        }
    }



    public void UpdateAchievementStick()
    {
        // Same scheme for sticks: the difference from the saved count is saved and reported, up to
        // a count of 140.
        int oldQtySticks = PlayerPrefs.GetInt(lastFacebookID + "QtySticks");
        int newQty = qtySticks - oldQtySticks;
        PlayerPrefs.SetInt(lastFacebookID + "QtySticks", qtySticks);

        if (qtySticks <= 140 && PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.IncrementAchievement(achievementStick, newQty, delegate(bool success)
            {
            });
        }
    }

    public void AchievementBombs()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            // Reports the bomb achievement as complete whenever signed in.
            Social.ReportProgress(achievementBomb, 100, delegate(bool success)
            {
            });
        }
    }
}
