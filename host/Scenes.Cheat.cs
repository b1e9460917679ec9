using UnityEngine;
using LORVINEX;

namespace Host {
	// J28: the cheat console's button source (a button with its "Label", cloned once per action), its scroll view
	// and grid, and its back button.
	public static partial class Scenes {
		static void BuildCheat(Transform ui) {
			UICheat cheat = ui.Find("UICheat").GetComponent<UICheat>();
			cheat.buttonSource = LabelledButton(cheat.gameObject, "ButtonSource", "", null, null).gameObject;
			cheat.buttonSource.SetActive(false);
			cheat.scrollView = Obj("ScrollView", cheat.gameObject, "UIPanel", "UIScrollView").GetComponent<UIScrollView>();
			cheat.grid = Obj("Grid", cheat.scrollView.gameObject, "UIGrid").GetComponent<UIGrid>();
			LabelledButton(cheat.gameObject, "BackBtn", "Back", cheat, "OnBackButton");
		}
	}
}
