/*
 * Credits the gems through the user data manager, shows 50 as "50 (g)", then activates itself.
 */
using UnityEngine;

namespace LORVINEX {
	public class UIGemReward : UIBase {
		public UILabel labelRewardAmount;

		public void awardGems(int amount)
		{
			GameMgr.GetUDM().EarnedGems(amount, "UIGemReward", "UI");
			labelRewardAmount.text = amount.ToString() + " (g)";

			NGUITools.SetActive(gameObject, true);
		}
	}
}
