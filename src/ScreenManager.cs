using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;
using System.Linq;
using DG.Tweening;

/// <summary>
/// Manages the screens navigation
/// </summary>
public partial class ScreenManager : MonoBehaviour 
{
    #region Fields
    public IScreen currentScreen;
    public ScreenMainMenu screenMainMenu;
    public ScreenStageSelect screenStageSelect;
    public ScreenStageInfo screenStageInfo;
    public ScreenPlaying screenPlaying;
    public ScreenLevelCompleted screenLevelCompleted;
    public ScreenLevelFail screenLevelFail;
    public ScreenBuyPowerup screenBuyPowerup;
    public ScreenBuyGoldBar screenBuyGoldBar;
    public ScreenUnlockGate screenUnlockGate;
    public ScreenTutorial screenTutorial;
    public ScreenLoading screenLoading;
    public ScreenRoullete screenRoullete;
    public ScreenGraphicsQuality screenGraphicsQuality;
    public ScreenRate screenRate;
    public ScreenCredits screenCredits;
    public ScreenHelp screenHelp;
    public ScreenStageHelp screenStageHelp;
    public ScreenOffers screenOffers;
    public Transform goldbar;
    public UILabel labelGoldbar;
    public Transform buttonWatchVideo;
    public UILabel labelQtyRewardTv;
    public Transform buttonOffers;
    public GameObject notificationOffer;
    public List<Hint> hints;
    public List<IScreen> openScreens = new List<IScreen>();
    private bool loading;
    public bool animating;
    public Color[] colorScores = new Color[3];
    public Color[] outlineColorScores = new Color[3];
    /// <summary>
    /// Pools of button score labels, for animations when a piece is popped
    /// </summary>
    public List<Transform> poolLabels;
    public List<Transform> usingLabels;

    /// <summary>
    /// Says if we are able to pause the game. False when animating, etc
    /// </summary>
    public bool canPause;

    private float screenSizeMultiplier;

    #endregion

    #region Analytics

    public GoogleAnalyticsV4 googleAnalytics;

    #endregion

    #region Screenshot

    public GameObject shareScoreInterface;
    public UILabel labelScoreShare;
    #endregion

    #region Rewarded Video

    public UISprite diamondWatchVideo;

    #endregion

    #region Earn Diamonds 
    public Transform anchorBottomRight;
    public Transform chestDiamonds;
    public AnimationCurve curveEarnDiamonds;
    private int qtyDiamonds;
    #endregion

    #region Singleton

