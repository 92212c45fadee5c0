/*
 * Runs the stage-select map screen: it places a player marker 360 units above the pin of a stage,
 * scrolls the NGUI scroll view toward that marker with SpringPanel, and after a clear walks the
 * marker to the next pin with a DOTween move. GoToNextStage, AnimateNextStage and
 * EndNextStageAnimation share currentStageButton, nextStageButton, currentStageNumber and the
 * animating flag, and they must run in that order. While the flag is set, most button handlers do
 * nothing. Gates sit at the stage positions StageManager reports, and methods here set their
 * labels, sprites, colliders and unlock animation. The rest sends taps to other screens, the
 * social UIs and the lives and gold counters.
 */
using UnityEngine;
using System;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;using DG.Tweening;
using Facebook.Unity;
using System.Collections.Generic;

public class ScreenStageSelect : MonoBehaviour, IScreen {
    public GameObject buttonInviteFriends;
    public GameObject buttonRequests;
    public GameObject buttonRoullete;
    public Transform player;
    public Transform selectStageButtons;
    public Transform paths;
    public UILabel labelQtyLives;
    public UILabel labelTimeNextLive;
    public UILabel labelQtyGoldbar;
    public UILabel labelQtyStars;
    public UIButton buttonAddLives;
    /// <summary>
    /// Pin transforms are found with FindChild on the stage number as text, so children of
    /// selectStageButtons must be named "1", "2" and so on.
    /// </summary>
    Transform currentStageButton;
    Transform nextStageButton;
    /// <summary>
    /// Set by the ButtonSelectStage handler to the NGUI button that was tapped.
    /// </summary>
    [HideInInspector] public Transform lastButtonStageClicked;
    public int selectedStageNumber;
    ButtonSelectStage currentButton;
    /// <summary>
    /// Captured before the walk starts, so the tween's completion restores the pin numbered this
    /// value plus one.
    /// </summary>
    int currentStageNumber;
    /// <summary>
    /// When true, the stage info screen opens 0.5 seconds after a walk ends. It is not cleared
    /// anywhere in this class.
    /// </summary>
    public bool autoOpenStage;
    public Gate[] gates;
    public Transform mapElements;
    public GameObject friendPrefab;
    public GameObject friendsMap;
    public UITexture playerTexture;
    public Transform mapAnchor;
    public Transform anchorBottomLeft;
    public Transform anchorBottomRight;
    public Transform anchorTopRight;
    /// <summary>
    /// Set while the marker walks to the next pin. Most tap handlers check it and ignore taps while
    /// it is set.
    /// </summary>
    public bool animating = false;
    float aspect;
    public GameObject scrollViewObject;
    public UIPanel panel;
    public UIScrollView scrollView;

    public Transform decorationsAnimated;
    UITweener[] tweens;

    public TweenPosition tweenPositionCloud;
    public TweenScale tweenScaleCloud;

    public TweenPosition tweenPositionWater;

    public GameObject notificationRoullete;
    public GameObject notificationOffer;

    /// <summary>
    /// Multiplies every scroll offset handed to SpringPanel, so map positions follow the current UI
    /// scale.
    /// </summary>
    public float scaledResolution;
    public bool loadFromMainMenu = false;

    public GameObject buttonOffers;

    /// <summary>
    /// Set true when a pin is tapped and cleared when the scroll view stops moving.
    /// </summary>
    bool cantPlay = false;
    /// <summary>
    /// One-shot request read by Show. SetMapPositionCurrentStage clears it.
    /// </summary>
    public bool setMapCurrentStage = false;
    bool showAdAfterNextLevel;

    /// <summary>
    /// Hooks the scroll view events and fills each gate's star label. qtyStarsToUnlockGate needs at
    /// least gates.Length entries, or the loop indexes past its end.
    /// </summary>
    void Awake() {
        scrollView.onDragStarted += OnDragStarted;
        scrollView.onStoppedMoving += OnStoppedMoving;
        // Passing true also collects tweeners on inactive children, so they can be switched later.
        tweens = decorationsAnimated.GetComponentsInChildren<UITweener> (true);

        int i;
        for (i = 0; i < gates.Length; i++) {
            gates[i].labelQtyStars.text = StageManager.Instance.qtyStarsToUnlockGate[i].ToString ();
        }
    }

    public void EnableTweens () {
        for (int i = 0; i < tweens.Length; i++)
            tweens [i].enabled = true;
        tweenPositionCloud.enabled = true;
        tweenScaleCloud.enabled = true;
        tweenPositionWater.enabled = true;
    }

