/*
 * Shows a time-limited offer popup with one store-priced bundle and two powerup deals paid in gold
 * bars. SetScreen fills sprites and labels from parallel arrays and gathers the shown bundle's
 * child transforms, then reads the store price and end time. Show disables game and camera
 * control, animates in and starts the countdown. EndAnimation makes the gathered sprites hop and
 * clears ScreenManager's animating flag. Hide stops the countdown, and EndHide deactivates the
 * screen and restores control. When the countdown reaches zero, the screen hides itself and asks
 * the server for store info again.
 */
using System;
using UnityEngine;
using DG.Tweening;

public partial class ScreenOffers : MonoBehaviour, IScreen {
public UISprite backgroundMask;
		public Transform content;
		public UILabel labelPriceOffer;
		public GameObject[] offers;
		public UILabel[] labelsPowerupsInfo;
		public Transform[] powerupsInfo;
		public UILabel[] labelPricePowerups = new UILabel[2];
		public UILabel[] labelOldPricePowerups = new UILabel[2];
		public UILabel[] labelDiscounts = new UILabel[2];
		public UILabel labelTimeRemaining;
		public Color colorShieldAvailable;
		public Color colorShieldUnavailable;
		public GameObject shieldAvailable;
		public GameObject shieldUnavailable;
		public UISprite[] spritesPowerup = new UISprite[2];
		public UILabel[] labelsQtyPowerups = new UILabel[2];
		public Color[] colorsOutlinePowerups = new Color[ 4];
		private System.Collections.Generic.List<Transform> spritesOffer;
		private TimeSpan timeRemaining;
		private DateTime timeEndOffer;
		/// <summary>
		/// Each array needs at least two entries, and each powerup id indexes
		/// colorsOutlinePowerups, so ids must be 0 to 3. An id outside 0 to 3 keeps the sprite name
		/// from the previous call.
		/// </summary>
		public void SetScreen(int currentOffer, int[] idsPowerups, int[] qtyPowerups, int[] originalPrices, int[] prices, int[] discounts) {
		// Only the bundle at currentOffer stays active; an out-of-range index hides them all and
		// then throws at the loop below.
		for (int i = 0; i < this.offers.Length; i++) {
			this.offers[i].SetActive(i == currentOffer);
		}
		for (int i = 0; i < 2; i++) {
			switch (idsPowerups[i]) {
				case 0:
					this.spritesPowerup[i].spriteName = "PowerUp-AIM";
					break;
				case 1:
					this.spritesPowerup[i].spriteName = "PowerUp-SHIELD";
					break;
				case 2:
					this.spritesPowerup[i].spriteName = "PowerUp-FREEZE";
					break;
				case 3:
					this.spritesPowerup[i].spriteName = "PowerUp-MAGIC";
					break;
			}
			// MakePixelPerfect resets the sprite to its native size, so the 0.62 scale is applied
			// to that size each time.
			this.spritesPowerup[i].MakePixelPerfect();
			this.spritesPowerup[i].cachedTransform.SetScale(0.62f);
			this.labelsQtyPowerups[i].text = string.Format("x{0}", qtyPowerups[i].ToString());
			this.labelsQtyPowerups[i].effectColor = this.colorsOutlinePowerups[idsPowerups[i]];
			this.labelPricePowerups[i].text = prices[i].ToString();
			this.labelOldPricePowerups[i].text = originalPrices[i].ToString();
			this.labelDiscounts[i].text = string.Format("{0}% OFF", discounts[i]);
		}
		// Rebuilt on every call and holds only direct children of the active bundle, in hierarchy
		// order; Animate hops them in this order.
		this.spritesOffer = new System.Collections.Generic.List<Transform>();
		foreach (Transform t in this.offers[currentOffer].transform) {
			this.spritesOffer.Add(t);
		}
		this.SetPrice();
		this.SetTimeRemaining();
	}

