// Stand-in for the AdMob bridge: no ad is shown. The banner calls keep a flag; an interstitial shows
// (it is only counted) when a test has made one available.
using UnityEngine;

public static class AVAdMobManager {
	public static bool bannerVisible;
	public static int interstitialsShown;

	static int interstitialsReady;

	// Tests only: one interstitial becomes available.
	public static void makeInterstitialAvailable() {
		interstitialsReady++;
	}

	// Tests only: no banner, no ads ready, none shown.
	public static void reset() {
		bannerVisible = false;
		interstitialsShown = 0;
		interstitialsReady = 0;
	}

	public static void showBanner() {
		bannerVisible = true;
	}

	public static void hideBanner() {
		bannerVisible = false;
	}

	public static void showInterstitial() {
		if(interstitialsReady <= 0)
			return;
		interstitialsReady--;
		interstitialsShown++;
		Debug.Log("AVAdMobManager: interstitial shown");
	}
}