    public void DisableTweens () {
        for (int i = 0; i < tweens.Length; i++)
            tweens [i].enabled = false;
        tweenPositionCloud.enabled = false;
        tweenScaleCloud.enabled = false;
        tweenPositionWater.enabled = false;
    }
    void OnDragStarted () {
    }
    void OnStoppedMoving () {
        cantPlay = false;
    }

    /// <summary>
    /// Does nothing while the screen is inactive. Otherwise it marks the panel's widgets as static
    /// and stops every decoration tween.
    /// </summary>
    public void PauseAnimations () {
        if (gameObject.activeSelf) {
            panel.widgetsAreStatic = true;
            DisableTweens ();
        }
    }

    public void PlayAnimations () {
        if (gameObject.activeSelf) {
            panel.widgetsAreStatic = false;
            EnableTweens ();
        }
    }

    /// <summary>
    /// Example: a multiplier of 0.8 scales the map anchor and the three corner anchors to 0.8, and
    /// stores 0.8 so later scroll offsets shrink by the same factor.
    /// </summary>
    public void SetAspect (float screenSizeMultiplier) {
        mapAnchor.localScale = new Vector3 (screenSizeMultiplier, screenSizeMultiplier, 1f);
        anchorBottomLeft.SetScale (screenSizeMultiplier);
        anchorBottomRight.SetScale (screenSizeMultiplier);
        anchorTopRight.SetScale (screenSizeMultiplier);
        scaledResolution = screenSizeMultiplier;
    }

    /// <summary>
    /// Snaps the map to the marker first. If setMapCurrentStage is set, a spring toward the next
    /// stage's pin then replaces that target.
    /// </summary>
    public void Show () {
        SetMapPositionInstantly ();

        if (setMapCurrentStage) {
            SetMapPositionCurrentStage ();
        }

        if (DailySpinManager.Instance.CanSpin () || DailySpinManager.Instance.canGetAnotherSpin) {
            notificationRoullete.SetActive (true);
        }

        // Music restarts only when the screen is not opened from the main menu. It crossfades over
        // 2 seconds to the menu track at its stored time, then sets the crossfade back to 0.05 for
        // later plays.
        if (!loadFromMainMenu) {
            if (SaveManager.Instance.music) {
                SoundManager.SetCrossDuration (2f);
                SoundManager.Play (MusicFiles.Instance.musicMainMenu, true, null);
                SoundManager.GetCurrentAudioSource ().time = MusicFiles.Instance.musicMenuTime;
                SoundManager.SetCrossDuration (0.05f);
            }
        }

        // Entry from the main menu counts only once, so the next Show plays the music again.
        if (loadFromMainMenu)
            loadFromMainMenu = false;
        

        ScreenManager.Instance.screenPlaying.Hide ();
        gameObject.SetActive (true);
        if (SaveManager.Instance.CanShowAds ()) {
            // Invoke looks the method up by name, so renaming ShowAds breaks the call without any
            // compile error.
            Invoke ("ShowAds", 1f);
        }
        SaveManager.Instance.qtyShowMap++;
        ScreenManager.Instance.googleAnalytics.LogScreen ("Stage Select");
    }

    public void Hide () {
        gameObject.SetActive (false);
    }

    public void Back () {
        ButtonBackToMenu ();
    }

    void Start () {

    }

    void ShowAds () {
    }

    /// <summary>
    /// Expects one pin named 1 to N for each of the N stages. A missing child makes FindChild
    /// return null and throws.
    /// </summary>
    public void SetScreen () {

        int i;
        for (i = 0; i < StageManager.Instance.stages.Count; i++) {
            selectStageButtons.FindChild ((i + 1).ToString ()).GetComponent <ButtonSelectStage> ().SetButton (i + 1);
        }
    }

    /// <summary>
    /// Creates at most 30 markers. With 45 friends, only the first 30 in the list appear. Each
    /// marker goes beside the pin of that friend's current stage.
    /// </summary>
    public void SetFriends(List<FriendCurrentStage> friendsCurrentStage) {
        for (int i = 0; i < Mathf.Clamp(friendsCurrentStage.Count, 0, 30); i++) {
        
            GameObject friend = NGUITools.AddChild (friendsMap.gameObject, friendPrefab);
            friend.transform.localPosition = Extensions.GetLocalPositionCustomXY(selectStageButtons.FindChild(friendsCurrentStage[i].currentStage.ToString()), 90f, 290f);
            friend.GetComponent<FriendMap>().Initialize(friendsCurrentStage[i]);
            friend.SetActive(true);
        }

    }

