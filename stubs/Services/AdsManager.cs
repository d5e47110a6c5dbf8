// Stand-in for the ad service's AdsManager, not the real thing: an ad is always ready and a rewarded
// ad counts as watched at once.
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public static AdsManager instance;
	public bool adsReady = true;
	public int showReward;
	public System.Action AdsFinished;

	void Awake()
	{
		instance = this;
	}

	public void ShowRewardedAd()
	{
		Debug.Log("Ads stand-in: rewarded ad watched");
		if (AdsFinished != null)
			AdsFinished();
	}

	public void ShowAds()
	{
		Debug.Log("Ads stand-in: interstitial shown");
	}
}
