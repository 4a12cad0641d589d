// Stand-in for Reign's InterstitialAdEvents (what an interstitial ad reports through its event callback), written for this project.

namespace Reign {

	public enum InterstitialAdEvents {
		Cached,
		Failed,
		Cancel,
		Clicked
	}
}
