/*
 * Wraps one Reign interstitial ad set up for AdMob on WP8, iOS and Android. When the ad is created
 * successfully, the network is enabled and a first cache runs two seconds later. Ad events then
 * set ReadyToShow, retry a failed cache after a minute, or, on a cancel, report the offer wall
 * finished and cache again. Each step is appended to the manager's Message log.
 */
using UnityEngine;


public class AdNetworkAdMob : AdNetwork {
	
	public string AndroidUnitID;
	public string IosUnitID;
	public string WpUnitID;
	
	/// <summary>
	/// Static, so every AdMob instance shares one ad, and each InitNetwork call replaces it.
	/// </summary>
	private static Reign.InterstitialAd ad;
	
	public override void InitNetwork() {
		
		Reign.InterstitialAdDesc ad_desc = new Reign.InterstitialAdDesc();
		
		// Debug builds request test ads.
		ad_desc.Testing        = Debug.isDebugBuild;
		ad_desc.EventCallback  = adMobEventCallback;
		
		ad_desc.WP8_AdAPI			= Reign.InterstitialAdAPIs.AdMob;
		ad_desc.WP8_AdMob_UnitID	= WpUnitID;
		
		ad_desc.iOS_AdAPI           = Reign.InterstitialAdAPIs.AdMob;
		ad_desc.iOS_AdMob_UnitID    = IosUnitID;
		
		ad_desc.Android_AdAPI          = Reign.InterstitialAdAPIs.AdMob;
		ad_desc.Android_AdMob_UnitID   = AndroidUnitID;
		
		
		ad = Reign.InterstitialAdManager.CreateAd(ad_desc, adMobCreatedCallback);
	}
	
	/// <summary>
	/// If creation fails, _enabled stays false and PrepareInterstitial does nothing.
	/// </summary>
	private void adMobCreatedCallback(bool success)
	{
		if (success){
			_enabled = true;
			Invoke("PrepareInterstitial", 2f);
		}
	}
	
	private void adMobEventCallback(Reign.InterstitialAdEvents adEvent, string eventMessage)
	{
		if (adEvent == Reign.InterstitialAdEvents.Cached ) {
			_adManager.Message += "\nAM: INTER CACHED";
			ReadyToShow = true;
			
		} else if (adEvent == Reign.InterstitialAdEvents.Failed ) {
			_adManager.Message += "\nAM: INTER FAILED";
			
			// Retries the cache 60 seconds after a failure, and ReadyToShow stays false until
			// then.
			Invoke("PrepareInterstitial", 60);
			
		} else if ( adEvent == Reign.InterstitialAdEvents.Cancel){
			_adManager.Message += "\nAM: INTER CANCELLED";
			// Closing the ad ends the offer wall, and the next ad is cached at once.
			_adManager.OfferWallFinished();
			
			PrepareInterstitial();
		}
		
		else if ( adEvent == Reign.InterstitialAdEvents.Clicked){
			GoogleAnalytics.LogEvent("Clicked", "Interstitial", "AdMob");
		}
	}
	
	public override void PrepareInterstitial() {
		
		if ( _enabled){
			_adManager.Message += "\nAM: CACHE";
			// Cleared before caching so this network isn't picked until the Cached event sets it
			// again.
			ReadyToShow = false;
			
			ad.Cache();
		}
	}
	
	public override void ShowInterstitial() {
		GoogleAnalytics.LogEvent("Request", "Interstitial", "AdMob");
		ad.Show();
	}
	
	public override void UpdateFromSettings(){
		// With no settings singleton, GetInt returns -1.
		Priority = BaseServerSettings.GetInt(ServerSettings.ADMOB);
		_adManager.Message += "\nAM: SETTING UPDATE "+Priority;
	}
}
