/*
 * Runs a stage's tutorial popup. ShowTutorial freezes the game and camera controllers, blocks
 * pausing, and loads the tutorial's image and localized text. After 1.3 seconds ShowDelay opens
 * the popup through ScreenManager and lights a power-up hand. ButtonOk, also reached through Back,
 * closes the popup and then decides per tutorialIndex which hand to show or schedule and whether
 * play stays frozen. DisableHand later fades out the hand that matches tutorialIndex, which is the
 * state all three methods share.
 */
using UnityEngine;
using DG.Tweening;

public class ScreenTutorial : MonoBehaviour, IScreen
{
    public Texture2D[] texturesTutorial;
    public UITexture uiTextureTutorial;
    public UILabel labelDescription;
    public UISprite backgroundMask;
    public Transform tutorialParent;

    /// <summary>
    /// -1 means the current stage has no tutorial, and DisableHand does nothing while it stays -1.
    /// </summary>
    public int tutorialIndex = -1;

    public void Show()
    {
        ScreenPopup.AnimateShow(gameObject, backgroundMask, tutorialParent, EndAnimation);
    }

    public void Hide()
    {
        ScreenPopup.AnimateHide(gameObject, backgroundMask, tutorialParent, EndHide);
    }

    public void Back()
    {
        ButtonOk();
    }

    void EndAnimation()
    {
        ScreenManager.Instance.animating = false;
    }

    void EndHide()
    {
        ScreenManager.Instance.animating = false;
        gameObject.SetActive(false);
    }

    public void ShowTutorial(int index)
    {
        ScreenManager.Instance.canPause = false;

        // Drops a pending ShowDelay, so two calls within 1.3 seconds open the popup once, for the
        // last index given.
        CancelInvoke("ShowDelay");

        CameraController.Instance.enabled = false;
        GameController.Instance.enabled = false;
        // The index must be within texturesTutorial, or this throws.
        uiTextureTutorial.mainTexture = texturesTutorial[index];
        uiTextureTutorial.MakePixelPerfect();

        // The scale is set after MakePixelPerfect, so it shrinks the native size: to 80% for index
        // 4 and to 90% for every other index.
        if(index == 4)
        {
            uiTextureTutorial.cachedTransform.localScale = new Vector2(0.8f, 0.8f);
        }
        else
        {
            uiTextureTutorial.cachedTransform.localScale = new Vector2(0.9f, 0.9f);
        }

        // The localization key is built from the index, so index 3 reads "Tutorial3".
        labelDescription.text = Localization.Get("Tutorial" + index);

        tutorialIndex = index;
         
        Invoke("ShowDelay", 1.3f);
    }

    void ShowDelay()
    { 
        ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenTutorial);
        // Index 0 skips this. Index 1 maps to hand 0, and 4, 5 and 6 subtract 3 to reach hands 1,
        // 2 and 3, the same slots that ButtonOk and DisableHand use.
        if (tutorialIndex > 0)
        {
            // The hand at the power-up button; OK only schedules its fade.
            UISprite hand = ScreenManager.Instance.screenPlaying.tutorialHandsPowerup[tutorialIndex == 1 ? 0 : tutorialIndex - 3];
            hand.gameObject.SetActive(true);
            hand.alpha = 1;
        }
    }

    public void ButtonOk()
    {
        // Everything is re-enabled first, and then the switch turns parts back off for particular
        // tutorials. Indices without a case, such as 2 and 3, keep everything enabled.
        ScreenManager.Instance.Hide(this);
        ScreenManager.Instance.canPause = true; 
        GameController.Instance.enabled = true;
        CameraController.Instance.enabled = true;

        switch (tutorialIndex)
        {
            case 0:
                // For index 0 the game controller stays on but the camera stays off while the hand
                // fades in over 0.15 seconds.
                CameraController.Instance.enabled = false;
                ScreenManager.Instance.screenPlaying.spriteTutorialHand.gameObject.SetActive(true);
                ScreenManager.Instance.screenPlaying.spriteTutorialHand.DOFade(1, .15f);
                break;
			case 1:
				// Passes the hand's timed hide to its Disable component instead of hiding the hand
				// at once.
				ScreenManager.Instance.screenPlaying.tutorialHandsPowerup[0].GetComponent<Disable>().Hide(8);

				// On this stage the controllers and pausing go back off, so play stays frozen
				// after the popup closes. Cases 4, 5 and 6 repeat this on stages 28, 5 and 7.
				if (SaveManager.Instance.CurrentStage == 2) 
				{
					GameController.Instance.enabled = false;
					CameraController.Instance.enabled = false;
					ScreenManager.Instance.canPause = false;
				}
				break;
			case 4:
				ScreenManager.Instance.screenPlaying.tutorialHandsPowerup[1].GetComponent<Disable>().Hide(8);

				if (SaveManager.Instance.CurrentStage == 28) 
				{
					GameController.Instance.enabled = false;
					CameraController.Instance.enabled = false;
					ScreenManager.Instance.canPause = false;
				}
                break;
			case 5:
				ScreenManager.Instance.screenPlaying.tutorialHandsPowerup[2].GetComponent<Disable>().Hide(8);

				if (SaveManager.Instance.CurrentStage == 5) 
				{
					GameController.Instance.enabled = false;
					CameraController.Instance.enabled = false;
					ScreenManager.Instance.canPause = false;
				}
                break;
			case 6:
				ScreenManager.Instance.screenPlaying.tutorialHandsPowerup[3].GetComponent<Disable>().Hide(8);

				if (SaveManager.Instance.CurrentStage == 7) 
				{
					GameController.Instance.enabled = false;
					CameraController.Instance.enabled = false;
					ScreenManager.Instance.canPause = false;
				}
                break;
        }
    }

    public void DisableHand()
    {
        if (tutorialIndex != -1)
        {
            UISprite currentHand = null;
            // An index with no case leaves currentHand null, so nothing fades.
            switch (tutorialIndex)
            {
                case 0:
                    currentHand = ScreenManager.Instance.screenPlaying.spriteTutorialHand;
                    break;
                case 1:
                    currentHand = ScreenManager.Instance.screenPlaying.tutorialHandsPowerup[0];
                    // Cancels any pending HideAfter on the hand's Disable component, so it cannot
                    // fire on top of this fade.
                    currentHand.GetComponent<Disable>().CancelInvoke("HideAfter");
                    break;
                case 4:
                    currentHand = ScreenManager.Instance.screenPlaying.tutorialHandsPowerup[1];
                    currentHand.GetComponent<Disable>().CancelInvoke("HideAfter");
                    break;
                case 5:
                    currentHand = ScreenManager.Instance.screenPlaying.tutorialHandsPowerup[2];
                    currentHand.GetComponent<Disable>().CancelInvoke("HideAfter");
                    break;
                case 6:
                    currentHand = ScreenManager.Instance.screenPlaying.tutorialHandsPowerup[3];
                    currentHand.GetComponent<Disable>().CancelInvoke("HideAfter");
                    break;
            }
            if (currentHand != null)
            { 
				// The hand is deactivated once the 0.15-second fade ends. tutorialIndex is not
				// reset, so a later call fades the same hand again.
				currentHand.DOFade(0, .15f).OnComplete(() => 
				{
                    currentHand.gameObject.SetActive(false);
                });
            }
        }
    }
}
