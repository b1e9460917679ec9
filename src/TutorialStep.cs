/*
 * One tutorial step, driven from outside through Enter, IsDone, Exit and the GetNext/SetNext link.
 * Enter starts the step: it shows the UI named in info, applies coin and gem changes, plays the
 * enter sound, may pause the game and logs an analytics event. Each frame, Update checks the
 * completion conditions: time elapsed, a tap or key, a watched UIButton becoming enabled, or a
 * notification arriving. Any of these sets isDone, which the owner reads through IsDone before
 * calling Exit. Exit restores time scale, hides the UI and resets the step so it can be entered
 * again.
 */
using UnityEngine;
using System;
using System.Collections;

namespace LORVINEX {
	[Serializable]
	public class InfoTutorialStep {
		[Header("UI details")]
		public string uiName;
		public string uiGroup;

		public string uiLabel1;
		public string uiLabel2;
		public string uiSprite1;
		public string uiSprite2;

		[Header("Overlay")]
		public bool hasOverlay;
		public string overlayFocus;
		public int focusDepth;

		[Header("Wait conditions")]
		public bool waitForTap;
		public float waitForSeconds;
		public NotifyType waitForNotify;
		public string buttonActiveParent;
		public string waitForButtonActive;
		[Header("Sound FX")]
		public InfoClip sfxEnter;
		public InfoClip sfxEnd;

		[Header("Other settings")]
		public int giveCoins;
		[Tooltip("Value can be negative")]
		public int giveGems;

		public bool pauseGame;
		public bool isLast;
		public bool storeTutorialProgress;
		public string prefsDoneFlag;
		public string onlyActiveUIWidgets;
		public LORVINEX.NotifyType sendNotifTypeOnDone;

		[Header("Analytics")]
		public string eventName;

	}

	public class TutorialStep : ALTBehaviour {

		public InfoTutorialStep info;
		/// <summary>
		/// Starts with a 1-second limit; Enter replaces it only when waitForSeconds is positive.
		/// </summary>
		private Counter waitCounter = new Counter(1.0f);

		/// <summary>
		/// Frames Update skips after Enter sets it to 2, so completion checks begin on the third
		/// Update.
		/// </summary>
		private int skipUpdate = 0;

		private bool running = false;
		private bool isDone = false;
		/// <summary>
		/// True only when this step set timeScale to 0, so Exit restores time only in that case.
		/// </summary>
		private bool wePausedGame = false;

		private TutorialStep next;

		private UIButton buttonToWait;
		private GameObject buttonParent;

		public void Reset() {
			waitCounter.Reset();
			running = false;
			isDone = false;
			wePausedGame = false;
			buttonToWait = null;
			buttonParent = null;
			skipUpdate = 0;
		}

		public void Enter() {

			if (info == null) {
				Util.LogWarning("Tutorial info is empty");
				isDone = true;
				return;
			}

			// A nonzero stored value under prefsDoneFlag marks the step done without running it,
			// so Update never checks anything for it.
			if (!string.IsNullOrEmpty(info.prefsDoneFlag)) {
				if (GameMgr.GetUDM().GetInt(info.prefsDoneFlag, 0) != 0) {
					isDone = true;
					return;
				}
			}

			// A repeat Enter while running does nothing more, though the checks above it still run
			// first.
			if (running) {
				return;
			}

			running = true;

			if (info.waitForSeconds > 0.0f) {
				waitCounter.SetLimit(info.waitForSeconds);
				waitCounter.Reset();
			}

			EnterInitUI();

			ApplyCurrencyChange();

			NotifyMgr nm = GetNotifyMgr();
			if (nm != null) {
				if (info.waitForNotify != NotifyType.Null) {
					nm.AddListener(
						info.waitForNotify,
						OnNotify
					);
				}
			}

			AudioMgr am = GetAudioMgr();
			if (am != null) {
				am.PlaySFX(info.sfxEnter);
			}

			if (info.pauseGame) {
				// The game is paused only from normal speed; if timeScale is already below 1, it
				// is left alone and never restored by this step.
				if (Time.timeScale >= 1.0f) {
					wePausedGame = true;
					Time.timeScale = 0.0f;
				}
			}

			skipUpdate = 2;

			if (!string.IsNullOrEmpty(info.eventName)) {
				Analytics.EventDataBegin();

				Analytics.EventSetName(info.eventName);

				Analytics.EventDataEnd();
			}
		}

