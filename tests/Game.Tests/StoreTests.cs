/*
 * Tests the store and reward features: power-ups bought with gold bars, the gold-bar store, timed
 * offers from the test server, the daily roulette, paid packs, offer discounts and the rate
 * prompt. Each test starts the game with Start, drives it with Run step strings such as the Map,
 * Roulette and Spin constants, and checks the printed output and the state of SaveManager and
 * StoreManager. Values written through SaveManager outlast a second Start, and StartAtStage and
 * the rate prompt test rely on this to begin a session at a chosen stage. Paid purchases go either
 * through Unibiller.CompletePurchase or through a store button whose payment is declined.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
	/// <summary>
	/// Opens the map from the main menu; the roulette and offers buttons are on the map, so the
	/// Roulette and Spin steps need this step first.
	/// </summary>
	const string Map = "click UI Root/ScreenMainMenu ScreenMainMenu.ButtonPlay";
	const string Roulette = "click UI Root/ScreenStageSelect ScreenStageSelect.ButtonRoullete";
	const string Spin = "click UI Root/ScreenRoullete/buttonSpin ScreenRoullete.ButtonPlay";

	// A player who has reached the stage (saved through SaveManager, then a restart).
	void StartAtStage(int stage)
	{
		Start();
		SaveManager.Instance.CurrentStage = stage;
		Start();
	}

	/// <summary>
	/// Plays the stage, hits every target and waits 2 s, returning all the output so callers can
	/// look for screens that open after the win.
	/// </summary>
	string WinStage(int stage)
	{
		return PlayStage(stage) + HitAllTargets() + Run("wait 2");
	}

	[Fact]
	public void BuyPowerupsWithGoldBars()
	{
		Start();
		// Power-up counts of 0, 2, 2, 1 leave the first power-up empty, so tapping it opens the
		// buy screen.
		SaveManager.Instance.ResetPowerups(new int[] { 0, 2, 2, 1 });
		SaveManager.Instance.CurrentStage = 2;
		Start();
		SaveManager.Instance.Goldbars = 100;
		PlayStage(2);
		string o = Run("click UI Root/ScreenPlaying/Powerup0 ScreenPlaying.ButtonUsePowerup", "wait 1");
		Assert.Contains("+ScreenBuyPowerup", o);
		Assert.Contains("labelsPrice 0=\"75\"", o);
		Assert.Contains("labelsPrice 1=\"150\"", o);
		Assert.Contains("labelsPrice 2=\"300\"", o);
		// Pack 1 costs 150, more than the 100 bars held, so it opens the gold-bar store and takes
		// nothing.
		Assert.Contains("+ScreenBuyGoldBar", Run("click UI Root/ScreenBuyPowerup/Button Buy 1 ScreenBuyPowerup.ButtonBuy", "wait 1"));
		Assert.Equal(100, SaveManager.Instance.Goldbars);
		Run("click UI Root/ScreenBuyGoldBar ScreenBuyGoldBar.ButtonClose", "wait 1");
		// Pack 0 costs 75: 100 - 75 leaves 25 bars, and 3 are added to the first count.
		o = Run("click UI Root/ScreenBuyPowerup/Button Buy 0 ScreenBuyPowerup.ButtonBuy", "wait 1");
		Assert.Contains("labelQtyPowerups 0=\"3\"", o);
		Assert.Contains("labelQtyGoldbar=\"25\"", o);
		Assert.Contains("\"You got 3 Aim!\"", o);
		Assert.Equal(new[] { 3, 2, 2, 1 }, SaveManager.Instance.qtyPowerups);
		Assert.Equal(25, SaveManager.Instance.Goldbars);
	}

	[Fact]
	public void GoldBarStore()
	{
		Start();
		string o = Run(Map, "wait 1", "click UI Root/ScreenStageSelect ScreenStageSelect.ButtonAddGoldbars", "wait 1");
		Assert.Contains("+ScreenBuyGoldBar", o);
		Assert.Contains("Sprite Box 0/Label Quantity=\"100\"", o);
		Assert.Contains("Sprite Box 3/Label Quantity=\"2000\"", o);
		Assert.Contains("Sprite Box 3/Label Bonus=\"+1750\"", o);
		Assert.Contains("Button Buy 3/labelsPrices 3=\"$0.99\"", o);
		// A declined payment leaves the bars at 0.
		o = Run("click UI Root/ScreenBuyGoldBar/Button Buy 2 ScreenBuyGoldBar.ButtonBuy", "wait 1");
		Assert.Contains("popup/labelMessage=\"Payment declined.\"", o);
		Assert.Equal(0, SaveManager.Instance.Goldbars);
		Run("click UI Root/ScreenPopup ScreenPopup.ButtonOk", "wait 1");
		// Liking the page gives 20 bars once; the button is then hidden, and a later call through
		// the screen adds nothing.
		Assert.Contains("labelQtyGoldbar=\"20\"", Run("click UI Root/ScreenBuyGoldBar/like ScreenBuyGoldBar.ButtonLikePage", "wait 1"));
		Assert.Contains("is not shown", Run("click UI Root/ScreenBuyGoldBar/like ScreenBuyGoldBar.ButtonLikePage"));
		Run("click UI Root/ScreenBuyGoldBar ScreenBuyGoldBar.ButtonLikePage", "wait 1");
		Assert.Equal(20, SaveManager.Instance.Goldbars);
		Assert.Contains("\"No videos available right now.\"", Run("click UI Root/ScreenBuyGoldBar ScreenBuyGoldBar.ButtonWatchVideo"));
	}

	[Fact]
	public void Offers()
	{
		// The offer data is fetched from the server started here.
		StartServer();
		Start();
		SaveManager.Instance.Goldbars = 1000;
		StoreManager store = StoreManager.Instance;
		ScreenOffers screen = ScreenManager.Instance.screenOffers;
		string o = Run(Map, "wait 1", "click UI Root/ScreenStageSelect/buttonOffers ScreenStageSelect.ButtonOffers", "wait 1");
		Assert.Contains("+ScreenOffers", o);
		Assert.Matches("labelTimeRemaining=\"Ends in \\d\\d:\\d\\d:\\d\\d\"", o);
		Assert.Contains("labelPriceOffer=\"$0.99\"", o);
		// Of the nine offer objects, only the current offer's is shown.
		Assert.Equal(new[] { store.currentOffer.id }, Enumerable.Range(0, 9).Where(i => screen.offers[i].activeSelf));
		for (int i = 0; i < 2; i++)
		{
			Assert.Matches("^\\d+% OFF$", screen.labelDiscounts[i].text);
			Assert.Equal(store.pricesPowerupsWithDiscount[i].ToString(), screen.labelPricePowerups[i].text);
		}
		int[] powerups = (int[])SaveManager.Instance.qtyPowerups.Clone();
		// The first power-up offer is bought with bars: its power-up gains the offered quantity,
		// and the discounted price is taken from the 1000 bars.
		Assert.Contains("+ScreenPopup", Run("click UI Root/ScreenOffers ScreenOffers.ButtonPowerup1", "wait 1"));
		powerups[store.idsPowerupsOffer[0]] += store.qtyPowerupsOffer[0];
		Assert.Equal(powerups, SaveManager.Instance.qtyPowerups);
		Assert.Equal(1000 - store.pricesPowerupsWithDiscount[0], SaveManager.Instance.Goldbars);
		Run("click UI Root/ScreenPopup ScreenPopup.ButtonOk", "wait 1");
		// The paid offer is declined and leaves the bars as they were.
		Assert.Contains("\"Payment declined.\"", Run("click UI Root/ScreenOffers ScreenOffers.ButtonOffer", "wait 1"));
		Assert.Equal(1000 - store.pricesPowerupsWithDiscount[0], SaveManager.Instance.Goldbars);
		Run("click UI Root/ScreenPopup ScreenPopup.ButtonOk", "click UI Root/ScreenOffers ScreenOffers.ButtonClose", "wait 1");
		// The offer began a day earlier, so it has ended: the button fetches the store info again.
		store.timeOfferStart = store.timeOfferStart.AddDays(-1);
		Assert.True(store.OfferHasEnded());
		// On this click the screen does not open, and the info fetched starts a fresh offer.
		o = Run("click UI Root/ScreenStageSelect/buttonOffers ScreenStageSelect.ButtonOffers", "wait 1");
		Assert.DoesNotContain("+ScreenOffers", o);
		Assert.False(store.OfferHasEnded());
	}

	[Fact]
	public void DailyRoulette()
	{
		Start();
		Run(Map, "wait 1", Roulette, "wait 1");
		int gold = SaveManager.Instance.Goldbars, powerups = SaveManager.Instance.qtyPowerups.Sum();
		// The second Spin, 5.7 s after the first, finds the button hidden.
		string o = Run(Spin, "wait 5.7", Spin, "wait 2.3");
		Assert.Contains("is not shown", o);
		ScreenRoullete r = ScreenManager.Instance.screenRoullete;
		// Exactly one of the eight prizes is shown.
		int prize = Enumerable.Range(0, 8).Single(i => r.prize.Find("Prize" + i).gameObject.activeSelf);
		Assert.True(r.prize.gameObject.activeSelf);
		// The wheel has eight slots of 45 degrees: its z angle plus 45 per prize index must make
		// whole turns, within a degree; for prize 2 at 270 degrees, 270 + 90 = 360 gives 0.
		Assert.Equal(0, Math.Abs(Math.IEEERemainder(r.roulleteWheel.cachedTransform.localEulerAngles.z + 45 * prize, 360)), 1);
		Assert.True(SaveManager.Instance.Goldbars > gold || SaveManager.Instance.qtyPowerups.Sum() > powerups);
		// About 8 s after the spin, the 22-hour countdown reads 21:59 and some seconds.
		Assert.Matches("labelTimeRemaining=\"21:59:\\d\\d\"", o);
		Assert.True(r.nextSpinMessage.activeSelf);
		Assert.Contains("is not shown", Run(Spin));
		// The last spin moved back to 22 h ago: the countdown ends and the wheel turns on.
		PlayerPrefs.SetString(SaveManager.Instance.LastFacebookID + "LastSpinTime", DateTime.Now.AddHours(-22).AddSeconds(-1).Ticks.ToString());
		Run("wait 1.5");
		Assert.True(r.buttonSpin.activeSelf);
		Assert.DoesNotContain("error", Run(Spin));
	}

	[Theory]
	[InlineData("diamonds3", 3750, 0, 0, 0, 0)]
	[InlineData("offer0", 100, 0, 3, 3, 0)]
	[InlineData("offer6", 3750, 24, 24, 24, 24)]
	public void PaidPacksAddQuantityAndBonus(string item, int gold, int aim, int shield, int freeze, int magic)
	{
		Start();
		// Each row starts from the default counts 2, 2, 2, 1 and no bars, and the pack adds its
		// quantity and bonus; diamonds3's 3750 equals the 2000 plus the 1750 bonus shown for the
		// store's box 3.
		Unibiller.CompletePurchase("com.fennotix.donuts." + item);
		Assert.Equal(gold, SaveManager.Instance.Goldbars);
		Assert.Equal(new[] { 2 + aim, 2 + shield, 2 + freeze, 1 + magic }, SaveManager.Instance.qtyPowerups);
		Assert.True(SaveManager.Instance.Purchased);
	}

	[Theory]
	[InlineData("0,1,25/3,2,50", 150, 112, 8, 800, 400, 24)]
	public void OfferDiscounts(string powerupOffers, int old0, int price0, int qty0, int old1, int price1, int qty1)
	{
		Start();
		// Each entry between slashes is one power-up offer, and its last number is the percent
		// off: 150 less 25% is 112.5, shown as 112, and 800 less 50% is 400.
		StoreManager.Instance.SetStoreSchedule(4, 1, powerupOffers, DateTime.Now, 24);
		ScreenOffers screen = ScreenManager.Instance.screenOffers;
		Assert.Equal(new[] { price0, price1 }, StoreManager.Instance.pricesPowerupsWithDiscount);
		Assert.Equal(new[] { qty0, qty1 }, StoreManager.Instance.qtyPowerupsOffer);
		// Old prices are shown undiscounted beside the new ones, and scheduling an offer turns the
		// offer notification on.
		Assert.Equal(new[] { old0 + "", old1 + "" }, screen.labelOldPricePowerups.Select(l => l.text));
		Assert.Equal(new[] { "x" + qty0, "x" + qty1 }, screen.labelsQtyPowerups.Select(l => l.text));
		Assert.True(ScreenManager.Instance.notificationOffer.activeSelf);
	}

	[Fact]
	public void RatePrompt()
	{
		StartAtStage(10);
		// With stage 10 reached, winning stage 9 brings no prompt, while winning stage 10 after a
		// restart does.
		Assert.DoesNotContain("+ScreenRate", WinStage(9));
		Start();
		Assert.Contains("+ScreenRate", WinStage(10));
		Assert.Contains("-ScreenRate", Run("click UI Root/ScreenRate ScreenRate.ButtonRemind", "wait 1"));
		// Once a session.
		Assert.DoesNotContain("+ScreenRate", Run("click UI Root/ScreenLevelCompleted ScreenLevelCompleted.ButtonRestart", "wait 2")
			+ HitAllTargets() + Run("wait 2"));
		// A first "no" asks again next session; Rate opens the store and ends the prompt.
		Start();
		Assert.Contains("+ScreenRate", WinStage(10));
		Run("click UI Root/ScreenRate ScreenRate.ButtonNo", "wait 1");
		Assert.False(SaveManager.Instance.Rated);
		Start();
		Assert.Contains("+ScreenRate", WinStage(10));
		// Rate logs the store address through OpenURL and sets Rated, and no later session asks
		// again.
		string o = Run("click UI Root/ScreenRate ScreenRate.ButtonRate", "wait 1");
		Assert.Contains("-ScreenRate", o);
		Assert.Contains("| OpenURL https://play.google.com/store/apps/details?id=com.fennotix.donuts", o);
		Assert.True(SaveManager.Instance.Rated);
		Start();
		Assert.DoesNotContain("+ScreenRate", WinStage(10));
	}
}
