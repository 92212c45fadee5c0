/*
 * Fills a friend row with the friend's name, id and toggle state. If the picture is missing it
 * asks for it, then checks back on a timer until it arrives.
 */
using UnityEngine;

public class FriendCheckboxPrefab : MonoBehaviour
{
	public int index;
	public string fb_id;
	public UILabel labelName;
	public UITexture texturePicture;

	public UIToggle toggle;

	private FBFriend friend;
	private int qtyTry = 0;

	public void Initialize(FBFriend friend, bool toggleValue)
	{
		toggle.value = toggleValue;

		if(friend.pictureTexture == null)
		{
			FacebookManager.Instance.LoadFriendPicture(friend);
		}

		// Resetting the count and cancelling pending checks keeps a reused row from running two
		// retry chains at once.
		qtyTry = 0;
		CancelInvoke("TryAgainSetTexture");

		this.friend = friend;
		
		index = friend.index;
		fb_id = friend.id;
		labelName.text = friend.firstName;
		
		if(friend.pictureTexture != null)
		{
			texturePicture.mainTexture = friend.pictureTexture;
			texturePicture.enabled = true;
		}
		else
		{
			texturePicture.enabled = false;
			Invoke("TryAgainSetTexture", 2f);
		}
	}

	void TryAgainSetTexture()
	{
		qtyTry++;

		if(friend.pictureTexture != null)
		{
			texturePicture.mainTexture = friend.pictureTexture;
			texturePicture.enabled = true;
		}
		else
		{
			// Checks happen 2, 7 and 12 seconds after Initialize, and after the third miss the
			// picture stays hidden.
			if(qtyTry <= 2)
			{				
				Invoke("TryAgainSetTexture", 5f);
			}
		}
	}
}
