/*
 * Lets the player build an attack loadout before a robot fight. Show fills a grid with the owned
 * attack cards sorted by colour, empties every equip slot and shows the first card in the large
 * display. Clicks and drag notifications pick a card, and equipping puts it into each slot of the
 * same colour. Assignment notifications toggle the matching list card and refresh the Play button,
 * which stays disabled while any slot is empty. Play posts the equipped attack names in slot-name
 * order and hides the screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LORVINEX {

/// <summary>
/// Optional widgets that show one attack card; any field left unassigned is skipped.
/// </summary>
[System.Serializable]
public class UICardDisplay 
{
    public UILabel		displayLabel;
	public UILabel		displayCooldown;
	public UILabel		displayDesc;
	public UILabel		displayLevel;
    public UISprite		displayIcon;
	public UIWidget		displayColor;
	
	public void Clear()
	{
		if (displayLabel != null) {
			displayLabel.text = string.Empty;
		}
		if (displayCooldown != null) {
			displayCooldown.text = string.Empty;
		}
		if (displayDesc != null) {
			displayDesc.text = string.Empty;
		}
		if (displayLevel != null) {
			displayLevel.text = string.Empty;
		}
		if (displayIcon != null) {
			// Clear hides the icon but leaves the colour children of displayColor as they are.
			displayIcon.enabled = false;
		}
	}

	public void Fill(InfoRobotAttack info)
	{
		if (info == null) {
			return;
		}

		if (displayLabel != null) {
			displayLabel.text = info.GetFormattedName();
		}
		if (displayCooldown != null){
			displayCooldown.text = info.GetFormattedCooldown();
		}
		if (displayDesc != null) {
			displayDesc.text = info.GetFormattedDesc();
		}

		if (displayIcon != null) {
			displayIcon.enabled = true;
			displayIcon.spriteName = info.icon;
		}

		if (displayLevel != null) {
			displayLevel.text = info.GetLevel().ToString();
		}
		if (displayColor != null) {
			// Every colour child is switched off, then the child found by the attack's colour
			// string is switched on.
			foreach (Transform child in displayColor.transform) {
				if (child == null || child.gameObject == null) {
					continue;
				}
				NGUITools.SetActive(child.gameObject, false);
			}
			 
			GameObject go = Util.Find(displayColor.gameObject, info.GetColorString());
			NGUITools.SetActive(go, true);
		}
	}   
}

public class UIRobotLoadout : UIBase {

	public UICardDisplay cardDisplay = new UICardDisplay();
	public UIScrollView cardScroll;
	public GameObject cardSlotPrefab;
	public GameObject cardGrid;
	public UIButton playBtn;

	public UISprite chibiKaiju;

	/// <summary>
	/// The card shown in the large display and the one OnEquipBtn equips; filling the list sets it
	/// to the first card shown, and clicks replace it.
	/// </summary>
	private InfoRobotAttack activeAttack;
	/// <summary>
	/// Equip slots collected on Show; they stay null until Show has run, and OnPlayBtn and
	/// OnEquipBtn read them.
	/// </summary>
	private AttackDragDropContainer[] containers;
	/// <summary>
	/// Card entries in the grid, gathered right after FillScrollList rebuilds it.
	/// </summary>
	private AttackDragDropItem[] items;

	/// <summary>
	/// Listeners are added here and removed in OnDisable, so notifications reach this screen only
	/// while it is enabled.
	/// </summary>
	void OnEnable()
	{
		NotifyMgr mgr = GetNotifyMgr();
		if (mgr != null) {
			mgr.AddListener(NotifyType.RobotLoadoutAssign, OnAssignAttack);
			mgr.AddListener(NotifyType.RobotLoadoutClick, OnClickAttack);
			mgr.AddListener(NotifyType.RobotAttackCardSelected, OnDragAttack);
		}
	}

	void OnDisable()
	{
		NotifyMgr mgr = GetNotifyMgr();
		if (mgr != null) {
			mgr.RemoveListener(NotifyType.RobotLoadoutAssign, OnAssignAttack);
			mgr.RemoveListener(NotifyType.RobotLoadoutClick, OnClickAttack);
			mgr.RemoveListener(NotifyType.RobotAttackCardSelected, OnDragAttack);
		}
	}

	public override void Show(Hashtable param)
	{
		base.Show(param);
		FillScrollList();

		if (cardGrid != null) {
			items = cardGrid.GetComponentsInChildren<AttackDragDropItem>();
		}

		containers = GetComponentsInChildren<AttackDragDropContainer>();
		if (containers != null) {
			foreach (AttackDragDropContainer c in containers) {
				if (c == null) {
					continue;
				}
				// Every slot starts empty on each showing, so UpdatePlayBtn disables Play until
				// all slots are filled.
				c.info = null;
			}
		}

		UpdateChibiKaiju();
	}

	public override void OnFinishedShow()
	{
		base.OnFinishedShow();

		// Play is refreshed both after the show finishes and when focus returns, for example after
		// another UI closes.
		UpdatePlayBtn();
	}

	protected override void OnGainFocus()
	{
		base.OnGainFocus();
		UpdatePlayBtn();
	}

	public void OnPlayBtn()
	{
		Hashtable param = new Hashtable();

		// Sorting by GameObject name gives the posted names a fixed order; empty slots are
		// skipped, so the list can be shorter than the slot count.
		var sorted = from t in containers orderby t.name select t;
		List<string> list = new List<string>();
		foreach (AttackDragDropContainer container in sorted) {
			if (container == null || container.info == null) {
				continue;
			}
			// add to list
			list.Add(container.info.name);
		}
		param.Add("list", list);

		if (GetNotifyMgr() != null) {
			GetNotifyMgr().PostNotify(NotifyType.RobotLoadoutDone, this, param);
		}
		Hide();
	}

	public void OnEquipBtn()
	{
		if (activeAttack == null) {
			return;
		}

		// Quick equip: the active attack replaces whatever is in every slot whose colour matches
		// its own; with no matching slot nothing changes.
		foreach (AttackDragDropContainer container in containers) {
			if (container.color != activeAttack.color) {
				continue;
			}
			container.SetAttack(activeAttack);
		}
	}

	public override void OnCancel()
	{
		if (GetGameStateMgr() == null) {
			return;
		}
		GetGameStateMgr().SetState("mainmenu");
	}


	// BEGIN----------------------------------------------
	private void UpdatePlayBtn()
	{
		bool isMissing = false;

		if (containers != null) {
			foreach (AttackDragDropContainer container in containers) {
				// A single empty slot disables Play; before the containers are gathered nothing
				// is checked and Play stays enabled.
				if (container.info != null) {
					continue;
				}
				isMissing = true;
				break;
			}
		} 

		if (playBtn != null) {
			playBtn.isEnabled = !isMissing;
		}
	}

	private void FillScrollList()
	{
		if (cardGrid == null) {
			return;
		}
		if (cardSlotPrefab == null) {
			return;
		}

		UIGrid uiGrid = cardGrid.GetComponent<UIGrid>();
		if (uiGrid == null) {
			return;
		}

		// Old cards are removed before new ones are added, so showing again doesn't duplicate
		// them.
		Util.DeleteAllChildren(cardGrid, string.Empty);
	
		DataRobotMode data = GameMgr.Instance.GetDataRobotMode();
		if (data == null) {
			return;
		}
		InfoRobotAttack[] attacks = data.GetAttackA();
		if (attacks == null) {
			return;
		}

		// sort the cards by color before we add them
		activeAttack = null;
		// orderby keeps cards of the same colour in the order GetAttackA returns them.
		var sorted = from t in attacks orderby t.color select t;
		foreach (InfoRobotAttack attack in sorted)
		{
			// player does not own so do not display
			if (!attack.IsOwnedByPlayer()) {
				continue;
			}
			// for debug only
			if (attack.hideInLoadout) {
				continue;
			}

			GameObject go = NGUITools.AddChild(cardGrid, cardSlotPrefab); 
			if (go == null) {
				continue;
			}

			// copy attack info
			AttackDragDropItem item = go.GetComponent<AttackDragDropItem>();
			if (item != null) {
				item.info = attack;
			}

			GameObject icon = Util.Find(go, "CardSlotIcon");
			if (icon != null) {
				UISprite sprIcon = icon.GetComponent<UISprite>();
				if (sprIcon == null) {
					// A card without a sprite component stays in the grid, but its colour setup
					// and the chance to become the active attack are skipped.
					continue;
				}
				sprIcon.spriteName = attack.icon;
			}

			GameObject colors = Util.Find(go, "CardSlotColor");
			if (colors != null) {
				// turn off all colors
				foreach (Transform child in colors.transform) {
					if (child == null || child.gameObject == null) {
						continue;
					}
					NGUITools.SetActive(child.gameObject, false);
				}

				// enable the specified color only
				GameObject find = Util.Find(colors, attack.GetColorString());
				NGUITools.SetActive(find, true);
			}
			
			// on the first run, select the first item
			if (activeAttack == null) {
				activeAttack = attack;
			}	
		}

		// scroll to the top of the list
		if (cardScroll != null) {
			cardScroll.ResetPosition();
		}
		
		uiGrid.repositionNow = true;

		// update the active attack card
		if (activeAttack != null && cardDisplay != null) {
			cardDisplay.Fill(activeAttack);
		}
	}

	private void UpdateChibiKaiju()
	{
		if (chibiKaiju == null) {
			return;
		}

		GameStateMgr gsm = GetGameStateMgr();
		if (gsm == null) {
			return;
		}

		// Any missing link in the game state, fight data or chibi sprite name leaves the sprite
		// unchanged.
		GSRobot robot = (GSRobot)gsm.GetGameState("robot");
		if (robot == null) {
			return;
		}

		DataRobotFight dataFight = robot.GetDataFight();
		if (dataFight == null) {
			return;
		}

		if (chibiKaiju != null && !string.IsNullOrEmpty(dataFight.spriteChibi)) {
			chibiKaiju.spriteName = dataFight.spriteChibi;	
		}
	}

	public void OnAssignAttack(Notify n)
	{
		// When a slot gains or loses an attack, the list card with the same attack name is
		// toggled. Assignment is assumed when "assigned" is absent and passes false to Toggle; an
		// unassignment passes true.
		if (n == null || n.data == null) {
			return;
		}

		// sanity check
		if (!n.data.ContainsKey("attackinfo")) {
			return;
		}
		if (items == null) {
			return;
		}
		
		// assume first time assignment
		bool isAssigned = true;
		// but update it to see too
		if (n.data.ContainsKey("assigned")) {
			isAssigned = (bool)n.data["assigned"];
		}

		InfoRobotAttack info = (InfoRobotAttack)n.data["attackinfo"];
		if (info == null) {
			return;
		}

		// find and refresh the specific item
		foreach (AttackDragDropItem item in items) {
			if (item == null) {
				continue;
			}			
			if (item.info == null) {
				continue;
			}
			
			// match the name
			if (item.info.name == info.name) {
				// Only the first card with that name is toggled; the Play button is then refreshed
				// through a short Invoke delay instead of at once.
				item.Toggle(!isAssigned);
				break;
			}
		}

		// update the play button
		Invoke("UpdatePlayBtn", 0.001f);
	}

	// Drag and drop is used to equip an attack
	public void OnDragAttack(Notify n)
	{
		// get the card
		AttackDragDropItem card = n.sender as AttackDragDropItem;
		if (card == null || items == null) {
			return;
		}
		
		// refresh every card slot so that if a card needs to be refreshed, it will be
		AttackDragDropItem[] cards = cardGrid.GetComponentsInChildren<AttackDragDropItem>();
		if (cards == null) {
			return;
		}
		
		// Every grid card whose attack name matches the dragged card has its UIToggle switched on;
		// toggles that are already on are left untouched.
		foreach (AttackDragDropItem c in cards) {
			// find a card slot that matches our specified card
			if (c.info.name != card.info.name) {
				continue;
			}

			// toggle ON requested slot
			UIToggle toggle = c.gameObject.GetComponent<UIToggle>();
			if (toggle != null && !toggle.value) {
				toggle.value = true;
			}
		}
	}

	/// <summary>
	/// A click shows the attack in the large display and equips it at once through OnEquipBtn. Both
	/// "attackinfo" and "gameobject" must be present, though only "attackinfo" is read.
	/// </summary>
	public void OnClickAttack(Notify n)
	{
		if (n == null || n.data == null) {
			return;
		}
		
		// sanity check
		if (!n.data.ContainsKey("attackinfo")) {
			return;
		}
		if (!n.data.ContainsKey("gameobject")) {
			return;
		}
		
		InfoRobotAttack info = (InfoRobotAttack)n.data["attackinfo"];
		if (info == null) {
			return;
		}
		
		if (cardDisplay == null) {
			return;
		}

		// update the big card display
		activeAttack = info;
		cardDisplay.Fill(activeAttack);
		
		// go ahead and perform quick equip thing
		OnEquipBtn();
	}
}


} // namespace LORVINEX
