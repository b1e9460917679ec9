using UnityEngine;
using LORVINEX;

namespace Host {
	// J28: the cheat console's button source (a button with its "Label", cloned once per action), its scroll view
	// and grid, and its back button; the main menu's debug display.
	public static partial class Scenes {
		static void BuildCheat(Transform ui) {
			UICheat cheat = ui.Find("UICheat").GetComponent<UICheat>();
			cheat.buttonSource = LabelledButton(cheat.gameObject, "ButtonSource", "", null, null).gameObject;
			cheat.buttonSource.SetActive(false);
			cheat.scrollView = Obj("ScrollView", cheat.gameObject, "UIPanel", "UIScrollView").GetComponent<UIScrollView>();
			cheat.grid = Obj("Grid", cheat.scrollView.gameObject, "UIGrid").GetComponent<UIGrid>();
			LabelledButton(cheat.gameObject, "BackBtn", "Back", cheat, "OnBackButton");

			// The debug display of the main menu: the button that opens the console, shown while the user data's
			// EnableDebugDisplay is set.
			PrefsEnableGO debug = Obj("DebugDisplay", ui.Find("UIMainMenu").gameObject, "PrefsEnableGO").GetComponent<PrefsEnableGO>();
			debug.prefName = PrefsTypes.EnableDebugDisplay;
			debug.go = LabelledButton(debug.gameObject, "CheatButton", "Cheats", cheat, "Toggle").gameObject;
			debug.go.AddComponent<DisableOnGold>();
		}
	}
}
