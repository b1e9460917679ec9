using UnityEngine;
using LORVINEX;

namespace Host {
	// The endless run's content: the world map's endless button, the atlas of the heroes' icons (the Store data's
	// iconAtlas, the portrait of the player's own row on the kaiju bar) and the kaiju bar's new-high-score burst.
	public static partial class Scenes {
		static void BuildHighScores(GameObject ui) {
			Engine.RegisterAsset("CharIcons", Engine.BuildAsset(() => new GameObject("CharIcons")).AddComponent<UIAtlas>());
			GameObject map = ui.transform.Find("UIWorldMap").gameObject;
			LabelledButton(map, "EndlessButton", "Endless", map.GetComponent<UIWorldMap>(), "OnEndlessSelect");
			TextLabel(ui.transform.Find("UIHUD/UIKaijuBar/Endless/NewHighScore").gameObject, "Label", "New high score!");
		}
	}
}
