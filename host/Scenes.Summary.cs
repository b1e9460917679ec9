using System.Reflection;
using UnityEngine;
using LORVINEX;

namespace Host {
	// Pause, revive and the stage summary (J06-J08): the HUDs' pause buttons; UIPause with Continue, Retry and its
	// WorldMapButton (quit); UIRevive's title, paid revive button with its cost, skip and watch-ad buttons (its
	// ReviveProgressBar is the run's); UIStageSummary with its XP label and bar, screenshot, login groups, WinGroup and
	// LoseGroup headlines, the run, endless and robot messages (the win's with the kaiju's name) and the win (Map)
	// and lose (Retry, Map) buttons.
	public static partial class Scenes {
		static void BuildSummary(GameObject ui) {
			UIHUD hud = ui.transform.Find("UIHUD").GetComponent<UIHUD>();
			hud.pauseButton = LabelledButton(hud.gameObject, "PauseButton", "Pause", hud, "OnPause");
			UIHUDRobot hudRobot = ui.transform.Find("UIHUDRobot").GetComponent<UIHUDRobot>();
			hudRobot.btnPause = LabelledButton(hudRobot.gameObject, "PauseButton", "Pause", hudRobot, "OnPause");

			UIPause pause = ui.transform.Find("UIPause").GetComponent<UIPause>();
			TextLabel(pause.gameObject, "Title", "Paused");
			LabelledButton(pause.gameObject, "ContinueButton", "Continue", pause, "OnContinue");
			LabelledButton(pause.gameObject, "RetryButton", "Retry", pause, "OnRetry");
			LabelledButton(pause.gameObject, "WorldMapButton", "Map", pause, "OnQuit");

			UIRevive revive = ui.transform.Find("UIRevive").GetComponent<UIRevive>();
			TextLabel(revive.gameObject, "Title", "Revive?");
			UIButton reviveBtn = LabelledButton(revive.gameObject, "ReviveButton", "Revive", revive, "OnRevive");
			revive.costLabel = TextLabel(reviveBtn.gameObject, "Cost", "");
			SetPrivate(revive, "goSkipBtn", LabelledButton(revive.gameObject, "SkipButton", "Skip", revive, "OnSkip").gameObject);
			SetPrivate(revive, "goWatchAdsBtn", LabelledButton(revive.gameObject, "WatchAdsButton", "Watch a video", revive, "OnReviveAds").gameObject);

			UIStageSummary summary = ui.transform.Find("UIStageSummary").GetComponent<UIStageSummary>();
			GameObject s = summary.gameObject;
			// Campaign until a run says otherwise: a fight's summary names no mode.
			summary.isEndlessMode = false;
			summary.clipWin = new AudioClip { name = "Win" };
			summary.clipLose = new AudioClip { name = "Lose" };
			summary.lblExperience = TextLabel(s, "Experience", "");
			summary.goXPBar = Obj("XPBar", s, "UIProgressBar", "ExperienceBar");
			summary.screenshot = Obj("Screenshot", s, "UITexture").GetComponent<UITexture>();
			summary.lblShareScreenshot = TextLabel(s, "ShareScreenshot", "Share").gameObject;
			summary.spriteSuccessSprite = Obj("ShareSuccess", s, "UISprite");
			summary.offlineEndlessGroup = Obj("OfflineEndless", s);
			LabelledButton(summary.offlineEndlessGroup, "ConnectButton", "Connect to Google Play", summary, "OnGooglePlayConnect");
			summary.onlineEndlessGroup = Obj("OnlineEndless", s);
			LabelledButton(summary.onlineEndlessGroup, "LeaderboardButton", "Leaderboard", summary, "OnGooglePlayLeaderboard");
			summary.offlineCampaignGroup = Obj("OfflineCampaign", s);
			LabelledButton(summary.offlineCampaignGroup, "ConnectButton", "Connect to Facebook", null, null)
				.onClick.Add(new EventDelegate(FBHelper.Instance.FBLoginCalled));
			summary.onlineCampaignGroup = Obj("OnlineCampaign", s);
			TextLabel(summary.onlineCampaignGroup, "Label", "Connected to Facebook");

			TextLabel(Obj("WinGroup", s), "Label", "Victory!");
			TextLabel(Obj("LoseGroup", s), "Label", "Defeat");
			summary.msgRunLose = TextLabel(s, "RunLose", "The kaiju got away!").gameObject;
			summary.msgEndless = TextLabel(s, "Endless", "How far can you go?").gameObject;
			summary.msgRobotLose = TextLabel(s, "RobotLose", "The kaiju won!").gameObject;
			summary.msgRobotWin = TextLabel(s, "RobotWin", "You defeated").gameObject;
			summary.kaijuWinLabel = TextLabel(summary.msgRobotWin, "Kaiju", "");
			summary.winBtnGroup = Obj("WinButtons", s);
			LabelledButton(summary.winBtnGroup, "MapButton", "Map", summary, "OnMap");
			summary.loseBtnGroup = Obj("LoseButtons", s);
			LabelledButton(summary.loseBtnGroup, "RetryButton", "Retry", summary, "OnRetry");
			LabelledButton(summary.loseBtnGroup, "MapButton", "Map", summary, "OnMap");
		}

		static void SetPrivate(object target, string field, object value) {
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}
	}
}
