/*
 * Popup about lives: UpdateLives switches its layout between full and not full, and asking friends
 * first checks the Facebook sync. Show pauses the stage-select animations, and EndHide resumes
 * them once the popup has closed.
 */
using UnityEngine;

public class ScreenBuyLives : MonoBehaviour, IScreen {

	public UILabel labelTimeNextLive;
	public UILabel labelPrice;
	public UISprite backgroundMask;
	public GameObject buttonBuy;
	public Transform buttonAsk;
	
	void Start(){
		labelPrice.text = StoreManager.priceBuyLives.ToString();
	}
	
	public void Show(){
		ScreenManager.Instance.screenStageSelect.PauseAnimations();
		ScreenPopup.AnimateShow(gameObject, backgroundMask, null, EndAnimation);
	}
	
	public void Hide(){
		ScreenPopup.AnimateHide(gameObject, backgroundMask, null, EndHide);
	}
	
	public void Back(){
		ButtonClose();
	}
	
	void EndAnimation(){
		ScreenManager.Instance.animating = false;
	}
	
	void EndHide(){
		ScreenManager.Instance.screenStageSelect.PlayAnimations();
		ScreenManager.Instance.animating = false;
		gameObject.SetActive(false);
	}
	
	public void UpdateLives(int qtyLives){		
		// Five or more lives count as full: the buy button is hidden, the ask button moves to x 0
		// and the label reads Full. Below five, the buy button returns and the ask button moves to
		// x 140.
		if(qtyLives >= 5){
			buttonBuy.SetActive(false);
			buttonAsk.SetLocalPositionX(0);
			labelTimeNextLive.text = Localization.Get("Full");
		}else{
			buttonBuy.SetActive(true);
			buttonAsk.SetLocalPositionX(140);
		}
	}
	
	public void ButtonBuy(){
		
	}

	void ConnectToFacebook(){
		
	}

	void ConnectToServer(){
		if(ServerManager.Instance.Connecting == false && ServerManager.Instance.connected == false){
			ScreenPopup.Instance.ShowPopupLoading("Connecting", "ConnectingToFacebook");			
			ServerManager.Instance.fromLoadingScreen = false;
			InternetChecker.Instance.CheckInternetAndConnectToServer();		
		}
	}
	
	public void ButtonAskFriends(){
		if(SaveManager.Instance.syncedWithFacebook == false){
			// When not synced, a yes/no popup is shown, given this object and the method name
			// ConnectToFacebook.
			ScreenPopup.Instance.ShowPopupYesNo(gameObject, "Notice", "NotConnectedOnFacebookAndAsk", "ConnectToFacebook");
		}else{
			
		}		
	}

	public void ButtonClose(){
		// Ignored while a screen animation is running.
		if(ScreenManager.Instance.animating == false){
			ScreenManager.Instance.Hide(this);
		}
	}
}
