// Stand-in for the ad network (AdsManager) and cross-promotion ads (CrossAdsManager): no ad is ever available or fetched.
using System.Collections;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public enum RewardType { Diamonds }

	public static AdsManager Instance;
	public RewardType rewardType;

	void Awake() { Instance = this; }

	public bool HasRewardedVideo() { return false; }
	public void ShowRewardedVideo() { }
	public void LoadRewardedVideo() { }
	public bool HasInterstitial() { return false; }
	public void ShowInterstitial() { }
	public void LoadInterstitial() { }
}

public class CrossAdsManager : MonoBehaviour
{
	public static CrossAdsManager Instance;
	public bool isFetched;
	public Texture textureAd;
	public string urlToOpen;

	void Awake() { Instance = this; }

	public IEnumerator ReportAdView() { yield break; }
	public IEnumerator ReportAdClick() { yield break; }
}
