// Stand-in for TorveTix, the promo partner's registration, SMS-verification and carrier-subscription
// client (the "_Lantevia" gate screens). Its server cannot be had: every request completes at once with
// status 503, so no registration, verification or subscription ever passes. setAsSubscribed only logs
// what the game tells it. The phone number inputs are set in the scene, as the partner's prefab had them.
using UnityEngine;

public class TorveTix : MonoBehaviour {
	static TorveTix instance;
	public static TorveTix Instance { get { return instance; } }

	public UIInput userPhoneNumberPrefix;
	public UIInput userPhoneNumber;
	public bool userPreviouslySubscribed;
	public HTTP.Request lastRequest;

	void Awake() {
		if (!instance)
			instance = this;
	}

	void Refuse(string api) {
		Debug.Log("TorveTix: " + api + " refused (service unavailable)");
		lastRequest = new HTTP.Request { response = new HTTP.Response { status = 503 } };
	}

	public void apiSendTermsAndConditions(string userNumber) { Refuse("send terms and conditions"); }
	public void apiCreateUser(string userNumber) { Refuse("create user"); }
	public void apiCheckSubscription(string userNumber) { Refuse("check subscription"); }
	public void apiSubscribeUser(string userNumber) { Refuse("subscribe user"); }
	public void apiVerifyUser(string userNumber, string verifyCode) { Refuse("verify user"); }
	public void apiSendVerificationSMS(string userNumber) { Refuse("send verification SMS"); }
	public void checkRegistrationStatus() { Refuse("check registration status"); }

	public bool hasPendingRequests() {
		return false;
	}

	public void setAsSubscribed(bool subscribed) {
		Debug.Log("TorveTix: subscribed = " + subscribed);
	}

	public void SyncPlayerData() {
		Debug.Log("TorveTix: SyncPlayerData refused (service unavailable)");
	}
}
