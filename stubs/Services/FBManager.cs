// Stand-in for the game's Facebook manager: logs each highscore instead of posting it, written for this project.
using System;
using UnityEngine;

public class FBManager {
	private static FBManager _singleton;

	// Created on first use.
	public static FBManager Singleton {
		get {
			if (_singleton == null) {
				_singleton = new FBManager();
			}
			return _singleton;
		}
	}

	public void SubmitHighscore(int score, Action callback) {
		Debug.Log("Facebook: submit highscore " + score);
		if (callback != null) {
			callback();
		}
	}
}
