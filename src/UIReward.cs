/*
 * Fills the reward name and icon from the rewardinfo entry in the parameters, then shows the
 * screen. A missing label, parameter table, entry or matching reward type returns without showing
 * anything.
 */
using UnityEngine;
using RRCore;

namespace LORVINEX {
public class UIReward : UIBase
{
	public UILabel	lblRewardName;
    public UISprite spriteReward;

	public override void Show( System.Collections.Hashtable param )
	{
        if (lblRewardName == null || param == null) return;

        if (!param.ContainsKey("rewardinfo")) return;

        DataLevelRewards.RewardInfo ri = param["rewardinfo"] as DataLevelRewards.RewardInfo;
        if (ri == null) return;

		lblRewardName.text = Util.GetLoc(ri.GetLocName());
        spriteReward.atlas = ri.GetAtlas();
        spriteReward.spriteName = ri.GetIcon();

		base.Show( param );
	}
} }
