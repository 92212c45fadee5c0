/*
 * Request holds one incoming Facebook request, and RequestCheckboxPrefab shows it as a checkbox
 * row. The row's icon and texts depend on whether the request concerns a key or a life, and on its
 * action type. A friend picture that is missing is retried on a timer.
 */
using UnityEngine;

public class Request{
	public string id;
	public FBFriend from;
	/// <summary>
	/// This starts empty, so a request with no action type is shown as an ask rather than a send.
	/// </summary>
	public string actionType = string.Empty;
	public string objectID;
}

public class RequestCheckboxPrefab : MonoBehaviour {
	public int index;
	public UILabel labelTitle;
	public UILabel labelMessage;
	public UISprite spriteRequestType;
	public UITexture texturePicture;
	Request request;
	public UIToggle toggle;
	int qtyTry;

	public void Initialize(Request request, int index, bool toggleValue){
		toggle.value = toggleValue;
		this.index = index;
		qtyTry = 0;
		
		// A reused row may still have a retry pending from an earlier request; cancelling it and
		// resetting qtyTry stops that old retry from applying to the new one.
		CancelInvoke("TryAgainSetTexture");
		
		this.request = request;
		
		// Any object id other than the key id is shown as a life.
		if(request.objectID == FacebookManager.objectKeyID){
			spriteRequestType.spriteName = "key-icon";
			
			if(this.request.actionType == "send"){
				labelTitle.text = Localization.Get("ReceivedKey");
				labelMessage.text = string.Format(Localization.Get("SendBy"), request.from.firstName);
			}else{
				labelTitle.text = Localization.Get("AskedForKey");
				labelMessage.text = string.Format(Localization.Get("AskedBy"), request.from.firstName);
			}
		}else{
			spriteRequestType.spriteName = "heart-icon";
			
			if(this.request.actionType == "send"){
				labelTitle.text = Localization.Get("ReceivedLife");
				labelMessage.text = string.Format(Localization.Get("SendBy"), request.from.firstName);
			}else{
				labelTitle.text = Localization.Get("AskedForLife");
				labelMessage.text = string.Format(Localization.Get("AskedBy"), request.from.firstName);
			}
		}
		
		if(request.from.pictureTexture != null){
			texturePicture.mainTexture = request.from.pictureTexture;
			texturePicture.enabled = true;
		}else{
			texturePicture.enabled = false;
			Invoke("TryAgainSetTexture", 2);
		}
	}
	
	/// <summary>
	/// The first retry comes 2 seconds after Initialize, then one every 5 seconds while qtyTry is
	/// at most 2. Checks run at 2, 7 and 12 seconds; after a third miss the picture stays hidden.
	/// </summary>
	void TryAgainSetTexture(){
		qtyTry++;

		if(request.from.pictureTexture != null){
			texturePicture.mainTexture = request.from.pictureTexture;
			texturePicture.enabled = true;
		}else if(qtyTry <= 2){
			Invoke("TryAgainSetTexture", 5);
		}
	}
}
