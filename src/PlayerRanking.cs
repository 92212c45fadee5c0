/*
 * Fills one ranking row with a friend's position, name, score and photo, and picks a border sprite
 * by rank and by whether the row is the player's own. If a friend's picture has not loaded yet,
 * Invoke polls for it a few more times before giving up.
 */
using UnityEngine;

public class PlayerRanking : MonoBehaviour 
{
	public FBFriend friend;
	public UIButton buttonSendLife;
	public UILabel labelPosition;
	public UILabel labelName;
	public UILabel labelScore;
	public UISprite spritePhoto;
	public UITexture texturePhoto;
	public BoxCollider boxCollider;

    /// <summary>
    /// Counts photo retries; SetValues resets it so each row assignment starts its own retries.
    /// </summary>
    private int qtyTry = 0;

	public void SetValues(FBFriend friend,int position,string name, int score ,bool enableCol = false)
	{
        boxCollider.enabled = enableCol;
        texturePhoto.mainTexture = null;
        qtyTry = 0;
		this.friend = friend;
		labelPosition.text = position.ToString();
		labelName.text = name;
		labelScore.text = score.ToString();

        // First place always gets the golden border; otherwise a null friend marks the player's
        // own row (blue) and any friend gets gray.
        if (position == 1)
        {
		    spritePhoto.spriteName = "ranking-photo-border-golden";
        }
        else
        if (friend == null)
		    spritePhoto.spriteName = "ranking-photo-border-blue";
        else
	        spritePhoto.spriteName = "ranking-photo-border-gray";
		
		if(friend != null)
		{
		    if(friend.pictureTexture != null)
		        texturePhoto.mainTexture = friend.pictureTexture;
		    else
                this.Invoke("TryAgainSetTexture",2);
		}
		else
		{
		    //Jogador
		    texturePhoto.mainTexture = FacebookManager.Instance.playerPicture;
		}
	}

    private void TryAgainSetTexture()
    {
        // Retries run 2, 7 and 12 seconds after SetValues: qtyTry becomes 1 and 2 on the first two
        // misses, which reschedule, and 3 on the third, which stops. Invoke finds this method by
        // its name string, so renaming it stops the retries.
        qtyTry++;
        if(friend != null)
		{
		    if(friend.pictureTexture != null)
                texturePhoto.mainTexture = friend.pictureTexture;
            else 
            if(qtyTry <= 2)
                this.Invoke("TryAgainSetTexture", 5);
		}
    }

	public void ButtonSendLive()
	{
	}

	public void SetSendedLive()
	{
	}
	
	public bool CanSendLive()
	{
		// The player's own row has no friend, so it always returns false.
		if(friend != null)
			return friend.CanSendLive();
		return false;
	}

}
