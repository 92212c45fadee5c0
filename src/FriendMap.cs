/*
 * Shows a friend's picture on the map, requesting it only when the marker becomes visible and then
 * checking back up to three times.
 */
using UnityEngine;

public class FriendMap : MonoBehaviour
{
	public UITexture texturePicture;

	private FBFriend friend;
	private int qtyTry = 0;

	private bool tryingLoad = false;
	private bool scaled = false;

	void OnBecameVisible()
	{
		if(friend.pictureTexture == null)
		{
			// tryingLoad stops repeated requests while one is pending. It is cleared only after
			// the retries run out, so the next time the marker becomes visible it asks again.
			if(!tryingLoad)
			{
				tryingLoad = true;
				qtyTry = 0;
				FacebookManager.Instance.LoadFriendPicture(friend);
				Invoke("TryAgainSetTexture", 2f);
			}
		}
		else
		{
			if(texturePicture.mainTexture == null)
				texturePicture.mainTexture = friend.pictureTexture;
		}
	}

	public void Initialize(FriendCurrentStage friendCur)
	{
		qtyTry = 0;
		// friend is the first list entry whose id matches, or null if none does.
		friend = FacebookManager.Instance.friendsList.Find(p => p.id == friendCur.fb_uid);
	}

	void TryAgainSetTexture()
	{
		qtyTry++;
		
		if(friend.pictureTexture != null)
		{
			texturePicture.mainTexture = friend.pictureTexture;
		}
		else
		{
			if(qtyTry <= 2)
			{				
				Invoke("TryAgainSetTexture", 5f);
			}
			else
			{
				tryingLoad = false;
			}
		}
	}

}
