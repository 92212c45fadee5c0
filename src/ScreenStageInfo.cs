/*
 * Stage details popup opened from stage select. SetScreen reads the selected stage number from
 * ScreenStageSelect, fills in the number, goal, high score and stars, and loads the stage's
 * ranking. ButtonPlay hides the popup and starts the stage behind a loading screen. Stage-select
 * animations pause while the popup is shown and resume in EndHide.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScreenStageInfo : MonoBehaviour, IScreen
{
    public UILabel labelStageNumber, labelGoal, labelHighscore;
    public UISprite[] stars;
    private Stage selectedStage;
    public Ranking ranking;
    public UISprite backgroundMask;
    public Transform rankingTransform, stageInfo;
    public UISprite spriteShine;

    #region Callback methods

    /// <summary>
    /// The panels slide in from -700 and +700 while the mask fades in; Hide sends them back.
    /// </summary>
    public void Show()
    {
        ScreenManager.Instance.screenStageSelect.PauseAnimations();
        ScreenPopup.AnimateShow(gameObject, backgroundMask, null, EndShow);
        SetScreen();
        stageInfo.localPosition = new Vector3(-700, 0, 0);
        rankingTransform.localPosition = new Vector3(700, 0, 0);
        // SetUpdate(true) runs the slides on unscaled time, so they move even when the game's time
        // scale is 0.
        stageInfo.DOLocalMove(Vector3.zero, 0.3f).SetUpdate(true);
        rankingTransform.DOLocalMove(Vector3.zero, 0.3f).SetUpdate(true);
    }

    public void Hide()
    {
        // Without this return, a Hide on an inactive screen would clear the ranking and animate
        // again.
        if (!gameObject.activeSelf)
            return;
        // Returns the ranking rows to their pool before another stage is shown.
        ranking.Clear();
        ScreenPopup.AnimateHide(gameObject, backgroundMask, null, EndHide);
        stageInfo.DOLocalMove(new Vector3(-700, 0, 0), 0.3f).SetUpdate(true);
        rankingTransform.DOLocalMove(new Vector3(700, 0, 0), 0.3f).SetUpdate(true);
    }

    public void Back()
    {
        ButtonClose();
    }

    void EndHide()
    {
        ScreenManager.Instance.screenStageSelect.PlayAnimations();
        gameObject.SetActive(false);
        ScreenManager.Instance.animating = false;
    }

    void EndShow()
    {
        ScreenManager.Instance.animating = false;
        // Returns the stage button that opened the screen to scale 1; switching it off and on runs
        // its components' disable and enable handling again.
        ScreenManager.Instance.screenStageSelect.lastButtonStageClicked.gameObject.SetActive(false);
        ScreenManager.Instance.screenStageSelect.lastButtonStageClicked.localScale = Vector3.one;
        ScreenManager.Instance.screenStageSelect.lastButtonStageClicked.gameObject.SetActive(true);
    }
    #endregion

    public void SetScreen()
    {
        selectedStage = StageManager.Instance.GetStage(ScreenManager.Instance.screenStageSelect.selectedStageNumber);
        // The localized format receives the stage number; the goal text key is "GoalMode" followed
        // by the stage type.
        labelStageNumber.text = string.Format(Localization.Get("StageNumber"), selectedStage.number);
        labelGoal.text = Localization.Get("GoalMode" + selectedStage.stageType);
        labelHighscore.text = selectedStage.Score.ToString();

        ranking.SetRanking(selectedStage);

        SetStars();
    }

    public void RefreshRanking()
    {
        ranking.SetRanking(selectedStage);
    }

    void SetStars()
    {
        int qtyStar = selectedStage.stars;

        // The shine shows with at least one star; e.g. 2 stars enable stars[0] and stars[1] and
        // disable stars[2].
        spriteShine.enabled = !(qtyStar == 0);
        for (int i = 0; i < qtyStar; i++)
        {
            stars[i].enabled = true;
        }

        for (int i = qtyStar; i < 3; i++)
        {
            stars[i].enabled = false;
        }
    }

    public void ButtonPlay()
    {
        ScreenManager.Instance.Hide(this);
        GameManager.Instance.restartedStage = false;
        GameManager.Instance.stageCompleted = false;
        // LoadStage runs 0.3 s after the press, behind the loading screen opened on the next line.
        Invoke("LoadStage", 0.3f);
        ScreenManager.Instance.ShowWithLoading(ScreenManager.Instance.screenPlaying, 0.25f);
    }

    void LoadStage()
    {
        GameManager.Instance.qtyRestart = 0;
        // The help button starts at x -250 on every stage launched from here.
        ScreenManager.Instance.screenPlaying.buttonNeedHelp.SetLocalPositionX(-250);
        
        GameManager.Instance.PlayStage(ScreenManager.Instance.screenStageSelect.selectedStageNumber);
    }


    public void ButtonClose()
    {
        if (ScreenManager.Instance.animating)
            return;
        ScreenManager.Instance.Hide(this);
    }
}
