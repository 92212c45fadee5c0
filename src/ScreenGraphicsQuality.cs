public partial class ScreenGraphicsQuality : UnityEngine.MonoBehaviour,IScreen {
    public UIPopupList popupListQuality;

    string textureQuality,shadowQuality,antiAliasing;
    public UILabel labelQuality;
    int selectedIndex;
    public UnityEngine.Transform content;
    public UISprite backgroundMask;
    public UILabel labelPopupQuality;

    public void Show(){
        ScreenPopup.AnimateShow(gameObject,backgroundMask,content,EndAnimation);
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

    /// <summary>
    /// Clamps index into 0..4 before picking an item, so 7 selects the fifth item and -2 the first.
    /// When the popup already holds that item, Set is skipped and only the label is refreshed with
    /// the item's localized name. Either way, SetSelectedQuality then recomputes the index and the
    /// descriptions.
    /// </summary>
    public void Initialize(int index){
        if(popupListQuality.value != popupListQuality.items[UnityEngine.Mathf.Clamp(index,0,4)]) popupListQuality.Set(popupListQuality.items[UnityEngine.Mathf.Clamp(index,0,4)]);
        else labelPopupQuality.text = Localization.Get(popupListQuality.items[UnityEngine.Mathf.Clamp(index,0,4)]);
        SetSelectedQuality();
    }

    public void ButtonApply(){
        // Index 4 maps to quality level 5, and indices 0 to 3 map to levels 0 to 3, so level 4 is
        // never chosen here. SaveManager still receives the index, not the level.
        if(selectedIndex == 4) UnityEngine.QualitySettings.SetQualityLevel(selectedIndex+1);
        else UnityEngine.QualitySettings.SetQualityLevel(selectedIndex);
        SaveManager.Instance.SetQualityLevel(selectedIndex);
        ScreenPopup.Instance.ShowPopupOk(gameObject,"Notice","GraphicsChanged","ButtonClose");
    }

    public void SetSelectedQuality(){
        // IndexOf gives -1 if the value is not one of the items; then no case matches and the
        // three strings keep their earlier values.
        selectedIndex = popupListQuality.items.IndexOf(popupListQuality.value);
        switch(selectedIndex){
            case 0:
                textureQuality = "Low";
                shadowQuality = "Off";
                antiAliasing = "Off";
            break;
            case 1:
                textureQuality = "High";
                shadowQuality = "Off";
                antiAliasing = "Off";
            break;
            case 2:
                textureQuality = "High";
                shadowQuality = "Low";
                antiAliasing = "Off";
            break;
            case 3:
                textureQuality = "High";
                shadowQuality = "Medium";
                antiAliasing = "Off";
            break;
            case 4:
                textureQuality = "High";
                shadowQuality = "High";
                antiAliasing = "On";
            break;
        }
        // The label gets two localized lines: for example, index 2 formats Texture with High and
        // Shadow with Low.
        var sb = new System.Text.StringBuilder();
        sb.Append(string.Format(Localization.Get("Texture"),Localization.Get(textureQuality)));
        sb.Append("\n" + string.Format(Localization.Get("Shadow"),Localization.Get(shadowQuality)));
        labelQuality.text = sb.ToString();
    }

    public void ButtonClose(){
        ScreenManager.Instance.Hide(this);
    }
}
