/*
 * Runs a tabbed character store. Show calls Setup, which resolves the hero sprite camera and, on
 * its first successful run, builds the list of item groups from the displays. Each tab change
 * turns the hero camera on for hero, outfit and skin groups and off for others, hides the previous
 * tab's display and initializes the new one. A TutorialStoreOpen notification, subscribed in
 * Awake, switches to the tab holding tutorialGroupFocus and selects the item whose iapID matches
 * storeItemTutorialFocus. The fromShow and wasTutorialTriggered flags decide whether focus changes
 * touch the camera and display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LORVINEX
{
public class UIStoreChar : UITabbed
{
	/// <summary>
	/// Compared with tab group GameObject names, so these must match the scene objects exactly.
	/// </summary>
	private const string 	HERO_GROUP_NAME = "HeroesGroup";
	private const string 	MINION_GROUP_NAME = "OutfitsGroup";
	private const string 	SKIN_GROUP_NAME = "SkinsGroup";
	
	[Tooltip("Item groups will be derived from these")]
	public UICharStoreItemDisplay[] displays;	
	public Camera heroSpriteCamera;
	
	/**
	* Must be set if you intend for this to trigger the store turotial.
	* otherwise don't set it.
	**/
	[Tooltip("If not null, will be the focus of the Store tutorial")]
	public UICharStoreItem storeItemTutorialFocus;
	
	[Tooltip("put the group the tab will be in here")]
	public UIWidget tutorialGroupFocus;
	
	/// <summary>
	/// Set by Setup; SetCamera does nothing while it is null.
	/// </summary>
	private GameObject				heroSpriteCamObj;
	// only used in for tutorial purposes
	private List<UICharStoreItemGroup>	groups;
	
	//in order to avoid weird "Show" state we store flag here
	private bool					fromShow = false;
	/// <summary>
	/// Set by the tutorial notification. While it is set, losing focus keeps the camera on. The
	/// next focus gain clears it instead of reinitializing the display.
	/// </summary>
	private bool					wasTutorialTriggered = false;
	
	void Awake()
	{
		AddListeners();
	}

	public override void Show(Hashtable param)
	{
		base.Show(param);
		
		Setup();
	}
	
	protected override void SetupTabs()
	{
		SetupTabs(false);
	}

	public override void OnFinishedShow()
	{		
		base.OnFinishedShow();
		
		// After the display is initialized, OnTabChanged applies the camera state. A pending
		// tutorial selection then runs again so that it follows this tab setup.
		UICharStoreItemDisplay display = currTab.group.gameObject.GetComponentInChildren<UICharStoreItemDisplay>();
		
		if(display != null){
			display.InitDisplay(heroSpriteCamera);
		}
		
		OnTabChanged();
		
		if(wasTutorialTriggered)
		{
			SelectTutorialItem();
		}
		
		fromShow = true;
	}
	
	public override void Hide()
	{
		base.Hide();
		
		HideDisplays();
		SetCamera(false);		
		fromShow = false;
	}
	
	protected override void OnGainFocus()
	{
		base.OnGainFocus();
		
		// Only after a completed show and with no tutorial pending: the camera is restored for the
		// current tab and its display is reinitialized.
		if(fromShow && !wasTutorialTriggered){
			UICharStoreItemDisplay display = currTab.group.gameObject.GetComponentInChildren<UICharStoreItemDisplay>();
			
			if(display == null){
				return;
			}
			if(!DoesUseHeroCamera(currTab.group.gameObject.name)){
				SetCamera (false);
			}else{
				SetCamera(true);
			}
			
			display.InitDisplay(heroSpriteCamera);
		}
		else
			wasTutorialTriggered = false;
	}
	
	protected override void OnLoseFocus()
	{
		base.OnLoseFocus();
		
		if (!wasTutorialTriggered){
			
			SetCamera(false);
		
		}
	}

	public override void OnTabChanged()
	{
		base.OnTabChanged();		
		
		if(currTab == null)
			return;
		
		if(!DoesUseHeroCamera(currTab.group.gameObject.name)){
			SetCamera (false);
		}else{
			SetCamera(true);
		}
		
		
		UICharStoreItemDisplay display = currTab.group.gameObject.GetComponentInChildren<UICharStoreItemDisplay>();
		
		if(display == null){
			return;
		}
		
		
		
		// before initializing a new display, quickly hide the old one
		// this is more of a safety because theoretically it should not be missed
		// but just in case, make sure nothing funny happens
		UICharStoreItemDisplay oldDisplay = null;
		
		if(prevTab != null)
		{
			oldDisplay = prevTab.group.gameObject.GetComponentInChildren<UICharStoreItemDisplay>();
		}
		
		if(oldDisplay != null){
			oldDisplay.OnHide();
		}
		
		// While IsShowing() returns true this step is skipped and OnFinishedShow calls
		// InitDisplay; InitFirstItem runs only here.
		if(!IsShowing())
		{
			display.InitDisplay(heroSpriteCamera);
			display.InitFirstItem();
		}
	}

	private void OnTutorialStoreOpen(Notify n)
	{
		if(storeItemTutorialFocus == null)
		{
			Util.LogWarning("Tutorial Store: no focus");
			return;
		}
		
		// The flag is set only after a focus item is confirmed, so a missing focus leaves focus
		// handling unchanged.
		wasTutorialTriggered = true;
		SelectTutorialItem();
	}
	private void SelectTutorialItem()
	{	
		if(tutorialGroupFocus == null)
		{
			Util.LogWarning("tutorialGroupFocus is null! aborting");
			return;
		}
		
		
		// get tab to show
		TabData showTab = null;
		// The tab is matched by reference to tutorialGroupFocus, and the first match wins.
		foreach(TabData d in tabs)
		{
			if(d == null)
				continue;
			
			if(d.group == null)
				continue;
			
				
			if(d.group == tutorialGroupFocus)
			{				
				showTab = d;
				break;
			}
		}
		
		if(showTab == null)
		{
			Util.LogWarning("UIStoreChar: no tab holds tutorialGroupFocus; aborting");
			return;
		}
		
		// prevTab is updated before OnTabChanged runs, so that call hides the display of the tab
		// being left.
		prevTab = currTab;
		currTab = showTab;
		
		ToggleTab(prevTab, false);
		ToggleTab(currTab, true);		
		
		OnTabChanged();
		
		if(groups == null)
		{
			Util.LogWarning("UIStoreChar: Item groups wasn't properly set up; aborting");
			return;
		}
		
		// get item to focus on
		
		UICharStoreItem item = null;
		UICharStoreItemGroup itemGroup = null;
		
		// The item is looked up by iapID in the tab's own group component; the groups list is only
		// checked for null, not searched.
		itemGroup = showTab.group.GetComponent<UICharStoreItemGroup>();
		if(itemGroup != null)
		{
			item = itemGroup.GetItemInGroup(storeItemTutorialFocus.iapID);
		}
		
		if(item == null || itemGroup == null)
		{
			Util.LogWarning("FOCUS ITEM NOT FOUND");
			return;
		}
		
		//select this
		item.SelectItem();
	}
	
	private void SetCamera(bool state)
	{
		if(heroSpriteCamObj == null)
			return;
		if(heroSpriteCamera == null)
			return;
		
		// Enabled and active are changed only when the state differs.
		if(heroSpriteCamObj.active != state)
		{
			heroSpriteCamera.enabled = state;
			heroSpriteCamObj.SetActive(state);
		}
		if (currTab == null)
			return;
		// For any tab other than HeroesGroup, every child named "PlayerSprite" is deactivated,
		// even when the camera was just turned on. For example, SkinsGroup gets the camera on but
		// PlayerSprite off.
		if (currTab.group.name != HERO_GROUP_NAME){
			Transform[] trans = heroSpriteCamObj.transform.GetComponentsInChildren<Transform>();
			foreach(Transform t in trans){
				GameObject obj = t.gameObject;
				if(obj.name == "PlayerSprite")
					obj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The camera comes from the inspector or from a scene object named "HeroSpriteCamera". If
	/// either lookup fails, groups stays null, and SelectTutorialItem then aborts at its groups
	/// check.
	/// </summary>
	private void Setup()
	{
		// derive groups from display
		if(heroSpriteCamera == null)
		{
			Util.LogWarning("HeroSpriteCamera not initialized; using Find");
			
			heroSpriteCamObj 	= GameObject.Find("HeroSpriteCamera");
			
			if(heroSpriteCamObj == null)
				return;
			
			heroSpriteCamera 		= heroSpriteCamObj.camera;
			
			if(heroSpriteCamera == null)
				return;
		}
		else
		{	
			heroSpriteCamObj = heroSpriteCamera.gameObject;
						
			if(heroSpriteCamObj == null)
				return;
		}
		
		if(displays == null)
			return;
		
		if(groups == null)
		{
			groups = new List<UICharStoreItemGroup>();
			
			foreach(UICharStoreItemDisplay d in displays)
			{
				if(d == null)
					continue;
				
				GameObject groupGO = d.gameObject;
				
				if(groupGO == null)
					continue;
				
				UICharStoreItemGroup group;
		
				// GetComponentInParent also checks the display's own GameObject before its
				// ancestors.
				group = groupGO.GetComponentInParent<UICharStoreItemGroup>();
		
				if(group == null)
					continue;
			
				groups.Add(group);
			}
		}
	}
	
	private void InitFirstItems()
	{
		foreach(UICharStoreItemDisplay display in displays)
		{
			if(display.transform.parent.name == HERO_GROUP_NAME || display.transform.parent.name == MINION_GROUP_NAME)
				display.InitFirstItem();
		}		
	}
	
	private void HideDisplays()
	{
		foreach(UICharStoreItemDisplay display in displays)
		{
			display.OnHide();
		}
	}
	
	private void AddListeners()
	{
		NotifyMgr nm = GetNotifyMgr();
		
		if(nm == null)
			return;
		nm.AddListener(NotifyType.TutorialStoreOpen, OnTutorialStoreOpen);
	}
	
	private void RemoveListeners()
	{
		NotifyMgr nm = GetNotifyMgr();
		if(nm == null)
			return;
	    nm.RemoveListener(NotifyType.TutorialStoreOpen, OnTutorialStoreOpen);
	}
	
	/// <summary>
	/// For example, "SkinsGroup" returns true, while null or empty returns false.
	/// </summary>
	private bool DoesUseHeroCamera(string tabName)
	{
		if(string.IsNullOrEmpty(tabName))
			return false;
		
		if(tabName == HERO_GROUP_NAME || tabName == MINION_GROUP_NAME || tabName == SKIN_GROUP_NAME)
			return true;
		
		return false;
	}
}
}
