/*
 * Runs the end-of-stage results popup. Show fills score, stage, launch count and ranking from
 * GameManager and StageManager, slides the two panels in from the sides and starts one delayed
 * particle coroutine per won star. Hide slides them back out and sets skipAnimation so pending
 * stars stay quiet. The buttons act only while ScreenManager.animating is false; each hides this
 * screen and starts the next step, deferring stage loads by 0.45 s with Invoke. The animating flag
 * is cleared by the ranking slide's completion in EndAnimationStars or by EndHide, not by EndShow.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public partial class ScreenLevelCompleted : UnityEngine.MonoBehaviour,IScreen {
    public UnityEngine.Transform[] stars;
    public UnityEngine.ParticleSystem[] particlesStars;
    public UILabel labelScore;
    public UILabel labelStageNumber;
    public UILabel qtyLaunches;
    public Ranking ranking;
    public UISprite backgroundMask;

    public UnityEngine.Transform rankingTransform;
    public UnityEngine.Transform stageInfo;
    public UILabel labelStageCleared;
    public UnityEngine.Transform spriteShine;

    public TweenRotation[] tweensRot;
    public TweenAlpha[] tweensAlpha;
    bool animatingStars;
    /// <summary>
    /// Base delay in seconds before the first star particle; each later star adds the same amount
    /// again.
    /// </summary>
    float timePlayParticle = 0.4f;
    bool skipAnimation;

    void Awake(){
        backgroundMask.alpha = 0;
        // Panels start off screen at x = -700 and 700, the same spots Hide returns them to, so
        // each Show slides in from there.
        stageInfo.transform.localPosition = new Vector3(-700,0,0);
        rankingTransform.transform.localPosition = new Vector3(700,0,0);
    }

    /// <summary>
    /// Fills the labels and ranking for the stage just played, then slides the panels in from their
    /// Awake positions. Each won star shows and plays its particle in turn; the end of the slide
    /// clears animating through EndAnimationStars.
    /// </summary>
    public void Show(){
        ScreenPopup.AnimateShow(gameObject,backgroundMask,null,EndShow);
        skipAnimation = false;
        labelScore.text = GameManager.Instance.Score.ToString();
        labelStageNumber.text = string.Format(Localization.Get("StageNumber"),StageManager.Instance.currentStage.number);
        qtyLaunches.text = GameManager.Instance.qtyUsedLaunches.ToString();
        labelStageCleared.text = Localization.Get(GameManager.Instance.newRecord ? "NewRecord" : "StageCleared");
        spriteShine.gameObject.SetActive(GameManager.Instance.stars > 0);
        RefreshRanking();
        for (int i = 0; i < stars.Length; i++) {
            // Only as many stars as were won are shown: with 2 stars, stars 0 and 1 are active,
            // and star 2 is hidden and gets no particle.
            stars[i].gameObject.SetActive(i < GameManager.Instance.stars);
            if(i < GameManager.Instance.stars) StartCoroutine(PlayParticle(i,i*timePlayParticle));
        }
        // SetUpdate(true) lets these DOTween tweens run on unscaled time, so they still move when
        // Time.timeScale is 0.
        stageInfo.DOLocalMove(Vector3.zero,0.3f).SetUpdate(true);
        rankingTransform.DOLocalMove(Vector3.zero,0.3f).SetUpdate(true).OnComplete(EndAnimationStars);
    }

    public void Hide(){
        // An inactive screen returns at once, so a second Hide neither clears the ranking nor
        // recycles again.
        if(!gameObject.activeSelf) return;
        skipAnimation = true;
        ranking.Clear();
        // The stage is left (next, restart or close): the end-of-stage donut count goes back to its pool.
        ScreenManager.Instance.RecycleAllScreenPlaying();
        ScreenPopup.AnimateHide(gameObject,backgroundMask,null,EndHide);
        stageInfo.DOLocalMove(new Vector3(-700,0,0),0.3f).SetUpdate(true);
        rankingTransform.DOLocalMove(new Vector3(700,0,0),0.3f).SetUpdate(true);
    }

    public void Back(){
        ButtonClose();
    }
    void EndHide(){
        ScreenManager.Instance.animating = false;
        gameObject.SetActive(false);
    }
    void EndShow(){
        SaveManager.Instance.CheckShowRateScreen();
    }

    public void RefreshRanking(){
        ranking.SetRanking(StageManager.Instance.currentStage);
    }

    IEnumerator PlayParticle(int index,float delay){
        // With timePlayParticle 0.4 and a delay of i*0.4, stars 0, 1 and 2 play after 0.4, 0.8 and
        // 1.2 seconds.
        yield return new UnityEngine.WaitForSeconds(timePlayParticle+delay);
        if(skipAnimation) yield break;
        particlesStars[index].Play();
        // Pitch rises by 0.2 per star: 1.0, 1.2, 1.4.
        var p = 1 + index*0.2f;
        SoundManager.PlaySFX("star",false,0f,1f,p);
    }

    void EndAnimationStars(){
        animatingStars = false;
        ScreenManager.Instance.animating = false;
    }

    public void ButtonNextLevel(){
        if(!ScreenManager.Instance.animating){
            ScreenManager.Instance.Hide(this);
            // EndStage is scheduled 0.45 s ahead before any branch, so it runs whichever route
            // follows.
            StageManager.Instance.Invoke("EndStage",0.45f);
            if(!StageManager.Instance.PlayingLastAvailableStage()){
                // When the next stage is blocked, all screens are hidden and the stage map opens;
                // the gate is then either unlocked or the map moves to the blocked gate.
                if(StageManager.Instance.NextPlayingStageIsBlocked()){
                    ScreenManager.Instance.Hide();
                    ScreenManager.Instance.ShowWithLoading(ScreenManager.Instance.screenStageSelect,0);
                    if(StageManager.Instance.GateUnlocked()){
                        GameManager.Instance.ExecuteUnlockGate();
                    }
                    else{
                        ScreenManager.Instance.screenStageSelect.GoToBlockedGate();
                    }
                }
                else{
                    GameManager.Instance.restartedStage = false;
                    GameManager.Instance.stageCompleted = false;
                    Invoke("LoadStage",0.45f);
                    ScreenManager.Instance.ShowWithLoading(ScreenManager.Instance.screenPlaying,0.4f);
                }
            }
            else{
                ScreenManager.Instance.ShowWithLoading(ScreenManager.Instance.screenStageSelect,0);
            }
        }
    }

    void LoadStage(){
        GameManager.Instance.qtyRestart = 0;
        ScreenManager.Instance.screenPlaying.buttonNeedHelp.SetLocalPositionX(-250);
        // Plays the stage after the one just cleared; for example, stage 12 leads to stage 13.
        GameManager.Instance.PlayStage(StageManager.Instance.currentStage.number + 1);
    }

    public void ButtonRestart(){
        if(!ScreenManager.Instance.animating){
            ScreenManager.Instance.Hide(this);
            Invoke("RestartCurrentStage",0.45f);
            ScreenManager.Instance.ShowWithLoading(ScreenManager.Instance.screenPlaying,0);
        }
    }

    void RestartCurrentStage(){
        GameManager.Instance.qtyRestart = 0;
        ScreenManager.Instance.screenPlaying.buttonNeedHelp.SetLocalPositionX(-250);
        // Unlike LoadStage, this marks the play as a restart and replays the same stage number.
        GameManager.Instance.restartedStage= true;
        GameManager.Instance.PlayStage(StageManager.Instance.currentStage.number);
    }

    public void ButtonClose(){
        if(!ScreenManager.Instance.animating){
            ScreenManager.Instance.Hide(this);
            StageManager.Instance.Invoke("EndStage",0.45f);

            // From the last unlocked stage, the map's auto opening is switched off and
            // ContinueToNextStage takes over. Otherwise, a pending gate is unlocked before the
            // stage map is shown.
            if(StageManager.Instance.PlayingLastUnlockedStage()){
                ScreenManager.Instance.screenStageSelect.autoOpenStage = false;
                GameManager.Instance.ContinueToNextStage();
            }
            else{
                if(StageManager.Instance.GateUnlocked()){
                    GameManager.Instance.ExecuteUnlockGate();
                }
                ScreenManager.Instance.ShowWithLoading(ScreenManager.Instance.screenStageSelect,0);
            }
        }
    }

    public void ButtonShare(){
        ScreenManager.Instance.SetScreenshotAndShare();
    }

    public void ButtonOffers(){
        if(!ScreenManager.Instance.animating){
            if(!StoreManager.Instance.OfferHasEnded()){//Is in offers time
                ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenOffers);
            }
            else{//Is not in offers time
                InternetChecker.Instance.CheckInternetAndExecuteOnServer("GetStoreInfo",new object[]{true},true);
            }
        }
    }
}
