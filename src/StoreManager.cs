/*
 * Runs the in-game store: it holds the price, quantity and bonus tables, sends purchases and
 * restores through Unibill, and credits gold bars or offer packs when a purchase completes. Start
 * stores the singleton and subscribes handlers to the biller's ready, restored, failed and
 * complete events, so those callbacks only run after Start. BuyItem and Restore check connectivity
 * and, if the biller is not yet initialised, attach the request to onBillerReady before
 * initialising it. SetStoreSchedule stores the current offer, computes discounted powerup prices
 * and hands them to the offers screen; OfferHasEnded and DateEndOffer read the timing it stores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using Unibill;

public class StoreManager : MonoBehaviour
{

	/// <summary>
	/// In SetStoreSchedule, index 3 is the only one priced from powerupMagicPrice; indices 0 to 2
	/// use powerupsPrice.
	/// </summary>
	public string[] powerupNames = new string[4]{"Aim","Shield","Freeze","Magic"};

	public const int initialGoldbars = 0;
	//Quantidade de barras de ouro que ganha depois de ganhar a roleta da loja

	public const int prizeRoulleteGoldbars = 8;

	//Quandidade de goldbars dada quando usuário curte a página do facebook
	public const int qtyGoldLike = 20;

	//Quantidade de goldbars dada quando usuário posta no mural do usuário
	public const int qtyGoldRewarded = 10;

	//quantidade de Vidas que o jogador ganha quando compra novas vidas
	public const int priceBuyLives = 60;
	//quantidade de lançamentos que o jogador ganha quando compra novos lançamentos
	public const int priceBuyMoreLaunches = 10;
	//Preço para desbloquear todos os portões
	public const int priceUnlockGate = 90;
	//Quantidade inicial de powerups que o jogador ganha ao começar o jogo
	public static readonly int[] initialPowerups = new int[]{2,2,2,1};
	//Preco dos Powerups Normais para os versos 
	public static readonly int[] powerupsPrice = new int[]{75,150,300};
	//Preco da Magica
	public static readonly int[] powerupMagicPrice = new int[]{200,400,800};
	//Quantidade dos Powerups sao para (individual, pacote para 2, pacote para 3)
	public static readonly int[] powerupsQty = new int[]{3,6,12};
	//Bonus dos pacotes
	public static readonly int[] powerupsBonus = new int[]{0,2,12};
	//Quantidade de barras de ouro (compra 1, compre e ganhe 1, compre e ganhe 2, compre e ganhe 3)
	public static readonly int[] goldBarQtys = new int[]{100,300,700,2000};
	//Quantidade de barras que o jogador ganha de bonus
	public static readonly int[] goldBarBonus = new int[]{100,400,1750};

	/// <summary>
	/// Assigned in Start, so Instance returns null to any caller that runs before this component's
	/// Start.
	/// </summary>
	private static StoreManager instance;

	public static StoreManager Instance {
		get {
			if(instance == null)
			{
			}
			return instance;
		}
	}

	void Start(){
		instance = this;

		// Quantities are filled here; prices are filled later in onBillerReady.
		ScreenManager.Instance.screenBuyGoldBar.SetQtys();
		
		// These handlers are registered once here; BuyItem and Restore add further lambdas to
		// onBillerReady alongside them.
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onPurchaseComplete += onPurchased;
	}

	/// <summary>
	/// Starts a purchase of the product whose id is a fixed prefix plus itemId; for example, itemId
	/// diamonds1 leads onPurchased to credit 400 gold bars.
	/// </summary>
	public void BuyItem(string itemId)
	{
		// With no reachability, the player sees a connection-error popup and the biller is not
		// called.
		if (Application.internetReachability != NetworkReachability.NotReachable) {

			if(Unibiller.Initialised)
			{
				// item is used without a null check, so itemId must name a product the biller
				// knows.
				PurchasableItem item = Unibiller.GetPurchasableItemById("com.fennotix.donuts."+itemId);

				// Consumables can be bought again and again; any other type is bought only while
				// its purchase count is zero, and otherwise the player is told it is already
				// owned.
				if(item.PurchaseType == Unibill.PurchaseType.Consumable)
				{
					Unibiller.initiatePurchase(item);
				}
				else
				{
					if(Unibiller.GetPurchaseCount(item) <= 0)
						Unibiller.initiatePurchase(item);
					else
						ScreenPopup.Instance.ShowPopupOk("Notice","ItemAlreadyPurchased");
				}
			}
			else
			{
				// While the biller is uninitialised, this lambda calls BuyItem again once a ready
				// event reports SUCCESS, which re-runs every check above.
				Unibiller.onBillerReady += (UnibillState state) => {
					if(state == UnibillState.SUCCESS)
					{	
						BuyItem(itemId);
					}
				};
				// The handler is added before Initialise so that a ready event raised during setup
				// still reaches it.
				Unibiller.Initialise();
			}

		} else {
			ScreenPopup.Instance.ShowPopupOk("ConnectionError","NoConnection");
		}


	}

	private void onBillerReady(UnibillState state) {

		PurchaseLog("onBillerReady:" + state);

		if (Unibiller.Errors.Length > 0) {
			PurchaseLog(Unibiller.Errors[0].ToString());
		}

		if (Unibiller.Errors.Length > 1) {
			PurchaseLog(Unibiller.Errors[1].ToString());
		}

		// This runs whatever the state is, so both screens refresh their prices even after a
		// failed initialisation.
		ScreenManager.Instance.screenBuyGoldBar.SetPrices();
		ScreenManager.Instance.screenOffers.SetPrice();
	}

	/// <summary>
	/// Occurs when the user has completed a transaction restoration request.
	/// </summary>
	/// <param name='success'>
	/// Success.  if set to <c>true</c> transactionss were restored.  If <c>false</c> something happened which prevented is from determining
	/// the state of the user's transactions.  You may try again.
	/// </param>
	private void onTransactionsRestored(bool success) {
		PurchaseLog("Transactions restored.");

		// Only the popup differs between outcomes; no balance changes here.
		if(success)
		{
			ScreenPopup.Instance.ShowPopupOk("Notice","PurchasesRestored");
		}
		else
		{
			ScreenPopup.Instance.ShowPopupOk("Notice","NoPurchasesRestored");
		}
	}

	/// <summary>
	/// Raised when a purchase succeeds.
	/// </summary>
	/// <param name='item'>
	/// Information about the item that was purchased.
	/// </param>
	private void onPurchased (PurchasableItem item)
	{
		PurchaseLog("Purchase OK: " + item.Id);
		PurchaseLog(string.Format("{0} has now been purchased {1} times.",item.name, Unibiller.GetPurchaseCount(item)));

		// Gold bar packs credit goldBarQtys[n] plus goldBarBonus[n−1] for n above 0: diamonds0
		// gives 100, diamonds1 300+100=400, diamonds2 700+400=1100, diamonds3 2000+1750=3750.
		// Offer products credit offerPacks[n] through AddItemsOffer. Every known id sets
		// Purchased; an unknown id only shows a generic success popup.
		switch(item.Id)
		{
		case "com.fennotix.donuts.diamonds0":
			SaveManager.Instance.Purchased = true;
			ScreenPopup.Instance.ShowPopupOk("Notice","MessageBuyGoldBar",new string[]{StoreManager.goldBarQtys[0].ToString()});
			SaveManager.Instance.AddGoldBars(StoreManager.goldBarQtys[0]);
			break;
		case "com.fennotix.donuts.diamonds1":
			SaveManager.Instance.Purchased = true;
			// The same sum is passed both as the popup argument and to AddGoldBars, so the message
			// and the credit agree.
			ScreenPopup.Instance.ShowPopupOk("Notice","MessageBuyGoldBar",new string[]{(StoreManager.goldBarQtys[1]+StoreManager.goldBarBonus[0]).ToString()});
			SaveManager.Instance.AddGoldBars(StoreManager.goldBarQtys[1]+StoreManager.goldBarBonus[0]);
			break;
		case "com.fennotix.donuts.diamonds2":
			SaveManager.Instance.Purchased = true;
			ScreenPopup.Instance.ShowPopupOk("Notice","MessageBuyGoldBar",new string[]{(StoreManager.goldBarQtys[2]+StoreManager.goldBarBonus[1]).ToString()});
			SaveManager.Instance.AddGoldBars(StoreManager.goldBarQtys[2]+StoreManager.goldBarBonus[1]);
			break;
		case "com.fennotix.donuts.diamonds3":
			SaveManager.Instance.Purchased = true;
			ScreenPopup.Instance.ShowPopupOk("Notice","MessageBuyGoldBar",new string[]{(StoreManager.goldBarQtys[3]+StoreManager.goldBarBonus[2]).ToString()});
			SaveManager.Instance.AddGoldBars(StoreManager.goldBarQtys[3]+StoreManager.goldBarBonus[2]);
			break;

		case "com.fennotix.donuts.offer0":
			SaveManager.Instance.Purchased = true;
			ScreenPopup.Instance.ShowPopupOk("Notice",GetBuyOfferMessage(0));
			AddItemsOffer(0);
			break;
		case "com.fennotix.donuts.offer1":
			SaveManager.Instance.Purchased = true;
			ScreenPopup.Instance.ShowPopupOk("Notice",GetBuyOfferMessage(1));
			AddItemsOffer(1);
			break;
		case "com.fennotix.donuts.offer2":
			SaveManager.Instance.Purchased = true;
			ScreenPopup.Instance.ShowPopupOk("Notice",GetBuyOfferMessage(2));
			AddItemsOffer(2);
			break;
		case "com.fennotix.donuts.offer3":
			SaveManager.Instance.Purchased = true;
			ScreenPopup.Instance.ShowPopupOk("Notice",GetBuyOfferMessage(3));
			AddItemsOffer(3);
			break;
		case "com.fennotix.donuts.offer4":
			SaveManager.Instance.Purchased = true;
			ScreenPopup.Instance.ShowPopupOk("Notice",GetBuyOfferMessage(4));
			AddItemsOffer(4);
			break;
		case "com.fennotix.donuts.offer5":
			SaveManager.Instance.Purchased = true;
			ScreenPopup.Instance.ShowPopupOk("Notice",GetBuyOfferMessage(5));
			AddItemsOffer(5);
			break;
		case "com.fennotix.donuts.offer6":
			SaveManager.Instance.Purchased = true;
			ScreenPopup.Instance.ShowPopupOk("Notice",GetBuyOfferMessage(6));
			AddItemsOffer(6);
			break;
		case "com.fennotix.donuts.offer7":
			SaveManager.Instance.Purchased = true;
			ScreenPopup.Instance.ShowPopupOk("Notice",GetBuyOfferMessage(7));
			AddItemsOffer(7);
			break;
		case "com.fennotix.donuts.offer8":
			SaveManager.Instance.Purchased = true;
			ScreenPopup.Instance.ShowPopupOk("Notice",GetBuyOfferMessage(8));
			AddItemsOffer(8);
			break;
		default:
			ScreenPopup.Instance.ShowPopupOk("Notice","PurchaseSuccessful");
			break;
		}
	}

	/// <summary>
	/// Builds the success text for offerPacks[offer], where offer must be 0 to 8: the localized
	/// success line, a blank line, the gold bar amount inserted into the DiamondsAdded template,
	/// then one line per non-zero powerup count. Pack 0 (100 gold bars, counts 0,3,3,0) adds lines
	/// only for keys PowerupName1 and PowerupName2.
	/// </summary>
	private string GetBuyOfferMessage(int offer)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.Append(Localization.Get("PurchaseSuccessful"));
		builder.Append("\n\n");
		builder.Append(string.Format(Localization.Get("DiamondsAdded"),offerPacks[offer].qtyGoldbar));

		for(int i=0;i<offerPacks[offer].qtyPowerups.Length;i++)
		{
			if(offerPacks[offer].qtyPowerups[i] != 0)
			{
				builder.Append(string.Format("\n+ {0} {1}",offerPacks[offer].qtyPowerups[i],Localization.Get("PowerupName"+i)));
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// Credits an offer pack: it adds the gold bars straight to Goldbars, and passes each non-zero
	/// powerup count to UpdatePowerupQty with the count first and the powerup index second.
	/// </summary>
	private void AddItemsOffer(int offer)
	{
		SaveManager.Instance.Goldbars += offerPacks[offer].qtyGoldbar;
		for(int i=0;i<offerPacks[offer].qtyPowerups.Length;i++)
		{
			if(offerPacks[offer].qtyPowerups[i] != 0)
			{
				SaveManager.Instance.UpdatePowerupQty(offerPacks[offer].qtyPowerups[i],i);
			}
		}
		// For a save linked to a Facebook account, both sync flags are stored in PlayerPrefs under
		// keys prefixed with LastFacebookID before the server sync is requested.
		if(SaveManager.Instance.syncedWithFacebook)
		{
			PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID+"NeedSyncGoldbar",1);
			PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID+"NeedSyncPowerup",1);
			InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncPowerupsAndGoldbars",false);
		}
	}

	/// <summary>
	/// Raised when a purchase fails to complete because the user cancelled.
	/// </summary>
	/// <param name='item'>
	/// Information about the item that was cancelled.
	/// </param>
	private void onCancelled (PurchasableItem item)
	{
		PurchaseLog("Purchase cancelled: " + item.Id);
		ScreenPopup.Instance.ShowPopupOk("Notice","PurchaseCanceled");

	}
	
	/// <summary>
	/// Raised when a purchase fails for a reason other than user cancellation.
	/// </summary>
	/// <param name='failedEvent'>
	/// Event object detailing the description of the failure.
	/// </param>
	private void onFailed (PurchaseFailedEvent failedEvent)
	{
		PurchaseLog("Purchase failed: " + failedEvent.Reason +"/"+failedEvent.Message);


		// User cancellation and declined payment each get their own popup; every other reason gets
		// a generic error.
		if(failedEvent.Reason == Unibill.PurchaseFailureReason.CancelledByUser)
		{
			ScreenPopup.Instance.ShowPopupOk("Notice","PurchaseCanceled");
		}
		else
		if(failedEvent.Reason == Unibill.PurchaseFailureReason.PaymentDeclined )
		{
			ScreenPopup.Instance.ShowPopupOk("Notice","PurchaseErrorPaymentDeclined");
		}
		else
		{
			ScreenPopup.Instance.ShowPopupOk("Notice","PurchaseError");
		}
	}

	private void RemoveAds()
	{

	}

	private void PurchaseLog(string message)
	{

	}
	/// <summary>
	/// Initiates the asynchronous process of restoring the user's transactions.
	/// The user will be prompted for their password in the process.
	/// </summary>
	public void Restore()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {

			// This follows the same flow as BuyItem: when the biller is uninitialised, a lambda
			// restores transactions after a SUCCESS ready event. The outcome arrives in
			// onTransactionsRestored.
			if(Unibiller.Initialised)
			{
				Unibiller.restoreTransactions();
			}
			else
			{
				Unibiller.onBillerReady += (UnibillState state) => {
					if(state == UnibillState.SUCCESS)
					{
						Unibiller.restoreTransactions();
					}
				};
				Unibiller.Initialise();
			}
		} else {
			ScreenPopup.Instance.ShowPopupOk("ConnectionError","NoConnection");
		}
	}

	/// <summary>
	/// Stores the current offer pack, the offer start time and its length in hours, then parses
	/// powerupOffers into the powerup deals shown on the offers screen. powerupOffers holds one or
	/// two '/'-separated groups, each of three comma-separated integers: powerup index, pack type 0
	/// to 2, and percent discount. More than two groups overflow the local arrays, and
	/// idsPowerupsOffer, qtyPowerupsOffer and pricesPowerupsWithDiscount must already have room for
	/// every group.
	/// </summary>
	public void SetStoreSchedule(int currentOffer,int currentPowerupOffer, string powerupOffers,System.DateTime timeOfferStart,int hoursToNextOffer)
	{
		int[] percentDiscounts = new int[2];
		int[] pricesPowerup = new int[2];

		// currentOffer indexes offerPacks, so it must be 0 to 8; the field keeps the pack itself,
		// not the index.
		this.currentOffer = offerPacks[currentOffer];
		this.currentPowerupOffer = currentPowerupOffer;
		this.timeOfferStart = timeOfferStart;
		this.hoursToNextOffer = hoursToNextOffer;

		string[] offersPowerup = powerupOffers.Split('/');
		for(int i=0;i<offersPowerup.Length;i++)
		{

			//idDopowerup, tipo de pacote, discount
			int[] offerSplit = Array.ConvertAll ( offersPowerup[i].Split( ',' ), delegate ( string value ) {
				// int.Parse throws on any non-numeric part, and the fields assigned above stay
				// changed when it does.
				return int.Parse( value );
			} );

			idsPowerupsOffer[i] = offerSplit[0];
			// Quantity is pack size plus bonus: type 0 gives 3+0=3, type 1 gives 6+2=8, type 2
			// gives 12+12=24.
			qtyPowerupsOffer[i] = StoreManager.powerupsQty[offerSplit[1]]+StoreManager.powerupsBonus[offerSplit[1]];
			percentDiscounts[i] = offerSplit[2];
			// Powerup indices below 3 use powerupsPrice; index 3 and above use powerupMagicPrice.
			pricesPowerup[i] = (idsPowerupsOffer[i] < 3)?StoreManager.powerupsPrice[offerSplit[1]]:StoreManager.powerupMagicPrice[offerSplit[1]];

			// The cast truncates. The group 2,1,20 gives id 2, quantity 8, base price 150 and a
			// discounted price of 150×0.8=120; 75 at 15% gives 63.75, stored as 63.
			pricesPowerupsWithDiscount[i] = (int)(pricesPowerup[i] * ((100f - percentDiscounts[i]) / 100f) );
		}

		double minutesToNextOffer = (this.timeOfferStart.AddHours(this.hoursToNextOffer) - ServerManager.Instance.GetUpdatedServerTime()).TotalMinutes;

		ScreenManager.Instance.screenOffers.SetScreen(currentOffer,idsPowerupsOffer,qtyPowerupsOffer,pricesPowerup,pricesPowerupsWithDiscount,percentDiscounts);
		
		// Set only after the offers screen has been filled.
		offersRetrieved = true;

		// LastOfferOpen defaults to −1, which matches no pack id, so a player who has never stored
		// a value sees both offer notification badges.
		if(PlayerPrefs.GetInt("LastOfferOpen",-1) != this.currentOffer.id)
		{
			ScreenManager.Instance.screenStageSelect.notificationOffer.SetActive(true);
			ScreenManager.Instance.notificationOffer.SetActive(true);
		}

	}

	public bool OfferHasEnded()
	{
		// Returns false until server time has been received, so an offer never ends on local time
		// alone; after that it ends once server time reaches the start plus hoursToNextOffer, e.g.
		// 24 hours after a 10:00 start.
		if(ServerManager.Instance.receivedServerTime && ServerManager.Instance.GetUpdatedServerTime() >= timeOfferStart.AddHours(hoursToNextOffer))
		{
			return true;
		}
		return false;
	}

	public DateTime DateEndOffer()
	{
		// This is the same end time OfferHasEnded uses, returned whether or not server time has
		// arrived.
		return timeOfferStart.AddHours(hoursToNextOffer);
	}
	
	/// <summary>
	/// Each pack's id equals its list position, and the offer numbers in onPurchased index this
	/// list directly; each int array holds counts for powerup indices 0 to 3.
	/// </summary>
	public List<OfferPack> offerPacks = new List<OfferPack>() {
		new OfferPack(0, 100, new int[] { 0, 3, 3, 0 }),
		new OfferPack(1, 200, new int[] { 3, 3, 3, 0 }),
		new OfferPack(2, 400, new int[] { 0, 3, 0, 3 }),
		new OfferPack(3, 800, new int[] { 0, 3, 3, 3 }),
		new OfferPack(4, 1200, new int[] { 3, 3, 3, 3 }),
		new OfferPack(5, 2500, new int[] { 8, 8, 8, 8 }),
		new OfferPack(6, 3750, new int[] { 24, 24, 24, 24 }),
		new OfferPack(7, 100, new int[] { 3, 3, 0, 0 }),
		new OfferPack(8, 100, new int[] { 3, 0, 0, 3 })
	};

	/// <summary>
	/// Offer length in hours, measured from timeOfferStart; SetStoreSchedule sets both.
	/// </summary>
	public int hoursToNextOffer;
	public DateTime timeOfferStart;
	public bool offersRetrieved;

	public OfferPack currentOffer;
	public int currentPowerupOffer;

	/// <summary>
	/// SetStoreSchedule fills these by group index.
	/// </summary>
	public int[] idsPowerupsOffer;
	public int[] qtyPowerupsOffer;
	public int[] pricesPowerupsWithDiscount;
}

/// <summary>
/// Describes an offer: its id, gold bar amount and per-powerup counts. The constructor replaces the
/// default four-element array with the caller's array reference.
/// </summary>
public class OfferPack
{
	public int id;
	public int qtyGoldbar;
	public int[] qtyPowerups = new int[4];

	public OfferPack(int id, int qtyGoldbar,int[] qtyPowerups)
	{
		this.id = id;
		this.qtyGoldbar = qtyGoldbar;
		this.qtyPowerups = qtyPowerups;
	}
}
