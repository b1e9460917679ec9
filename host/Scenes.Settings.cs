using UnityEngine;
using LORVINEX;

namespace Host {
	// Settings (J23) and the rate prompts (J24): the settings screen's icons, buttons and labels, its two confirm
	// dialogs, the plain dialog and web view it opens, and the prompts' buttons.
	public static partial class Scenes {
		static void BuildSettings(GameObject ui) {
			UISettings s = ui.transform.Find("UISettings").GetComponent<UISettings>();
			s.musicOnIcon = Label(s.gameObject, "MusicOn", "Music on");
			s.musicOffIcon = Label(s.gameObject, "MusicOff", "Music off");
			s.sfxOnIcon = Label(s.gameObject, "SfxOn", "Sound on");
			s.sfxOffIcon = Label(s.gameObject, "SfxOff", "Sound off");
			s.btnSendFeedback = Button(s.gameObject, "Feedback", "", s, "OnFeedback");
			s.googlePlayBtn = Button(s.gameObject, "GooglePlay", "", s, "OnGooglePlayBtn");
			s.btnGPAchievements = Button(s.gameObject, "Achievements", "", s, "OnGooglePlayAchievements");
			s.loginBtn = Button(s.gameObject, "Login", "", s, "OnFBConnect");
			s.loginLabel = s.loginBtn.transform.Find("Label").GetComponent<UILabel>();
			s.likeBtn = Button(s.gameObject, "Like", "Like", s, "OnFBLike");
			s.likeLabel = s.likeBtn.transform.Find("Label").GetComponent<UILabel>();
			s.confirmResetDataDialog.title = "Reset data";
			s.confirmResetDataDialog.body = "All progress will be lost. Continue?";
			s.confirmResetDataDialog.yesDelegates.Add(new EventDelegate(s, "ResetData"));
			s.confirmLogoutDialog.title = "Facebook";
			s.confirmLogoutDialog.body = "Log out of Facebook?";
			s.confirmLogoutDialog.yesDelegates.Add(new EventDelegate(s, "FBLogout"));

			UIDialog d = ui.transform.Find("UIDialog").GetComponent<UIDialog>();
			d.title = Label(d.gameObject, "Title", "").GetComponent<UILabel>();
			d.body = Label(d.gameObject, "Body", "").GetComponent<UILabel>();
			d.yesBtn = Button(d.gameObject, "Yes", "Yes", null, null);
			d.noBtn = Button(d.gameObject, "No", "No", null, null);
			d.okBtn = Button(d.gameObject, "OK", "OK", null, null);
			Obj("WebView", ui.transform.Find("UIWebView").gameObject, "UniWebView");

			UIBase rate1 = ui.transform.Find("UIRatingPrompt1").GetComponent<UIBase>();
			Button(rate1.gameObject, "Love", "Love it!", rate1, "OnLoveBtn");
			Button(rate1.gameObject, "Feedback", "Feedback", rate1, "OnFeedbackBtn");
			UIBase rate2 = ui.transform.Find("UIRatingPrompt2").GetComponent<UIBase>();
			Button(rate2.gameObject, "Rate", "Rate", rate2, "OnRateBtn");
		}

		static GameObject Label(GameObject parent, string name, string text) {
			GameObject go = Obj(name, parent, "UILabel");
			go.GetComponent<UILabel>().text = text;
			return go;
		}

		// A button with its label; a click runs the handler of the target, as the button's Inspector list says.
		static UIButton Button(GameObject parent, string name, string text, MonoBehaviour target, string method) {
			UIButton b = Obj(name, parent, "UIButton").GetComponent<UIButton>();
			Label(b.gameObject, "Label", text);
			if (target != null) b.onClick.Add(new EventDelegate(target, method));
			return b;
		}
	}
}