    /// <summary>
    /// Always takes child 0 and reads childCount again, so the loop ends only if each destroyed
    /// child leaves the parent at once.
    /// </summary>
    public void DeleteFriends() {
        while (friendsMap.transform.childCount > 0) {
            NGUITools.Destroy (friendsMap.transform.GetChild (0).gameObject);
        }
    }

    /// <summary>
    /// Clamps the saved stage into 1 to stage count. With 50 stages, a saved 0 becomes 1 and a
    /// saved 55 becomes 50. The local variable hides the field, which is left unchanged here.
    /// </summary>
    public void SetCurrentStage () {
        int currentStageNumber = Mathf.Clamp (SaveManager.Instance.CurrentStage, 1, StageManager.Instance.stages.Count);

        currentStageButton = selectStageButtons.FindChild (currentStageNumber.ToString ());
        player.transform.SetLocalPositionXY (currentStageButton.localPosition.x, currentStageButton.localPosition.y + 360f);

        SetMapPositionInstantly ();
    }

    /// <summary>
    /// Target y is -(marker y - 225) × scale. A marker at y 1000 with scale 1 gives -775. Strength
    /// 50 reaches the target much faster than the 8 used by SetMapPosition.
    /// </summary>
    public void SetMapPositionInstantly () {
        SpringPanel.Begin (scrollViewObject, new Vector3(0f, -(player.localPosition.y - 225f) * scaledResolution, 0f), 50f);
    }

    public void SetMapPosition () {
        SpringPanel.Begin (scrollViewObject, new Vector3(0f, -(player.localPosition.y - 225f) * scaledResolution, 0f), 8f);
    }

    /// <summary>
    /// Looks at the pin after currentStage, clamped to the last stage, and scrolls only from stage
    /// 4 up. With currentStage 5, it springs to -(pin 6 y + 50) × scale. The first three pins keep
    /// the position set by Show.
    /// </summary>
    public void SetMapPositionCurrentStage () {
        setMapCurrentStage = false;
        int stageNumber = Mathf.Clamp (StageManager.Instance.currentStage.number + 1, 1, StageManager.Instance.stages.Count);

        Transform shownStageButton = selectStageButtons.FindChild (stageNumber.ToString ());
        if (stageNumber >= 4) {
            SpringPanel.Begin (scrollViewObject, new Vector3(0f, -(shownStageButton.localPosition.y + 50f) * scaledResolution, 0f), 8f);
            print ("SET MAP POSITION CUR STAGE: " + -(player.localPosition.y - 150f) * scaledResolution);
        }
    }

    /// <summary>
    /// Uses currentStageButton, which must already be set by SetCurrentStage or a walk. After 2
    /// seconds it shows the unlock-gate screen and turns the gate's collider and star back on.
    /// </summary>
    public void GoToBlockedGate () {
        player.transform.SetLocalPositionXY (currentStageButton.localPosition.x, currentStageButton.localPosition.y + 360f);
        
        SetMapPositionInstantly ();

        Invoke ("EnableScreenStageBlocked", 2f);
    }

    void EnableScreenStageBlocked () {
        ScreenManager.Instance.ShowUpon (ScreenManager.Instance.screenUnlockGate);
        EnableCurrentGate ();
    }

    /// <summary>
    /// positionLevelsBlocked holds the stage number of a gate, and the stages list is 0-based. A
    /// gate at 20 makes stages[19] current, puts the marker on pin 20, plays the gate unlock after
    /// 0.5 seconds and then walks to pin 21.
    /// </summary>
    public void UnlockNextGate () {
        Gate currentGate = gates [StageManager.Instance.GetGateIndex ()];
        int currentGatePosition = StageManager.Instance.positionLevelsBlocked [StageManager.Instance.GetGateIndex ()];
        StageManager.Instance.currentStage = StageManager.Instance.stages[currentGatePosition - 1];
        Transform gateStageButton = selectStageButtons.FindChild (currentGatePosition.ToString ());

        player.transform.SetLocalPositionXY (gateStageButton.localPosition.x, gateStageButton.localPosition.y + 360f);
        SetMapPositionInstantly ();

        currentGate.Invoke ("AnimateUnlock", .5f);

        // Makes the stage info screen open on its own once the walk past the gate ends.
        ScreenManager.Instance.screenStageSelect.autoOpenStage = true;

        GoToNextStage ();
    }

