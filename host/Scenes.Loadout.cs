using UnityEngine;
using LORVINEX;

namespace Host {
	// The run loadout (J05): the sentai stand in a row in RunMode (RedStar at x 0, each next one 1.5 behind), where
	// SentaiInputRaycaster picks one by a tap; UIRunLoadout's boost tile that FillItems copies into its grid, the kaiju
	// distance indicator and one pointer a hero; the HUD's icons of the boosts a run carries.
	public static partial class Scenes {
		static void BuildLoadoutSentai(GameObject runMode) {
			runMode.AddComponent<SentaiInputRaycaster>();
			Transform ground = runMode.transform.Find("GroupGround");
			for (int i = 0; i < heroes.Length; i++)
				ground.Find("Runner" + heroes[i][0]).localPosition = new Vector3(-1.5f * i, 0, 0);
		}

		static void BuildLoadout(GameObject ui) {
			UIRunLoadout loadout = ui.transform.Find("UIRunLoadout").GetComponent<UIRunLoadout>();
			loadout.scrollView = Obj("Scroll", loadout.gameObject, "UIScrollView").GetComponent<UIScrollView>();
			loadout.grid = Obj("Grid", loadout.scrollView.gameObject, "UIGrid").GetComponent<UIGrid>();
			loadout.boostItemSource = BoostTile<UIRunBoostItem>(loadout.gameObject);

			loadout.kaijuDistanceIndicator = Obj("KaijuDistance", loadout.gameObject);
			Obj("Sprite", loadout.kaijuDistanceIndicator, "UISprite");
			TextLabel(loadout.kaijuDistanceIndicator, "Distance", "");
			foreach (string[] hero in heroes) {
				GameObject pointer = Obj("Pointer" + hero[0], loadout.gameObject, "UISprite", "UIRunLoadoutSentaiPointer");
				pointer.GetComponent<UIRunLoadoutSentaiPointer>().runnerPrefab = Resources.Load<GameObject>("Runner" + hero[0]);
				pointer.SetActive(false);
				loadout.selectedSentaiIndicators.Add(pointer);
			}

			UIHUD hud = ui.transform.Find("UIHUD").GetComponent<UIHUD>();
			hud.boostsGrid = Obj("Boosts", hud.gameObject, "UIGrid").GetComponent<UIGrid>();
			hud.boostsItem = Obj("BoostIcon", hud.gameObject, "UIWidget").GetComponent<UIWidget>();
			Obj("Sprite", hud.boostsItem.gameObject, "UISprite");
			hud.boostsItem.gameObject.SetActive(false);
		}

		// The boost tile a loadout's FillItems copies, with its item script T (UIRunBoostItem or UIRobotBoostItem, whose
		// widget fields are named alike): name, price, icon, and the normal and bought groups.
		static UIWidget BoostTile<T>(GameObject parent) where T : Component {
			UIButton tile = LabelledButton(parent, "BoostItem", "", null, null);
			T item = tile.gameObject.AddComponent<T>();
			Component[] widgets = { tile.transform.Find("Label").GetComponent<UILabel>(), TextLabel(tile.gameObject, "Price", ""),
				Obj("Icon", tile.gameObject, "UISprite").GetComponent<UISprite>(), Obj("Normal", tile.gameObject, "UIWidget").GetComponent<UIWidget>(),
				Obj("Bought", tile.gameObject, "UIWidget").GetComponent<UIWidget>() };
			TextLabel(widgets[4].gameObject, "Label", "Bought");
			string[] fields = { "lblName", "lblPrice", "icon", "groupNormal", "groupBought" };
			for (int i = 0; i < fields.Length; i++) typeof(T).GetField(fields[i]).SetValue(item, widgets[i]);
			return tile.GetComponent<UIWidget>();
		}
	}
}