    public void SetPrice() {
		// Does nothing until Unibiller is initialised, so the label keeps its previous text.
		if (Unibiller.Initialised) {
			// With no current offer, str stays empty rather than null, so the label is cleared.
			string str = string.Empty;
			if (StoreManager.Instance.currentOffer != null) {
				// The store product id is a fixed prefix followed by the offer id.
				str = Unibiller.GetPurchasableItemById("com.fennotix.donuts.offer" + StoreManager.Instance.currentOffer.id).localizedPriceString;
			}
			if (str != null) {
				this.labelPriceOffer.text = str;
			}
		}
	}

    public void Show() {
		// Re-enabled only in EndHide, so the game stays frozen while the popup is open.
		GameController.Instance.enabled = false;
		CameraController.Instance.enabled = false;
		ScreenPopup.AnimateShow(gameObject, this.backgroundMask, this.content, this.EndAnimation);
		// Fills the countdown at once, then every second until Hide.
		InvokeRepeating("UpdateTimeRemaining", 0f, 1f);
	}

    public void Hide() {
		CancelInvoke("UpdateTimeRemaining");
		ScreenPopup.AnimateHide(gameObject, this.backgroundMask, this.content, this.EndHide);
	}

    /// <summary>
    /// Once shown, the offer's sprites hop one after the other. SetScreen fills the list; without
    /// store info it is still null.
    /// </summary>
    private void Animate() {
		if (this.spritesOffer == null) {
			return;
		}
		for (int i = 0; i < this.spritesOffer.Count; i++) {
			// Each sprite rises 20 units in 0.15s and comes back, a yoyo of two loops. Starts are
			// staggered by 0.1s per index, so the third sprite starts at 0.2s. SetUpdate(true)
			// makes the tween ignore Time.timeScale.
			this.spritesOffer[i].DOLocalMove(this.spritesOffer[i].localPosition + new Vector3(0f, 20f, 0f), 0.15f).SetLoops(2, LoopType.Yoyo).SetDelay(0.1f * i).SetUpdate(true);
		}
	}

    public void Back() {
		// Going through ButtonClose means back presses are ignored while an animation runs.
		this.ButtonClose();
	}
	private void EndAnimation() {
		this.Animate();
		ScreenManager.Instance.animating = false;
	}
	private void EndHide() {
		ScreenManager.Instance.animating = false;
		gameObject.SetActive(false);
		GameController.Instance.enabled = true;
		CameraController.Instance.enabled = true;
	}

    /// <summary>
    /// Without Unibiller the button does nothing; otherwise it shows a loading popup and assumes a
    /// current offer exists.
    /// </summary>
    public void ButtonOffer() {
		if (Unibiller.Initialised) {
			ScreenPopup.Instance.ShowPopupLoading("Wait", "Processing");
			StoreManager.Instance.BuyItem("offer" + StoreManager.Instance.currentOffer.id);
		}
	}

