/*
 * Keeps a single persistent instance that owns every AdNetwork component on its GameObject,
 * initialises them and keeps them sorted by descending Priority. ShowOfferWall stores a completion
 * callback and then shows an interstitial from the first usable network. If no network shows one,
 * or a purchase was made outside a debug build, the callback runs at once. OfferWallFinished runs
 * the stored callback once and clears it. When server settings load, each network refreshes and
 * the list is sorted again.
 */
using UnityEngine;
using System.Collections.Generic;
using Smooth.Slinq;
using Smooth.Collections;

public class AdManager : MonoBehaviour
{
    string _message = string.Empty;
    List<AdNetwork> _adNetworks;
    System.Action _offerWallCompleteAction;

    static AdManager _singleton;

    public static AdManager Singleton
    {
        get { return _singleton; }
        private set { _singleton = value; }
    }

    public string Message
    {
        get { return _message; }
        // Writes are ignored outside debug builds, so in release builds Message stays empty.
        set { if ( UnityEngine.Debug.isDebugBuild ) { _message = value; } }
    }

    private void Awake()
    {
        // A later AdManager destroys its whole GameObject, so only the first instance survives.
        if (Singleton != null) {
            Destroy(this.gameObject);
        } else {
            Singleton = this;
            DontDestroyOnLoad(this);
            
            _adNetworks = new List<AdNetwork>(GetComponents<AdNetwork>());

            foreach(AdNetwork an in _adNetworks) {
                an.Init (this);
            }
            
            // Sorting after Init lets ShowOfferWall try the highest-priority network first.
            SortNetworks();
        }
    }
    
    void Start() {
        // A duplicate destroyed in Awake does not listen.
        if (Singleton == this)
            BaseServerSettings.Singleton.LoadedEvent       += ServerSettingsLoadedEventHandler;    
    }

    public void ShowOfferWall (System.Action offerWallCompleteAction)
    {
        _offerWallCompleteAction = offerWallCompleteAction;

	    // if we've used an IAP... dont show ads
	    if(IAPManager.Singleton.HasMadePurchase && !Debug.isDebugBuild)
	    {
		    OfferWallFinished();
		    return;
	    }

        var adShown = false;

        foreach (var network in _adNetworks)
        {
            // Because the list is sorted in descending order, the first match is the
            // highest-priority ready network. Networks with priority zero or below are never
            // shown.
            if (network.enabled && network.Priority > 0 && network.ReadyToShow) { 

                network.ShowInterstitial();
                adShown = true;
                break;
            }
        }

        // No networks ready... return
        if(!adShown)
        {
            OfferWallFinished();    
        }
    }

    public void OfferWallFinished ()
    {
        if (_offerWallCompleteAction != null)
        {
            // The field is cleared before the call, so the action runs only once even if it calls
            // back into OfferWallFinished.
            var temp = _offerWallCompleteAction;
            _offerWallCompleteAction = null;
            temp();
        }
    }

    public bool isImpressionVisible() {
        // The result is true when at least one network reports a visible impression.
        var c = _adNetworks.Slinq().Where(n => n.isImpressionVisible());

        return c.Count() > 0;
    }

    public void ServerSettingsLoadedEventHandler(object sender)
    {
        foreach(var n in _adNetworks) {
            n.UpdateFromSettings();
        }

        SortNetworks();
    }

    private void SortNetworks() {
        _adNetworks = _adNetworks.Slinq().OrderByDescending(n => n.Priority).ToList();
    }
}
