/*
 * Base for interstitial ad networks. Init stores the manager, reads Priority from settings, then
 * calls InitNetwork, so a subclass can use _adManager in both hooks.
 */
using UnityEngine;

public abstract class AdNetwork : MonoBehaviour{
	public int Priority;
	
	public bool ReadyToShow{get;protected set;}
	
	protected AdManager _adManager;
	
	protected bool _enabled;
	
	public void Init(AdManager adManager){
		_adManager = adManager;
		
		UpdateFromSettings();
		
		InitNetwork();
	}
	
	public abstract void InitNetwork();
	
	public abstract void PrepareInterstitial();
	
	public abstract void ShowInterstitial();
	
	public virtual bool isImpressionVisible(){
		return false;	
	}
	
	public abstract void UpdateFromSettings();
}
