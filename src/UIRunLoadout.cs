/*
 * Runs the pre-run loadout screen. Show rebuilds the boost grid from the DataRunBoosts resource,
 * hides the template item, sets up the kaiju distance indicator, listens for RunSentaiLoaded and
 * hides the HUD. A boost click goes through OnBoostBtn, which checks coins, marks the item bought,
 * spends the coins and records the boost in infoSet. OnRunBtn, also reached with Escape, logs
 * analytics for each chosen boost and posts RunLoadoutDone carrying infoSet. OnFinishedHide
 * removes the listener and shuts down the sentai pointers, so it must stay paired with Show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LORVINEX
{
public class UIRunLoadout : UIBase
{
	public UIWidget boostItemSource;
	public UIGrid grid;
	public UIScrollView scrollView;
	public Vector2 gridSpace;

	[Tooltip("put the indicator here")]
	public GameObject kaijuDistanceIndicator;
	/// <summary>
	/// Found among the indicator's children on the first setup that reaches them, then reused on
	/// later Shows.
	/// </summary>
	private UISprite kaijuDistanceSprite;
	private UILabel kaijuDistanceLabel;
	/// <summary>
	/// Set only in non-endless runs, from the fight data for the saved RobotCurrentLevel.
	/// </summary>
	private GameObject dataRobotFightObj;
	private DataRobotFight currDRF;
	public string distancePostfix = "m";

	[Tooltip("reminder: indicators need UIRunLoadoutSentaiPointer script")]
	public List<GameObject> selectedSentaiIndicators = new List<GameObject>(5);

	/// <summary>
	/// Clones of boostItemSource in data order. OnBoostBtn matches the clicked button against this
	/// list, so a button that is not in it is ignored.
	/// </summary>
	private List<GameObject> itemSet = new List<GameObject>();
	/// <summary>
	/// Boosts bought during this visit, in purchase order. FillItems clears it on each Show, and
	/// OnRunBtn hands it on under the key "infoset".
	/// </summary>
	private List<DataRunBoosts.Info> infoSet = new List<DataRunBoosts.Info>();

	/// <summary>
	/// True until the first RunSentaiLoaded has been fully handled. Pointers position their sprite
	/// only when they receive true.
	/// </summary>
	private bool firstStart = true;

	void Update()
	{
		// Escape acts as the run button, so leaving the screen this way starts the run with
		// whatever has been bought.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnRunBtn();
		}
	}

	public override void Show(Hashtable param)
	{
		base.Show (param);
		
		FillItems();		
		// FillItems activates each clone on its own, so hiding the template afterwards leaves only
		// the clones visible.
		NGUITools.SetActive(boostItemSource.gameObject, false);

		// A failed setup is only logged; the screen still opens.
		if (!SetupKaijuDistanceIndicator())
		{
			Util.LogWarning("UIRunLoadout: problem setting up kaijuDistanceIndicator");
		}

		// Removed again in OnFinishedHide; without that, a later Show would register a second
		// handler.
		GameMgr.Instance.GetNotifyMgr().AddListener(NotifyType.RunSentaiLoaded, OnRunSentaiLoaded);
		
		// pair this with the show/hide logic for UIHUD
		UIMgr uiMgr = GetUIMgr();
		if (null == uiMgr)
		{
			return;
		}
		uiMgr.HideUI("UIHUD");
	}

	/// <summary>
	/// Init must run on each pointer before RunSentaiSelected is posted, because Init is where each
	/// pointer subscribes to that notification. Once subscribed, each pointer shows or hides its
	/// own sprite when the player object is posted.
	/// </summary>
	public void OnRunSentaiLoaded(Notify n)
	{
		if (null == selectedSentaiIndicators)
		{
			return;
		}
		
		foreach (GameObject runLoadoutSentaiIndicator in selectedSentaiIndicators)
		{
			if (null == runLoadoutSentaiIndicator)
			{
				continue;
			}
			
			UIRunLoadoutSentaiPointer runLoadoutSentaiIndicatorScript =  
				runLoadoutSentaiIndicator.GetComponent<UIRunLoadoutSentaiPointer>();
			if (null == runLoadoutSentaiIndicatorScript)
			{
				Util.LogWarning("UIRunLoadout: Show: one of the sentai indicators has no script");
				continue;
			}
			
			runLoadoutSentaiIndicatorScript.Init(firstStart);

			if (!runLoadoutSentaiIndicator.active)
			{
				runLoadoutSentaiIndicator.SetActive(true);
			}
		}
		
		// notify that the pointers are set up and those sentais are selected
		GSRun gsRun = GetGameStateMgr().GetCurrentState() as GSRun;
		// If the current state is not GSRun, this returns before firstStart is cleared, so the
		// next load still counts as the first.
		if (null == gsRun)
		{
			return;
		}
		
		NotifyMgr notifyMgr = GetNotifyMgr();
		if (null == notifyMgr)
		{
			return;
		}
		notifyMgr.PostNotify(NotifyType.RunSentaiSelected, gsRun.GetPlayerGO());
		
		
		firstStart = false;
	}

	/// <summary>
	/// Exit hides each pointer's sprite and drops its RunSentaiSelected listener before the pointer
	/// is deactivated. Every path ends in base.OnFinishedHide.
	/// </summary>
	public override void OnFinishedHide ()
	{
		if (null == selectedSentaiIndicators)
		{
			base.OnFinishedHide ();
			return;
		}
		
		foreach (GameObject runLoadoutSentaiIndicator in selectedSentaiIndicators)
		{
			if (null == runLoadoutSentaiIndicator)
			{
				continue;
			}
			
			UIRunLoadoutSentaiPointer runLoadoutSentaiIndicatorScript =  
				runLoadoutSentaiIndicator.GetComponent<UIRunLoadoutSentaiPointer>();
			if (null == runLoadoutSentaiIndicatorScript)
			{
				Util.LogWarning("UIRunLoadout: Show: one of the sentai indicators has no script");
				continue;
			}
			runLoadoutSentaiIndicatorScript.Exit();
			runLoadoutSentaiIndicator.SetActive(false);
		}
		
		GameMgr.Instance.GetNotifyMgr().RemoveListener(NotifyType.RunSentaiLoaded, OnRunSentaiLoaded);
		base.OnFinishedHide ();
	}

	/// <summary>
	/// Called at the start of each FillItems, so items and bought state from an earlier Show are
	/// discarded.
	/// </summary>
	private void Reset()
	{
		infoSet.Clear();
		
		itemSet.Clear();
		
		if (null != grid)
		{
			Util.DeleteAllChildren(grid.gameObject, string.Empty);
		}
	}
	
	private void FillItems()
	{
		Reset();
		
		if (null == grid)
		{
			return;
		}

		if (null == boostItemSource)
		{
			return;
		}
		
		// Each cell is the template size plus the spacing: a 200x80 item with gridSpace (10, 4)
		// gives 210x84 cells.
		grid.cellWidth = boostItemSource.width + gridSpace.x;
		grid.cellHeight = boostItemSource.height + gridSpace.y;
		
		DataRunBoosts dataRunBoosts = Resources.Load<DataRunBoosts>("DataRunBoosts");
		if (null == dataRunBoosts)
		{
			return;
		}
		
		foreach (DataRunBoosts.Info info in dataRunBoosts.itemSet)
		{
			GameObject itemObj = NGUITools.AddChild(grid.gameObject, boostItemSource.gameObject);
			if (null == itemObj)
			{
				continue;
			}
			// Spaces are removed from the name: a logic value printing as "Magnet Start" gives
			// "RunMagnetStart".
			itemObj.name = ("Run"+info.logic).Replace(" ", string.Empty);
			NGUITools.SetActive(itemObj, true);
			
			UIButton btn = itemObj.GetComponent<UIButton>();
			if (null != btn)
			{
				// The handler is bound by method name, so renaming OnBoostBtn would unbind every
				// boost button.
				EventDelegate ed = new EventDelegate(this, "OnBoostBtn");
				btn.onClick.Add(ed);
			}
			
			UIRunBoostItem boostItem = itemObj.GetComponent<UIRunBoostItem>();
			if (null != boostItem)
			{
				boostItem.SetInfo(info);
			}
			
			itemSet.Add(itemObj);
		}

		// needs to reset scroll position before repositioning 
		// for scroll view clamping to know if it's first item or last item properly
		if (scrollView != null)
		{
			scrollView.ResetPosition();
		}
		grid.repositionNow = true;
	}

	/// <summary>
	/// Only costCoins is compared with the saved TotalCoins, which defaults to 0. A boost costing
	/// 150 fails against 100 coins, and one costing 0 always passes.
	/// </summary>
	private bool CanAfford(DataRunBoosts.Info info)
	{
		if (null == info)
		{
			return false;
		}
		
		int totalCoins = GameMgr.GetUDM().GetInt("TotalCoins", 0);
		if (info.costCoins <= totalCoins)
		{
			return true;
		}
	
		return false;
	}

	/// <summary>
	/// Logs and returns false at the first missing piece. In endless mode it blanks the sprite,
	/// hides the label and returns true without reading level data. Otherwise it shows the chibi
	/// sprite of the fight at RobotCurrentLevel and shows the label.
	/// </summary>
	private bool SetupKaijuDistanceIndicator()
	{
		bool ret = true;
		
		if (null == kaijuDistanceIndicator)
		{
			Util.LogWarning("UIRunLoadout: no kaijuDistanceIndicator set");
			return false;
		}
		
		if (null == kaijuDistanceSprite)
		{
			kaijuDistanceSprite = kaijuDistanceIndicator.GetComponentInChildren<UISprite>();
			if (null == kaijuDistanceSprite)
			{
				Util.LogWarning("UIRunLoadout: kaijuDistanceSprite not found");
				return false;
			}
		}
		
		if (null == kaijuDistanceLabel)
		{
			kaijuDistanceLabel = kaijuDistanceIndicator.GetComponentInChildren<UILabel>();
			if (null == kaijuDistanceLabel)
			{
				Util.LogWarning("UIRunLoadout: kaijuDistanceLabel not found");
				return false;
			}
		}

		GameStateMgr gameStateMgr = GetGameStateMgr();
		if (null == gameStateMgr)
		{
			Util.LogWarning("UIRunLoadout: unable to get game state mgr");
			return false;
		}

		GSRun gsrun = (GSRun)gameStateMgr.GetCurrentState();
		if (null == gsrun)
		{
			Util.LogWarning("UIRunLoadout: unable to get GSRun");
			return false;
		}

		if (gsrun.IsEndless())
		{
				kaijuDistanceSprite.spriteName = string.Empty;
				kaijuDistanceLabel.active = false;
				
				return true;
		}
		
		UserDataMgr udm = GetUserDataMgr();
		if (null == udm)
		{
			Util.LogWarning("UIRunLoadout: userDataMgr not found");
			return false;
		}

		// setup kaiju boss and sprite
		int currLevel = udm.GetInt("RobotCurrentLevel", 0);
		dataRobotFightObj = GSRobot.GetFightDataObject(currLevel);
		if (null == dataRobotFightObj)
		{
			Util.LogWarning("UIRunLoadout: dataRobotFightObj not found");
			return false;
		}
		currDRF = dataRobotFightObj.GetComponent<DataRobotFight>();
		if (null == currDRF)
		{
			Util.LogWarning("UIRunLoadout: currDRF not found");
			return false;
		}
		
		kaijuDistanceSprite.spriteName = currDRF.spriteChibi;
		kaijuDistanceLabel.active = true;

		return ret;
	}

	/// <summary>
	/// For each bought boost, it logs a per-boost event and a coin purchase and posts
	/// RunBoostPurchased once. If anything was bought, it then logs one loadout event whose names
	/// are joined with semicolons, e.g. "Magnet;Shield". RunLoadoutDone goes out last, even when
	/// infoSet is empty. If either manager is missing, nothing is posted at all.
	/// </summary>
	public void OnRunBtn()
	{
		NotifyMgr nm = GetNotifyMgr();
		if (null == nm)
		{
			return;
		}

		Hashtable notifyData = new Hashtable();
		notifyData.Add("infoset", infoSet);
		
		string currLevel = GameMgr.GetUDM().GetCurrCharAndLevel();

		string infoLogStr = string.Empty;
		UserDataMgr udm = GetUserDataMgr();
		if (null == udm)
		{
			return;
		}
		string currPlayer = udm.GetCurrCharAndLevel();
		foreach (DataRunBoosts.Info info in infoSet)
		{
			string locName = info.GetLocName();
			
			// log each one so they can buy them in the store at any time and associate
			// the purchase with the "run" metric, while this is a before/after type of metric
			string eventStr = string.Format("run.{0}.loadout.{1}", currPlayer, locName);
			Analytics.EventDataBegin();
			Analytics.EventSetName(eventStr);
			Analytics.EventDataEnd();
			
			if (infoLogStr.Length > 0)
			{
				infoLogStr += ";";
			}
			infoLogStr += locName;
			
			Analytics.Purchase("run.boost."+locName, "coin", info.GetCostCoins(), 1);
			
			// report the level in which the player purchased
			nm.PostNotify(NotifyType.RunBoostPurchased, this);
		}

		// gives information on the loadout a player uses
		if (infoLogStr.Length > 0)
		{
			string eventStr = string.Format("run.{0}.loadout", currPlayer);
			Analytics.EventDataBegin();
			Analytics.EventSetName(eventStr);
			Analytics.EventAddData("loadout", infoLogStr);
			if (GetUserDataMgr() != null) {				
				Analytics.EventAddData("playerlevel", GetUserDataMgr().GetInt("PlayerLevel", 0).ToString());
			}
			Analytics.EventDataEnd();
		}
		
		nm.PostNotify(NotifyType.RunLoadoutDone, this, notifyData);
	}

	/// <summary>
	/// Finds the clicked button through UIButton.current and ignores items already bought. If
	/// CanAfford fails, it opens the coin store instead. Otherwise the order is: mark the item
	/// bought, record its info, spend its costCoins, then post RunBoostSelect.
	/// </summary>
	public void OnBoostBtn()
	{
		UIButton btn = UIButton.current;
		if (null == btn)
		{
			return;
		}

		GameObject itemObj = null;
		foreach (GameObject obj in itemSet)
		{
			if (obj == btn.gameObject)
			{
				itemObj = obj;
				break;
			}
		}
		
		if (null == itemObj)
		{
			return;
		}

		UIRunBoostItem item = itemObj.GetComponent<UIRunBoostItem>();
		if (null == item)
		{
			return;
		}

		if (item.GetIsBought())
		{
			return;
		}
		
		DataRunBoosts.Info info = item.GetInfo();

		if (!CanAfford(info))
		{
			GetUIMgr().ShowUI("UIStoreCoins");
			return;
		}

		item.SetBought();

		infoSet.Add(info);

		UserDataMgr udm = GetUserDataMgr();
		if (null != udm)
		{
			udm.UseCoins(info.costCoins);
		}
		
		GetNotifyMgr().PostNotify(NotifyType.RunBoostSelect, this);
	}
}
}
