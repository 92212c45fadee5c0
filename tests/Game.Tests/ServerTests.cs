// Facebook and the game server, and the rules they rest on: the 25-stage score blocks, the merge of
// GetPlayerDataV2 with local progress, and the parsing of the friends' stages and scores.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class ServerTests : GameTest
{
	const string Popup = "click UI Root/ScreenPopup ScreenPopup.";

	// A fresh device (nothing saved) where the game starts with this Facebook user and friends.
	void Device(string user, string friends = null)
	{
		File.Delete(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"));
		Environment.SetEnvironmentVariable("FB_USER", user);
		Environment.SetEnvironmentVariable("FB_FRIENDS", friends);
		Start();
	}

	// The user's first connect on a fresh device, having reached the stage with these scores.
	void Register(string user, int stage, params int[] scores)
	{
		Device(user);
		SaveManager.Instance.CurrentStage = stage;
		for (int i = 0; i < scores.Length; i++) SaveManager.Instance.SetStageScore(i + 1, scores[i]);
		Connect();
	}

	string Connect()
	{
		return Run("click UI Root/ScreenMainMenu/buttonConnectToFacebook ScreenMainMenu.ButtonConnectToFacebook", "wait 2");
	}

	[Fact]
	public void ConnectSyncsProgressWithTheServerBothWaysAndDisconnectLogsOut()
	{
		StartServer();
		Device("1:Ann");
		// Gold bars and power-ups held before connecting go up with the first connect.
		SaveManager.Instance.Goldbars = 30;
		SaveManager.Instance.UpdatePowerupQty(3, 0);
		string o = Connect();
		Assert.Contains("popup/labelMessage=\"Connected to Facebook. Progress synced.\"", o);
		Assert.Contains("buttonConnectToFacebook=(disabled)", o);
		Assert.Equal("Ann", FacebookManager.Instance.playerName);
		Run(Popup + "ButtonOk");
		PlayStage(1);
		HitAllTargets();

		// Ann on a second device gets what the first one sent.
		Device("1:Ann");
		o = Connect();
		Assert.Contains("labelGoldbar=\"30\"", o);
		Assert.Equal(new[] { 5, 2, 2, 1 }, SaveManager.Instance.qtyPowerups);
		Assert.Equal(2, SaveManager.Instance.CurrentStage);
		Assert.Equal(20000, SaveManager.Instance.GetStageScore(1));

		o = Run(Popup + "ButtonOk", "click UI Root/ScreenMainMenu ScreenMainMenu.ButtonDisconnectFacebook");
		Assert.Contains("popup/labelMessage=\"Disconnect from Facebook?\"", o);
		o = Run(Popup + "ButtonYes", "wait 1");
		Assert.Contains("buttonConnectToFacebook=-", o);
		Assert.False(FB.IsLoggedIn);
		Assert.True(SaveManager.Instance.LoggedOutFacebook);

		// A power-up used offline stays used when the device reaches the server again, and a purchase leaves nothing to sync.
		StopServer();
		PlayStage(2);
		Run("click Powerup0 ScreenPlaying.ButtonUsePowerup");
		StartServer();
		Start();
		Assert.Equal(4, SaveManager.Instance.qtyPowerups[0]);
		SaveManager.Instance.Goldbars = 200;
		Run("click UI Root/ScreenMainMenu ScreenMainMenu.ButtonPlay", "wait 1", "click UI Root/ScreenStageSelect/buttonOffers ScreenStageSelect.ButtonOffers", "wait 1",
			"click UI Root/ScreenOffers ScreenOffers.ButtonPowerup1", "wait 1");
		Assert.Equal(0, PlayerPrefs.GetInt("1NeedSyncGoldbar") + PlayerPrefs.GetInt("1NeedSyncPowerup"));

		// Bob, new on this synced device, gets the starting power-ups on the server, and they stay the starting ones.
		Start();
		Environment.SetEnvironmentVariable("FB_USER", "2:Bob");
		Connect();
		SaveManager.Instance.UpdatePowerupQty(1, 0);
		Device("2:Bob");
		Assert.Equal(new[] { 2, 2, 2, 1 }, SaveManager.Instance.qtyPowerups);
		Connect();
		Assert.Equal(new[] { 2, 2, 2, 1 }, SaveManager.Instance.qtyPowerups);
	}

	[Fact]
	public void FriendsShowOnTheMapAndInTheRankingAndThePickersSelect()
	{
		StartServer();
		Register("1:Ann", 3, 30000, 10000);
		Register("4:Dan", 3, 5000);

		// Cid has never played: the server does not know him.
		Device("2:Bob", "1:Ann,3:Cid,4:Dan");
		Connect();
		List<FBFriend> friends = FacebookManager.Instance.friendsList;
		Assert.Equal(new[] { 3, 0, 3 }, friends.Select(f => f.currentStage));
		Assert.Equal(new[] { 30000, 10000, 0 }, friends[0].scores.Take(3));
		Assert.Empty(friends[1].scores);
		Assert.Equal(5000, friends[2].scores[0]);
		// One marker per stage that friends have reached.
		Assert.Equal(1, ScreenManager.Instance.screenStageSelect.friendsMap.transform.childCount);
		string o = Run(Popup + "ButtonOk", "click UI Root/ScreenMainMenu ScreenMainMenu.ButtonPlay", "wait 1",
			"click selectStageButtons/1 ScreenStageSelect.ButtonSelectStage", "wait 1");
		Assert.Contains("ranking/firstPosition/labelName=\"Ann\" ranking/firstPosition/labelScore=\"30000\"", o);
		Assert.Contains("ranking/grid/0/labelName=\"Dan\" ranking/grid/0/labelScore=\"5000\"", o);
		Run("click UI Root/ScreenStageInfo ScreenStageInfo.ButtonClose", "wait 1");

		// Nothing in the scripts opens the pickers: a button of the scene shows them through ScreenManager.
		Transform ui = GameObject.Find("UI Root").transform;
		foreach (string picker in new[] { "ScreenSendLives", "ScreenAskForLives", "ScreenAskForKeys" })
		{
			MonoBehaviour screen = ui.Find(picker).GetComponent<MonoBehaviour>();
			Func<bool[]> deselected = () => (bool[])screen.GetType().GetField("uncheckedFriends").GetValue(screen);
			string button = picker == "ScreenSendLives" ? "buttonSend" : "buttonAsk", path = "click UI Root/" + picker;
			o = Run("click UI Root ScreenManager.ShowUpon UI Root/" + picker, "wait 1");
			Assert.Contains("wrapContent/0/labelName=\"Ann\" wrapContent/1/labelName=\"Cid\" wrapContent/2/labelName=\"Dan\"", o);
			Assert.DoesNotContain(button + "=(disabled)", o);
			Run(path + " " + picker + ".ButtonSelectAll");
			Assert.Equal(new[] { true, true, true }, deselected());
			Assert.Contains(button + "=-", Run(path + "/wrapContent/1 " + picker + ".CheckboxFriend true"));
			Assert.Equal(new[] { true, false, true }, deselected());
			Assert.Contains(button + "=(disabled)", Run(path + "/wrapContent/1 " + picker + ".CheckboxFriend false"));
			Assert.Equal(new[] { true, true, true }, deselected());
			Run(path + "/wrapContent/1 " + picker + ".CheckboxFriend true", path + "/" + button + " " + picker + (picker == "ScreenSendLives" ? ".ButtonSend" : ".ButtonAskFor"));
			Assert.Equal(new[] { "3" }, FB.requests.Last().To);
			Assert.False(ScreenPopup.Instance.popup.activeSelf);
			Run(path + " " + picker + ".ButtonClose", "wait 1");
		}
	}

	[Theory]
	[InlineData(null, "popup/labelMessage=\"Login canceled.\"")]
	[InlineData("1:Ann", "popup/labelMessage=\"Could not connect to the server.\"")]
	public void AFailedConnectShowsItsPopup(string user, string popup)
	{
		Environment.SetEnvironmentVariable("FB_USER", user);
		Start();
		Assert.Contains(popup, Connect());
		Assert.False(ServerManager.Instance.connected);
		Assert.False(ServerManager.Instance.Connecting);
		// The device stays on the account it was on: the guest's.
		Assert.Equal("", PlayerPrefs.GetString("LastFacebookID"));
	}

	[Fact]
	public void StageScoresAreSavedAndLoadedInBlocksOf25Stages()
	{
		Start();
		SaveManager.Instance.CurrentStage = 52;
		SaveManager.Instance.SetStageScore(1, 20000);
		SaveManager.Instance.SetStageScore(3, 10000);
		// A block whose first stage has no score is saved empty.
		SaveManager.Instance.SetStageScore(27, 5000);
		Assert.Equal("", PlayerPrefs.GetString("scores_26to50"));
		SaveManager.Instance.SetStageScore(26, 30000);
		SaveManager.Instance.SetStageScore(51, 40000);
		Assert.Equal("20000,0,10000," + string.Join(",", Enumerable.Repeat("0", 22)), PlayerPrefs.GetString("scores_1to25"));
		Assert.StartsWith("30000,5000,0,", PlayerPrefs.GetString("scores_26to50"));
		// The last block ends with the last stage, 59.
		Assert.Equal("40000,0,0,0,0,0,0,0,0", PlayerPrefs.GetString("scores_51to75"));

		Start();
		Assert.Equal(new[] { 20000, 0, 10000, 30000, 5000, 40000 }, new[] { 1, 2, 3, 26, 27, 51 }.Select(SaveManager.Instance.GetStageScore));
	}

	[Fact]
	public void ConnectMergesTheServersScoresWithTheLocalOnesStageByStage()
	{
		StartServer();
		Register("1:Ann", 3, 30000, 10000);

		// A device where Ann played before, offline: further on, lower on stage 1 and higher on stages 2 and 3.
		Device("1:Ann");
		SaveManager.Instance.LastFacebookID = "1";
		SaveManager.Instance.Load();
		SaveManager.Instance.CurrentStage = 4;
		SaveManager.Instance.SetStageScore(1, 15000);
		SaveManager.Instance.SetStageScore(2, 25000);
		SaveManager.Instance.SetStageScore(3, 12000);
		Connect();
		Assert.Equal(4, SaveManager.Instance.CurrentStage);
		Assert.Equal(new[] { 30000, 25000, 12000 }, new[] { 1, 2, 3 }.Select(SaveManager.Instance.GetStageScore));

		// The merged block went back to the server: a new device gets it.
		Device("1:Ann");
		Connect();
		Assert.Equal(4, SaveManager.Instance.CurrentStage);
		Assert.Equal(new[] { 30000, 25000, 12000 }, new[] { 1, 2, 3 }.Select(SaveManager.Instance.GetStageScore));
	}
}
