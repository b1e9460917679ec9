/*
 * Runs a tabbed store popup in which one panel is visible at a time and a shared title label
 * follows the visible tab. Start collects the assigned tab panels into a list and opens the
 * character tab. The tab button handlers then go through ToggleTab, which sets the title and
 * activates only the chosen panel. Presses are ignored until OnFinishedShow sets the started flag
 * once the show transition has completed.
 */
using UnityEngine;
using System.Collections.Generic;

//
// This class handles the popup store logic
//
namespace LORVINEX {
    public class UIStoreChar_old : UIBase {

        public UIPanel tabChar;
        public UIPanel tabWeapon;
        public UIPanel tabPower;
        public UIPanel tabVehicle;
        public UIPanel tabItem;
        
        public UILabel titleLabel;
        public UIToggle toggleDefault;

        public string titleChar;
        public string titleWeapon;
        public string titlePower;
        public string titleVehicle;
        public string titleItem;

        private bool started = false;
        /// <summary>
        /// Holds only the tab panels assigned in the inspector, so unassigned tabs are never
        /// activated or deactivated by ToggleTab.
        /// </summary>
        private List<UIPanel> tabSet = new List<UIPanel>();

        public override void Start() {
            base.Start();

            if(tabChar) {
                tabSet.Add(tabChar);
            }
            if(tabWeapon) {
                tabSet.Add(tabWeapon);
            }
            if(tabPower) {
                tabSet.Add(tabPower);
            }
            if(tabVehicle) {
                tabSet.Add(tabVehicle);
            }
            if(tabItem) {
                tabSet.Add(tabItem);
            }

            // Calls ToggleTab directly, without the started check, so the store always opens on
            // the character tab; if tabChar is unassigned, no title is set and every listed panel
            // is deactivated because none equals null.
            ToggleTab(tabChar);
        }

        public override void OnFinishedShow() {                         

            base.OnFinishedShow();
            // Gate for the On* tab handlers below; before this runs, tab button presses do
            // nothing.
            started = true;
        }
        
        private void SetTitleForTab(UIPanel active) {

            if(active == null) {
                return;
            }

            if(titleLabel == null) {
                return;
            }        
            
            // If one panel is assigned to two tab fields, the first matching branch wins; a panel
            // matching none of them leaves the label text unchanged.
            if(active == tabChar) {
                titleLabel.text = titleChar;
            } else if(active == tabItem) {
                titleLabel.text = titleItem;
            } else if(active == tabVehicle) {
                titleLabel.text = titleVehicle;
            } else if(active == tabPower) {
                titleLabel.text = titlePower;
            } else if(active == tabWeapon) {
                titleLabel.text = titleWeapon;
            } 

            Util.Log("set title " + active.gameObject.name);
        }

        private void ToggleTab(UIPanel active) {

            SetTitleForTab(active);

            foreach(UIPanel panel in tabSet) {
                if(panel == null) {
                    continue;
                }
                if(panel.gameObject == null) {
                    continue;
                }
                // Only the panel equal to active is enabled; passing a panel that is not in tabSet
                // hides all of them.
                bool toggle = (panel == active);
                NGUITools.SetActive(panel.gameObject, toggle);
            } 
        }
        
        // Restore Purchase button pressed
        public void OnRestorePurchase() {
        }
        
        public void OnTabChar() {
            if(started) {
                ToggleTab(tabChar);
            }
        }
        
        public void OnTabWeapon() {
            if(started) {
                ToggleTab(tabWeapon);
            }
        }
        
        public void OnTabPower() {
            if(started) {
                ToggleTab(tabPower);
            }
        }
        
        public void OnTabVehicle() {
            if(started) {
                ToggleTab(tabVehicle);
            }
        }        
        
        public void OnTabItem() {
            if(started) {
                ToggleTab(tabItem);
            }
        }

    }
}
