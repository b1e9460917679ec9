// Stand-in for the AppsFlyer Unity plugin (attribution analytics): each call is written to the log.
using UnityEngine;

public class AppsFlyer {
	public static void setAppsFlyerKey(string key) {
		Debug.Log("AppsFlyer: setAppsFlyerKey " + key);
	}

	public static void trackAppLaunch() {
		Debug.Log("AppsFlyer: trackAppLaunch");
	}

	public static void setCurrencyCode(string currencyCode) {
		Debug.Log("AppsFlyer: setCurrencyCode " + currencyCode);
	}

	public static void trackEvent(string eventName, string eventValue) {
		Debug.Log("AppsFlyer: trackEvent " + eventName + " " + eventValue);
	}
}
