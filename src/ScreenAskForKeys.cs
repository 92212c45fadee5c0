/*
 * Popup that lets the player pick Facebook friends and ask them for keys. Awake connects
 * SetItemData to the wrapped list and starts CreateFriendList, which copies the friend list, adds
 * one checkbox row per friend and starts with every friend selected. uncheckedFriends, indexed
 * like allFriendsList, records who is deselected, and qtyActive counts who is selected. The
 * checkbox handler and select-all keep both values in step with the toggles and the ask button.
 * ButtonAskFor sends one request to the selected friends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenAskForKeys : MonoBehaviour, IScreen {
	
	public UIWrapContent wrapContent;
	public UIScrollView scrollView;
	public Transform friendPrefab;
	List<FBFriend> allFriendsList;//all friends
	List<FBFriend> friendsTempList;
	/// <summary>
	/// A true entry means deselected, so the fresh all-false array leaves everyone selected.
	/// </summary>
	public bool[] uncheckedFriends;
	public UIButton buttonAsk;
	int qtyActive;
	public UISprite backgroundMask;
	
	public void Show(){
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
		ScreenManager.Instance.animating = false;
		gameObject.SetActive(false);
	}
	
	bool selectedAll = true;

	void Awake(){
		wrapContent.onInitializeItem = SetItemData;
		// Wrap indices run downward from 0: with 3 friends, minIndex is -2, giving indices 0, -1
		// and -2.
		wrapContent.minIndex = -(FacebookManager.Instance.friendsList.Count-1);
		SetFriendList(FacebookManager.Instance.friendsList);
	}
	
	void SetItemData(GameObject go, int wrapIndex, int realIndex){
		// Turns the negative wrap index back into a list position, so realIndex -2 reads friend 2,
		// and restores that friend's checked state when a row is recycled.
		int index = Mathf.Abs(realIndex);
		go.GetComponent<FriendCheckboxPrefab>().Initialize(allFriendsList[index], !uncheckedFriends[index]);
	}
	
	public void SetFriendList(List<FBFriend> friendsList){
		StartCoroutine(CreateFriendList(friendsList));
	}

	public IEnumerator CreateFriendList(List<FBFriend> friendsList){
		scrollView.ResetPosition();
		
		yield return new WaitForEndOfFrame();
		uncheckedFriends = new bool[friendsList.Count];
		allFriendsList = new List<FBFriend>(friendsList);
		
		for(int i=0; i < friendsList.Count; i++){
			var friend = NGUITools.AddChild(wrapContent.gameObject, friendPrefab.gameObject);
			friend.name = i.ToString();
			friend.GetComponent<FriendCheckboxPrefab>().Initialize(allFriendsList[i], true);
			friend.SetActive(true);
		}	
		yield return new WaitForEndOfFrame();
		
		wrapContent.SortAlphabetically();
		
		// Everyone starts selected, so the ask button is enabled only when there is at least one
		// friend.
		qtyActive = allFriendsList.Count;
		buttonAsk.isEnabled = qtyActive > 0;
	}
	
	void ClearGrid(){
		while(wrapContent.transform.childCount > 0){
			NGUITools.Destroy(wrapContent.transform.GetChild(0).gameObject);
		}
	}
	
	public void ButtonSelectAll(){
		// Alternates between selecting and clearing everyone; selectedAll starts true to match the
		// all-checked start.
		if(!selectedAll){
			SelectAll();
			selectedAll = true;
		}else{
			DeselectAll();
			selectedAll = false;
		}
	}
	
	void DeselectAll(){

		for (int i = 0; i < allFriendsList.Count; i++) {
			uncheckedFriends[i] = true;
		}
		
		// Only the existing rows are toggled here; recycled rows read uncheckedFriends in
		// SetItemData, so the array is what holds the choice.
		for (int i = 0; i < wrapContent.transform.childCount; i++) {
			wrapContent.transform.GetChild(i).GetComponent<UIToggle>().value = false;
		}
		
		buttonAsk.isEnabled = false;
		qtyActive = 0;
	}
	
	void SelectAll(){
		for (int i = 0; i < allFriendsList.Count; i++) {
			uncheckedFriends[i] = false;
		}
		
		for (int i = 0; i < wrapContent.transform.childCount; i++) {
			wrapContent.transform.GetChild(i).GetComponent<UIToggle>().value = true;
		}
		
		qtyActive = allFriendsList.Count;
		
		// With no friends, the ask button is left as it was.
		if(qtyActive > 0){
			buttonAsk.isEnabled = true;
		}
	}

	public void ButtonAskFor()
	{
		System.Text.StringBuilder friendsStringList = new System.Text.StringBuilder(); 

		int qtyRequests = 0;

		// Selected ids are joined with commas, up to 49 requests, and then the trailing comma is
		// dropped so that splitting yields only ids. For example, ids a and b give "a,b," then
		// "a,b", which splits into two recipients.
		for (int i = 0; i < uncheckedFriends.Length; i++) {
			if(!uncheckedFriends[i]){
				friendsStringList.Append(allFriendsList[i].id+",");
				qtyRequests++;
				if(qtyRequests >= 49){
					break;
				}
				
			}
		}		
		
		if(friendsStringList.Length > 0){
			friendsStringList.Length--;
		}

		ScreenPopup.Instance.ShowPopupLoading("Wait", "Processing");
		// The loading popup is hidden again in the request callback, whatever the result.
		Facebook.Unity.FB.AppRequest("Can you send me a key?", friendsStringList.ToString().Split(','), callback: result => ScreenPopup.Instance.popup.SetActive(false));
	}
	
	public void CheckboxFriend(){
		// The toggled row's index selects its entry in uncheckedFriends; qtyActive moves by one
		// per toggle, and the ask button follows whether it is above zero.
		uncheckedFriends[UIToggle.current.GetComponent<FriendCheckboxPrefab>().index] = !UIToggle.current.value;

		if(UIToggle.current.value){
			qtyActive+=1;
		}else{
			qtyActive-=1;
		}

		if(qtyActive > 0){
			buttonAsk.isEnabled = true;
		}else{
			buttonAsk.isEnabled = false;
		}
	}

	public void SubmitInput(){
		
	}
	
	public void ButtonClose(){
		ScreenManager.Instance.Hide(this);
	}
}
