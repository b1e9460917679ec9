/*
 * Unity MonoBehaviour holding the Helpshift API key, domain name and app ID as constants,
 * alongside an initially empty string-to-object config map.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpshiftInitializer : MonoBehaviour {	
	private Dictionary<string, object> configMap = new Dictionary<string, object>();

	private const string API_KEY = "YOUR_HELPSHIFT_API_KEY";
	private const string DOMAIN_NAME = "sample-studio.helpshift.example";
	private const string APP_ID = "YOUR_HELPSHIFT_APP_ID";
	
	void Start () {
    }

	public void showFAQs() {
	}
	
	public void showConversations() {
	}
}