		private void Update() {

			if (!running) {
				return;
			}

			if (info == null) {
				return;
			}

			if (skipUpdate > 0) {
				skipUpdate--;
				return;
			}

			// Unscaled time lets the wait finish even while the step has paused the game.
			if (info.waitForSeconds > 0.0f) {
				waitCounter.Update(Time.unscaledDeltaTime);
				if (waitCounter.IsReady()) {
					isDone = true;
				}
			}
			if (info.waitForTap) {
				// With any touches present, only a touch that began this frame counts; with none,
				// any held key or mouse button counts.
				if (Input.touchCount > 0) {
					if (Input.GetTouch(0).phase == TouchPhase.Began) {
						isDone = true;
					}
				} else if (Input.anyKey) {
					isDone = true;
				}
			}

			// The watched button is looked up every frame until it is found, so it may appear
			// after the step starts.
			WatchButton();
			if (buttonToWait != null) {
				if (buttonToWait.isEnabled) {
					isDone = true;
				}
			}

			// Pausing is reapplied each frame in case something else restored timeScale during the
			// step.
			if (info.pauseGame) {
				if (Time.timeScale >= 1.0f) {
					wePausedGame = true;
					Time.timeScale = 0.0f;
				}
			}

			// Because isDone stays true, the done notification is posted on every Update until
			// Exit stops the step.
			if (isDone) {
				NotifyMgr nm = GetNotifyMgr();
				if (nm != null) {
					nm.PostNotify(
						info.sendNotifTypeOnDone,
						this
					);
				}
			}
		}

		public void Exit() {
			if (info == null) {
				return;
			}

			running = false;

			ExitHideUI();

			AudioMgr am = GetAudioMgr();
			if (am != null) {
				am.PlaySFX(info.sfxEnd);
			}

			if (info.pauseGame) {
				if (wePausedGame) {
					Time.timeScale = 1.0f;
					wePausedGame = false;
				}
			}

			// Removes the listener even when waitForNotify is Null, the case in which Enter never
			// added one.
			GetNotifyMgr().RemoveListener(
				info.waitForNotify,
				OnNotify
			);

			// Clears isDone, running and the cached button so the step can be entered again.
			Reset();
		}

		public bool IsDone() {
			return isDone;
		}

		public TutorialStep GetNext() {
			return next;
		}

		public void SetNext(TutorialStep step) {
			next = step;
		}

		private void WatchButton() {

			if (buttonToWait != null) {
				return;
			}

			// buttonParent is refreshed every call until the button is found; a missing parent
			// falls back to a scene-wide GameObject.Find.
			if (!string.IsNullOrEmpty(info.buttonActiveParent)) {
				buttonParent = GameObject.Find(info.buttonActiveParent);
			}

			if (!string.IsNullOrEmpty(info.waitForButtonActive)) {

				GameObject buttonGO = null;
				if (buttonParent != null) {
					buttonGO = Util.Find(buttonParent, info.waitForButtonActive);
				} else {
					buttonGO = GameObject.Find(info.waitForButtonActive);
				}

				if (buttonGO != null) {
					UIButton button = buttonGO.GetComponent<UIButton>();
					if (button != null) {
						buttonToWait = button;
					}
				}
			}
		}

		private void EnterInitUI() {
			if (string.IsNullOrEmpty(info.uiName)) {
				return;
			}

			UIMgr um = GetUIMgr();
			if (um == null) {
				return;
			}

			Hashtable hash = new Hashtable();
			hash.Add("tutorial", info);

			um.ShowUI(info.uiName, hash);
		}

		private void ExitHideUI() {
			UIMgr um = GetUIMgr();
			if (um != null) {
				if (info != null) {
					um.HideUI(info.uiName);
				}
			}
		}

		/// <summary>
		/// Any notification of the configured type ends the step; its contents are not examined.
		/// </summary>
		private void OnNotify(Notify n) {
			isDone = true;
		}

		private void ApplyCurrencyChange() {
			if (info == null) {
				return;
			}

			UserDataMgr udm = GetUserDataMgr();
			if (udm == null) {
				return;
			}

			string stepName = string.Empty;
			GameObject stepGO = this.gameObject;
			if (stepGO != null) {
				stepName = stepGO.name;
			}

			// Zero amounts are skipped; a negative amount is passed through as given.
			if (info.giveCoins != 0) {
				udm.AddCoins(info.giveCoins);
				Util.LogWarning(stepName + ": " + info.giveCoins + " coins was added");
			}

			if (info.giveGems != 0) {
				udm.EarnedGems(info.giveGems, "TutorialStep gems", "TutorialStep");
				Util.LogWarning(stepName + ": " + info.giveGems + " gems were added");
			}
		}
	}
}
