using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LORVINEX;

namespace Host {
	// The scenes as the editor saved them: objects, their scripts and Inspector values (missing art is blank).
	// Each job's content stands in a file of its own (Scenes.<Job>.cs) and is built from the scene it belongs to.
	public static partial class Scenes {
		// Objects the scenes made at the top of the hierarchy, for finding inactive ones by path.
		internal static readonly List<GameObject> roots = new List<GameObject>();

		// One panel per screen the code shows by name: "<panel> <child>..." with a child as "Name:Component+Component".
		// The panel gets the LORVINEX class named like it (else UIBase).
		static readonly string[] panels = {
			"UISplash Screen0:UITexture Screen1:UITexture",
			"UILoading ProgressBar:UIProgressBar+LoadingProgress",
			"UIBlocker",
			"UIMainMenu Coins:UILabel+TotalCoinsUpdater",
			"UIWorldMap", "UIHQ", "UISettings", "UICredits", "UIChecklist", "UIStoreCoins", "UIStoreChar",
			"UIStoreBlocker", "UIComics", "UIHQComics", "UIDailyReward", "UIDialog", "UIWebView", "UIQuitPrompt",
			"UIRatingPrompt2", "UIRewardPrompt", "UIGateFB_Lantevia", "UIGateRegistration_Lantevia",
			"UIGateSubscription_Lantevia", "UISubscriptionFailed", "UIVerificationFailed", "UITOCSent",
			"UIRunLoadout", "UIRunLoadoutTEMP", "UIFTUERunStart", "UITapToStart", "UIHUD", "UIPause", "UIRevive",
			"UIStageSummary", "UIMysteryBox", "UILevelUp", "UILevelUpReward",
			"UIRobotLoadout", "UIRobotBoosts", "UIRobotTitleCard", "UIHUDRobot", "UIRobotSwipe",
			"UIKaijuSelect", "UIEpSelect",
			"UICheat", "UINemesisQuitPrompt", "UITooltip", "UIConnectionFailed", "UIHeartbeatFailed", "UIFBLogInPrompt",
			"UIFBLogInSuccessPrompt", "UIScreenshotUploaded", "UIScreenshotWaitForServer",
			"UIRatingPrompt1", "UIPrizeList WebView:UniWebView", "UIWinnersList WebView:UniWebView", "UITutorial",
		};
		// Panels the scene was saved with active; the code hides or shows the others.
		static readonly string[] activePanels = { "UISplash", "UILoading" };

		public static void Register() {
			Engine.RegisterScene("_Main", BuildMain);
			Engine.RegisterScene("_Data", BuildData);
			RegisterRun();
			RegisterFight();
		}

		static void BuildMain() {
			GameObject gm = Obj("GameMgr", null, "GameMgr", "SceneLoader", "AudioSource", "GameConfig", "SwrveComponent");
			gm.GetComponent<SceneLoader>().scenes = new[] { "Robot" };
			Obj("BGMusicSource", null, "AudioSource");
			Obj("StingSource", null, "AudioSource");
			Obj("_Goals", null);
			GameObject ui = Obj("UI Root", null, "UIRoot");
			Obj("Camera", ui, "Camera", "UICamera");
			foreach (string p in panels) Panel(ui, p);
			BuildDialogs(ui.transform);
			BuildCheat(ui.transform);
			BuildStores(ui);
			UISplash splash = ui.transform.Find("UISplash").GetComponent<UISplash>();
			splash.screens = splash.GetComponentsInChildren<UIWidget>(true);
			splash.interval = 0.5f;
			foreach (UIWidget s in splash.screens) { Tween(s.gameObject, 0, 0f, 1f); Tween(s.gameObject, 1, 1f, 0f); }
			BuildMenu(ui);
			BuildComics(ui);
			BuildRunUI(ui);
			BuildFightUI(ui);
			BuildHighScores(ui);
			BuildSummary(ui);
			BuildServices();
			BuildSettings(ui);
			BuildPromo(ui);
			BuildLoadout(ui);
			BuildRobotLoadout(ui);
			BuildTutorialUI(ui);
			BuildDaily(ui);
			BuildGoals(ui);
			BuildMysteryBox(ui);
			BuildScreenshots(ui);
		}

		// The data scene: its DataManager sits under GameMgr, where GameMgr looks the data components up.
		static void BuildData() {
			Obj("DataManager", GameObject.Find("GameMgr"), "DataEnemy", "DataPowerUp", "DataRunMode", "DataVehicleMode");
			BuildMenuData();
			BuildRunData();
			BuildFightData();
			BuildTutorialData();
		}

		// A mode's main camera (the run's and the fight's, each found as Camera.main once its mode is active), whose
		// ScreenshotTaker takes the mode's action shots.
		static void MainCamera(GameObject mode, params string[] components) {
			GameObject camera = Obj("Main Camera", mode, components);
			camera.tag = "MainCamera";
			BuildScreenshotTaker(camera.AddComponent<ScreenshotTaker>());
		}

		static GameObject Obj(string name, GameObject parent, params string[] components) {
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent.transform; else roots.Add(go);
			foreach (string c in components) go.AddComponent(c);
			return go;
		}

		static void Panel(GameObject root, string panel) {
			string[] spec = panel.Split(' ');
			Type t = typeof(UIBase).Assembly.GetType("LORVINEX." + spec[0].Replace("_Lantevia", ""));
			GameObject p = Obj(spec[0], root, "UIPanel");
			p.AddComponent(t != null && t.IsSubclassOf(typeof(UIBase)) ? t : typeof(UIBase));
			foreach (string c in spec.Skip(1)) Obj(c.Split(':')[0], p, c.Split(':')[1].Split('+'));
			p.SetActive(Array.IndexOf(activePanels, spec[0]) >= 0);
		}

		static void Tween(GameObject go, int group, float from, float to) {
			TweenAlpha t = go.AddComponent<TweenAlpha>();
			t.tweenGroup = group; t.from = from; t.to = to; t.duration = 0.25f;
		}
	}
}
