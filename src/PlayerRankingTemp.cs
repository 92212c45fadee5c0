/*
 * Holds a friend, a display name and a score, all set by its constructor.
 */
using UnityEngine;

public class PlayerRankingTemp 
{
	public FBFriend friend;
	public string name;
	public int score;

	public PlayerRankingTemp(FBFriend friend,string name, int score)
	{
		this.friend = friend;
		this.name = name;
		this.score = score;
	}

}
