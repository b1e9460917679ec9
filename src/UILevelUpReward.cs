using UnityEngine;
using System.Collections;

namespace LORVINEX {
	/// <summary>
	/// The level-up screen: the level reached (param "level", else the player's level) and the row of
	/// that level's reward from DataLevelRewards, hidden when the level has none. Closing it posts
	/// LevelUpRewardUIClosed.
	/// </summary>
	public class UILevelUpReward : UIBase {
		public UILabel lblLevel;
		public LevelRewardItemDisplay rewardItem;

		public override void Show(Hashtable param) {
			base.Show(param);
			int level = param != null && param.ContainsKey("level") ? (int)param["level"] : GetUserDataMgr().GetPlayerLevel();
			lblLevel.text = level.ToString();
			DataLevelRewards.Info info = GetInventoryMgr().GetLevelReward(level);
			NGUITools.SetActive(rewardItem.gameObject, info != null);
			if (info != null)
				rewardItem.Populate(info);
		}

		public override void OnFinishedHide() {
			base.OnFinishedHide();
			GetNotifyMgr().PostNotify(NotifyType.LevelUpRewardUIClosed, this);
		}
	}
}
