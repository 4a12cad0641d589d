// Stand-in for Reign's InterstitialAdDesc (the settings an interstitial ad is created with), written for this project.
using System;

namespace Reign {

	public class InterstitialAdDesc {
		public bool Testing;
		public Action<InterstitialAdEvents, string> EventCallback;

		public InterstitialAdAPIs WP8_AdAPI;
		public string WP8_AdMob_UnitID;

		public InterstitialAdAPIs iOS_AdAPI;
		public string iOS_AdMob_UnitID;

		public InterstitialAdAPIs Android_AdAPI;
		public string Android_AdMob_UnitID;
	}
}
