/*
 * Shows one run boost in the loadout list. SetInfo copies the boost's name, price and icon into
 * whichever widgets are assigned, then resets the item to its unbought look. SetNormal and
 * SetBought swap which of the two widget groups is visible and keep the isBought flag in step with
 * it. The loadout screen reads that flag to ignore a second click on a bought item.
 */
using UnityEngine;

namespace LORVINEX
{
public class UIRunBoostItem : ALTBehaviour
{
	public UILabel lblName;
	public UILabel lblPrice;
	public UISprite icon;
	public UIWidget groupBought;
	public UIWidget groupNormal;
	
	private bool isBought = false;
	
	private DataRunBoosts.Info info = null;

	public DataRunBoosts.Info GetInfo()
	{
		return info;
	}

	public void SetInfo(DataRunBoosts.Info _info)
	{
		if (null == _info)
		{
			return;
		}
		info = _info;

		if (null != lblName)
		{
			lblName.text = info.GetLocName();
		}

		if (null != lblPrice)
		{
			// Gems win over coins: costGems 5 with costCoins 100 shows "5(g)". If both are 0, the
			// label keeps whatever text it already had.
			if (info.costGems > 0)
			{
				lblPrice.text = info.GetCostGems().ToString()+"(g)";
			}
			else if (info.costCoins > 0)
			{
				lblPrice.text = info.GetCostCoins().ToString()+"(c)";
			}
		}

		if (null != icon)
		{
			if (null != info.iconAtlas)
			{
				icon.atlas = info.iconAtlas;
			}

			if (!string.IsNullOrEmpty(info.icon))
			{
				icon.spriteName = info.icon;
			}
		}

		SetNormal();
	}

	public int GetCostCoins()
	{
		return (info != null) ? info.costCoins : 0;
	}

	public int GetCostGems()
		{
		return (info != null) ? info.costGems : 0;
	}

	public bool GetIsBought()
	{
		return isBought;
	}
	
	public void SetNormal()
	{
		if (null != groupBought)
		{
			NGUITools.SetActive(groupBought.gameObject, false);
		}

		if (null != groupNormal)
		{
			NGUITools.SetActive(groupNormal.gameObject, true);
		}

		isBought = false;
	}

	public void SetBought()
	{
		if (null != groupBought)
		{
			NGUITools.SetActive(groupBought.gameObject, true);
		}
		
		if (null != groupNormal)
		{
			NGUITools.SetActive(groupNormal.gameObject, false);
		}
		
		isBought = true;
	}
}
}