    /// <summary>
    /// Does nothing on the last stage. Dragging stays off from here until EndNextStageAnimation
    /// turns the scroll view back on.
    /// </summary>
    public void GoToNextStage (bool animateMap = true) {
        if (StageManager.Instance.currentStage.number < StageManager.Instance.stages.Count) {
            scrollView.enabled = false;
            currentStageButton = selectStageButtons.FindChild (StageManager.Instance.currentStage.number.ToString ());
            nextStageButton = selectStageButtons.FindChild ((StageManager.Instance.currentStage.number + 1).ToString ());

            ButtonSelectStage button = nextStageButton.GetComponent <ButtonSelectStage> ();

            if (button.isEnabled) {
                // Example: "pin" becomes "pin-disabled". This greys the target pin during the
                // walk, and SetButton in the tween's completion resets it.
                button.buttonSprite.spriteName = button.buttonSprite.spriteName + "-disabled";
                button.button.normalSprite = button.buttonSprite.spriteName;
            }

            SetPlayerPosition ();
            currentStageNumber = StageManager.Instance.currentStage.number;
            if (animateMap) {
                animating = true;

                // The walk begins 1.3 seconds after the marker is placed on the current pin.
                Invoke ("AnimateNextStage", 1.3f);
            }
        }
    }

    /// <summary>
    /// Runs only when the played stage is at most one below saved progress. With saved stage 8,
    /// playing 7 gives 8 &gt;= 8 and runs, while playing 5 gives 6 &lt; 8 and is skipped.
    /// currentStageButton must already be set, or the star update throws.
    /// </summary>
    public void UnlockNextStageAndUpdatePlayerPosition () {
        if (StageManager.Instance.currentStage.number + 1 >= SaveManager.Instance.CurrentStage) {
            if (StageManager.Instance.currentStage.number < StageManager.Instance.stages.Count) {
                nextStageButton = selectStageButtons.FindChild ((StageManager.Instance.currentStage.number + 1).ToString ());
            }
                
            currentStageButton.GetComponent <ButtonSelectStage> ().SetStars (StageManager.Instance.currentStage.stars);

            currentStageButton = selectStageButtons.FindChild (StageManager.Instance.currentStage.number.ToString ());

            if (StageManager.Instance.currentStage.number < StageManager.Instance.stages.Count) {
                nextStageButton.GetComponent <ButtonSelectStage> ().SetButton (StageManager.Instance.currentStage.number + 1);
                nextStageButton = selectStageButtons.FindChild ((StageManager.Instance.currentStage.number + 1).ToString ());
                // Moves the marker straight to the next pin with no tween and no map scroll.
                player.transform.SetLocalPositionXY (nextStageButton.localPosition.x, nextStageButton.localPosition.y + 360f);
            }

            SaveManager.Instance.ReportCurrentStage ();
            currentStageNumber = StageManager.Instance.currentStage.number;
        }
    }

    public void SetSelectStageButtonStars (Stage stage, int stars) {
        selectStageButtons.FindChild (stage.number.ToString ()).GetComponent <ButtonSelectStage> ().SetStars (stars);
    }

    void SetPlayerPosition () {
        // Every marker placement uses the same +360 y offset from the pin, so snapped and tweened
        // positions match.
        player.transform.SetLocalPositionXY (currentStageButton.localPosition.x, currentStageButton.localPosition.y + 360f);
    }

    /// <summary>
    /// Walks the marker to the next pin with the map following it, gives that pin its own sprite
    /// back and ends the move.
    /// </summary>
    void AnimateNextStage () {
        // The one-second tween calls SetMapPosition on every update, so the spring target follows
        // the marker and the map scrolls along with it.
        player.DOLocalMove (new Vector3 (nextStageButton.localPosition.x, nextStageButton.localPosition.y + 360f, player.localPosition.z), 1f).OnUpdate (SetMapPosition).OnComplete (() => {
            nextStageButton.GetComponent <ButtonSelectStage> ().SetButton (currentStageNumber + 1);
            EnableNextStage ();
        });
    }

    void EnableNextStage () {
        EndNextStageAnimation ();
    }

