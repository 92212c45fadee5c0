/*
 * Store popup for diamonds, which the save data keeps as Goldbars. Price labels come from the
 * Unibiller catalog, and quantities and bonuses come from StoreManager. Purchases, a one-time
 * page-like bonus and a rewarded video each add diamonds. Show pauses the stage-select animations,
 * and EndHide resumes them after the hide animation, when it also clears the screen manager's
 * animating flag.
 */
using UnityEngine;

public class ScreenBuyGoldBar : MonoBehaviour, IScreen {
	public UILabel[] labelsPrices;
	public UISprite backgroundMask;
	public UILabel labelQtyRewarded;
	public UILabel labelQtyLike;
	public Transform like;
	public Transform content;
	public Transform buttonWatchVideo;
	public TweenRotation[] tweensRot;
	public TweenAlpha[] tweensAlpha;

	bool alreadyWatchedVideo;

	void Start () {
		labelQtyRewarded.text = StoreManager.qtyGoldRewarded.ToString();
		labelQtyLike.text = string.Format(Localization.Get("EarnDiamonds"), StoreManager.qtyGoldLike);
	}
	
	
	public void Show(){
		ScreenManager.Instance.screenStageSelect.PauseAnimations();
		// The like offer stays visible only until its bonus has been given.
		like.gameObject.SetActive(!SaveManager.Instance.Liked);
		ScreenPopup.AnimateShow(gameObject, backgroundMask, content, EndAnimation);
	}
	
	public void Hide(){
		// Opened from play, the store muted the effects; play goes on at full volume.
		if(ScreenManager.Instance.screenPlaying.gameObject.activeSelf){
			SoundManager.Instance.volumeSFX = 1f;
		}
		ScreenPopup.AnimateHide(gameObject, backgroundMask, content, EndHide);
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

	public void SetPrices(){
		for (int i = 0; i < labelsPrices.Length; i++) {			
			// Product ids are a fixed prefix plus the label index, so label i shows the price of
			// item i.
			string priceString = Unibiller.GetPurchasableItemById("com.fennotix.donuts.diamonds" + i).localizedPriceString;
			
			if(priceString != null){
				labelsPrices[i].text = priceString;
			}
			
			// The loading spinner next to each price is hidden even when no price came back, and
			// the label then keeps its earlier text.
			labelsPrices[i].cachedTransform.parent.FindChild("Sprite Loading").gameObject.SetActive(false);
		}
	}

	public void SetQtys(){
		for (int i = 0; i < StoreManager.goldBarQtys.Length; i++) {
			Transform box = content.FindChild("Info/Sprite Box " + i);
			
			// Box 0 has no bonus; box i pairs goldBarQtys[i] with goldBarBonus[i-1], so box 2
			// shows quantity 2 and bonus 1.
			if(i > 0){
				box.FindChild("Label Quantity").GetComponent<UILabel>().text = StoreManager.goldBarQtys[i].ToString();
				box.FindChild("Label Bonus").GetComponent<UILabel>().text = "+" + StoreManager.goldBarBonus[i-1].ToString();
			}else{
				box.FindChild("Label Quantity").GetComponent<UILabel>().text = StoreManager.goldBarQtys[i].ToString();				
			}
		}
	}
		
	public void ButtonBuy(){
		if(Unibiller.Initialised){
			// The pack index is the twelfth character of the pressed button's name, so only a
			// single digit, 0 to 9, can be read.
			int index = int.Parse( UIButton.current.name[11].ToString());
			ScreenPopup.Instance.ShowPopupLoading("Wait", "Processing");
			StoreManager.Instance.BuyItem("diamonds" + index);			
		}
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
	
	public bool likeStarted = false;

	void LikeStartedFalse(){
		likeStarted = false;
	}

	public void ButtonLikePage(){
		if(InternetChecker.Instance.Reachable()){
			// Without a Facebook sync, the bonus is granted locally after half a second; otherwise
			// a need-sync flag is saved under the Facebook id and the server sync is requested.
			if(SaveManager.Instance.syncedWithFacebook == false){
				
				Invoke("ConfirmLike", 0.5f);
				
			}else{
				// likeStarted blocks repeat taps for one second, until LikeStartedFalse runs.
				if(likeStarted == false){
					likeStarted = true;

					PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncGoldbar", 1);
					InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncGoldbarsAndLike", false);

					Invoke("LikeStartedFalse", 1);
				}
			}
			
			// The page opens in both cases, after the bonus has been scheduled or the sync
			// requested.
			Application.OpenURL("http://m.facebook.com/FennoTix");

		}else{
			ScreenPopup.Instance.ShowPopupOk("ConnectionError", "NoConnection");			
		}
	}
	
	/// <summary>
	/// The like bonus is granted once: Liked is saved and the like button hidden.
	/// </summary>
	public void ConfirmLike(){
		if(SaveManager.Instance.Liked) return;
		SaveManager.Instance.Liked = true;
		SaveManager.Instance.Goldbars += StoreManager.qtyGoldLike;
		like.gameObject.SetActive(false);
	}
	
	public void ButtonWatchVideo(){
		// The reward type is set before the video starts so that the reward is diamonds; with no
		// video ready, a load is requested and the player is told.
		if(AdsManager.Instance.HasRewardedVideo()){
			alreadyWatchedVideo = true;
			
			AdsManager.Instance.rewardType = AdsManager.RewardType.Diamonds;
			AdsManager.Instance.ShowRewardedVideo();
		}else{
			AdsManager.Instance.LoadRewardedVideo();
			ScreenPopup.Instance.ShowPopupOk("Notice", "NoVideosAvailable");
		}
	}
	
	public void ButtonClose(){
		// Closing is ignored while a screen animation is running.
		if(ScreenManager.Instance.animating == false){
			ScreenManager.Instance.Hide(this);
		}
	}
}
