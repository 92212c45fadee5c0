/*
 * Shows a per-stage leaderboard of the local player and the Facebook friends who have passed that
 * stage. SetRanking either shows the offline view or starts the CreateRanking coroutine by name.
 * CreateRanking sorts the scores, fills the fixed first-place row and takes further rows from a
 * pool of ten prefabs, created by InstantiatePrefabs, into a scrolling grid. Clear stops the
 * coroutine and sends the rows in use back to the pool before a new ranking is built.
 * playersRankingList collects the rows CreateRanking shows, so the send-lives code can check which
 * of them can receive a life.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;

public class Ranking : MonoBehaviour {
	
	public UIGrid grid;
	public UIScrollView scrollView;
	public PlayerRanking firstPosition;
	public GameObject firstPositionGameObject;
	public GameObject playerRankingPrefab;
	List<PlayerRanking> playersRankingList = new List<PlayerRanking>();
	List<PlayerRankingTemp> playersTemp;
	/// <summary>
	/// Rows move between the pool and the grid and are never destroyed, so InstantiatePrefabs must
	/// run once before any ranking is built.
	/// </summary>
	List<Transform> poolObjects = new  List<Transform>();	
	
	public GameObject buttonSendLives;
	public GameObject buttonConnectToFacebook;
	public GameObject buttonInviteFriends;
	public GameObject ellipsis;
	public Transform pool;
	/// <summary>
	/// Number of pooled rows the last ranking placed in the grid; Clear returns exactly this many
	/// to the pool.
	/// </summary>
	int objectInUse;
	public UICenterOnChild centerOnChild;

	public void InstantiatePrefabs(){
		// Ten rows cover the most a ranking can need: the player plus up to ten friends, minus the
		// one entry shown in firstPosition.
		for (int i = 0; i < 10; i++) {
			poolObjects.Add(NGUITools.AddChild(pool.gameObject, playerRankingPrefab).transform);
		}
	}

	public void SetRanking(Stage selectedStage){
		// When logged out, only the player's own score can be shown, as first place, and the
		// connect button replaces send lives.
		if(FB.IsLoggedIn){
			StartCoroutine("CreateRanking", selectedStage.number);
		}else{
			buttonConnectToFacebook.SetActive(true);
			ellipsis.SetActive(false);
			buttonSendLives.SetActive(false);

			int value = SaveManager.Instance.GetStageScore(selectedStage.number);
			
			if(value > 0){
				firstPositionGameObject.SetActive(true);
				firstPosition.SetValues(null, 1, Localization.Get("You"), value, false);
			}else{
				firstPositionGameObject.SetActive(false);
			}		
		}
	}

	public IEnumerator CreateRanking(int stage){		
		buttonConnectToFacebook.SetActive(false);
		ellipsis.SetActive(true);
		// A friend counts only once past the stage: currentStage minus one, clamped to 0..stage
		// count, must reach the stage number. For stage 3, a friend on stage 4 gives 3 and is
		// included; a friend on stage 3 gives 2 and is left out.
		List<FBFriend> friendsInCurrentStage = FacebookManager.Instance.friendsList.Where(fri => Mathf.Clamp(fri.currentStage-1, 0, StageManager.Instance.stages.Count) >= stage).ToList();
		playersTemp = new List<PlayerRankingTemp>();
		playersRankingList = new List<PlayerRanking>();	
		if(friendsInCurrentStage.Count > 0){
			// include player in ranking
			playersTemp.Add(new PlayerRankingTemp(null, Localization.Get("You"), SaveManager.Instance.GetStageScore(stage)));
			// include friends
			foreach (var player in friendsInCurrentStage){
				int score = 0;
				// Scores are read at stage minus one, when the array holds that many entries.
				if(player.scores.Length >= stage){
					score = player.scores[stage-1];
				}
				
				playersTemp.Add(new PlayerRankingTemp(player, player.firstName, score));
				// The player is added first, so this cap of 11 keeps at most ten friends, which
				// matches the pool size.
				if(playersTemp.Count >= 11) break;
			}
			
			// Sorting puts the top score at index 0; if even that one is zero, nobody has scored
			// and no rows are shown.
			playersTemp = playersTemp.OrderByDescending(x => x.score).ToList();
			
			int lastScore = playersTemp[0].score;
			int lastPosition = 1;
			Transform transformPlayer = null;
			
			if(playersTemp[0].score > 0){//if first position is greater than zero
				//first player
				firstPositionGameObject.SetActive(true);
				firstPosition.SetValues(playersTemp[0].friend, 1, playersTemp[0].name, playersTemp[0].score, false);
				playersRankingList.Add(firstPosition);
				
				buttonInviteFriends.SetActive(false);
				
				objectInUse = playersTemp.Count-1;
				//the rest of the players
				for (int i = 1; i < playersTemp.Count; i++) {
					// Entry i of the sorted list uses pool slot i-1, because entry 0 is already
					// shown in firstPosition.
					Transform playerRanking = poolObjects[i-1];

					playerRanking.parent = grid.transform;
					playerRanking.localScale = Vector3.one;
					
					// Equal scores share a position, and the next distinct score skips ahead.
					// Scores 50, 40, 40, 30 give 1, 2, 2, 4: at i=2 the score matches lastScore
					// and reuses lastPosition 2, and at i=3 it differs and takes i+1=4.
					int playerPosition = i+1;
					if(lastScore == playersTemp[i].score){
						playerPosition = lastPosition;
					}else{
						lastPosition = i+1;
					}
					
					lastScore = playersTemp[i].score;
					playerRanking.name = (i-1).ToString();
					playerRanking.GetComponent<PlayerRanking>().SetValues(playersTemp[i].friend, playerPosition, playersTemp[i].name, playersTemp[i].score, (playersTemp.Count > 4));
					playersRankingList.Add(playerRanking.GetComponent<PlayerRanking>());
					
					// The player's own row is the one without a friend; when it lands at index 4
					// or lower (fifth place or below), it is remembered so the view can be centred
					// on it.
					if(playersTemp[i].friend == null && i > 3){
						transformPlayer = playerRanking;
					}
				}
				
				// The grid is laid out only after the frame ends, once every row has been
				// re-parented and filled.
				yield return new WaitForEndOfFrame();
				
				grid.Reposition();

				if(transformPlayer != null){
					centerOnChild.enabled = true;
					centerOnChild.CenterOn(transformPlayer);
				}else{
					scrollView.ResetPosition();
				}
				
				//set buttons active
				buttonSendLives.SetActive(true);
				buttonInviteFriends.SetActive(false);

				// Centering stays enabled for only 0.3 seconds so the scroll view can move to the
				// player, then it is switched off again.
				yield return new WaitForSeconds(0.3f);
				centerOnChild.enabled = false;
			}else{

				firstPositionGameObject.SetActive(false);
				ellipsis.SetActive(false);
				
				
			}
		}else{
			// With no friend past this stage, the player's own score is shown alone and the invite
			// button is offered instead of send lives.
			int score = SaveManager.Instance.GetStageScore(stage);
			if(score > 0){
				firstPositionGameObject.SetActive(true);
				firstPosition.SetValues(null, 1, Localization.Get("You"), score, false);
			}else{
				firstPositionGameObject.SetActive(false);
			}
			
			
			ellipsis.SetActive(false);
			buttonSendLives.SetActive(false);
			buttonInviteFriends.SetActive(true);
		}
	}
	
	public void Clear(){
		// Stopping by name only affects coroutines started by that name, as CreateRanking is.
		StopCoroutine("CreateRanking");

		// Rows go back in slot order, from slot 0 upward, the same order in which CreateRanking
		// took them.
		for (int i = 0; i < objectInUse; i++) {
			poolObjects[i].parent = pool;
		}
	}
	
	/// <summary>
	/// Collects the rows that can receive a life and joins their friend ids with commas; shortening
	/// the builder by one character drops the trailing comma.
	/// </summary>
	public void ButtonSendLives(){
		List<PlayerRanking> listToSend = new List<PlayerRanking>();
		
		System.Text.StringBuilder friendsString = new System.Text.StringBuilder();
		
		foreach(var friend in playersRankingList){
			if(friend.CanSendLive()){
				listToSend.Add(friend);
				friendsString.Append(friend.friend.id + ",");
			}
		}
		
		if(listToSend.Count > 0 && friendsString.Length > 0){
			friendsString.Length--;
		
		}
	}
	
	/// <summary>
	/// Shows the send-lives button only while at least one ranked row can still receive a life.
	/// </summary>
	public void CheckFriendsToSendLive(){
		int qtyFriendCanSend = 0;
		
		foreach(var friend in playersRankingList){
			if(friend.CanSendLive()){
				qtyFriendCanSend++;
			}
		}

		buttonSendLives.SetActive(qtyFriendCanSend > 0 ? true : false);
	}

	public void ButtonConnectToFacebook(){
		// Ignored while a connection is in progress or the player is already logged in; the saved
		// logged-out flag is cleared before the internet check starts the server connection.
		if(ServerManager.Instance.Connecting == false && (FB.IsLoggedIn) == false){
			ScreenPopup.Instance.ShowPopupLoading("Connecting", "ConnectingToFacebook");
			ServerManager.Instance.fromLoadingScreen = false;			
			SaveManager.Instance.LoggedOutFacebook = false;
			InternetChecker.Instance.CheckInternetAndConnectToServer();		
		}
	}

	public void ButtonInviteFriends(){
		// Invites go out only when logged in, and their result is passed to the Facebook manager's
		// handler.
		if(FB.IsLoggedIn){
			System.Uri appLinkUrl = new System.Uri ("https://fb.me/YOUR_APP_LINK_ID");
			System.Uri pictureUrl = new System.Uri ("http://fennotixserver.com/images/cwq_invite.jpg");			
			FB.Mobile.AppInvite (appLinkUrl, pictureUrl, FacebookManager.Instance.HandleResult);
		}
	}
}
