/*
 * Shows a friend's picture on a gate, retrying on a timer if the picture has not loaded yet.
 */
using UnityEngine;

public class FriendGate : MonoBehaviour
{
	public UITexture texturePicture;

	public FBFriend friend;

	private int qtyTry = 0;
	
	public void SetTexture(FBFriend fri)
	{
		friend = fri;

		if(friend.pictureTexture != null)
		{
			texturePicture.mainTexture = friend.pictureTexture;
		}
		else
		{
			Invoke("TryAgainSetTexture", 2f);
		}
	}
	
	void TryAgainSetTexture()
	{	
		// The counter is never reset, so a later SetTexture gets fewer retries once earlier calls
		// have used them up.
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
		}
	}
}