    private static ScreenManager instance;
    public static ScreenManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<ScreenManager>();
            }

            return instance;
        }
    }

    #endregion

    #region Unity Messages

    void Update()
    {
        // When pressing escape, the screen back to the last screen
        if (!loading && Input.GetKeyDown(KeyCode.Escape))
        {
            currentScreen.Back();
        }
    }

    #region Initializer
    float loadDelay;
    void Awake () 
    {
        screenSizeMultiplier = (float)Screen.width / (float)Screen.height / 1.777f;
        // Set the scale of the stage select screen according to the resolution
        screenStageSelect.scaledResolution = screenSizeMultiplier;
	}

    private void LoginServices()
    {
#if UNITY_ANDROID
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
        GooglePlayGames.PlayGamesPlatform.Activate();

        if (!SaveManager.Instance.declinedLogin)
        {
            screenMainMenu.InitSocialPlatform();
        }
#endif
    }
   
    void Start()
    {
        SaveManager.Instance.LoadLocalSave();
        LoginServices();

        if (SaveManager.Instance.syncedWithFacebook)
        {
            ServerManager.Instance.fromLoadingScreen = true;
            if (!SaveManager.Instance.loggedOutFacebook)
            {
                InternetChecker.Instance.Invoke("CheckInternetAndConnectToServer", 2.6f);
            }
            else
            {
                InternetChecker.Instance.CheckInternetAndConnectToServer();
            }
        }

        Invoke("HideLoading", 2);
        canPause = true;

        screenStageInfo.ranking.InstantiatePrefabs();
        screenLevelCompleted.ranking.InstantiatePrefabs();

        labelQtyRewardTv.text = StoreManager.qtyGoldRewarded.ToString();
        screenStageSelect.SetAspect(screenSizeMultiplier);
        screenPlaying.SetAspect(screenSizeMultiplier);

        screenRate.transform.SetScale(screenSizeMultiplier);
        screenBuyGoldBar.transform.SetScale(screenSizeMultiplier);
        screenBuyPowerup.transform.SetScale(screenSizeMultiplier);
        screenLevelFail.transform.SetScale(screenSizeMultiplier);
        screenUnlockGate.transform.SetScale(screenSizeMultiplier);
        screenGraphicsQuality.transform.SetScale(screenSizeMultiplier);
        screenCredits.transform.SetScale(screenSizeMultiplier);
        screenStageInfo.transform.SetScale(screenSizeMultiplier);
        screenLevelCompleted.transform.SetScale(screenSizeMultiplier);
        buttonWatchVideo.parent.SetScale(screenSizeMultiplier);
        goldbar.parent.SetScale(screenSizeMultiplier);
        screenHelp.transform.SetScale(screenSizeMultiplier);
        screenStageHelp.transform.SetScale(screenSizeMultiplier);
        screenOffers.transform.SetScale(screenSizeMultiplier);
        chestDiamonds.parent.SetScale(screenSizeMultiplier);

        if (!GameManager.Instance.creatingStage)
        {
            if (GameManager.Instance.testMode)
            {
                currentScreen = screenPlaying;
                currentScreen.Show();
            }
            else
                currentScreen = screenMainMenu;
        }
	}
    #endregion

    #endregion

    #region Screen Transition

    /// <summary>
    /// Switches to the target screen. But shows a loading screen between transtion
    /// </summary>
    /// <param name="screen">Screen.</param>
    public void ShowWithLoading(IScreen screen,float delay = 0)
    {
        loadDelay = delay;
        if(currentScreen != null)
            StartCoroutine(ShowDelay(screen));
    }

    /// <summary>
    /// Switches to the target screen immeditaly
    /// </summary>
    /// <param name="screen">Screen.</param>
    public void Show(IScreen screen)
    {
        
        foreach (IScreen i in openScreens)
        {
            i.Hide();
        }
        openScreens.Clear();
        
        currentScreen = screen;
        currentScreen.Show();

        openScreens.Add(currentScreen);
    }

    #region IEnumerators

    /// <summary>
    /// Loading screen transition
    /// </summary>
    /// <returns>The delay.</returns>
    /// <param name="screen">Screen.</param>
    IEnumerator ShowDelay(IScreen screen)
    {
        loading = true;

        ScreenLoading.Instance.Show();
        yield return new WaitForSeconds(0.6f);
        foreach (IScreen i in openScreens)
        {
            i.Hide();
        }
        openScreens.Clear();

        currentScreen = screen;
        currentScreen.Show();
        openScreens.Add(currentScreen);

        yield return new WaitForSeconds(0.2f + loadDelay);
        ScreenLoading.Instance.Hide();

        loading = false;
    }

    #endregion

    /// <summary>
    /// Shows the upon.
    /// </summary>
    /// <param name="screen">Screen.</param>
    public void ShowUpon(IScreen screen)
    {
        currentScreen = screen;
        currentScreen.Show();

        openScreens.Add(currentScreen);
    }
             
    /// <summary>
    /// Go back to last open screen
    /// </summary>
    public void Hide()
    {
        currentScreen.Hide();

        openScreens.Remove(currentScreen);

        if(openScreens.Count > 0)
        {
            currentScreen = openScreens[openScreens.Count - 1];
        }
    }

    /// <summary>
    /// Hide the specified screen.
    /// </summary>
    /// <param name="screen">Screen.</param>
    public void Hide(IScreen screen)
    {
        screen.Hide();

        openScreens.Remove(screen);

        if (openScreens.Count > 0)
        {
            currentScreen = openScreens[openScreens.Count - 1];
        }
    }

    /// <summary>
    /// Hides the loading screen. This is called on start.
    /// </summary>
    public void HideLoading()
    {
        screenLoading.textureLogo.DOFade(0, 0.5f);
        Show(screenMainMenu);
        if (SaveManager.Instance.music)
        {
            SoundManager.Play(MusicFiles.Instance.musicMainMenu, true);
            SoundManager.SetCrossDuration(0.05f);
        }

        screenLoading.col.enabled = false;
    }

    public void ConnectionFail()
    {
        ScreenPopup.Instance.ShowPopupOk("ConnectionError","ConnectionFail");
    }
    public void ConnectionFailQuery()
    {
        ScreenPopup.Instance.ShowPopupOk("ConnectionError", "ConnectionFailQuery");
    }
    public void LoginCanceled()
    {    
        if (!ServerManager.Instance.fromLoadingScreen)
            ScreenPopup.Instance.ShowPopupOk("Notice", "LoginCanceled");
    }
    #endregion

    #region Hints

    /// <summary>
    /// Loads a random hint
    /// </summary>
    /// <returns>The hint.</returns>
    public Hint GetHint()
    {

        List<Hint> availableHints = hints.Where(x => x.minimumStage <= SaveManager.Instance.CurrentStage).ToList();
        if (availableHints.Count == 0)
            availableHints = hints;

        Hint hintSelected = availableHints[UnityEngine.Random.Range(0, availableHints.Count)];

        return hintSelected;
    }

    #endregion

    #region Animations

    #region Score Animations

    /// <summary>
    /// Adds the points to the score and floats them up from the hit's stage position on a pooled label
    /// </summary>
    public void AnimateScore(int score, Vector3 position)
    {
        GameManager.Instance.Score += score;
        // With every label in use only the points are added
        if (poolLabels.Count == 0)
            return;

        Transform label = poolLabels[0];
        poolLabels.RemoveAt(0);
        usingLabels.Add(label);
        label.gameObject.SetActive(true);
        label.localPosition = position;

        // Colour by size: obstacle points, a repeated hit, a first hit
        int colorIndex = score >= GameManager.pointsHitTarget ? 2 : (score >= GameManager.pointsHitTargetAgain ? 1 : 0);
        UILabel labelScore = label.GetComponent<UILabel>();
        labelScore.text = score.ToString();
        labelScore.color = colorScores[colorIndex];
        labelScore.effectColor = outlineColorScores[colorIndex];

        // All labels take the same time, so they end in the order EndAnimateScore frees them
        label.DOLocalMove(new Vector3(position.x, position.y + 2f, position.z), 1f).OnComplete(EndAnimateScore);
    }

    void EndAnimateScore()
    {
        poolLabels.Add(usingLabels[0]);
        usingLabels[0].gameObject.SetActive(false);

        usingLabels.RemoveAt(0);
    }
    /// <summary>
    /// When transitioning scene, recyle all the active score animations
    /// </summary>
    public void RecycleUsingLabels()
    {
        while(usingLabels.Count > 0)
        {
            print("RECYCLE");
            poolLabels.Add(usingLabels[0]);
            usingLabels[0].gameObject.SetActive(false);

            usingLabels.RemoveAt(0);
        }
    }
    /// <summary>
    /// Returns all the particles in the playing screen back into the pool
    /// </summary>
    public void RecycleAllScreenPlaying()
    {
        Invoke("DelayRecycle",1);
    }
    void DelayRecycle()
    {
        screenPlaying.spriteDonut.RecycleAll();
        screenPlaying.labelScoreDonuts.RecycleAll();
    }
    #endregion

    #region On clicked
    public void ButtonWatchVideo()
    {
        if(AdsManager.Instance.HasRewardedVideo())
        {
            DisableWatchVideoButton();
            AdsManager.Instance.rewardType = AdsManager.RewardType.Diamonds;
            AdsManager.Instance.ShowRewardedVideo();
        }
        else
        {
            AdsManager.Instance.LoadRewardedVideo();
            ScreenPopup.Instance.ShowPopupOk("Notice","NoVideosAvailable");
        }
    }
    /// <summary>
    /// Offers store showing/hiding
    /// </summary>
    public void ButtonOffers()
    {
        if(!Instance.animating)
        {
            if (!StoreManager.Instance.OfferHasEnded())
            {
                Instance.ShowUpon(Instance.screenOffers);
                
                Instance.screenStageSelect.notificationOffer.SetActive(false);
                Instance.notificationOffer.SetActive(false);
                PlayerPrefs.SetInt("LastOfferOpen", StoreManager.Instance.currentOffer.id);
            }
            else
            {
                InternetChecker.Instance.CheckInternetAndExecuteOnServer("GetStoreInfo", new object[1] {true },true);
            }
        }
    }
    #endregion

    #region Share
    public void SetScreenshotAndShare()
    {
        labelScoreShare.text = GameManager.Instance.Score.ToString();

        shareScoreInterface.SetActive(true);
        screenLevelCompleted.gameObject.SetActive(false);
        screenPlaying.gameObject.SetActive(false);

        instance.buttonWatchVideo.gameObject.SetActive(false);

        instance.buttonOffers.gameObject.SetActive(false);
        StageManager.Instance.LoadObjectsShareScene();
        Time.timeScale = 0;
        GeneralSharing.Instance.OnMediaSharingClick();
    }
    /// <summary>
    /// Changed the scene back to level completed screen
    /// </summary>
    public void EndScreenshot()
    {

        instance.buttonWatchVideo.gameObject.SetActive(true);
        instance.buttonOffers.gameObject.SetActive(true);
        shareScoreInterface.SetActive(false);
        screenLevelCompleted.gameObject.SetActive(true);
        screenPlaying.gameObject.SetActive(true);
        StageManager.Instance.EndShare();
        Time.timeScale = 1;
    }

    #endregion

    #region Diamond earning

    void EndAnimationDiamonds()
    {
        Instance.animating = false;
    }

    #endregion

    #region Animation triggers
    void DisableWatchVideoButton(){ buttonWatchVideo.gameObject.SetActive(false); }
    void DisableOffersButton(){ buttonOffers.gameObject.SetActive(false); }
    void OnEarnDiamondsAnimationEnd(){ EndAnimationDiamonds(); }
    #endregion
    #endregion
}
