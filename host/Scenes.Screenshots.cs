using UnityEngine;
using LORVINEX;

namespace Host {
	// J21: the main camera's action shots of a run or fight (an enemy jumped over, a power-up, a hit; each a moment
	// after its event, three at most), the summary's share button (Facebook) and the prompt of the share reward
	// (the UIReward class).
	public static partial class Scenes {
		static void BuildScreenshotTaker(ScreenshotTaker taker) {
			SetPrivate(taker, "notifs", new[] {
				new InfoScreenshotNotif { notif = NotifyType.RunPlayerJumpOverEnemy, priority = 1 },
				new InfoScreenshotNotif { notif = NotifyType.PowerUpCollect, priority = 1 },
				new InfoScreenshotNotif { notif = NotifyType.RobotFighterHit, priority = 2 },
			});
			SetPrivate(taker, "delay", 0.25f);
			SetPrivate(taker, "maxShots", 3);
		}

		static void BuildScreenshots(GameObject ui) {
			UIStageSummary summary = ui.transform.Find("UIStageSummary").GetComponent<UIStageSummary>();
			summary.lblShareScreenshot.AddComponent<UIButton>().onClick.Add(new EventDelegate(FBHelper.Instance.ShareScreenshot));

			GameObject prompt = ui.transform.Find("UIRewardPrompt").gameObject;
			Object.Destroy(prompt.GetComponent<UIBase>());
			UIReward reward = prompt.AddComponent<UIReward>();
			TextLabel(prompt, "Title", "Reward!");
			reward.lblRewardName = TextLabel(prompt, "Name", "");
			reward.spriteReward = Obj("Icon", prompt, "UISprite").GetComponent<UISprite>();
			LabelledButton(prompt, "OkButton", "OK", reward, "OnCancel");
		}
	}
}
