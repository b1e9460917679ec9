using UnityEngine;
using System;

// Container for UI elements that support tab-based navigation.
// This script assumes you have a sub-group of elements for each tab that are
// implemented as UIWidget components.
// The script also assumes you have a UIButton for each tab that can be clicked
// to bring that tab to focus.
// Set the element containers and button to be children of the UI group game
// object that has the UITabbed component attached.

namespace LORVINEX {
/// <summary>
/// Tab container in which exactly one tab's group is shown at a time. currTab is the visible tab
/// and prevTab is the one it replaced.
/// </summary>
public class UITabbed : UIBase {

	// Class to hold all components that comprise a single tab.
	[Serializable]
	public class TabData {
		public UIButton button; // button component
		public UIWidget group; // container for all of the tab's ui elements
	}

	public TabData[] tabs; // all the tabs

	protected TabData prevTab; // last active tab
	protected TabData currTab; // currently active tab

	// Constructor
	public UITabbed() : base() {
		// nothing to do

	} // constructor

	// Start() - use this for initialization
	public override void Start() {
		base.Start(); // initialize parent class

		foreach (TabData tab in tabs) {

			if (tab == null)
				continue;

			if (tab.group == null)
				continue;

		} // foreach

	} // Start()

	// Show() - show this UI and enable updates.
	public override void Show(System.Collections.Hashtable param) {
		base.Show(param);
		SetupTabs();
	} // Show()

	// SetupTabs() - Initialize tabs.
	protected virtual void SetupTabs() {
		SetupTabs(true);
	} // SetupTabs()

	// SetupTabs() - Initialize tabs (full version).
	// doTriggerOnTabChanged: Set to true to automatically call the OnTabChanged()
	//   member function.
	protected void SetupTabs(bool doTriggerOnTabChanged) {

		int index = 0;

		// Setup all tabs (if not done so)
		Util.Log("Add delegates to tab buttons");
		// Null entries and entries without a button are skipped before index is incremented, so
		// the first tab that has a button becomes active when none is set yet.
		foreach (TabData tab in tabs) {

			if (tab == null)
				continue;

			if (tab.button == null)
				continue;

			// Setup click for each individual tab button, once however often this is shown
			EventDelegate.Add(tab.button.onClick, OnTabButton, false);

			// Hide all tab groups except for first tab that's active
			if (currTab == null && index == 0) {
				ToggleTab(tab, true);
				currTab = tab;
			} else if (tab != currTab) {
				ToggleTab(tab, false);
			} else if (tab == currTab) {
				ToggleTab(tab, true);
			}
			index++;

		} // foreach

		// Adjust panels
		if (doTriggerOnTabChanged)
			OnTabChanged();

	} // SetupTabs()

	// OnTabButton() - A tab button was clicked.
	public virtual void OnTabButton() {

		// Determine which tab was clicked
		UIButton clickedTabButton = UIButton.current;
		if (clickedTabButton == null)
			return;

		// Determine the target tab
		TabData targetTab = null;
		foreach (TabData tab in tabs) {

			if (tab == null)
				continue;

			if (tab.button != clickedTabButton)
				continue;

			// found our match
			targetTab = tab;
			break;

		} // foreach
		if (targetTab == currTab) {
			// tab is already active; nothing to do
			return;
		}
		// A clicked button that belongs to no tab leaves targetTab null, and the current tab is
		// left as it is.
		if (targetTab == null) {
			return;
		}

		// Remember the current tab as the previous tab
		prevTab = currTab;
		currTab = targetTab;

		// Toggle the tabs
		ToggleTab(prevTab, false);
		ToggleTab(currTab, true);

		// Let other stuff know we changed the tab
		OnTabChanged();

	} // OnTabButton()

	// OnTabChanged() - Tabs were switched.
	public virtual void OnTabChanged() {

		if (currTab != null && currTab.group != null) {

			// Stack the tab's child panels above this panel
			UIPanel parentPanel = GetComponent<UIPanel>();
			// A UIPanel is required on this object. Child panels get consecutive depths above it;
			// for example, a depth of 10 with three child panels gives 11, 12 and 13.
			int parentPanelDepth = parentPanel.depth;
			int index = 1;
			UIPanel[] childPanels = currTab.group.GetComponentsInChildren<UIPanel>();
			foreach (UIPanel childPanel in childPanels) {
				childPanel.depth = parentPanelDepth + index;
				index++;
			}

		} // if

	} // OnTabChanged()

	/// <summary>
	/// Tabs without a group are ignored. The button's "On" child is shown when active and its "Off"
	/// child when inactive.
	/// </summary>
	public virtual void ToggleTab(TabData t, bool active) {

		if (t == null)
			return;

		if (t.group == null)
			return;

		NGUITools.SetActive(t.group.gameObject, active);

		if (t.button != null) {
			GameObject on = Util.Find(t.button.gameObject, "On");
			GameObject off = Util.Find(t.button.gameObject, "Off");
			NGUITools.SetActive(on, active);
			NGUITools.SetActive(off, !active);
		} // if

	} // ToggleTab()

} // UITabbed
} // namespace
