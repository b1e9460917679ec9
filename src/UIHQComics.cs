namespace LORVINEX
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;

	/// <summary>
	/// Comic gallery. The buttons are rebuilt on each Show, and a comic unlocks when it is stored
	/// as unlocked or when the player level exceeds its required level.
	/// </summary>
	public class UIHQComics : UIBase
	{
        private const int COMIC_LOCKED = 0;
        private const int COMIC_UNLOCKED = 1;

		//----------------------------------------------------------
		// Inspector fields

		public UIScrollView buttonScroll;
		public GameObject buttonSlotPrefab;
		public GameObject buttonGrid;
		public GameObject comicsUI;

		public UILabel lblTitle;
		public UILabel lblDescription;
        public UISprite previewThumbnail;
        //----------------------------------------------------------
        // Private data fields

        DataComics.Info infoComics;
        DataComics.Info activeComic;
        DataComicBtn activeButton;
        //----------------------------------------------------------
        // Private methods
        #region Private methods

        void OnEnable() {
        }

        void OnDisable() {
        }

        public override void Show(Hashtable param) 
        {
            // Listen to the comic select
            if (GetNotifyMgr() != null) {
                // The listener is added on every Show and removed only in OnFinishedHide, so it
                // stays registered while the window is open.
                GetNotifyMgr().AddListener(NotifyType.ComicSelected, this.OnComicSelect);
            }

            // Call base method which should show this window
            base.Show(param);

            // Initialize Data
            this.activeComic = null;
            // Clearing both makes FillScrollList auto-select the first comic built.
            this.activeButton = null;

            // Fill Display
            this.FillScrollList();
        }

        // Called when the hide transition finishes
        public override void OnFinishedHide() {
            
            // Don't listen to the comic select
            if (GetNotifyMgr() != null) {
                GetNotifyMgr().RemoveListener(NotifyType.ComicSelected, this.OnComicSelect);
            }

            // Call base method
            base.OnFinishedHide();
        }

        private void FillDisplay() {
            // Check if anything is even selected
            if (this.activeComic == null) {
                return;
            }

            if (this.lblTitle == null || this.lblDescription == null) {
                return;
            }

            // Set The title
            this.lblTitle.text = Util.GetLoc(activeComic.locTitle);
            this.lblDescription.text = Util.GetLoc(activeComic.locSummary);

            // Preview thumbnail info
            this.previewThumbnail.spriteName = activeComic.previewThumbnailPath;
        }

        // Fills Scroll List
        private void FillScrollList() {
            // Reference checks
            if (buttonGrid == null || buttonScroll == null) {
                return;
            }
            if (buttonSlotPrefab == null) {
                return;
            }

            // Animation check
            if (this.comicsUI == null) {
                return;
            }
            UIComics uiComics = this.comicsUI.GetComponent<UIComics>();
            if (uiComics == null) {
                return;
            }

            // grid reference check
            UIGrid buttonUIGrid = this.buttonGrid.GetComponent<UIGrid>();
            if (buttonUIGrid == null) {
                return;
            }

            // Delete all the children in the grid and clear out the item list
            Util.DeleteAllChildren(this.buttonGrid, string.Empty);

            // Fill the buttons
            InventoryMgr invMgr = GetInventoryMgr();
            if (invMgr == null || invMgr.GetComicsInfo() == null) {
                return;
            }
            foreach (DataComics.Info dc in invMgr.GetComicsInfo()) {

                // Instantiate the prefab
                GameObject goButton = NGUITools.AddChild(this.buttonGrid, this.buttonSlotPrefab);
                if (goButton == null) {
                    continue;
                }
                
                // Add the data info to the data comic button
                DataComicBtn btn = goButton.GetComponent<DataComicBtn>();
                if (btn != null) {
                    btn.info = dc;
                }

                // Set the button's atlas information
                GameObject goThumbnail = Util.Find(goButton, "ItemThumbnail");
                if (goThumbnail != null) {
                    UISprite spThumbnail = goThumbnail.GetComponent<UISprite>();
                    if (spThumbnail == null) {
                        // Skipping here also skips the unlock check and auto-selection for this
                        // comic.
                        continue;
                    }
                    spThumbnail.spriteName = dc.btnThumbnailPath;
                }

                // Check if unlocked
                this.CheckUnlockedStatus(btn);

                // Check if the activeComic-button is null then select the first one on the list
                if (this.activeComic == null && this.activeButton == null) {
                    // Only the first button reaches this, since SelectComic sets both fields.
                    this.SelectComic(btn);
                }
            }

            // Reset the position of the scroller before reposition the grid
            if (buttonScroll != null) {
                // The scroll is reset before the grid repositions so the list starts at the top.
                buttonScroll.ResetPosition();
            }
            // repositionNow defers the layout to the grid's next update rather than doing it
            // immediately.
            buttonUIGrid.repositionNow = true;

            // Data display
            this.FillDisplay();
        }

        // Click on comic veiw
        public void OnComicView() {
            Hashtable data = new Hashtable();
            data.Add("WaitGenerate", false);
            // This needs a selected comic; with none, activeComic is null and this throws.
            data.Add("Comics", this.activeComic.index);

            if (GetUIMgr() == null) return;

            GetUIMgr().ShowUI("UIComics", data);

            // Analytics
            Analytics.EventDataBegin();
            Analytics.EventSetName("hq.view.comic" + activeComic.index.ToString());
            Analytics.EventDataEnd();
        }

        // Open up the equip interface
        public void OnComicSelect(Notify n) {
            DataComicBtn btn = n.sender as DataComicBtn;
            if (btn == null) {
                return;
            }

            this.SelectComic(btn);
        }

        #endregion


        /// <summary>
        /// Checks to see which button should be locked or not
        /// </summary>
        /// <param name="dcb">Comic button.</param>
        private void CheckUnlockedStatus(DataComicBtn dcb) {
            UserDataMgr userDataMgr = GetUserDataMgr();

            // Reference and validation checks
            if (userDataMgr == null) {
                return;
            }

            // Check if the comic is unlcoked already
            bool isUnlocked = userDataMgr.GetInt(dcb.info.GetKey(), COMIC_LOCKED) == COMIC_UNLOCKED;
            // A playerLevel of -1 or less means the comic has no level unlock and is opened only
            // through the stored flag.
            if (dcb.info.playerLevel > -1 && !isUnlocked) {

                // Check the player level
                int playerLevel = this.GetUserDataMgr().GetInt("PlayerLevel", 0);
                // Strictly greater: a comic with playerLevel 5 unlocks at player level 6.
                isUnlocked = playerLevel > dcb.info.playerLevel;
            }

            // Set the button
            dcb.SetLock(isUnlocked);
        }

        private void SelectComic(DataComicBtn dcb) {
            if (this.activeButton != null) {
                // Only one button shows the selected marker at a time.
                this.activeButton.selectedGO.SetActive(false);
            }

            // Change the button
            this.activeButton = dcb;
            this.activeButton.selectedGO.SetActive(true);

            // Println
            Util.Log(dcb.info.GetKey() + " selected!");

            // Change the data item
            this.activeComic = dcb.info;

            // Data display
            this.FillDisplay();
        }
	}
}
