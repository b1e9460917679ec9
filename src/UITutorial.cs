/*
 * Displays one tutorial step, given as an InfoTutorialStep under the "tutorial" key of Show's
 * parameters. Show activates only the child group named by the step, fills its Label1 and Label2
 * with localized text, and then EnableOverlay turns on the Background overlay and lifts a named
 * widget to the step's depth under this object. Hide calls DisableOverlay first, which restores
 * the widget's parent and depth from the fields EnableOverlay saved. While time is paused, Update
 * keeps the focused button enabled.
 */
using UnityEngine;

namespace LORVINEX {
    //
    // This class handles the UI tutorial
    //
    public class UITutorial : UIBase {
                
        private const string OVERLAY = "Background";

        /// <summary>
        /// The matching tutorial group, or this object when no child name matches uiGroup; labels
        /// are searched under it.
        /// </summary>
        private GameObject findRoot;
        private InfoTutorialStep info;
        
        private UIWidget overlayFocus;
        private int defaultDepth;

        private GameObject overlay;
        private UIButton overlayFocusButton;
        private Transform overlayParentOrig;
        private bool isSpecial;

        private void Update() {
            // Acts only while the game is paused (timeScale 0) and a focused button exists,
            // re-enabling that button whenever it is found disabled.
            if(overlayFocusButton == null || Time.timeScale > 0.0f) {
                return;
            }
            
            if(!overlayFocusButton.isEnabled) {
                overlayFocusButton.isEnabled = true;
            }
        }

        public override void Show(System.Collections.Hashtable param) {            
            base.Show(param);

            if(param == null) {
                return;
            }

            if(!param.ContainsKey("tutorial")) {
                return;
            }

            info = (InfoTutorialStep)param["tutorial"];
            if(info == null) {
                return;
            }


            Util.Log("UITutorial::Show");

            GameObject findTutorialRoot = null;

            foreach(Transform t in this.transform) {
                if(t.gameObject.name == info.uiGroup) {
                    NGUITools.SetActive(t.gameObject, true);
                    findTutorialRoot = t.gameObject;
                } else {
                    NGUITools.SetActive(t.gameObject, false);
                }
            }

            // When no child matches, every child has just been deactivated and the labels are
            // looked up from this object instead.
            findRoot = (findTutorialRoot != null) ? findTutorialRoot : this.gameObject;

            // Message 1
            if(!string.IsNullOrEmpty(info.uiLabel1)) {
                GameObject label1 = Util.Find(findRoot, "Label1");
                SetLabel(label1, info.uiLabel1);
            }

            // Message 2
            if(!string.IsNullOrEmpty(info.uiLabel2)) {
                GameObject label2 = Util.Find(findRoot, "Label2");
                SetLabel(label2, info.uiLabel2);
            }

            EnableOverlay();
        }

        public override void Hide() {
            DisableOverlay();
            base.Hide();
        }

        private void EnableOverlay() {
            
            if(!info.hasOverlay || findRoot == null) {
                return;
            }

            overlay = Util.Find(gameObject, OVERLAY);
            if(overlay == null) {
                return;
            }

            Util.LogDebug("overlay found!");

            overlay.SetActive(true);

            if(string.IsNullOrEmpty(info.overlayFocus)) {
                return;
            }

            GameObject go = GameObject.Find(info.overlayFocus);
            if(go == null) {
                return;
            }

            overlayFocus = go.GetComponent<UIWidget>();
            Util.LogDebug("overlay focus: " + overlayFocus);

            if(overlayFocus == null) {
                return;
            }

            overlayFocusButton = overlayFocus.gameObject.GetComponent<UIButton>();
            
            // Saved so that DisableOverlay can put the widget back where it was.
            defaultDepth = overlayFocus.depth;
            overlayParentOrig = overlayFocus.transform.parent;

            // Moved under this object and given the step's depth; switching the object off and on
            // again makes its enable logic run again after these changes.
            overlayFocus.transform.parent = this.gameObject.transform;
            overlayFocus.depth = info.focusDepth;

            NGUITools.SetActive(overlayFocus.gameObject, false);
            NGUITools.SetActive(overlayFocus.gameObject, true);
            
            // A missing TutorialRobotDone value counts as 1. In the special case the widget goes
            // straight back to its original parent and keeps only the new depth, and
            // DisableOverlay then skips the reparent.
            isSpecial = (GetUserDataMgr().GetInt("TutorialRobotDone", 1) != 1 || GetTutorialMgr().currentTutorialName == "_DataRunReviveTutorial");
            if(isSpecial) {
                overlayFocus.transform.parent = overlayParentOrig;
            }
        }

        private void DisableOverlay() {

            // Lets Hide run safely on a tutorial that showed no step or found no Background child.
            if(info == null || overlay == null) {
                return;
            }
            
            if(!info.hasOverlay || overlay == null) {
                return;
            }

            overlay.SetActive(false);

            if(overlayFocus == null) {
                return;
            }
            
            if(!isSpecial) {
                overlayFocus.transform.parent = overlayParentOrig;
            }

            // The depth is restored in both the normal and the special case.
            overlayFocus.depth = defaultDepth;

            NGUITools.SetActive(overlayFocus.gameObject, false);
            NGUITools.SetActive(overlayFocus.gameObject, true);
        }

        private void SetLabel(GameObject go, string text) {
            if(go == null) {
                return;
            }
            
            UILabel lbl = go.GetComponent<UILabel>();
            if(lbl == null) {
                return;
            }
            
            // Step text is used as a localization key, not shown as is.
            lbl.text = Util.GetLoc(text);
        }

    }
}
