using UnityEngine;
using LORVINEX;

namespace Host {
	// J18: the tutorials. The tutorial screen (UITutorial: a text bubble and the Background overlay that dims the
	// rest) and the first run's start screen; in the data scene the holders the code starts by name, each with its
	// steps in order. The steps of a holder skip while its done flag is set, and its last step stores that flag.
	public static partial class Scenes {
		const string Tip = "UITutorial", Bubble = "Bubble";

		static void BuildTutorialUI(GameObject ui) {
			GameObject tutorial = ui.transform.Find(Tip).gameObject;
			TextLabel(Obj(Bubble, tutorial, "UIWidget"), "Label1", "");
			Obj("Background", tutorial, "UISprite").SetActive(false);
			UIFTUERunStart ftue = ui.transform.Find("UIFTUERunStart").GetComponent<UIFTUERunStart>();
			LabelledButton(ftue.gameObject, "TapArea", "Tap to start", ftue, "OnTap");
		}

		static void BuildTutorialData() {
			// The first run, from the trigger at the coins: a bubble while the coins come, then the game stops before
			// the first enemy (at x 40) until the player taps, which is the jump.
			Holder("_DataRunTutorial", "RunTutorialDone",
				("Coins", new InfoTutorialStep { uiName = Tip, uiGroup = Bubble, uiLabel1 = "Collect the coins!", waitForSeconds = 3.15f }),
				("Jump", new InfoTutorialStep { uiName = Tip, uiGroup = Bubble, uiLabel1 = "Tap to jump!", hasOverlay = true,
					pauseGame = true, waitForTap = true, sendNotifTypeOnDone = NotifyType.RunGroundTutorialDone }));
			// The first fall: the game (and the revive countdown) stops and a gem is given for the revive.
			Holder("_DataRunReviveTutorial", "RunReviveTutorialDone",
				("Revive", new InfoTutorialStep { uiName = Tip, uiGroup = Bubble, uiLabel1 = "Use a gem to get back up!", hasOverlay = true,
					overlayFocus = "ReviveButton", focusDepth = 100, pauseGame = true, giveGems = 1, waitForNotify = NotifyType.PlayerRevive }));
			// The first run loadout: coins for a first boost, until the loadout is done.
			Holder("_DataRunLoadoutTutorial", "RunLoadoutTutorialDone",
				("Boost", new InfoTutorialStep { uiName = Tip, uiGroup = Bubble, uiLabel1 = "Here are coins: pick a boost, then run!",
					hasOverlay = true, giveCoins = 500, waitForNotify = NotifyType.RunLoadoutDone }));
			// The first robot loadout: a card in each slot, until the play button is enabled.
			Holder("_DataRobotLoadoutTutorial", "RobotLoadoutTutorialDone",
				("Cards", new InfoTutorialStep { uiName = Tip, uiGroup = Bubble, uiLabel1 = "Drag an attack card into each slot!",
					buttonActiveParent = "UIRobotLoadout", waitForButtonActive = "PlayBtn" }));
			// The tutorial fight (fight level 0): until the first attack.
			Holder("_DataRobotTutorial", "TutorialRobotDone",
				("Attack", new InfoTutorialStep { uiName = Tip, uiGroup = Bubble, uiLabel1 = "Tap an attack card!",
					waitForNotify = NotifyType.RobotAttackSelected }));
			// The first experience on the stage summary.
			Holder("_DataExperienceTutorial", "TutorialXPDone",
				("Experience", new InfoTutorialStep { uiName = Tip, uiGroup = Bubble, uiLabel1 = "Your experience fills the bar to the next level.",
					waitForTap = true }));
			// A kaiju unlocked at the player's level, on the run summary.
			Holder("_DataRunUnlockedKaijuTutorial", "RunUnlockedKaijuTutorialDone",
				("Kaiju", new InfoTutorialStep { uiName = Tip, uiGroup = Bubble, uiLabel1 = "A new kaiju is here: fight it from the world map!",
					waitForSeconds = 3 }));
		}

		// The run's tutorial starts where the runner meets the first coins (x 10), as the section's trigger starts it.
		static GameObject RunTutorialTrigger(GameObject coins) {
			GameObject trigger = Box(Obj("TutorialTrigger", coins.transform.parent.gameObject, "TutorialTrigger"), 1, 10, true).gameObject;
			trigger.GetComponent<TutorialTrigger>().tutorialName = "_DataRunTutorial";
			return coins;
		}

		// A holder of its steps in order, which all skip while doneFlag is set; the last one stores it.
		static void Holder(string name, string doneFlag, params (string name, InfoTutorialStep info)[] steps) {
			GameObject holder = Obj(name, null, "TutorialHolder");
			foreach (var step in steps) {
				step.info.prefsDoneFlag = doneFlag;
				Obj(step.name, holder, "TutorialStep").GetComponent<TutorialStep>().info = step.info;
			}
			steps[steps.Length - 1].info.storeTutorialProgress = true;
		}
	}
}
