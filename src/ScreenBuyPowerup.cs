/*
 * Popup that sells packs of the power-up chosen in selectedPowerup, paid in Goldbars. Show enables
 * only that power-up's group, fills in the title, description and prices, and disables the game
 * and camera controllers until EndHide turns them back on. ButtonBuy charges for a pack, or opens
 * the gold bar store on top when diamonds are short. A successful purchase passes
 * CloseAfterPurchase to the confirmation popup.
 */
using UnityEngine;

public class ScreenBuyPowerup : MonoBehaviour, IScreen {
	public int selectedPowerup;
	public UILabel labelTitle;
	public UILabel labelDescription;
	public GameObject[] parentPowerups;
	public UILabel[] labelsPrice;
	public UISprite backgroundMask;
	public Transform content;
	
	public void Show(){
		// The caller sets selectedPowerup; only that power-up's group and prices are shown.
		for (int j = 0; j < parentPowerups.Length; j++) {
			parentPowerups[j].SetActive(j == selectedPowerup);
		}
		labelTitle.text = Localization.Get("PowerupName"+selectedPowerup);
		labelDescription.text = Localization.Get("PowerupDescription"+selectedPowerup);
		for (int i = 0; i < labelsPrice.Length; i++) {
			// Power-ups 0 to 2 use the regular price table, and any higher index uses the magic
			// table; both are indexed by pack.
			labelsPrice[i].text = (selectedPowerup < 3 ? StoreManager.powerupsPrice[i] : StoreManager.powerupMagicPrice[i]).ToString();
		}
		GameController.Instance.enabled = false;
		CameraController.Instance.enabled = false;
		ScreenPopup.AnimateShow(gameObject, backgroundMask, content, EndAnimation);
	}
	
	public void Hide(){
		ScreenPopup.AnimateHide(gameObject, backgroundMask, content, EndHide);
	}
	
	public void Back(){
		ButtonClose();
	}
	
	void EndAnimation(){
		ScreenManager.Instance.animating = false;
	}

	void EndHide(){
		gameObject.SetActive(false);
		GameController.Instance.enabled = true;		
		CameraController.Instance.enabled = true;		

		ScreenManager.Instance.animating = false;
	}
	
	void Awake(){
		for (int i = 0; i < labelsPrice.Length; i++) {
			// All four groups show the same pack sizes, quantity plus bonus, so a pack of 3 with a
			// bonus of 1 reads "x4".
			for (int j = 0; j < 4; j++) {
				parentPowerups[j].transform.FindChild("Label Powerup " + i).GetComponent<UILabel>().text = string.Format("x{0}", StoreManager.powerupsQty[i] + StoreManager.powerupsBonus[i]);
			}
		}
	}
	
	public void ButtonBuy(){
		// The pack index comes from the twelfth character of the pressed button's name, a single
		// digit.
		int selectedPowerupIndex = int.Parse(UIButton.current.name[11].ToString());

		int qtyAdded = StoreManager.powerupsQty[selectedPowerupIndex] + StoreManager.powerupsBonus[selectedPowerupIndex];
		int priceToSubtract = (selectedPowerup < 3 ? StoreManager.powerupsPrice[selectedPowerupIndex] :  StoreManager.powerupMagicPrice[selectedPowerupIndex]);
		
		// The power-up is added before the price is subtracted; both need-sync flags are saved
		// under the Facebook id only when synced, and then the server sync is requested.
		if(SaveManager.Instance.Goldbars >= priceToSubtract){
			SaveManager.Instance.UpdatePowerupQty((StoreManager.powerupsQty[selectedPowerupIndex] + StoreManager.powerupsBonus[selectedPowerupIndex]), selectedPowerup);
			SaveManager.Instance.Goldbars -= priceToSubtract;			
			
			ScreenPopup.Instance.ShowPopupOk(gameObject, "Notice", "MessageAddPowerup", "CloseAfterPurchase", new string[]{qtyAdded.ToString(), Localization.Get("PowerupName"+selectedPowerup)});

			if(SaveManager.Instance.syncedWithFacebook){
				PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncGoldbar", 1);
				PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncPowerup", 1);
				InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncPowerupsAndGoldbars", false);
			}

			ScreenManager.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Powerups").SetEventAction("Purchase").SetEventLabel(StoreManager.Instance.powerupNames[selectedPowerup] + " x" + qtyAdded ));
		}else{
			// With too few diamonds, the gold bar store opens on top of this popup.
			ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenBuyGoldBar);
		}
	}


	public void ButtonClose(){
		ScreenManager.Instance.Hide(this);
	}

	public void CloseAfterPurchase(){
		ScreenManager.Instance.Hide(this);
		
		// After a purchase, the stage help screen is also closed if it is open.
		if(ScreenManager.Instance.screenStageHelp.gameObject.activeSelf){
			ScreenManager.Instance.Hide(ScreenManager.Instance.screenStageHelp);	
		}
	}
	
	void ConnectToServer(){
		if(ServerManager.Instance.Connecting == false && ServerManager.Instance.connected == false){
			ScreenPopup.Instance.ShowPopupLoading("Connecting", "ConnectingToFacebook");			
			ServerManager.Instance.fromLoadingScreen = false;
			InternetChecker.Instance.CheckInternetAndConnectToServer();			
		}
	}
}
