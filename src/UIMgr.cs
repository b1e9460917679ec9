/*
 * Indexes every UI object under the "UI Root" scene object once loading finishes, keeps them
 * hidden, and shows, hides, toggles or destroys them by name through their UIBase component. Init
 * registers for load, show-start and hide-finished notifications; the show and hide handlers keep
 * an ordered list of visible panels, and ActivateTopPanel restacks panel depths from that list and
 * gives focus only to the topmost panel. Update shows a blocker object while any listed panel is
 * still showing or hiding. ShowUI and IsUIActive first swap in a layout variant name taken from a
 * Swrve resource attribute when that variant exists. Dialog helpers build a parameter table and
 * show "UIDialog" through ShowUI.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

namespace LORVINEX {

	public class UIMgr {
		private const string LANTEVIA_POSTFIX = "_Lantevia";
		private const string BLOCKER_NAME = "UIBlocker";
		/// <summary>
		/// Depth step per visible slot: the panel at list index i gets depth i*10 and its nested
		/// panels get i*10+1, i*10+2 and so on, so index 2 uses 20, 21, 22.
		/// </summary>
		private const int DEPTH_MULT = 10;

		private NotifyMgr notifyMgr;

		/// <summary>
		/// Keyed by GameObject name and filled in OnLoadFinished; when two children share a name,
		/// only the first is kept.
		/// </summary>
		public Dictionary<string ,GameObject> uiSet = new Dictionary<string, GameObject> ();

		private GameObject goUIRoot;
		private GameObject goBlocker;

		/// <summary>
		/// Ordered by show time, so the last entry is the most recently shown panel and receives
		/// the highest depth.
		/// </summary>
		private List<GameObject> visibleSet = new List<GameObject>();

		/// <summary>
		/// Index in visibleSet of the last non-hiding panel that ActivateTopPanel placed; stays 0
		/// when there is none.
		/// </summary>
		public int topLevel;

		public UIMgr() {
		}

		/// <summary>
		/// Must run before LoadFinished is sent, or the listener is never added and uiSet stays
		/// empty.
		/// </summary>
		public void Init()
		{
			notifyMgr = GameMgr.Instance.GetNotifyMgr();

			if(notifyMgr!=null)
			{
				notifyMgr.AddListener(NotifyType.LoadFinished,OnLoadFinished);
				notifyMgr.AddListener(NotifyType.UIShowStart,OnUIShowStart);
				notifyMgr.AddListener (NotifyType.UIHideFinished, OnUIHideFinished);
			}

			goUIRoot = GameObject.Find ("UI Root");

			visibleSet.Clear ();

			topLevel = 0;
		}

		public void Update() {
			// Check if a UI transition is active
			// If so, show the UI blocker
			// This is a hackaround, since NGUI will destroy
			// our panel actives if we wait until HideFinished
			if (goBlocker != null) {
				// Compared with the current state each frame so SetActive is called only when the
				// state changes.
				bool active = IsTransitionActive ();
				if (goBlocker.activeSelf != active) {
					NGUITools.SetActive (goBlocker, active);
				}
			}
		}

		/// <summary>
		/// Null entries and entries without a UIBase are ignored; any single panel that is showing
		/// or hiding makes this true.
		/// </summary>
		public bool IsTransitionActive() {
			for (int i = 0; i < visibleSet.Count; ++i) {
				GameObject g = visibleSet [i];

				if (g == null) {
					continue;
				}

				UIBase uib = g.GetComponent<UIBase> ();
				if (uib == null) {
					continue;
				}

				if (uib.IsHiding () || uib.IsShowing ()) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Runs once because it removes its own listener; it scans only the root's direct children
		/// and deactivates each indexed UI and the blocker.
		/// </summary>
		private void OnLoadFinished (Notify n) {

			if (notifyMgr != null) {
				notifyMgr.RemoveListener (NotifyType.LoadFinished,OnLoadFinished);
			}

			if (!goUIRoot) {
				return;
			}

			int childcount = goUIRoot.transform.childCount;
			
			for (int i=0;i<childcount;i++) {
				Transform t = goUIRoot.transform.GetChild (i);
				
				if(t.gameObject==null) {
					continue;
				}

				// Skip UI Camera
				if(t.gameObject.GetComponent<UICamera>()!=null) {
					continue;
				}

				string name = t.gameObject.name;

				if (name == BLOCKER_NAME) {
					goBlocker = t.gameObject;

					NGUITools.SetActive (goBlocker,false);
				}
				else {

					// Skip UI already indexed
					if(uiSet.ContainsKey(name)) {
						continue;
					}

					uiSet.Add(t.gameObject.name,t.gameObject);

					NGUITools.SetActive(t.gameObject,false);
				}
			}

		}

		// Returns false if we should skip processing
		private bool OnUIToggleGuard (Notify n) {
			// Passes only a notification whose data holds a non-null GameObject under "gameobject"
			// that is not named UILoading and has a UIPanel.
			if (n == null || n.data == null) {
				return false;
			}

			if (!n.data.ContainsKey ("gameobject")) {
				return false;
			}

			GameObject g = (GameObject)(n.data ["gameobject"]);

			if (g == null) {
				return false;
			}

			// This UI has no focus on mousewheel scroll
			// So we don't track visible state
			if (g.name == "UILoading") {
				return false;
			}

			// Only operate on a PanelBase GO
			UIPanel panel = g.GetComponent<UIPanel> ();
			if (panel == null) {
				return false;
			}

			return true;
		}

		private void OnUIShowStart (Notify n) {

			if (!OnUIToggleGuard (n)) {
				return;
			}

			GameObject g = (GameObject)(n.data ["gameobject"]);

			// Removing before adding moves a re-shown panel to the end, making it topmost without
			// adding it twice.
			if (visibleSet.Contains (g)) {
				visibleSet.Remove (g);
			}
			visibleSet.Add (g);

			ActivateTopPanel ();
		}

		private void OnUIHideFinished (Notify n) {
			
			if (!OnUIToggleGuard (n)) {
				return;
			}

			GameObject g = (GameObject)(n.data ["gameobject"]);

			// Never null here, because the guard already required a UIPanel.
			UIPanel panel = g.GetComponent<UIPanel> ();

			// Lower depth so the other UI can handle MWS
			panel.depth = -1;

			if (visibleSet.Contains (g)) {
				visibleSet.Remove (g);
			}

			ActivateTopPanel ();
		}

		private void ActivateTopPanel() {
			// First pass: e.g. with visible [A, B, C] and C hiding, A gets depth 0, B gets 10, and
			// topLevel ends as 1.
			topLevel = 0;
			for (int i = 0; i < visibleSet.Count; ++i) {

				GameObject g = visibleSet [i];

				if (g == null) {
					continue;
				}
				
				UIPanel panel = g.GetComponent<UIPanel> ();
				if (panel == null) {
					continue;
				}

				UIBase uib = g.GetComponent<UIBase>();
				if (uib == null) {
					continue;
				}

				if (uib.IsHiding()) {
					continue;
				}

				// Elevate visible UI
				panel.depth = i * DEPTH_MULT;
				topLevel = i;

				int childLevel = 1;

				UIPanel[] viewPanels = g.GetComponentsInChildren<UIPanel> ();

				// Elevate child broadcasters
				foreach (UIPanel p in viewPanels) {
					if (p == panel) {
						continue;
					}

					p.depth = topLevel * DEPTH_MULT + childLevel;
					childLevel++;
				}
			}

			// Second pass: a non-hiding panel gets focus only if its depth equals topLevel*10, so
			// with the example above only B is focused.
			foreach (GameObject g2 in visibleSet) {
				UIPanel panel = g2.GetComponent<UIPanel>();

				// Only the topmost of all panels is focused, set mode is MWS
				if(panel == null)
				{
				}
				else
				{
					UIBase uib = g2.GetComponent<UIBase>();
					if (uib == null) {
						continue;
					}

					if (uib.IsHiding()) {
						continue;
					}

					if(panel.depth == topLevel * DEPTH_MULT)
					{
						uib.SetFocus(true);
					}
					else
					{
						uib.SetFocus(false);
					}
				}
			}
		}

		private GameObject FindUI(string name) {

			GameObject ret;
			// Returns null when the name was never indexed or was removed by DestroyUI.
			if (uiSet.TryGetValue (name, out ret)) {
				return ret;
			}

			return null;
		}

		public UIBase GetUIBase(string name) {

			GameObject go = FindUI (name);
			if (go == null) {
				return null;
			}

			return go.GetComponent<UIBase>();
		}

		/// <summary>
		/// Looks up the name as given, with no layout variant, unlike ShowUI.
		/// </summary>
		public bool ToggleUI(string name) {

			GameObject g = FindUI (name);

			if (!g) {
				return false;
			}

			UIBase uib = g.GetComponent<UIBase>();

			if (!uib) {
				return false;
			}

			uib.Toggle ();

			return true;
		}

		/// <summary>
		/// Returns the UI for player layout. It will check resource manager
		/// for a "Layout" modifier to decide which layout to set for a particular UI.
		/// </summary>
		/// <returns>The UI name layout</returns>
		/// <param name="name">Name of the UI requested.</param>
		private string GetUINameLayout(string name)
		{
			// Don't bother if Swrve is not ready
			if (SwrveComponent.Instance == null || 
				SwrveComponent.Instance.SDK == null) {
				return name;
			}

			if (!SwrveComponent.Instance.SDK.Initialised) {
				return name;
			}

			Swrve.ResourceManager.SwrveResourceManager resMgr = 
				SwrveComponent.Instance.SDK.ResourceManager;
			
			if (resMgr == null ||
				resMgr.UserResources == null) {
				return name;
			}

			try {
				Swrve.ResourceManager.SwrveResource res = 
					resMgr.GetResource(name);

				if (res == null ||
					res.Attributes == null) {
					return name;
				}

				// The attribute value is appended to the base name, e.g. "UIShop" with Layout "B"
				// gives "UIShopB", used only if that name is indexed; any exception is logged and
				// the base name is returned.
				if (res.Attributes.ContainsKey("Layout")) {

					string nameNow = 
						name + res.Attributes["Layout"];

					if (FindUI(nameNow) != null) {
						return nameNow;
					}
				}
			}
			catch (System.Exception e) {
				Util.LogWarning("Something went wrong trying to get UI layout from Swrve");
				Util.LogWarning(e.ToString());
			}

			return name;
		}

		#region "Shows a UI group by name"

		public bool ShowUI(string name) {
			return ShowUI (name,null);
		}

		public bool ShowUI(string nameBase, Hashtable param) {

			// Returns false when the resolved name is not indexed or lacks a UIBase.
			string name = GetUINameLayout(nameBase);

			GameObject g = FindUI(name);

			if (!g) {
				return false;
			}

			UIBase uib = g.GetComponent<UIBase>();

			if (!uib) {
				return false;
			}

			// Show
			uib.Show (param);

			return true;
		}

		#endregion

		#region "Hide UI By Group"

		/// <summary>
		/// Uses the name as given, so a layout variant shown by ShowUI must be hidden by its full
		/// variant name.
		/// </summary>
		public bool HideUI(string name) {

			GameObject g = FindUI(name);

			if (!g) {
				return false;
			}

			UIBase uib = g.GetComponent<UIBase>();
			
			if (!uib) {
				return false;
			}

			// Hide
			uib.Hide();
			
			return true;
		}

		public void HideActiveUI() {

			// Only objects whose own active flag is set and that carry a UIBase are asked to hide.
			foreach(GameObject uo in uiSet.Values) {

				if (!uo.activeSelf) {
					continue;
				}

				UIBase uib = uo.GetComponent<UIBase>();

				if (uib == null) {
					continue;
				}

				uib.Hide();
			}
		}

		#endregion

		public bool IsUIActive(string nameBase) {

			string name = GetUINameLayout (nameBase);
			GameObject g = FindUI(name);

			if (!g) {
				return false;
			}

			return g.activeSelf;
		}

		public void NormalizeUI() {
		}

		#region "Destroy UI"
		
		// Completely destroy the gameobject (not just setting it inactive)
		public bool DestroyUI(string name) {

			GameObject go;

			// The registry and visible entries are removed even when the stored object is already
			// null.
			if (uiSet.TryGetValue (name, out go)) {

				// Destroy object
				if (go != null) {
					GameObject.Destroy(go);
				}

				// Remove from registry and from the visible panels
				uiSet.Remove(name);
				visibleSet.Remove(go);

				return true;
			}


			return false;
		}

		#endregion

		#region "Dialogs"

		public void ShowOKDialog(string title, string body, Hashtable data) {

			Hashtable param;
			if (data != null) {
				// Cloned so the caller's table is not changed when "type" is forced to "ok".
				param = (Hashtable)data.Clone ();
			} else {
				param = new Hashtable ();
			}

			if (param.ContainsKey ("type")) {
				param ["type"] = "ok";
			} else {
				param.Add ("type", "ok");
			}

			this.ShowDialog (title, body, param);
		}

		public void ShowDialog(string title, string body, Hashtable data) {

			// A dialog requested while one is active is dropped, not queued.
			if (this.IsUIActive ("UIDialog")) {
				// A dialog is still showing
				return;
			}

			Hashtable param;
			if (data != null) {
				param = (Hashtable)data.Clone ();
			} else {
				param = new Hashtable();
			}
			
			// Title and body are passed through Util.GetLoc and overwrite any same keys in the
			// given data.
			param["dialogtitle"] = Util.GetLoc(title);
			param["dialogbody"] = Util.GetLoc(body);

			this.ShowUI("UIDialog", param);
		}

		public void ShowDialog(DataDialog data) {

			Hashtable param = new Hashtable();
			// The yes and no delegate lists reach the dialog only through these keys in the
			// parameter table.
			param ["yesdelegatelist"] = data.yesDelegates;
			param ["nodelegatelist"] = data.noDelegates;

			ShowDialog(data.title,data.body,param);
		}

		#endregion 
	}
}

/* END OF FILE */
