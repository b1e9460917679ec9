/*
 * Shows a reusable message box with either a yes/no pair or a single ok button. Show clears both
 * texts and gives each button OnCancel as its first click handler. It then appends any delegate
 * lists passed in the Hashtable and fills the body and title. The yes/no pair appears when "type"
 * is given and is not "ok", or when a yes or no list is passed; otherwise only ok shows.
 * DataDialog groups a title, a body and the two delegate lists.
 */
namespace LORVINEX
{
	using UnityEngine;
	using System.Collections.Generic;
    using System.Collections;
	using System;

    [Serializable]
    public class DataDialog
    {
        public string   title;
        public string   body;
        /// <summary>
        /// The lists start empty rather than null, so a default DataDialog can be iterated at once.
        /// </summary>
        public List<EventDelegate> yesDelegates = new List<EventDelegate>();
        public List<EventDelegate> noDelegates = new List<EventDelegate>();
    }

	public class UIDialog : UIBase
    {
        public UIButton yesBtn;
        public UIButton noBtn;
        public UIButton okBtn;
        public UILabel body;
        public UILabel title;

        public override void Show(Hashtable param) 
        {
            // If any of these four references is missing, the method returns before base.Show, so
            // the dialog is not shown at all; okBtn alone may be missing.
            if (yesBtn == null || noBtn == null || body == null || title == null) {
                return;
            }

            // Reset windows
            base.Show(param);
            if (this.body != null) {
                this.body.text = string.Empty;
            }
            if (this.title != null) {
                this.title.text = string.Empty;
            }

            if (yesBtn != null) {
                yesBtn.onClick.Clear();
                // Yes, no and ok always close the dialog first. Caller delegates are appended
                // after this, so they run after OnCancel.
                EventDelegate evYes = new EventDelegate(this.OnCancel);
                yesBtn.onClick.Add(evYes);
            }

            if (noBtn != null) {
                noBtn.onClick.Clear();
                EventDelegate evNo = new EventDelegate(this.OnCancel);
                noBtn.onClick.Add(evNo);
            }

            if (okBtn != null) {
                okBtn.onClick.Clear();
                EventDelegate evOk = new EventDelegate(this.OnCancel);
                okBtn.onClick.Add(evOk);
            }

            // Stays false for a null param, which gives the ok-only layout. Any "type" other than
            // "ok" turns it on, and so does a yes or no list, even when type is "ok".
            bool bYesOrNo = false;
            if (param != null)
            {
                if (param.ContainsKey("type") && (string)param["type"] != "ok")
                {
                    bYesOrNo = true;
                }

                if (this.SetDelegate(param, "yesdelegatelist", yesBtn)) {
                    bYesOrNo = true;
                }
                if (this.SetDelegate(param, "nodelegatelist", noBtn)) {
                    bYesOrNo = true;
                }
                // The ok list never changes the layout, so its result is dropped.
                this.SetDelegate(param, "okdelegatelist", okBtn);

                if (param.ContainsKey("dialogbody") && this.body != null) {
                    this.body.text = (string)param["dialogbody"];
                }
                if (param.ContainsKey("dialogtitle") && this.title != null) {
                    this.title.text = (string)param["dialogtitle"];
                }
            }

            // Show gameobjects
            if (this.yesBtn != null) {
                NGUITools.SetActive(yesBtn.gameObject, bYesOrNo);
            }
            if (this.noBtn != null) {
                NGUITools.SetActive(noBtn.gameObject, bYesOrNo);
            }
            if (this.okBtn != null) {
                NGUITools.SetActive(okBtn.gameObject, !bYesOrNo);
            }
        }

        /// <summary>
        /// Appends every delegate in param[paramName] to the button's click list and returns true.
        /// Returns false for a null button, a null param, an empty name or an absent key. An empty
        /// list still returns true, which alone switches Show to the yes/no layout. The value must
        /// be a List&lt;EventDelegate&gt;, or the cast throws.
        /// </summary>
        private bool SetDelegate(Hashtable param, string paramName, UIButton btn)
        {
            if (btn == null) {
                return false;
            }
            if (param == null) {
                return false;
            }
            if (string.IsNullOrEmpty(paramName)) {
                return false;
            }
            if (!param.ContainsKey(paramName)) {
                return false;
            }
            List<EventDelegate> delegates = (List<EventDelegate>)param[paramName];
            foreach (EventDelegate ed in delegates) {
                btn.onClick.Add(ed);
            }
            return true;
        }
	}
}
