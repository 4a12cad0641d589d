// Stand-in for Reign's InterstitialAd: an ad network with no ad to fill, written for this project.
using UnityEngine;

namespace Reign {

	public class InterstitialAd {
		private readonly InterstitialAdDesc _desc;

		internal InterstitialAd(InterstitialAdDesc desc) {
			_desc = desc;
		}

		// There is never an ad to fill, so every request is answered Failed at once.
		public void Cache() {
			if (_desc.EventCallback != null) {
				_desc.EventCallback(InterstitialAdEvents.Failed, "no fill");
			}
		}

		// Nothing was ever cached, so there is nothing to show.
		public void Show() {
			Debug.Log("Ads: AdMob interstitial show requested, no ad cached");
		}
	}
}
