public partial class ScreenMainMenu : UnityEngine.MonoBehaviour,IScreen {
    public UIButton buttonConnectToFacebook;
    public UnityEngine.Transform[] optionsButtons;
    public UnityEngine.Transform buttonOptions;
    public UISprite spriteSoundOff;
    public UISprite spriteMusicOff;
    /// <summary>
    /// True while the options buttons are meant to be open; ButtonOptions flips it and
    /// ResetOptionsMenu clears it.
    /// </summary>
    bool optionsOpen;
    public RotateSprite spriteLoading;
    public UISprite spriteLine;
    public UnityEngine.GameObject buttonMoreGames;
    public UnityEngine.Transform background;
    bool hasOpened;
    /// <summary>
    /// Local lock for the options toggle, separate from ScreenManager.animating; ButtonOptions sets
    /// it and AnimatingOff clears it.
    /// </summary>
    bool animating;
    public UITexture uiTextureCrossAd;
    public UnityEngine.GameObject popupCrossAd;

    public void Show(){
        // Only the first Show can offer the cross ad, and not on the first play.
        if(!hasOpened){
            if(!SaveManager.Instance.firstPlay)ShowCrossAd();
            hasOpened = true;
        }
        // The off sprites and the music mute follow the saved settings on every Show.
        spriteMusicOff.enabled = !SaveManager.Instance.music;
        spriteSoundOff.enabled = !SaveManager.Instance.sound;
        gameObject.SetActive(true);
        SoundManager.Instance.mutedMusic = !SaveManager.Instance.music;
    }

    public void Hide(){
        gameObject.SetActive(false);
    }

    public void Back(){
        ScreenPopup.Instance.ShowPopupYesNo(gameObject,"QuitGame","ConfirmExit","Exit");
    }

    void Start(){
        // The line shows only when synced with Facebook and not logged out.
        if(SaveManager.Instance.loggedOutFacebook) spriteLine.enabled = false;
        else if(SaveManager.Instance.syncedWithFacebook) spriteLine.enabled = true;
        else spriteLine.enabled = false;
    }

    public void ButtonPlay(){
        // The options buttons are closed one second later, after the stage map starts loading.
        Invoke("ResetOptionsMenu",1);
        ScreenManager.Instance.screenStageSelect.loadFromMainMenu = true;
        ScreenManager.Instance.ShowWithLoading(ScreenManager.Instance.screenStageSelect,0);
    }

    public void ButtonConnectToFacebook(){
        // Taps are ignored while a connection is already running; the logged-out flag is cleared
        // before connecting.
        if(!ServerManager.Instance.Connecting){
            ScreenPopup.Instance.ShowPopupLoading("Connecting","ConnectingToFacebook");
            ServerManager.Instance.fromLoadingScreen = false;
            SaveManager.Instance.LoggedOutFacebook = false;
            InternetChecker.Instance.CheckInternetAndConnectToServer();
        }
    }

