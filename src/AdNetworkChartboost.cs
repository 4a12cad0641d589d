/*
 * Drives Chartboost interstitials at the default location through the SDK's static events.
 * InitNetwork enables the network and starts a cache. The cache callback sets ReadyToShow, and a
 * load failure schedules a new cache after 60 seconds. A dismiss, or a failure while a show is
 * pending, tells the manager the offer wall finished. The handlers are attached only when OnEnable
 * runs after InitNetwork has set _enabled.
 */
using UnityEngine;
using ChartboostSDK;

public class AdNetworkChartboost : AdNetwork {
	
	public string AndroidAppID;
	public string AndroidAppSignature;
	
	public string IosAppID;
	public string IosAppSignature;
	
	/// <summary>
	/// Set by ShowInterstitial and cleared on dismiss or on failure, so a failure ends the offer
	/// wall only when a show was pending.
	/// </summary>
	private bool _showRequested;
	
	public override void InitNetwork() {
		_enabled = true;
		_adManager.Message += "\nCB: INIT";
		
		PrepareInterstitial();
	}
	
	public override void PrepareInterstitial() {
		
		if (_enabled)
		{
			_adManager.Message += "\nCB: CACHE";
			ReadyToShow = false;
			Chartboost.cacheInterstitial(CBLocation.Default);  
		}
	}
	
	public override void ShowInterstitial() {
		
		GoogleAnalytics.LogEvent("Request", "Interstitial", "Chartboost");
		
		_adManager.Message += "\nCB: SHOW INTER";
		_showRequested = true;
		Chartboost.showInterstitial(CBLocation.Default);
		// Cleared so the same ad isn't offered again before didCacheInterstitial reports a new
		// one.
		ReadyToShow = false;
	}
	
	public override bool isImpressionVisible() {
		if (!_enabled)
			return false;
		
		// While disabled this is always false, and otherwise the SDK decides.
		return Chartboost.isImpressionVisible();
	}
	
	public override void UpdateFromSettings(){
		// Reads Priority from the CHARTBOOST settings key, and it is -1 if no settings singleton
		// exists.
		Priority = BaseServerSettings.GetInt(ServerSettings.CHARTBOOST);
	}
	
	void didFailToLoadInterstitial( CBLocation location, CBImpressionError error) 
	{
		_adManager.Message += "\nCB: INTER FAIL " + location + " " + error;

		// The retry is scheduled for every failure, whether it came from a cache or a show.
		Invoke("PrepareInterstitial", 60);
		
		// Only a failed show ends the offer wall; a failed background cache leaves another
		// network's ad on screen.
		if (_showRequested) {
			_showRequested = false;
			_adManager.OfferWallFinished();
		}
	}
	
	void didDismissInterstitial( CBLocation location) 
	{
		// Clearing the flag first keeps a later cache failure from ending the offer wall a second
		// time.
		_showRequested = false;
		_adManager.OfferWallFinished();
	}
	
	void didCloseInterstitial( CBLocation location) 
	{
	}
	
	void didClickInterstitial( CBLocation location) 
	{
		GoogleAnalytics.LogEvent("Clicked", "Interstitial", "Chartboost");
	}
	
	void didCacheInterstitial( CBLocation location) 
	{
		_adManager.Message += "\nCB: INTER CACHED " + location;
		ReadyToShow = true;
	}
	
	bool shouldDisplayInterstitial( CBLocation location) 
	{
		// Chartboost is always allowed to display the interstitial.
		return true;
	}
	
	void didDisplayInterstitial( CBLocation location) 
	{
		_adManager.Message += "\nCB: INTER DISPLAY "+location;
	}
	
	void OnEnable() 
	{
		// While _enabled is false, no handlers are hooked.
		if (!_enabled)
			return;
		
		// Hook up to events
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		
	}

	void OnApplicationPause (bool paused){
		
		if ( !_enabled)
			return;
	}
	
	void OnDisable() 
	{
		// Mirrors the check in OnEnable, so nothing is unhooked while _enabled is false.
		if (!_enabled)
			return;
		
		// Unhook events
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;
		Chartboost.didCacheInterstitial -= didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
		
	}
	
	public void Update()
	{
		if (!_enabled)
			return;
	}
}
