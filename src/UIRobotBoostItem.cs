/*
 * Shows one boost entry as a list row and tracks whether it has been bought. SetInfo stores the
 * entry, fills whichever name, price and icon widgets are assigned, then resets the row to its
 * unbought look. SetNormal and SetBought swap which of two widget groups is active and keep
 * isBought in step; the owning list reads it to refuse a second purchase.
 */
using UnityEngine;

namespace LORVINEX {
public class UIRobotBoostItem : ALTBehaviour {

	public UILabel lblName;
	public UILabel lblPrice;
	public UISprite icon;
	public UIWidget groupBought;
	public UIWidget groupNormal;

	private bool isBought;
	private DataRobotBoosts.Info info;

	public DataRobotBoosts.Info GetInfo()
	{
		return info;
	}

	public void SetInfo(DataRobotBoosts.Info _info)
	{
		if (_info == null) {
			return;
		}

		info = _info;

		if (lblName != null) {
			lblName.text = info.GetLocName();
		}
		if (lblPrice != null) {
			// Gem cost wins: an entry costing 5 gems and 100 coins shows "5(g)", and with both
			// costs zero the label keeps its old text.
			if (info.GetCostGems() > 0) {
				lblPrice.text = info.GetCostGems().ToString() + "(g)";
			} else if (info.GetCostCoins() > 0) {
				lblPrice.text = info.GetCostCoins().ToString() + "(c)";
			}
		}
		if (icon != null) {
			if (info.iconAtlas != null) {
				icon.atlas = info.iconAtlas;
			}
			if (!string.IsNullOrEmpty(info.icon)) {
				icon.spriteName = info.icon;
			}
		}

		SetNormal();
	}

	public int GetCostCoins()
	{
		return info != null ? info.GetCostCoins() : 0;
	}
	public int GetCostGems()
	{
		return info != null ? info.GetCostGems() : 0;
	}

	public bool GetIsBought()
	{
		return isBought;
	}

	public void SetNormal()
	{
		if (groupBought != null) {
			NGUITools.SetActive(groupBought.gameObject, false);
		}
		if (groupNormal != null) {
			NGUITools.SetActive(groupNormal.gameObject, true);
		}
		isBought = false;
	}

	public void SetBought()
	{
		if (groupBought != null) {
			NGUITools.SetActive(groupBought.gameObject, true);
		}
		if (groupNormal != null) {
			NGUITools.SetActive(groupNormal.gameObject, false);
		}
		isBought = true;
	}
}

} // namespace LORVINEX
