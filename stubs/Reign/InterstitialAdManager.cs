// Stand-in for Reign's InterstitialAdManager (creates interstitial ads), written for this project.
using System;

namespace Reign {

	public static class InterstitialAdManager {
		// The ad is created at once: createdCallback(true) runs before CreateAd returns.
		public static InterstitialAd CreateAd(InterstitialAdDesc desc, Action<bool> createdCallback) {
			InterstitialAd ad = new InterstitialAd(desc);
			if (createdCallback != null) {
				createdCallback(true);
			}
			return ad;
		}
	}
}
