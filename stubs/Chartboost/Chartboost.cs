// Stand-in for the Chartboost SDK's static Chartboost class: an ad network with no ad to fill, written for this project.
using System;
using UnityEngine;

namespace ChartboostSDK {

	public static class Chartboost {
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;

		// There is never an ad to fill: every request is answered through didFailToLoadInterstitial at once.
		public static void cacheInterstitial(CBLocation location) {
			FailToLoad(location);
		}

		// Nothing is ever cached, so a show request fails to load as well (and so ends the wait for the ad).
		public static void showInterstitial(CBLocation location) {
			Debug.Log("Ads: Chartboost interstitial show requested at " + location + ", no ad cached");
			FailToLoad(location);
		}

		// No ad is ever on screen.
		public static bool isImpressionVisible() {
			return false;
		}

		private static void FailToLoad(CBLocation location) {
			Action<CBLocation, CBImpressionError> handler = didFailToLoadInterstitial;
			if (handler != null) {
				handler(location, CBImpressionError.NoAdFound);
			}
		}
	}
}