    /// <summary>
    /// Moves the pair forward: the pin just reached becomes current and the one after it becomes
    /// next. After reaching 6 of 10, current is 6 and next is 7. On the last stage, next keeps its
    /// old value.
    /// </summary>
    void EndNextStageAnimation () {
        selectedStageNumber = nextStageButton.GetComponent <ButtonSelectStage> ().stageNumber;

        currentStageButton = selectStageButtons.FindChild (selectedStageNumber.ToString ());

        if (selectedStageNumber < StageManager.Instance.stages.Count) {
            nextStageButton = selectStageButtons.FindChild ((selectedStageNumber + 1).ToString ());
        }

        if (autoOpenStage) {
            Invoke ("OpenStageInfoScreen", .5f);
        }

        scrollView.enabled = true;
        animating = false;

        if (showAdAfterNextLevel) {
            Invoke ("ShowAdAfterNextLevel", 1.2f);
        }
    }

    void ShowAdAfterNextLevel () {
        showAdAfterNextLevel = false;
    }

    void OpenStageInfoScreen () {
       ScreenManager.Instance.ShowUpon (ScreenManager.Instance.screenStageInfo);
    }

    /// <summary>
    /// Ignores taps while this map or the screen manager is animating. UIButton.current is the NGUI
    /// button whose event is being handled, and its stage number is stored for the stage info
    /// screen.
    /// </summary>
    public void ButtonSelectStage () {
        if (!animating && !ScreenManager.Instance.animating) {
            lastButtonStageClicked = UIButton.current.transform;

            selectedStageNumber = UIButton.current.GetComponent <ButtonSelectStage> ().stageNumber;

            ScreenManager.Instance.ShowUpon (ScreenManager.Instance.screenStageInfo);
            cantPlay = true;
        }
    }

    public void ButtonBackToMenu () {
        if (!animating) {
            ScreenManager.Instance.ShowWithLoading (ScreenManager.Instance.screenMainMenu, 0f);
        }
    }

    public void ButtonInviteFriends () {
        // Sends the invite only when logged in, and passes the result to FacebookManager.
        if (!animating && FB.IsLoggedIn) {
            FB.Mobile.AppInvite (new System.Uri ("https://fb.me/APP_LINK_ID"),
                new System.Uri ("http://fennotixserver.example/images/cwq_invite.jpg"),
                FacebookManager.Instance.HandleResult);
        }
    }

    public void ButtonRequests () {
    }

    /// <summary>
    /// Hides the roulette notification dot before opening the roulette screen.
    /// </summary>
    public void ButtonRoullete () {
        if (!ScreenManager.Instance.animating && !animating) {
            notificationRoullete.SetActive (false);
            ScreenManager.Instance.ShowUpon (ScreenManager.Instance.screenRoullete);
        }
    }

    public void ButtonChartboost  ()
    {
    }

    public void ButtonStage1 () {
        StageManager.Instance.LoadStage (1);
    }

    public void ButtonStage2 () {
        StageManager.Instance.LoadStage (2);
    }

    public void ButtonStage3 () {
        StageManager.Instance.LoadStage (3);
    }

    public void ButtonChangeShader () {
        ShaderTest.Instance.ChangeShader ();
    }

    /// <summary>
    /// If StageManager reports the gate as already unlocked, the unlock runs at once. Otherwise the
    /// unlock-gate screen opens.
    /// </summary>
    public void ButtonGate () {
        if (StageManager.Instance.GateUnlocked ()) {
            GameManager.Instance.ExecuteUnlockGate ();
        } else {
            ScreenManager.Instance.ShowUpon (ScreenManager.Instance.screenUnlockGate);
        }
    }

    public void ButtonAddGoldbars () {
        if (!ScreenManager.Instance.animating && !animating) {
            ScreenManager.Instance.ShowUpon (ScreenManager.Instance.screenBuyGoldBar);
        }
    }

    public void ButtonAddLives () {
    }

    /// <summary>
    /// These gate methods index gates with StageManager's current gate index, so gates must have an
    /// entry for it.
    /// </summary>
    public void SetCurrentGate () {
        Gate currentGate = gates [StageManager.Instance.GetGateIndex ()];
        currentGate.Initialize ();
        currentGate.star.gameObject.SetActive (true);
    }

    public void DisableCurrentGate () {
        Gate currentGate = gates [StageManager.Instance.GetGateIndex ()];
        currentGate.GetComponent<Collider>().enabled = false;
    }

    public void EnableCurrentGate () {
        Gate currentGate = gates [StageManager.Instance.GetGateIndex ()];
        currentGate.GetComponent<Collider>().enabled = true;
        currentGate.star.gameObject.SetActive (true);
    }

