using UnityEngine;
using System.Collections;

namespace LORVINEX {
	/// <summary>
	/// Facebook sign-in for the screens. Every change of the login state is posted as
	/// FBConnectStatusChange {"loggedin"} and kept in FacebookLoginState (2 = logged in).
	/// </summary>
	public class FBHelper {
		private static FBHelper instance;

		public static FBHelper Instance {
			get {
				if (instance == null)
					instance = new FBHelper();
				return instance;
			}
		}

		public static bool IsLoggedIn() {
			return FB.IsLoggedIn;
		}

		public void FBLoginCalled() {
			Util.Log("FBHelper: login");
			FB.Login("public_profile,user_friends", delegate { PostStatus(); });
		}

		public void FBLogoutCalled() {
			Util.Log("FBHelper: logout");
			FB.Logout();
			PostStatus();
		}

		/// <summary>
		/// Runs after FBLoginCalled when the login was asked for from the settings screen.
		/// </summary>
		public void OnSettingsLoginCalled() {
			Analytics.EventDataBegin();
			Analytics.EventSetName("start.facebook.login.settings");
			Analytics.EventDataEnd();
		}

		/// <summary>
		/// Posts the summary's screenshot to the player's photos. A share that went through counts in
		/// ScreenshotsTaken and is posted as ScreenshotShareSuccess; signed out, nothing is shared.
		/// </summary>
		public void ShareScreenshot() {
			if (!FB.IsLoggedIn) {
				Util.Log("FBHelper: share: nobody is signed in");
				return;
			}
			WWWForm form = new WWWForm();
			form.AddBinaryData("image", GameMgr.Instance.GetScreenshotTaker().GetScreenshot(), "screenshot.jpg");
			FB.API("/me/photos", Facebook.HttpMethod.POST, OnScreenshotShared, form);
		}

		public void OnScreenshotShared(FBResult result) {
			if (!string.IsNullOrEmpty(result.Error)) {
				Util.Log("FBHelper: share failed: " + result.Error);
				return;
			}
			GameMgr.GetUDM().AddInt(PrefsTypes.ScreenshotsTaken, 1);
			GameMgr.Instance.GetNotifyMgr().PostNotify(NotifyType.ScreenshotShareSuccess, this);
		}

		private void PostStatus() {
			bool loggedIn = FB.IsLoggedIn;
			Util.Log("FBHelper: logged in " + loggedIn);
			PlayerPrefs.SetInt(PrefsTypes.FacebookLoginState, loggedIn ? 2 : 0);
			Hashtable h = new Hashtable();
			h["loggedin"] = loggedIn;
			GameMgr.Instance.GetNotifyMgr().PostNotify(NotifyType.FBConnectStatusChange, this, h);
		}
	}
}
