using UnityEngine;
using LORVINEX;

namespace Host {
	// J19: the mystery box item, in the run's pit section past the pit, and the box screen that opens after the run:
	// its heading, the prize and the button that closes it.
	public static partial class Scenes {
		static void BuildMysteryBoxItem(GameObject groundGen) {
			GameObject item = Obj("ItemMysteryBox", groundGen.transform.Find("SectionPit").gameObject, "ItemCollect");
			Box(item, 1, 1, true).transform.localPosition = new Vector3(16, 0, 0);
		}

		static void BuildMysteryBox(GameObject ui) {
			UIMysteryBox box = ui.transform.Find("UIMysteryBox").GetComponent<UIMysteryBox>();
			TextLabel(box.gameObject, "Title", "Mystery box!");
			box.lblPrize = TextLabel(box.gameObject, "Prize", "");
			LabelledButton(box.gameObject, "CloseButton", "OK", box, "OnClose");
		}
	}
}