    public void UpdateGoldbar (decimal qtyGoldbars) {
        labelQtyGoldbar.text = qtyGoldbars.ToString ();
    }

    /// <summary>
    /// At 5 or more lives, the timer label shows the localized "Full". Below that, this method
    /// leaves the label unchanged.
    /// </summary>
    public void UpdateLives (int qtyLives) {
        labelQtyLives.text = qtyLives.ToString ();
        if (qtyLives >= 5) {
            labelTimeNextLive.text = Localization.Get ("Full");
        }
    }

    /// <summary>
    /// A gate counts as passed only when the saved stage is above its position. With a gate at 20,
    /// saved stage 21 shows the unlocked fence and hides the star, while saved stage 20 leaves the
    /// gate as it was. Gates are never locked again here.
    /// </summary>
    public void SetSpriteGates () {
        for (int i = 0; i < gates.Length; i++) {
            if (SaveManager.Instance.CurrentStage > StageManager.Instance.positionLevelsBlocked [i]) {
                gates [i].spriteGate.spriteName = "fence-unlocked";
                gates [i].star.gameObject.SetActive (false);
            }
        }
    }

    public Transform[] socialButtons;
    public Transform buttonSocial;

    bool animatingSocial = false;

    bool socialPopupOpen = false;

    /// <summary>
    /// Clears the social animation flag and hides every social button unless socialOpen is set.
    /// </summary>
    void AnimatingOff () {
        animatingSocial = false;
        if (!socialOpen) {
            for (int i = 0; i < socialButtons.Length; i++) {
                socialButtons [i].gameObject.SetActive (false);
            }
        }
    }

    /// <summary>
    /// If Play Games is already signed in, the achievements UI opens at once. Otherwise it signs in
    /// first: success runs the first-login check, opens the UI and stores DeclinedLogin as 0, and
    /// failure stores 1.
    /// </summary>
    public void ButtonAchievement () {
        if (PlayGamesPlatform.Instance.IsAuthenticated ()) {
            UnityEngine.Social.ShowAchievementsUI ();
        } else {
            UnityEngine.Social.localUser.Authenticate ((bool success) => {
                if (success) {
                    SaveManager.Instance.CheckFirstSocialLogin ();
                    UnityEngine.Social.ShowAchievementsUI ();
                    PlayerPrefs.SetInt ("DeclinedLogin", 0);
                } else {
                    PlayerPrefs.SetInt ("DeclinedLogin", 1);
                }
            });
        }
    }

    /// <summary>
    /// Same sign-in flow as ButtonAchievement, but it opens the leaderboard UI.
    /// </summary>
    public void ButtonLeaderboard () {
        if (PlayGamesPlatform.Instance.IsAuthenticated ()) {
            UnityEngine.Social.ShowLeaderboardUI ();
        } else {
            UnityEngine.Social.localUser.Authenticate ((bool success) => {
                if (success) {
                    SaveManager.Instance.CheckFirstSocialLogin ();
                    UnityEngine.Social.ShowLeaderboardUI ();
                    PlayerPrefs.SetInt ("DeclinedLogin", 0);
                } else {
                    PlayerPrefs.SetInt ("DeclinedLogin", 1);
                }
            });
        }
    }

    public void ButtonCloseSocialPopup () {
        CloseSocialPopup ();
    }

    void OpenSocialPopup () {
    }

    void CloseSocialPopup () {
    }

    /// <summary>
    /// While the offer runs, this opens the offers screen, clears both offer notification dots and
    /// stores the offer id under "LastOfferOpen". Once the offer has ended, it asks the server for
    /// fresh store info instead.
    /// </summary>
    public void ButtonOffers () {
        if (!ScreenManager.Instance.animating) {
            if (!StoreManager.Instance.OfferHasEnded ()) {
                ScreenManager.Instance.ShowUpon (ScreenManager.Instance.screenOffers);
                ScreenManager.Instance.screenStageSelect.notificationOffer.SetActive (false);
                ScreenManager.Instance.notificationOffer.SetActive (false);
                PlayerPrefs.SetInt ("LastOfferOpen", StoreManager.Instance.currentOffer.id);
            } else {
                InternetChecker.Instance.CheckInternetAndExecuteOnServer ("GetStoreInfo", new object[] { true }, true);
            }
        }
    }

    /// <summary>
    /// Read by AnimatingOff to decide whether the social buttons stay visible.
    /// </summary>
    bool socialOpen = false;

}
