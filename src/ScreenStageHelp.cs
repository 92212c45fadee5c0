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

    /// <summary>
    /// Turns gameplay and camera input back on once the help popup has finished hiding.
    /// </summary>
    void EndHide()
    {
        ScreenManager.Instance.animating = false;
        gameObject.SetActive(false);

        GameController.Instance.enabled = true;
        CameraController.Instance.enabled = true;
    }

    public void ButtonOk()
    {
        if (ScreenManager.Instance.animating)
            return;
        ScreenManager.Instance.Hide(this);
    }

    /// <summary>
    /// Both buttons open the same buy screen over this one, without hiding it.
    /// </summary>
    public void ButtonMore1()
    {
        ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenBuyPowerup);
    }
    public void ButtonMore2()
    {
        ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenBuyPowerup);
    }

    public void ButtonClose()
    {
        if (ScreenManager.Instance.animating)
            return;
        ScreenManager.Instance.Hide(this);
    }
}
