/*
 * Shows a popup comparing the stars the player holds with the stars needed to open the current
 * gate. Show pauses the stage-select animations, fills both labels and animates the popup in. Back
 * and ButtonClose both close it through ScreenManager, and EndHide resumes the animations and
 * deactivates the popup.
 */
using UnityEngine;

public class ScreenUnlockGate : MonoBehaviour, IScreen
{
    public UILabel labelQtyStars;
    public UILabel labelQtyGoal;
    public UISprite backgroundMask;
    public Transform content;

    void Awake()
    {
         
    }

    #region IScreen implementation

    public void Show()
    {
        ScreenManager.Instance.screenStageSelect.PauseAnimations();
        labelQtyStars.text = SaveManager.Instance.totalStars.ToString();
        // GetGateIndex must return a valid index into qtyStarsToUnlockGate, or this throws.
        labelQtyGoal.text = StageManager.Instance.qtyStarsToUnlockGate[StageManager.Instance.GetGateIndex()].ToString();
        ScreenPopup.AnimateShow(gameObject, backgroundMask, content, EndAnimation);
    }

    public void Hide()
    {
        ScreenPopup.AnimateHide(gameObject, backgroundMask, content, EndHide);
    }

    public void Back()
    {
        ButtonClose();
    }

    #endregion

    void EndAnimation()
    {
        ScreenManager.Instance.animating = false;
    }

    void EndHide()
    {
        // Pairs with PauseAnimations in Show, so the stage-select screen moves again only after
        // the popup is fully hidden.
        ScreenManager.Instance.screenStageSelect.PlayAnimations();
        ScreenManager.Instance.animating = false;
        gameObject.SetActive(false);
    }
     
    public void ButtonClose()
    {
        ScreenManager.Instance.Hide(this);
    }
}
