using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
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

	string WinStage(int stage)
	{
		return PlayStage(stage) + HitAllTargets() + Run("wait 2");
	}

	[Fact]
	public void BuyPowerupsWithGoldBars()
	{
		Start();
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
		Assert.Contains("+ScreenBuyGoldBar", Run("click UI Root/ScreenBuyPowerup/Button Buy 1 ScreenBuyPowerup.ButtonBuy", "wait 1"));
		Assert.Equal(100, SaveManager.Instance.Goldbars);
		Run("click UI Root/ScreenBuyGoldBar ScreenBuyGoldBar.ButtonClose", "wait 1");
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
		o = Run("click UI Root/ScreenBuyGoldBar/Button Buy 2 ScreenBuyGoldBar.ButtonBuy", "wait 1");
		Assert.Contains("popup/labelMessage=\"Payment declined.\"", o);
		Assert.Equal(0, SaveManager.Instance.Goldbars);
		Run("click UI Root/ScreenPopup ScreenPopup.ButtonOk", "wait 1");
		Assert.Contains("labelQtyGoldbar=\"20\"", Run("click UI Root/ScreenBuyGoldBar/like ScreenBuyGoldBar.ButtonLikePage", "wait 1"));
		Assert.Contains("is not shown", Run("click UI Root/ScreenBuyGoldBar/like ScreenBuyGoldBar.ButtonLikePage"));
		Run("click UI Root/ScreenBuyGoldBar ScreenBuyGoldBar.ButtonLikePage", "wait 1");
		Assert.Equal(20, SaveManager.Instance.Goldbars);
		Assert.Contains("\"No videos available right now.\"", Run("click UI Root/ScreenBuyGoldBar ScreenBuyGoldBar.ButtonWatchVideo"));
	}

	[Fact]
	public void Offers()
	{
		StartServer();
		Start();
		SaveManager.Instance.Goldbars = 1000;
		StoreManager store = StoreManager.Instance;
		ScreenOffers screen = ScreenManager.Instance.screenOffers;
		string o = Run(Map, "wait 1", "click UI Root/ScreenStageSelect/buttonOffers ScreenStageSelect.ButtonOffers", "wait 1");
		Assert.Contains("+ScreenOffers", o);
		Assert.Matches("labelTimeRemaining=\"Ends in \\d\\d:\\d\\d:\\d\\d\"", o);
		Assert.Contains("labelPriceOffer=\"$0.99\"", o);
		Assert.Equal(new[] { store.currentOffer.id }, Enumerable.Range(0, 9).Where(i => screen.offers[i].activeSelf));
		for (int i = 0; i < 2; i++)
		{
			Assert.Matches("^\\d+% OFF$", screen.labelDiscounts[i].text);
			Assert.Equal(store.pricesPowerupsWithDiscount[i].ToString(), screen.labelPricePowerups[i].text);
		}
		int[] powerups = (int[])SaveManager.Instance.qtyPowerups.Clone();
		Assert.Contains("+ScreenPopup", Run("click UI Root/ScreenOffers ScreenOffers.ButtonPowerup1", "wait 1"));
		powerups[store.idsPowerupsOffer[0]] += store.qtyPowerupsOffer[0];
		Assert.Equal(powerups, SaveManager.Instance.qtyPowerups);
		Assert.Equal(1000 - store.pricesPowerupsWithDiscount[0], SaveManager.Instance.Goldbars);
		Run("click UI Root/ScreenPopup ScreenPopup.ButtonOk", "wait 1");
		Assert.Contains("\"Payment declined.\"", Run("click UI Root/ScreenOffers ScreenOffers.ButtonOffer", "wait 1"));
		Assert.Equal(1000 - store.pricesPowerupsWithDiscount[0], SaveManager.Instance.Goldbars);
		Run("click UI Root/ScreenPopup ScreenPopup.ButtonOk", "click UI Root/ScreenOffers ScreenOffers.ButtonClose", "wait 1");
		// The offer began a day earlier, so it has ended: the button fetches the store info again.
		store.timeOfferStart = store.timeOfferStart.AddDays(-1);
		Assert.True(store.OfferHasEnded());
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
		string o = Run(Spin, "wait 5.7", Spin, "wait 2.3");
		Assert.Contains("is not shown", o);
		ScreenRoullete r = ScreenManager.Instance.screenRoullete;
		int prize = Enumerable.Range(0, 8).Single(i => r.prize.Find("Prize" + i).gameObject.activeSelf);
		Assert.True(r.prize.gameObject.activeSelf);
		Assert.Equal(0, Math.Abs(Math.IEEERemainder(r.roulleteWheel.cachedTransform.localEulerAngles.z + 45 * prize, 360)), 1);
		Assert.True(SaveManager.Instance.Goldbars > gold || SaveManager.Instance.qtyPowerups.Sum() > powerups);
		Assert.Matches("labelTimeRemaining=\"21:59:\\d\\d\"", o);
		Assert.True(r.nextSpinMessage.activeSelf);
		Assert.Contains("is not shown", Run(Spin));
	}

	[Fact]
	public void RatePrompt()
	{
		StartAtStage(10);
		Assert.Contains("+ScreenRate", WinStage(10));
		string o = Run("click UI Root/ScreenRate ScreenRate.ButtonRate", "wait 1");
		Assert.Contains("-ScreenRate", o);
		Assert.Contains("| OpenURL", o);
		Assert.True(SaveManager.Instance.Rated);
		Start();
		Assert.DoesNotContain("+ScreenRate", WinStage(10));
	}

	[Theory]
	[InlineData("diamonds0", 100, 0, 0, 0, 0)]
	[InlineData("diamonds1", 400, 0, 0, 0, 0)]
	[InlineData("diamonds2", 1100, 0, 0, 0, 0)]
	[InlineData("diamonds3", 3750, 0, 0, 0, 0)]
	[InlineData("offer0", 100, 0, 3, 3, 0)]
	[InlineData("offer6", 3750, 24, 24, 24, 24)]
	public void PaidPacksAddQuantityAndBonus(string item, int gold, int aim, int shield, int freeze, int magic)
	{
		Start();
		Unibiller.CompletePurchase("com.fennotix.donuts." + item);
		Assert.Equal(gold, SaveManager.Instance.Goldbars);
		Assert.Equal(new[] { 2 + aim, 2 + shield, 2 + freeze, 1 + magic }, SaveManager.Instance.qtyPowerups);
		Assert.True(SaveManager.Instance.Purchased);
	}

	[Theory]
	[InlineData(0, 2, 300, 24)]
	[InlineData(2, 1, 150, 8)]
	[InlineData(3, 0, 200, 3)]
	[InlineData(3, 2, 800, 24)]
	public void PowerupPricesAndBonuses(int powerup, int tier, int price, int qty)
	{
		Start();
		SaveManager.Instance.ResetPowerups(new int[4]);
		SaveManager.Instance.CurrentStage = 7;
		Start();
		SaveManager.Instance.Goldbars = price;
		PlayStage(7);
		Run("click UI Root/ScreenPlaying/Powerup" + powerup + " ScreenPlaying.ButtonUsePowerup", "wait 1",
			"click UI Root/ScreenBuyPowerup/Button Buy " + tier + " ScreenBuyPowerup.ButtonBuy", "wait 1");
		Assert.Equal(qty, SaveManager.Instance.qtyPowerups[powerup]);
		Assert.Equal(0, SaveManager.Instance.Goldbars);
	}

	[Theory]
	[InlineData("0,1,25/3,2,50", 150, 112, 8, 800, 400, 24)]
	[InlineData("2,0,10/3,0,30", 75, 67, 3, 200, 140, 3)]
	public void OfferDiscounts(string powerupOffers, int old0, int price0, int qty0, int old1, int price1, int qty1)
	{
		Start();
		StoreManager.Instance.SetStoreSchedule(4, 1, powerupOffers, DateTime.Now, 24);
		ScreenOffers screen = ScreenManager.Instance.screenOffers;
		Assert.Equal(new[] { price0, price1 }, StoreManager.Instance.pricesPowerupsWithDiscount);
		Assert.Equal(new[] { qty0, qty1 }, StoreManager.Instance.qtyPowerupsOffer);
		Assert.Equal(new[] { old0 + "", old1 + "" }, screen.labelOldPricePowerups.Select(l => l.text));
		Assert.Equal(new[] { "x" + qty0, "x" + qty1 }, screen.labelsQtyPowerups.Select(l => l.text));
		Assert.True(ScreenManager.Instance.notificationOffer.activeSelf);
	}

	[Theory]
	[InlineData(0, 250, 0, 0, 0)]
	[InlineData(1, 10, 0, 0, 0)]
	[InlineData(2, 0, 1, 0, 0)]
	[InlineData(3, 20, 0, 0, 0)]
	[InlineData(4, 0, 1, 1, 1)]
	[InlineData(5, 5, 0, 0, 0)]
	[InlineData(6, 0, 0, 0, 1)]
	[InlineData(7, 0, 0, 1, 0)]
	public void RoulettePrizePerIndex(int index, int gold, int aim, int shield, int freeze)
	{
		Start();
		Run(Map, "wait 1", Roulette, "wait 1");
		ScreenRoullete r = ScreenManager.Instance.screenRoullete;
		typeof(ScreenRoullete).GetField("prizeIndex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(r, index);
		typeof(ScreenRoullete).GetMethod("GetPrize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(r, null);
		string o = Run("wait 2");
		Assert.Equal(gold, SaveManager.Instance.Goldbars);
		Assert.Equal(new[] { 2 + aim, 2 + shield, 2 + freeze, 1 }, SaveManager.Instance.qtyPowerups);
		Assert.True(r.prize.Find("Prize" + index).gameObject.activeSelf);
		if (gold > 0) Assert.Contains("labelDiamonds=\"" + gold + "\"", o);
	}

	[Fact]
	public void RouletteWaits22Hours()
	{
		Start();
		string key = SaveManager.Instance.LastFacebookID + "LastSpinTime";
		DateTime lastSpin = DateTime.Now.AddHours(-22).AddMinutes(1);
		PlayerPrefs.SetString(key, lastSpin.Ticks.ToString());
		string o = Run(Map, "wait 1", Roulette, "wait 1");
		Assert.Matches("labelTimeRemaining=\"00:0[01]:\\d\\d\"", o);
		Assert.Contains("is not shown", Run(Spin));
		// The last spin moved back to 22 h ago: the countdown ends and the wheel turns on.
		PlayerPrefs.SetString(key, lastSpin.AddMinutes(-1).Ticks.ToString());
		Run("wait 1.5");
		Assert.True(ScreenManager.Instance.screenRoullete.buttonSpin.activeSelf);
		Assert.DoesNotContain("error", Run(Spin));
	}

	[Fact]
	public void RatePromptRules()
	{
		StartAtStage(10);
		Assert.DoesNotContain("+ScreenRate", WinStage(9));
		Start();
		Assert.Contains("+ScreenRate", WinStage(10));
		Assert.Contains("-ScreenRate", Run("click UI Root/ScreenRate ScreenRate.ButtonRemind", "wait 1"));
		// Once a session.
		Assert.DoesNotContain("+ScreenRate", Run("click UI Root/ScreenLevelCompleted ScreenLevelCompleted.ButtonRestart", "wait 2")
			+ HitAllTargets() + Run("wait 2"));
		// A first "no" asks again next session, a second ends the prompt.
		for (int i = 0; i < 2; i++)
		{
			Assert.False(SaveManager.Instance.Rated);
			Start();
			Assert.Contains("+ScreenRate", WinStage(10));
			Run("click UI Root/ScreenRate ScreenRate.ButtonNo", "wait 1");
		}
		Assert.True(SaveManager.Instance.Rated);
		Start();
		Assert.DoesNotContain("+ScreenRate", WinStage(10));
	}
}
