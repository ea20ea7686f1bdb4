/*
 * Loads and shows Google Mobile Ads interstitials through one static ad shared by all callers.
 * requestInterstitial must run before showInterstitial can show anything.
 */
using UnityEngine;
using GoogleMobileAds.Api;

[System.Serializable]
public class Ads : MonoBehaviour {
	static InterstitialAd interstitial;

	public static void requestInterstitial() {
		string adUnitId = "unexpected_platform";
		// Initialize an InterstitialAd.
		interstitial = new InterstitialAd(adUnitId);
		// Load an interstitial ad.
		interstitial.LoadAd(createAdRequest());
	}
	
	private static AdRequest createAdRequest() {
		return new AdRequest.Builder()
				.AddTestDevice(AdRequest.TestDeviceSimulator)
				.AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
				.AddKeyword("game")
				.TagForChildDirectedTreatment(false)
				.AddExtra("color_bg", "526543")
				.Build();
	}

	public static void showInterstitial() {
		if (interstitial != null && interstitial.IsLoaded()) {
			interstitial.Show();
			// Starts loading a replacement right after showing, so a later call has an ad to show.
			requestInterstitial();
		} else
			print("Interstitial is not ready yet.");
	}
}
