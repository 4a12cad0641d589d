// Stand-in for the Google Analytics plug-in component: logs each screen and event instead of sending it, written for this project.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour {

	public void DelayedStart() {
		Debug.Log("Analytics: session started");
	}

	public static void LogEvent(string category, string action, string label) {
		Debug.Log("Analytics: event " + category + " / " + action + " / " + label);
	}

	public static void LogScreen(string screenName) {
		Debug.Log("Analytics: screen " + screenName);
	}
}
