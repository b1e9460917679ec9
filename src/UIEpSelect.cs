/*
 * Drives an episode-select screen that moves to a level-select window through a small state
 * machine. Start finds both windows, records their starting positions, builds one button per
 * run-mode entry and registers the states, and Update ticks the machine every frame. Showing
 * enters Init, which moves straight on to EpSelect. Picking an episode stores its index and moves
 * to LevelSelect, and back returns from there or hides the screen.
 */
namespace LORVINEX
{
using UnityEngine;
using System.Collections.Generic;

public class UIEpSelect : UIBase
{
	public GameObject			epScrollItem;

	GameObject					goEpSelect;
	GameObject					goEpSelectGrid;
	GameObject					goLvlSelect;
	GameObject					goLvlSelectGrid;

	/// <summary>
	/// Start overwrites these with each window's position when the window is found, so the
	/// inspector values remain only for a missing window; OnFinishedHide puts the windows back
	/// here.
	/// </summary>
	public Vector3				posEpSelect;
	public Vector3				posLvlSelect;

	List<GameObject>			listEpSelectItem = new List<GameObject>();

	FSM							fsm = new FSM();

    public override void Start()
    {
        base.Start();

		goEpSelect = Util.Find(this.gameObject, @"EpSelectWindow");
		goLvlSelect = Util.Find(this.gameObject, @"LevelSelectWindow");

		if (goEpSelect)
		{
			posEpSelect = goEpSelect.transform.localPosition;
		}

		if (goLvlSelect)
		{
			posLvlSelect = goLvlSelect.transform.localPosition;
		}

		goEpSelectGrid = Util.Find(goEpSelect, @"Grid");

		FillEpSelect();

		// EpSelect and LevelSelect play their window's UIPlayTween forward on enter and backward
		// on exit; Init has no exit handler.
		fsm.AddState("Init", EnterInit, null, null, true);
		fsm.AddState("EpSelect", EnterEpSelect, null, ExitEpSelect, false);
		fsm.AddState("LevelSelect", EnterLevelSelect, null, ExitLevelSelect, false);
		fsm.AddState("Quit", EnterQuit, null, ExitQuit, false);
    }

	void FillEpSelect()
	{
		if (goEpSelectGrid == null)
		{
			return;
		}

		DataRunMode dataRunMode = GameMgr.Instance.GetDataRunMode();

		// Returns when there is no run-mode data or it has no entries, leaving the grid empty.
		if (!dataRunMode || dataRunMode.infos.Length <= 0)
		{
			return;
		}

		foreach (var info in dataRunMode.infos)
		{
			GameObject go = NGUITools.AddChild(goEpSelectGrid, epScrollItem);

			if (go == null)
			{
				continue;
			}

			// OnChooseEpisode saves this item's position in listEpSelectItem; infos whose AddChild
			// returned null are not in the list.
			UIEventListener.Get(go).onClick += OnChooseEpisode;
			listEpSelectItem.Add(go);

			GameObject labelGO = Util.Find(go, "Label");

			if (labelGO)
			{
				UILabel label = labelGO.GetComponent<UILabel>();

				if (label)
				{
					label.text = info.name;
				}
			}

			GameObject iconGO = Util.Find(go, "Icon");

			if (iconGO)
			{
				UISprite icon = iconGO.GetComponent<UISprite>();

				if (icon)
				{
					icon.atlas = info.atlas;
					icon.spriteName = info.icon;
				}
			}
		}

		UIGrid uig = goEpSelectGrid.GetComponent<UIGrid>();

		if (uig)
		{
			// Lays out the new children in the grid once all of them are added.
			uig.Reposition();
		}
	}

	void Update()
	{
		fsm.Update();
	}

	public override void Hide()
    {
        base.Hide();

		if (goLvlSelect)
		{
			UIPlayTween tween = goLvlSelect.GetComponent<UIPlayTween>();

			if (tween)
			{
				// Only the level-select window is tweened out here.
				tween.Play(false);
			}
		}
	}

    public override void OnFinishedHide()
    {
        base.OnFinishedHide();

		if (goEpSelect)
		{
			// Restores the positions recorded in Start, so the tweens begin from the same layout
			// on the next show.
			goEpSelect.transform.localPosition = posEpSelect;
		}

		if (goLvlSelect)
		{
			goLvlSelect.transform.localPosition = posLvlSelect;
		}
    }

	public override void OnFinishedShow()
    {
        base.OnFinishedShow();

		// Restarts from Init each time the show transition ends, and EnterInit moves on to
		// EpSelect.
		fsm.SetState("Init", true);
    }

	public void OnChooseEpisode (GameObject go)
	{
		for (int i = 0 ; i < listEpSelectItem.Count ; i++)
		{
			if (listEpSelectItem[i] == go)
			{
				// Saves the index of the clicked item; an object that is not in the list saves
				// nothing but still opens level select.
				GameMgr.GetUDM().SetInt("CurrentEpisode", i);
				break;
			}
		}

		fsm.SetState("LevelSelect", false);
	}

	public void OnBackButton()
	{
		// Back from level select returns to the episode list; from any other state it closes the
		// screen.
		if (fsm.GetCurrentState() == "LevelSelect")
		{
			fsm.SetState("EpSelect", false);
		}
		else
		{
			this.Hide();
		}
	}

	public void OnStoreButton()
	{
		GetUIMgr().ShowUI("UIStoreChar");
	}

	public void OnRunButton()
	{
		if (GetGameStateMgr() != null)
			GetGameStateMgr().SetState("prerun");

		Hide();
	}

	public void OnVehicleButton()
	{
	}

	public void OnRobotButton()
	{
		GetGameStateMgr().SetState("prerobot");
		Hide ();
	}

	public void OnCoinsButton()
	{
		GetUIMgr().ShowUI("UIStoreCoins");
	}

	public void EnterInit() {
		fsm.SetState("EpSelect", false);
	}
	
	public void ExitInit() {
		
	}
	
	public void EnterEpSelect() {
		if (goEpSelect)
		{
			UIPlayTween tween = goEpSelect.GetComponent<UIPlayTween>();

			if (tween)
			{
				tween.Play(true);
			}
		}
	}
	
	public void ExitEpSelect() {
		if (goEpSelect)
		{
			UIPlayTween tween = goEpSelect.GetComponent<UIPlayTween>();

			if (tween)
			{
				tween.Play(false);
			}
		}
	}
	
	public void EnterLevelSelect() {
		if (goLvlSelect)
		{
			UIPlayTween tween = goLvlSelect.GetComponent<UIPlayTween>();

			if (tween)
			{
				tween.Play(true);
			}
		}
	}
	
	public void ExitLevelSelect() {
		if (goLvlSelect)
		{
			UIPlayTween tween = goLvlSelect.GetComponent<UIPlayTween>();

			if (tween)
			{
				tween.Play(false);
			}
		}
	}
	
	public void EnterQuit() {
		
	}
	
	public void ExitQuit() {
		
	}
}
}
