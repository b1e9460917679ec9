/*
 * Runs the revive screen shown when the player fails in the run or robot state. Show picks the
 * mode from the current game state, reads whether the revive tutorial is done, resets and restarts
 * the revive progress bar, loads the costs, and shows either the skip button or the watch-ad
 * button. A paid revive (OnRevive) or a finished rewarded ad (AdsDoneCallback) posts a
 * PlayerRevive notification with the cost data and counts the revive for this run. A failed
 * payment pauses the bar and opens the coins store. The bar resumes on focus gain, after an
 * unfinished ad, or when UIPopUpCoinsDeath finishes hiding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;

namespace LORVINEX {
	public class UIRevive : UIBase {
		private const string RUN_MODE = "Run Revive";
		private const string ROBOT_MODE = "Robot Revive";

		private const string RUN_TUTORIAL_NAME = "_DataRunReviveTutorial";

		public UILabel		costLabel;
		public string		notEnoughGemsTitle = "Warning";
		public string		notEnoughGemsText = "Not enough gems";

		/// <summary>
		/// Show only changes this for the "run" and "robot" states, so any other state keeps the
		/// previous mode.
		/// </summary>
		private string		reviveMode = RUN_MODE;
		private bool		isPaused = false;
		private int			costCoins = 0;
		private int			costGems = 0;

		private bool		finishedReviveTutorial;
		
		private UIReviveProgress	progbar = null;

		/// <summary>
		/// Filled in Awake with both mode keys; OnRevive indexes it by reviveMode.
		/// </summary>
		private Dictionary<string, string>	logPurchaseMode = new Dictionary<string, string>();

	#region Unity code

		void Awake() {
			logPurchaseMode[RUN_MODE] = "run_boost";
			logPurchaseMode[ROBOT_MODE] = "rob_boost";
		}

		void OnEnable() {
			NotifyMgr n = GetNotifyMgr();
			if (n == null) {
				return;
			}

			// Paired with the removal in OnDisable; the handler resumes the bar once the coins
			// popup has hidden.
			n.AddListener(NotifyType.UIHideFinished, OnNotifyUIHideFinished);
			if (isPaused) {
			}
		}

		void OnDisable() {
			NotifyMgr n = GetNotifyMgr();
			if (n == null) {
				return;
			}

			n.RemoveListener(NotifyType.UIHideFinished, OnNotifyUIHideFinished);
		}

		void Update() {
			// Escape goes through the same tutorial gate as the skip button.
			if (Input.GetKeyDown(KeyCode.Escape)) {
				OnSkip();
			}
		}

	#endregion

		public override void Show(Hashtable param) {
			base.Show(param);

			GameStateMgr sm = GetGameStateMgr();
			if (sm == null) {
				return;
			}
			string state = sm.GetCurrentStateName();
			if (state == "run") {
				reviveMode = RUN_MODE;
			}
			else if (state == "robot") {
				reviveMode = ROBOT_MODE;
			}

			if (GetUserDataMgr() != null && GetTutorialMgr() != null) {
				if (GetTutorialMgr().TutorialEnabled(RUN_TUTORIAL_NAME)) {
					// The tutorial counts as done only when the saved flag equals 1, and always
					// when the tutorial is disabled; if either manager is missing, the previous
					// value stays.
					finishedReviveTutorial = GetUserDataMgr().GetInt("RunReviveTutorialDone", 0) == 1;
				}
				else {
					finishedReviveTutorial = true;
				}
			}

			GameObject go = Util.Find(this.gameObject, "ReviveProgressBar");
			if (go) {
				progbar = go.GetComponent<UIReviveProgress>();
			}
			progbar.ResetValue();
			progbar.Unpause();

			DataConstants c = GameMgr.Instance.GetDataConstants();
			if (c != null) {
				costCoins = c.reviveCostCoins;
				costGems = c.reviveCostGems;
			}
			else {
				// Fallback costs apply when no constants exist: 100 coins and 1 gem, so gems win
				// below.
				costCoins = 100;
				costGems = 1;
			}

			if (costLabel != null) {
				// Gems take precedence: with 1 gem and 100 coins the label reads "1(g)"; if both
				// costs are 0 the label keeps its old text.
				if (costGems > 0) {
					costLabel.text = costGems.ToString() + "(g)";
				}
				else if (costCoins > 0) {
					costLabel.text = costCoins.ToString() + "(c)";
				}
			}

			// An ad is offered only if one is ready and none has been watched this run; the skip
			// button shows only when no ad is offered.
			adAvailable = UnityEngine.Advertisements.Advertisement.IsReady (null) && GSRun.hasWatchedAd == false;

			if (goSkipBtn != null) {
				goSkipBtn.SetActive (!adAvailable);
			}

			if (goWatchAdsBtn != null) {
				goWatchAdsBtn.SetActive (adAvailable);
			}
		}

		protected override void OnGainFocus() {
			if (progbar == null) {
				return;
			}

			if (progbar.IsPaused()) {
				progbar.Unpause();
			}

		}

		public override void OnCoinsStore() {
			UIMgr uiMgr = GetUIMgr();
			if (uiMgr != null) {
				if (progbar) {
					progbar.Pause();
				}
				// Cleared by OnNotifyUIHideFinished when UIPopUpCoinsDeath finishes hiding.
				isPaused = true;
				uiMgr.ShowUI("UIStoreCoins");
			}
		}

		public void OnReviveAds () {

			if (adAvailable == true) {
				if (progbar != null) {
					progbar.Pause ();
				}

				UnityEngine.Advertisements.ShowOptions opts = new UnityEngine.Advertisements.ShowOptions ();
				opts.resultCallback = AdsDoneCallback;
				UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", opts);
			} else {
				Util.LogWarning ("ADS NOT READY. WHAT TO DO NOW??");
			}
		}

		/// <summary>
		/// Only Finished revives the player; Skipped or Failed resume the bar and leave the screen
		/// up.
		/// </summary>
		void AdsDoneCallback(UnityEngine.Advertisements.ShowResult result) {

			Util.Log (result.ToString ());

			if (result == UnityEngine.Advertisements.ShowResult.Finished) {
				Hashtable data = new Hashtable ();
				// Zero costs plus "isad" mark this revive as free for listeners.
				data.Add ("coins", 0);
				data.Add ("gems", 0);
				data.Add ("isad", true);

				GameStateMgr stateMgr = GetGameStateMgr ();
				if (stateMgr != null) {
					data.Add ("state", stateMgr.GetCurrentStateName ());
				}

				NotifyMgr n = GetNotifyMgr ();
				if (n != null) {
					n.PostNotify (NotifyType.PlayerRevive, this, data);
				}

				GameMgr.GetUDM ().AddInt ("ReviveCountThisRun", 1, false);
				// Blocks a second ad revive this run through the check in Show.
				GSRun.hasWatchedAd = true;

				OnFinishedHide ();

			} else {
				if (progbar != null) {
					progbar.Unpause ();
				}
				Util.LogWarning ("Ad not finished!");

			}
		}

		public void OnRevive() {
			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

			if (!CanClickButtons()) {
				return;
			}

			DataConstants c = GameMgr.Instance.GetDataConstants();
			if (!c) {
				Util.Log("Revive failed, constants does not exist");
				return;
			}

			UserDataMgr u = GetUserDataMgr();
			if (u == null) {
				return;
			}

			bool didUse = false;
			// Same precedence as the label: gems are charged when positive, else coins; if both
			// are 0, didUse stays false and the store opens.
			if (costGems > 0) {
				didUse = u.UseGems(costGems, reviveMode, logPurchaseMode[reviveMode]);
			}
			else if (costCoins > 0) {
				didUse = u.UseCoins(costCoins);
			}
			
			if (!didUse) {
				Util.Log("Revive failed, not enough coins");
				OnCoinsStore();
				return;
			}
			Util.Log("Revive");
			if (progbar) {
				progbar.ResetValue();
			}

			NotifyMgr n = GetNotifyMgr();
			if (n != null) {
				Hashtable data = new Hashtable();
				data.Add("coins", costCoins);
				data.Add("gems", costGems);
				GameStateMgr stateMgr = GetGameStateMgr();
				if (stateMgr != null) {
					data.Add("state", stateMgr.GetCurrentStateName());
				}
				if (costGems != 0)
					Analytics.Purchase("Revive." + stateMgr.GetCurrentStateName(), "gems", costGems, 1);
				else if (costCoins != 0)
					Analytics.Purchase("Revive." + stateMgr.GetCurrentStateName(), "coin", costCoins, 1);
				n.PostNotify(NotifyType.PlayerRevive, this, data);
			}

			// Incremented after each successful paid revive, as the ad path does.
			GameMgr.GetUDM().AddInt("ReviveCountThisRun", 1, false);

			Hide();
		}

		public void OnSkip() {
			if (GetUserDataMgr() != null) {
				// Skipping, including by Escape, is ignored until the tutorial is finished: its flag
				// is 1, or the tutorial is disabled.
				if (!finishedReviveTutorial && GetUserDataMgr().GetInt("RunReviveTutorialDone", 0) == 0) {
					return;
				}
			}

			if (progbar) {
				// Ends the countdown at once instead of waiting for it to run out.
				progbar.ForceDone();
			}
		}

		[SerializeField]
		private GameObject goSkipBtn;
		[SerializeField]
		private GameObject goWatchAdsBtn;
		private bool adAvailable = false;

		void OnNotifyUIHideFinished(Notify n) {
			if (n == null) {
				return;
			}

			if (n.data == null) {
				return;
			}

			if (!n.data.ContainsKey("name")) {
				return;
			}

			// The bar is looked up again here rather than read from progbar.
			string name = (string)n.data["name"];
			if (name == "UIPopUpCoinsDeath") {
				isPaused = false;

				GameObject go = Util.Find(this.gameObject, "ReviveProgressBar");
				if (go == null) {
					return;
				}
				UIReviveProgress p = go.GetComponent<UIReviveProgress>();
				if (!p) {
					return;
				}
				p.Unpause();
			}
		}
	}
}
