using UnityEngine;
using LORVINEX;

namespace Host {
	// The daily reward (J14): UIDailyReward's title, today's prize, one widget a day of the Constants prizes with the
	// children it looks up (day labels, prize label, complete and incomplete marks) and the button that closes it.
	public static partial class Scenes {
		static void BuildDaily(GameObject ui) {
			UIDailyReward daily = ui.transform.Find("UIDailyReward").GetComponent<UIDailyReward>();
			GameObject d = daily.gameObject;
			TextLabel(d, "Title", "Daily Reward");
			daily.reward = TextLabel(d, "Reward", "");
			daily.days = new UIWidget[7];
			for (int i = 0; i < daily.days.Length; i++) {
				GameObject day = Obj("Day" + (i + 1), d, "UIWidget");
				TextLabel(day, "DayIncomplete", "");
				TextLabel(day, "DayComplete", "");
				TextLabel(day, "CoinsIncomplete", "");
				Obj("Complete", day, "UISprite");
				Obj("Incomplete", day, "UISprite");
				daily.days[i] = day.GetComponent<UIWidget>();
			}
			LabelledButton(d, "CollectButton", "Collect", daily, "OnCancel");
		}
	}
}
