// Stand-in for Reign's InterstitialAdAPIs (which ad network serves a platform), written for this project.

namespace Reign {

	public enum InterstitialAdAPIs {
		AdMob
	}
}
