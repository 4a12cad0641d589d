// Stand-in for the Chartboost SDK's Chartboost class (static calls, answered through its own object): an ad network with no ad to fill, written for this project.
using System;
using System.Collections;
using UnityEngine;

namespace ChartboostSDK {

	public class Chartboost : MonoBehaviour {
		private static Chartboost _instance;

		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;

		// There is never an ad to fill: every request is answered through didFailToLoadInterstitial
		// on a later frame, as the network's answer comes, by the SDK's object kept across scenes.
		public static void cacheInterstitial(CBLocation location) {
			if (_instance == null) {
				_instance = new GameObject("Chartboost").AddComponent<Chartboost>();
				DontDestroyOnLoad(_instance);
			}
			_instance.StartCoroutine(FailToLoadLater(location));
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

		private static IEnumerator FailToLoadLater(CBLocation location) {
			yield return null;
			Debug.Log("Ads: Chartboost interstitial cache at " + location + " failed, no ad to fill");
			FailToLoad(location);
		}

		private static void FailToLoad(CBLocation location) {
			Action<CBLocation, CBImpressionError> handler = didFailToLoadInterstitial;
			if (handler != null) {
				handler(location, CBImpressionError.NoAdFound);
			}
		}
	}
}
