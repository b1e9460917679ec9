// Stand-in for the Google Analytics Plugin for Unity (v3): the scene's GoogleAnalyticsV3 component is the
// instance (as in the plugin, set when it wakes); each call is written to the log.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	static GoogleAnalyticsV3 instance;

	void Awake() {
		instance = this;
	}

	public static GoogleAnalyticsV3 getInstance() {
		return instance;
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
		Debug.Log("GoogleAnalytics: event " + eventCategory + "/" + eventAction + "/" + eventLabel + " " + value);
	}
}