    public void ButtonPowerup1() {
		// Price, quantity and id come from StoreManager, not from the values passed to SetScreen.
		// For example, with 50 gold bars and a price of 30, the player keeps 20. If gold bars run
		// short, the buy-gold screen opens instead.
		if (SaveManager.Instance.Goldbars >= StoreManager.Instance.pricesPowerupsWithDiscount[0]) {
			var powerupId = StoreManager.Instance.idsPowerupsOffer[0];
			SaveManager.Instance.UpdatePowerupQty(StoreManager.Instance.qtyPowerupsOffer[0], powerupId);
			SaveManager.Instance.Goldbars -= StoreManager.Instance.pricesPowerupsWithDiscount[0];
			ScreenPopup.Instance.ShowPopupOk(gameObject, "Notice", "MessageAddPowerup", "CloseAfterPurchase", new string[]
			{
				StoreManager.Instance.qtyPowerupsOffer[0].ToString(),
				Localization.Get("PowerupName" + powerupId)
			});
			// Flags keyed by the last Facebook id mark both gold bars and powerups as needing a
			// server sync before the sync is requested.
			if (SaveManager.Instance.syncedWithFacebook) {
				PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncGoldbar", 1);
				PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncPowerup", 1);
				InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncPowerupsAndGoldbars", false);
			}
			// The event label ends in the slot number, 1 here and 2 in ButtonPowerup2.
			ScreenManager.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Powerups").SetEventAction("Purchase").SetEventLabel(string.Format("Offer{0}-{1}", StoreManager.Instance.currentPowerupOffer, 1)));
		} else {
			ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenBuyGoldBar);
		}
	}

    /// <summary>
    /// Same flow as ButtonPowerup1, but for slot index 1.
    /// </summary>
    public void ButtonPowerup2() {
		if (SaveManager.Instance.Goldbars >= StoreManager.Instance.pricesPowerupsWithDiscount[1]) {
			var powerupId = StoreManager.Instance.idsPowerupsOffer[1];
			SaveManager.Instance.UpdatePowerupQty(StoreManager.Instance.qtyPowerupsOffer[1], powerupId);
			SaveManager.Instance.Goldbars -= StoreManager.Instance.pricesPowerupsWithDiscount[1];
			ScreenPopup.Instance.ShowPopupOk(gameObject, "Notice", "MessageAddPowerup", "CloseAfterPurchase", new string[] {
				StoreManager.Instance.qtyPowerupsOffer[1].ToString(),
				Localization.Get("PowerupName" + powerupId)
			});
			if (SaveManager.Instance.syncedWithFacebook) {
				PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncGoldbar", 1);
				PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncPowerup", 1);
				InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncPowerupsAndGoldbars", false);
			}
			ScreenManager.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Powerups").SetEventAction("Purchase").SetEventLabel(string.Format("Offer{0}-{1}", StoreManager.Instance.currentPowerupOffer, 2)));
		} else {
			ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenBuyGoldBar);
		}
	}

    public void ButtonClose() {
		if (!ScreenManager.Instance.animating) {
			ScreenManager.Instance.Hide(this);
		}
	}

    private void SetTimeRemaining() {
		this.timeEndOffer = StoreManager.Instance.DateEndOffer();
		// Measured against server time, not device time.
		this.timeRemaining = this.timeEndOffer.Subtract(ServerManager.Instance.GetUpdatedServerTime());
	}

    private void UpdateTimeRemaining() {
		// At zero or below, the end time is set to now, so the label below shows all zeros. The
		// screen is hidden and a reload is scheduled 0.45s later.
		if (this.timeRemaining.TotalSeconds <= 0.0) {
			this.timeEndOffer = ServerManager.Instance.GetUpdatedServerTime();
			ScreenManager.Instance.Hide(ScreenManager.Instance.screenOffers);
			Invoke("ReloadScreen", 0.45f);
		}
		this.timeRemaining = this.timeEndOffer.Subtract(ServerManager.Instance.GetUpdatedServerTime());
		// TimeSpan.Hours leaves out whole days, so 1 day 2 h 5 min shows as 2, 5 and the seconds.
		this.labelTimeRemaining.text = string.Format(Localization.Get("OfferEnds"), this.timeRemaining.Hours, this.timeRemaining.Minutes, this.timeRemaining.Seconds);
	}

    private void ReloadScreen() {
		InternetChecker.Instance.CheckInternetAndExecuteOnServer("GetStoreInfo", new object[]
		{
			true
		}, true);
	}

    /// <summary>
    /// powerupNumber indexes labelsPowerupsInfo directly.
    /// </summary>
    public void UpdatePowerup(int powerupNumber, int qty) {
		this.labelsPowerupsInfo[powerupNumber].text = qty.ToString();
	}

    /// <summary>
    /// Empty, although ButtonPowerup1 and ButtonPowerup2 name it for their confirmation popup.
    /// </summary>
    public void CloseAfterPurchase() {
	}
}