    void AnimatingOff(){
        animating = false;
        if(!optionsOpen){
            for (int i = 0; i < optionsButtons.Length; i++) {
                optionsButtons[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opens or closes the options buttons; on closing, AnimatingOff hides them.
    /// </summary>
    public void ButtonOptions(){
        // Taps within the 0.3 s window return here, so optionsOpen flips only once per window.
        if(animating) return;
        animating = true;
        optionsOpen = !optionsOpen;
        for (int i = 0; i < optionsButtons.Length; i++) {
            // All buttons are activated whether opening or closing; AnimatingOff deactivates them
            // only if the menu ended up closed.
            optionsButtons[i].gameObject.SetActive(true);
        }
        Invoke("AnimatingOff",0.3f);
    }

    public void ButtonHelp(){
        ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenHelp);
    }

    public void ButtonCredits(){
        ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenCredits);
    }

    public void ButtonSound(){
        bool isOn = !SaveManager.Instance.sound;
        SaveManager.Instance.sound = isOn;
        // Volume is exactly 1 or 0, so the int cast stores 1 or 0 under Sound.
        NGUITools.soundVolume = isOn ? 1:0;
        UnityEngine.PlayerPrefs.SetInt("Sound", (int)NGUITools.soundVolume);
        SoundManager.Instance.mutedSFX = !isOn;
        spriteSoundOff.enabled = !isOn ;
    }

    public void ButtonMusic(){
        bool isOn = !SaveManager.Instance.music;
        SaveManager.Instance.music = isOn;
        UnityEngine.PlayerPrefs.SetInt("Music", isOn ? 1:0);
        SoundManager.Instance.mutedMusic=!isOn;
        spriteMusicOff.enabled = !isOn;
        // Turning music on restarts the main menu track; turning it off only mutes it.
        if(isOn){
            SoundManager.Play(MusicFiles.Instance.musicMainMenu,true);
            SoundManager.SetCrossDuration(0.05f);
        }
    }

    public void ButtonGraphics(){
        ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenGraphicsQuality);
    }

    public void ButtonMoreGames(){
    }

    public void ButtonDev(){
        // Jumps the saved progress to stage 59 and reloads the first scene.
        SaveManager.Instance.CurrentStage = 59;
        UnityEngine.Application.LoadLevel(0);
    }

    public void Exit(){
        UnityEngine.Application.Quit();
    }

    void ResetOptionsMenu(){
        optionsOpen = false;
        for (int i = 0; i < optionsButtons.Length; i++) {
            optionsButtons[i].gameObject.SetActive(false);
        }
    }

    #region Facebook
    public void SetSpriteLoading(bool loading){
        spriteLoading.gameObject.SetActive(loading);
        // Both the GameObject and the RotateSprite component follow the flag.
        spriteLoading.enabled = loading;
    }

    /// <summary>
    /// Connected: the line shows and the connect button is turned off.
    /// </summary>
    public void DisableButtonFacebook(){
        spriteLine.enabled = true;
        buttonConnectToFacebook.isEnabled = false;
    }

    /// <summary>
    /// Yes of the disconnect popup: logs out and undoes what connecting showed, on this menu and on
    /// the map.
    /// </summary>
    void ConfirmDisconnectFacebook(){
        Facebook.Unity.FB.LogOut();
        SaveManager.Instance.LoggedOutFacebook = true;
        spriteLine.enabled = false;
        buttonConnectToFacebook.isEnabled = true;
        ScreenManager.Instance.screenStageSelect.buttonInviteFriends.SetActive(false);
        ScreenManager.Instance.screenStageSelect.DeleteFriends();
    }

    void DisableSprite(){
        spriteLoading.enabled = false;
    }

    public void ButtonDisconnectFacebook(){
        // The disconnect question appears only when not logged out and synced; in every other
        // case, this starts a connection instead.
        if(!SaveManager.Instance.loggedOutFacebook){
            if(SaveManager.Instance.syncedWithFacebook){
                ScreenPopup.Instance.ShowPopupYesNo(gameObject,"Notice","MessageDisconnectFacebook","ConfirmDisconnectFacebook");
            }
            else{
                ButtonConnectToFacebook();
            }
        }
        else{
            ButtonConnectToFacebook();
        }
    }

    #endregion

    public void ButtonPage1(){
    }

    public void ButtonPage2(){
    }

    public void ButtonTestInvite(){
        Facebook.Unity.FB.Mobile.AppInvite(new System.Uri("https://fb.me/YOUR_APP_LINK_ID"), 
            new System.Uri("http://game-server.example/images/cwq_invite.jpg"), 
            HandleResult);
    }

    public void ButtonTestInviteSemImagem(){
        // Same invite as ButtonTestInvite, but with no preview image.
        Facebook.Unity.FB.Mobile.AppInvite(new System.Uri("https://fb.me/YOUR_APP_LINK_ID"), 
            null, 
            HandleResult);
    }

    protected void HandleResult(Facebook.Unity.IResult result) {
        if (result == null) {
            return;
        }

        // Some platforms return the empty string instead of null.
        if (!string.IsNullOrEmpty(result.Error)) {
            // Checks go error, then cancel, then raw result; a result with none of these prints
            // nothing.
            print("RESULT: " + result.Error);
        } else if (result.Cancelled) {
            print("RESULT: CANCELED");
        } else if (!string.IsNullOrEmpty(result.RawResult)) {
            print ("RESULT: " + result.RawResult);
        }
    }

    public void SetAspect(float screenSizeMultiplier){
        background.SetScale(screenSizeMultiplier);
    }

    public void InitSocialPlatform(){
        // The outcome is stored as DeclinedLogin, 0 on success and 1 on failure; only success goes
        // on to CheckFirstSocialLogin.
        UnityEngine.Social.localUser.Authenticate((bool success) => {
            if(success){
                UnityEngine.PlayerPrefs.SetInt("DeclinedLogin", 0);
                SaveManager.Instance.CheckFirstSocialLogin();
            }else{
                UnityEngine.PlayerPrefs.SetInt("DeclinedLogin", 1);
            }
        }
        );
    }

    public void ShowInterstitial(){
        // When no interstitial is ready, this call only starts loading one, so a later call is
        // needed to show it.
        if(AdsManager.Instance.HasInterstitial()){
            AdsManager.Instance.ShowInterstitial();
        }
        else{
            AdsManager.Instance.LoadInterstitial();
        }
    }

    public void ShowRewarded(){
        // Same pattern for rewarded video: show it if ready, otherwise load it.
        if(AdsManager.Instance.HasRewardedVideo()){
            AdsManager.Instance.ShowRewardedVideo();
        }
        else{
            AdsManager.Instance.LoadRewardedVideo();
        }
    }

    public void ShowCrossAd(){
        print("SHOW CROSS");
        if(CrossAdsManager.Instance.isFetched){
            print ("SHOW CROSS AD");
            CrossAdsManager.Instance.StartCoroutine(CrossAdsManager.Instance.ReportAdView());
            uiTextureCrossAd.mainTexture = CrossAdsManager.Instance.textureAd;
            popupCrossAd.SetActive(true);
        }
        else{
            // Show calls this before setting hasOpened, so one retry is scheduled 6 s later. By
            // then hasOpened is true, and that retry schedules no more.
            if(!hasOpened)Invoke("ShowCrossAd",6);
        }
    }

    public void ButtonCloseAd(){
        popupCrossAd.SetActive(false);
        // Closing hides the popup and destroys the shown ad texture.
        Destroy(CrossAdsManager.Instance.textureAd);
    }

    public void ButtonClickAd(){
        // The click is reported and the ad closed, which destroys its texture, before the stored
        // URL opens.
        CrossAdsManager.Instance.StartCoroutine(CrossAdsManager.Instance.ReportAdClick());
        ButtonCloseAd();
        UnityEngine.Application.OpenURL(CrossAdsManager.Instance.urlToOpen);
    }
}
