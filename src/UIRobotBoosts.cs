/*
 * Builds a grid of boost rows from the DataRobotBoosts resource on each Show and handles buying
 * them. Every row is a clone of a template widget whose button routes clicks to OnBoostBtn. A
 * click finds the row, checks that it is unbought and that its coin cost is covered, marks it
 * bought, records its entry and deducts the coins. OnFightBtn posts the recorded entries as the
 * chosen loadout.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LORVINEX {

public class UIRobotBoosts : UIBase {

	public UIWidget boostItemSource;
	public UIGrid grid;
	public UIScrollView scrollView;
	public Vector2 gridSpace;

	private List<GameObject> itemSet = new List<GameObject>();
	private List<DataRobotBoosts.Info> infoSet = new List<DataRobotBoosts.Info>();

	public override void Show(Hashtable param)
	{
		base.Show(param);

		FillItems();

		// The template is hidden only after FillItems has cloned it, and each clone is activated
		// on its own, so the copies show while the source stays off.
		NGUITools.SetActive(boostItemSource.gameObject, false);
	}

	private void Reset()
	{
		infoSet.Clear();
		// Clearing the lists and destroying the old rows keeps repeated showings from stacking
		// rows, and it also drops any purchases recorded earlier.
		itemSet.Clear();
		if (grid != null) {
			Util.DeleteAllChildren(grid.gameObject, string.Empty);
		}
	}

	private void FillItems()
	{
		Reset();

		if (grid == null) {
			return;
		}

		if (boostItemSource == null) {
			return;
		}

		// Scale the widget
		grid.cellWidth = boostItemSource.width + gridSpace.x;
		grid.cellHeight = boostItemSource.height + gridSpace.y;

		DataRobotBoosts dataBoosts = Resources.Load<DataRobotBoosts>("DataRobotBoosts");
		if (dataBoosts == null) {
			return;
		}

		foreach (DataRobotBoosts.Info info in dataBoosts.itemSet)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, boostItemSource.gameObject);
			if (go == null) {
				continue;
			}
			NGUITools.SetActive(go, true);
			
			// add button function
			UIButton btn = go.GetComponent<UIButton>();
			if (btn != null) {
				EventDelegate del = new EventDelegate(this, "OnBoostBtn");
				btn.onClick.Add(del);
			}

			UIRobotBoostItem boostItem = go.GetComponent<UIRobotBoostItem>();
			if (boostItem != null) {
				boostItem.SetInfo(info);
			}
			
			itemSet.Add(go);
		}

		if (scrollView != null) {
			scrollView.ResetPosition ();		
		}
		grid.repositionNow = true;
	}

	private bool CanAfford(DataRobotBoosts.Info info)
	{
		if (info == null) {
			return false;
		}

		int total = GameMgr.GetUDM().GetInt("TotalCoins", 0);
		
		// Only the coin cost is compared with the stored TotalCoins, which defaults to 0: a cost
		// of 100 passes with a balance of 100 and fails with 99.
		if (info.GetCostCoins() <= total) {
			return true;
		} else {
			return false;
		}
	}

	public void OnFightBtn()
	{
		NotifyMgr mgr = GetNotifyMgr();
		if (mgr == null) {
			return;
		}
		Hashtable param = new Hashtable();
		param.Add("infoset", infoSet);
		mgr.PostNotify(NotifyType.RobotBoostLoadoutDone, this, param);
	}

	public void OnBoostBtn()
	{
		// get the current button that was clicked		
		UIButton btn = UIButton.current;
		if (btn == null) {
			return;
		}

		// find the clicked item in the list
		GameObject go = null;
		foreach (GameObject o in itemSet)
		{
			if (o == btn.gameObject) {
				go = o;
				break;
			}			
		}

		if (go == null) {
			return;
		}

		// get da item card!
		UIRobotBoostItem item = go.GetComponent<UIRobotBoostItem>();
		if (item == null) {
			return;
		}

		if (item.GetIsBought()) {
			// do nothing
			return;
		}

		DataRobotBoosts.Info info = item.GetInfo();
		if (!CanAfford(info)) {
			GetUIMgr().ShowUI("UIStoreCoins");
			return;
		}


		item.SetBought();
		infoSet.Add(info);

		// remove coins from our balance
		UserDataMgr udm = GetUserDataMgr();
		if (udm == null) {
			return;
		}
		udm.UseCoins(info.GetCostCoins());

	}
}

} // namespace LORVINEX
