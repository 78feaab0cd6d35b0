// Stand-in for the ad network: prints what it would show and keeps whether the banner is up.
using UnityEngine;

public class AdManager : MonoBehaviour
{
	public bool InterstitialOnStartup = true;
	public bool InterstitialOnWin = true;
	public bool InterstitialOnFailed = true;
	public bool BannerShown;

	public bool IsInterstitialOnWin() { return InterstitialOnWin; }
	public bool IsInterstitialOnFailed() { return InterstitialOnFailed; }

	public void ShowBanner()
	{
		BannerShown = true;
		Debug.Log("Ad: banner shown");
	}

	public void HideBanner()
	{
		BannerShown = false;
		Debug.Log("Ad: banner hidden");
	}

	public void DisplayInterstitial() { Debug.Log("Ad: interstitial shown"); }
}
