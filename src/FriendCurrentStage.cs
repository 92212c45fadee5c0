/*
 * Pairs a friend's id with a stage number clamped to 1..stages.Count, so 0 becomes 1.
 */
using UnityEngine;

public class FriendCurrentStage
{
	public string fb_uid;
	public int currentStage;

	public FriendCurrentStage(string fb_uid, int currentStage)
	{
		this.fb_uid = fb_uid;
		this.currentStage = Mathf.Clamp(currentStage, 1, StageManager.Instance.stages.Count);
	}
}
