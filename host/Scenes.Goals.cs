/*
 * Builds the goal data and the screens that show it. Under _Goals it makes one
 * DataAchievementLevel per player level, each with a distance goal and a coin goal. It then builds
 * the checklist rows, the HUD pop-ups and the two level-up screens. Small helpers create each
 * child with its goal script and fill in its target and description.
 */
using UnityEngine;
using LORVINEX;

namespace Host {
	// Levels and goals (J15, J16): the goals under _Goals (level 0: run 30 m, collect 5 coins; level 1: run 100 m,
	// collect 20 more coins), the goals checklist (UIChecklist) with three goal rows, the HUD's goal and generic
	// pop-ups, and the level-up screens (UILevelUpReward, UILevelUp) with their level, reward row and Continue.
	public static partial class Scenes {
		static void BuildGoals(GameObject ui) {
			// GameObject.Find sees only active objects, so _Goals must already exist and be active
			// when this runs.
			GameObject goals = GameObject.Find("_Goals");
			GameObject level = GoalLevel(goals, 0);
			RunGoal(level, "Run30", 30, "Run 30 m");
			CoinsGoal(level, "Coins5", 5, "Collect 5 coins");
			level = GoalLevel(goals, 1);
			RunGoal(level, "Run100", 100, "Run 100 m");
			CoinsGoal(level, "Coins20", 20, "Collect 20 coins");

			GameObject checklist = ui.transform.Find("UIChecklist").gameObject;
			checklist.AddComponent<UIGoalsChecklist>();
			TextLabel(checklist, "Title", "Goals");
			// The three rows share the name Goal, so Program's Find tells them apart by index:
			// UIChecklist/Goal[2] is the third row.
			for (int i = 0; i < 3; i++) GoalRow(checklist);
			LabelledButton(checklist, "BackButton", "Back", checklist.GetComponent<UIBase>(), "OnCancel");

			UIHUD hud = ui.transform.Find("UIHUD").GetComponent<UIHUD>();
			// Both pop-ups start inactive, each with an empty Label child.
			hud.notifGoal = Obj("GoalNotif", hud.gameObject, "UIWidget").GetComponent<UIWidget>();
			TextLabel(hud.notifGoal.gameObject, "Label", "");
			hud.notifGoal.gameObject.SetActive(false);
			hud.notifGeneric = Obj("Notif", hud.gameObject, "UIWidget").GetComponent<UIWidget>();
			TextLabel(hud.notifGeneric.gameObject, "Label", "");
			hud.notifGeneric.gameObject.SetActive(false);

			foreach (string name in new[] { "UILevelUpReward", "UILevelUp" }) {
				// Both screens are read as UILevelUpReward, so UILevelUp must carry that component
				// too; otherwise this returns null and the next line throws.
				UILevelUpReward screen = ui.transform.Find(name).GetComponent<UILevelUpReward>();
				TextLabel(screen.gameObject, "Title", "Level up!");
				screen.lblLevel = TextLabel(screen.gameObject, "Level", "");
				GameObject row = Obj("Reward", screen.gameObject, "UISprite");
				screen.rewardItem = row.AddComponent<LevelRewardItemDisplay>();
				screen.rewardItem.background = row.GetComponent<UISprite>();
				screen.rewardItem.icon = Obj("Icon", row, "UISprite").GetComponent<UISprite>();
				// LevelText holds the fixed word, and LevelNumber is left empty for the level.
				screen.rewardItem.levelText = TextLabel(row, "LevelText", "Level");
				screen.rewardItem.levelNumber = TextLabel(row, "LevelNumber", "");
				screen.rewardItem.rewardName = TextLabel(row, "RewardName", "");
				LabelledButton(screen.gameObject, "ContinueButton", "Continue", screen, "OnCancel");
			}
		}

		static GameObject GoalLevel(GameObject goals, int level) {
			GameObject go = Obj("Level" + level, goals, "DataAchievementLevel");
			go.GetComponent<DataAchievementLevel>().playerLevel = level;
			return go;
		}

		static void RunGoal(GameObject level, string name, int distance, string desc) {
			DataAchievementRunDistance goal = Obj(name, level, "DataAchievementRunDistance").GetComponent<DataAchievementRunDistance>();
			goal.targetDistance = distance;
			goal.locDesc = desc;
		}

		static void CoinsGoal(GameObject level, string name, int coins, string desc) {
			DataAchievementPrefs goal = Obj(name, level, "DataAchievementPrefs").GetComponent<DataAchievementPrefs>();
			// The goal compares the stored TotalCoins value using >=, so Coins20 is met as soon as
			// that value reaches 20.
			goal.prefsName = PrefsTypes.TotalCoins;
			goal.compare = DataAchievementPrefs.Compare.GreaterThanEqual;
			goal.targetValue = coins;
			goal.locDesc = desc;
		}

		// A checklist row: box, check mark, text, "Complete", and "Incomplete" with the count so far and the target.
		static void GoalRow(GameObject checklist) {
			UIGoalsCheckItem item = Obj("Goal", checklist, "UIGoalsCheckItem").GetComponent<UIGoalsCheckItem>();
			item.box = Obj("Box", item.gameObject, "UISprite").GetComponent<UIWidget>();
			// Check is a child of Box, so deactivating the box hides the check with it.
			item.check = Obj("Check", item.box.gameObject, "UISprite").GetComponent<UIWidget>();
			item.label = TextLabel(item.gameObject, "Label", "");
			TextLabel(item.gameObject, "Complete", "Done");
			// A plain parent groups Subtotal and Total so both can be shown or hidden together.
			GameObject incomplete = Obj("Incomplete", item.gameObject);
			TextLabel(incomplete, "Subtotal", "");
			TextLabel(incomplete, "Total", "");
		}
	}
}
