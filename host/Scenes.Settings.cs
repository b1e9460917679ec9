/*
 * Wires the settings screen and the two rating prompts. UISettings gets on and off labels for
 * music and sound, buttons whose clicks call its handlers by name, and the login and like buttons'
 * own labels. It also gets the text and yes actions of its reset-data and logout dialogs, and a
 * UniWebView component goes under the web view panel. Each rating prompt's buttons call handlers
 * on its UIBase.
 */
using UnityEngine;
using LORVINEX;

namespace Host {
	// Settings (J23) and the rate prompts (J24): the settings screen's icons, buttons and labels, its two confirm
	// dialogs, the web view it opens, and the prompts' buttons.
	public static partial class Scenes {
		static void BuildSettings(GameObject ui) {
			UISettings s = ui.transform.Find("UISettings").GetComponent<UISettings>();
			s.musicOnIcon = TextLabel(s.gameObject, "MusicOn", "Music on").gameObject;
			s.musicOffIcon = TextLabel(s.gameObject, "MusicOff", "Music off").gameObject;
			s.sfxOnIcon = TextLabel(s.gameObject, "SfxOn", "Sound on").gameObject;
			s.sfxOffIcon = TextLabel(s.gameObject, "SfxOff", "Sound off").gameObject;
			s.btnSendFeedback = LabelledButton(s.gameObject, "Feedback", "", s, "OnFeedback");
			s.googlePlayBtn = LabelledButton(s.gameObject, "GooglePlay", "", s, "OnGooglePlayBtn");
			s.btnGPAchievements = LabelledButton(s.gameObject, "Achievements", "", s, "OnGooglePlayAchievements");
			s.loginBtn = LabelledButton(s.gameObject, "Login", "", s, "OnFBConnect");
			// Depends on a labelled button's text child being named exactly Label, as Find matches
			// that name; the field lets the login text change apart from the button.
			s.loginLabel = s.loginBtn.transform.Find("Label").GetComponent<UILabel>();
			s.likeBtn = LabelledButton(s.gameObject, "Like", "Like", s, "OnFBLike");
			s.likeLabel = s.likeBtn.transform.Find("Label").GetComponent<UILabel>();
			// The dialogs already exist on UISettings; only their text and yes action are filled
			// in, so Yes calls ResetData or FBLogout by name.
			s.confirmResetDataDialog.title = "Reset data";
			s.confirmResetDataDialog.body = "All progress will be lost. Continue?";
			s.confirmResetDataDialog.yesDelegates.Add(new EventDelegate(s, "ResetData"));
			s.confirmLogoutDialog.title = "Facebook";
			s.confirmLogoutDialog.body = "Log out of Facebook?";
			s.confirmLogoutDialog.yesDelegates.Add(new EventDelegate(s, "FBLogout"));
			Obj("WebView", ui.transform.Find("UIWebView").gameObject, "UniWebView");

			// Handlers are bound by name on the UIBase component, so the prompt's actual class
			// must have OnLoveBtn, OnFeedbackBtn and OnRateBtn.
			UIBase rate1 = ui.transform.Find("UIRatingPrompt1").GetComponent<UIBase>();
			LabelledButton(rate1.gameObject, "Love", "Love it!", rate1, "OnLoveBtn");
			LabelledButton(rate1.gameObject, "Feedback", "Feedback", rate1, "OnFeedbackBtn");
			UIBase rate2 = ui.transform.Find("UIRatingPrompt2").GetComponent<UIBase>();
			LabelledButton(rate2.gameObject, "Rate", "Rate", rate2, "OnRateBtn");

		}
	}
}
