/*
 * Fills the dialog panels already under the UI root with their labels and buttons, built by
 * TextLabel and LabelledButton. Each button's click is wired to a handler on its own panel; the
 * world map's back button is wired to the quit prompt instead. Every panel looked up by name must
 * exist, since a failed Find leaves a null that the next call dereferences.
 */
using UnityEngine;
using LORVINEX;

namespace Host {
	// J29: the dialog, the quit prompts, the tooltip and the alert screens, and the world map's back button (Escape)
	// that opens the quit prompt.
	public static partial class Scenes {
		// The alert screens: their text and the one button that runs OnYesBtn.
		static readonly string[,] alerts = {
			{ "UIConnectionFailed", "Connection failed." },
			{ "UIHeartbeatFailed", "Lost the connection to the server." },
			{ "UIFBLogInPrompt", "Log in with Facebook to get" },
			{ "UIFBLogInSuccessPrompt", "Logged in with Facebook." },
			{ "UIScreenshotUploaded", "Screenshot uploaded." },
			{ "UIScreenshotWaitForServer", "Uploading the screenshot..." },
			{ "UISubscriptionFailed", "Subscription failed." },
			{ "UITOCSent", "Terms and conditions sent." },
			{ "UIVerificationFailed", "Verification failed." },
		};

		static void BuildDialogs(Transform ui) {
			UIDialog dialog = ui.Find("UIDialog").GetComponent<UIDialog>();
			dialog.title = TextLabel(dialog.gameObject, "Title", "");
			dialog.body = TextLabel(dialog.gameObject, "Body", "");
			// Yes and No get no handler here; only OK closes the dialog, through OnCancel.
			dialog.yesBtn = LabelledButton(dialog.gameObject, "YesBtn", "Yes", null, null);
			dialog.noBtn = LabelledButton(dialog.gameObject, "NoBtn", "No", null, null);
			dialog.okBtn = LabelledButton(dialog.gameObject, "OkBtn", "OK", dialog, "OnCancel");

			// The game's quit prompt is kept so the world map's back button can toggle it; the
			// match quit prompt isn't needed again.
			UIBase quit = QuitPrompt(ui, "UIQuitPrompt", "Quit the game?");
			QuitPrompt(ui, "UINemesisQuitPrompt", "Quit the match?");
			LabelledButton(ui.Find("UIWorldMap").gameObject, "BackBtn", "Back", quit, "Toggle").gameObject.AddComponent<UIClickOnKey>();

			// Each row is a panel name and its body text: row 0 gives UIConnectionFailed the body
			// "Connection failed." and an OK button that runs its OnYesBtn.
			for (int i = 0; i < alerts.GetLength(0); i++) {
				GameObject alert = ui.Find(alerts[i, 0]).gameObject;
				TextLabel(alert, "Body", alerts[i, 1]);
				LabelledButton(alert, "YesBtn", "OK", alert.GetComponent<UIBase>(), "OnYesBtn");
			}
			// The Facebook prompt is also in the alerts table, so it already has Body and YesBtn;
			// only its prize label is added here.
			UIFBLogInPrompt fbLogIn = ui.Find("UIFBLogInPrompt").GetComponent<UIFBLogInPrompt>();
			fbLogIn.prizeLabel = TextLabel(fbLogIn.gameObject, "Prize", "");
			UITooltip tooltip = ui.Find("UITooltip").GetComponent<UITooltip>();
			tooltip.label = TextLabel(tooltip.gameObject, "Label", "");
		}

		static UIBase QuitPrompt(Transform ui, string name, string text) {
			UIBase prompt = ui.Find(name).GetComponent<UIBase>();
			TextLabel(prompt.gameObject, "Body", text);
			LabelledButton(prompt.gameObject, "YesBtn", "Yes", prompt, "OnYesBtn");
			LabelledButton(prompt.gameObject, "NoBtn", "No", prompt, "OnCancel");
			return prompt;
		}

		static UILabel TextLabel(GameObject parent, string name, string text) {
			UILabel label = Obj(name, parent, "UILabel").GetComponent<UILabel>();
			label.text = text;
			return label;
		}

		// A button with its label as child "Label"; a click runs target.method (none: the code fills onClick).
		static UIButton LabelledButton(GameObject parent, string name, string text, MonoBehaviour target, string method) {
			UIButton button = Obj(name, parent, "UISprite", "UIButton").GetComponent<UIButton>();
			TextLabel(button.gameObject, "Label", text);
			// The handler is named by a string, so method must match a method on target.
			if (target != null) button.onClick.Add(new EventDelegate(target, method));
			return button;
		}
	}
}
