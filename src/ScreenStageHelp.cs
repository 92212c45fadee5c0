/*
 * Stage help popup that shows power-ups suited to the current stage, with buttons to buy more of
 * them. While it is shown, GameController and CameraController are disabled so play input stops,
 * and EndHide enables them again once the hide animation ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class ScreenStageHelp : MonoBehaviour, IScreen
{
    public UISprite backgroundMask;
    public Transform content;
    public int secondPowerup;
    public GameObject secondButton;
    public UISprite spriteSecondPowerup;

    public void Show()
    {
        // The first slot is Aim; the second shows the stage's own power-up when it is another one.
        secondPowerup = StageManager.Instance.currentStage.powerupHint;
        // powerupHint indexes this four-name array, so it must be 0 to 3; e.g. 2 shows the Freeze
        // sprite.
        spriteSecondPowerup.spriteName = new string[] { "PowerUp-AIM", "PowerUp-SHIELD", "PowerUp-FREEZE", "PowerUp-MAGIC" }[secondPowerup];
        secondButton.SetActive(secondPowerup != (int)Powerup.AIM);
        GameController.Instance.enabled = false;
        CameraController.Instance.enabled = false;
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

    void EndAnimation()
    {
        ScreenManager.Instance.animating = false;
    }

    void EndHide()
    {
        ScreenManager.Instance.animating = false;
        gameObject.SetActive(false);

        GameController.Instance.enabled = true;
        CameraController.Instance.enabled = true;
    }

    public void ButtonOk()
    {
        // Taps are ignored during a show or hide transition.
        if (ScreenManager.Instance.animating)
            return;
        ScreenManager.Instance.Hide(this);
    }

    /// <summary>
    /// Each button opens the buy screen on its own slot's power-up over this one, without hiding it.
    /// </summary>
    public void ButtonMore1()
    {
        ScreenManager.Instance.screenBuyPowerup.selectedPowerup = (int)Powerup.AIM;
        ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenBuyPowerup);
    }
    public void ButtonMore2()
    {
        ScreenManager.Instance.screenBuyPowerup.selectedPowerup = secondPowerup;
        ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenBuyPowerup);
    }

    public void ButtonClose()
    {
        if (ScreenManager.Instance.animating)
            return;
        ScreenManager.Instance.Hide(this);
    }
}
