/*
 * At Start, collects the dfTweenPlayableBase components on this object, keyed by TweenName, so
 * PlayTween can start one by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class TweenHandler : MonoBehaviour 
{
	private Dictionary<string, dfTweenPlayableBase> _tweens;

	// Use this for initialization
	void Start () 
	{
		_tweens = new Dictionary<string, dfTweenPlayableBase>();
		foreach (var tween in GetComponents<dfTweenPlayableBase>())
		{
			// Add throws if two tweens share a name.
			_tweens.Add(tween.TweenName, tween);
		}
	}
	
	public void PlayTween(string tweenName)
	{
		// Unknown names are ignored.
		if (_tweens.ContainsKey(tweenName))
			_tweens[tweenName].Play();
	}
}
