/*
 * Shows a paged tutorial inside an animated popup. Show resets to the first page, ButtonNext and
 * ButtonPrevious move currentIndex one step and toggle the two buttons at the ends, and SetHelp
 * draws the page's picture, localized caption and counter. Closing goes through ScreenManager only
 * while no screen animation is running.
 */
using UnityEngine;

public partial class ScreenHelp : UnityEngine.MonoBehaviour,IScreen {
    public UnityEngine.Texture2D[] texturesTutorial;
    public UITexture uiTextureTutorial;
    public UILabel labelDescription;
    public UISprite backgroundMask;
    public UnityEngine.Transform content;

    public UIButton buttonPrevious, buttonNext;
    public UILabel labelIndex;
    int currentIndex;
    /// <summary>
    /// Page count; texturesTutorial needs at least this many entries, or SetHelp indexes past its
    /// end.
    /// </summary>
    int totalHelps = 7;

    /// <summary>
    /// Always opens on page 0, with Previous disabled as ButtonNext and ButtonPrevious expect.
    /// </summary>
    public void Show(){
        ScreenPopup.AnimateShow(gameObject,backgroundMask,content,EndAnimation);
        currentIndex = 0;
        SetHelp();
        buttonPrevious.isEnabled = false;
        buttonNext.isEnabled = true;
    }
    public void Hide(){
        ScreenPopup.AnimateHide(gameObject,backgroundMask,content,EndHide);
    }
    public void Back(){
        ButtonClose();
    }
    void EndAnimation(){
        ScreenManager.Instance.animating = false;
    }
    void EndHide(){
        ScreenManager.Instance.animating = false;
        gameObject.SetActive(false);
    }

    public void ButtonOk(){
        if(!ScreenManager.Instance.animating)
            ScreenManager.Instance.Hide(this);
    }

    public void ButtonNext(){
        if(currentIndex < totalHelps -1){
            currentIndex ++;
            SetHelp();
            // Reaching the last page disables Next; arriving at page 1 re-enables Previous, which
            // Show turned off.
            if(currentIndex == totalHelps-1){
                buttonNext.isEnabled = false;
            }
            else if(currentIndex == 1){
                buttonPrevious.isEnabled = true;
            }
        }
    }

    public void ButtonPrevious(){
        if(currentIndex > 0){
            currentIndex --;
            SetHelp();
            if(currentIndex == 0){
                buttonPrevious.isEnabled = false;
            }
            else if(currentIndex == totalHelps-2){
                buttonNext.isEnabled = true;
            }
        }
    }

    void SetHelp(){
        uiTextureTutorial.mainTexture = texturesTutorial[currentIndex];
        uiTextureTutorial.MakePixelPerfect();
        // Set after MakePixelPerfect so the 0.75 scale applies on top of the texture's own size.
        uiTextureTutorial.cachedTransform.localScale = new Vector2(0.75f,0.75f);
        labelDescription.text = Localization.Get("Tutorial"+currentIndex);
        // Page 2 gives caption key Tutorial2 and counter 3/7.
        labelIndex.text = string.Format("{0}/{1}",(currentIndex+1),totalHelps);
    }

    public void ButtonClose(){
        if(!ScreenManager.Instance.animating)
            ScreenManager.Instance.Hide(this);
    }
}
