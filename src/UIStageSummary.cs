/*
 * Drives the end-of-stage summary screen. Show reads optional keys from its Hashtable (mode, game
 * state, win flag, kaiju name) and fills the experience label and bar. From those keys it sets the
 * win/lose buttons, context messages, and the online or offline groups chosen by GPHelper and
 * FBHelper login state. While enabled it listens for login, screenshot-share and UI-hide
 * notifications. The daily reward is opened later from Update, only once the show has finished and
 * no level up is pending.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX {
  public class UIStageSummary : UIWinLose {

    public UILabel lblExperience;
    public GameObject loseBtnGroup;
    public GameObject winBtnGroup;
    public GameObject goXPBar;

    public GameObject msgRunLose, msgRobotLose, msgEndless, msgRobotWin;
    public UILabel kaijuWinLabel;

    public GameObject offlineCampaignGroup, onlineCampaignGroup;
    public GameObject offlineEndlessGroup, onlineEndlessGroup;

    [TooltipAttribute("this is overriden in-code if it already exists; consider reducing scope afterwards")]
    public bool isEndlessMode = true;

    public UITexture screenshot;
    public GameObject lblShareScreenshot;
    public GameObject spriteSuccessSprite;

    /// <summary>
    /// Kept between shows, because Show only overwrites it when "gamestate" is present; "run" and
    /// "robot" are the values the code tests.
    /// </summary>
    private string strGameState;
    private string kaijuDefeated; // used for showing appropriate msg when defeating kaiju
    /// <summary>
    /// Set after the show finishes unless the bar reported a level up, or when UILevelUpReward
    /// finishes hiding; cleared as soon as the reward opens.
    /// </summary>
    private bool showDailyReward;
    private bool hasLeveledUp;
    public static bool screenshotShared = false;

    /// <summary>
    /// Each listener added here is removed in OnDisable, so a disabled summary receives no
    /// notifications.
    /// </summary>
    private void OnEnable() {
      if (GetNotifyMgr() != null) {
        GetNotifyMgr().AddListener(NotifyType.LoginFromSummary, OnLogin);
        GetNotifyMgr().AddListener(NotifyType.ScreenshotShareSuccess, OnScreenshotShareSuccess);
        GetNotifyMgr().AddListener(NotifyType.UIHideFinished, OnOtherUIHideFinish);
      }
    }

    private void OnDisable() {
      if (GetNotifyMgr() != null) {
        GetNotifyMgr().RemoveListener(NotifyType.LoginFromSummary, OnLogin);
        GetNotifyMgr().RemoveListener(NotifyType.ScreenshotShareSuccess, OnScreenshotShareSuccess);
        GetNotifyMgr().RemoveListener(NotifyType.UIHideFinished, OnOtherUIHideFinish);
      }
    }

		private void Update()
		{
			// Clearing the flag after Show keeps the daily reward from reopening on every
			// following frame.
			if (haveFocus && showDailyReward && GameMgr.GetUDM().GetInt("TutorialXPDone", 0) != 0 && GameMgr.Instance.GetDailyReward() != null) {
				GameMgr.Instance.GetDailyReward().Show();
				showDailyReward = false;
			}
		}

    void ToggleContinueButton(bool hasWon) {
      loseBtnGroup.SetActive(!hasWon);
      winBtnGroup.SetActive(hasWon);
    }

    /// <summary>
    /// Messages for "run" depend on the mode; robot messages cover every other state. If either
    /// robot message is unassigned, the robot messages and the kaiju label are left as they are.
    /// </summary>
    void ToggleContextMsg(string state, bool hasWon = false) {
      bool isRunState = (state == "run");
      if (msgRunLose != null) {
        msgRunLose.SetActive(!isEndlessMode && isRunState);
      }
      if (msgEndless != null) {
        msgEndless.SetActive(isEndlessMode && isRunState);
      }
      if (msgRobotLose == null || msgRobotWin == null) {
        return;
      }
      msgRobotWin.SetActive(hasWon && !isRunState);
      msgRobotLose.SetActive(!hasWon && !isRunState);
      if (hasWon && !isRunState && !string.IsNullOrEmpty(kaijuDefeated)) {
        kaijuWinLabel.text = Util.GetLoc(kaijuDefeated);
      }
    }
		/// <summary>
		/// Builds the analytics event name. For example, state "robot" with a win gives
		/// "complete.facebook.login.robotwin", and endless mode always reports "endless".
		/// </summary>
		public void OnLogin(Notify n) {
			string state = strGameState;
			if (isEndlessMode) {
				state = "endless";
			}
			if (state == "robot") {
				if (isWin) {
					state += "win";
				} else {
					state += "lose";
				}
			}
			Analytics.EventDataBegin();
			Analytics.EventSetName("complete.facebook.login." + state);
			Analytics.EventDataEnd();
		}

    void SetupEndlessModeSummary() {
      // In campaign mode this hides the lose group, but Show afterwards sets it again through
      // ToggleContinueButton.
      loseBtnGroup.SetActive(isEndlessMode);
      bool isGPLoggedIn = GPHelper.IsLoggedIn();

      if (offlineEndlessGroup != null) {
        offlineEndlessGroup.SetActive(!isGPLoggedIn && isEndlessMode);
      }
      if (onlineEndlessGroup != null) {
        onlineEndlessGroup.SetActive(isGPLoggedIn && isEndlessMode);
      }
    }

    void SetupCampaignModeSummary() {
      bool isFBLoggedIn = FBHelper.IsLoggedIn();

      if (offlineCampaignGroup != null) {
        offlineCampaignGroup.SetActive(!isFBLoggedIn && !isEndlessMode);
      }
      if (onlineCampaignGroup != null) {
        onlineCampaignGroup.SetActive(isFBLoggedIn && !isEndlessMode);
      }
    }

    /// <summary>
    /// Keys are read before the setup calls because those use isEndlessMode, and base.Show runs
    /// last. Missing keys keep the earlier values, except iswin, which falls back to false in
    /// campaign mode.
    /// </summary>
    public override void Show(Hashtable param) {
      int buffered_exp = GameMgr.GetUDM().GetInt("BufferedExperience", 0);

      lblExperience.text = buffered_exp.ToString() + "xp";

      if (goXPBar != null) {
        ExperienceBar bar = goXPBar.GetComponent<ExperienceBar>();
        if (bar != null) {
          // Without an ExperienceBar component, hasLeveledUp keeps its value from the previous
          // show.
          hasLeveledUp = bar.Initialize();
        }
        goXPBar.SetActive(true);
      }

      // Clearing haveFocus keeps Update from opening the daily reward until focus is given again.
      haveFocus = false;

      if (buffered_exp > 0) {
        GameMgr.Instance.GetTutorialMgr().StartTutorial("_DataExperienceTutorial");
      }

      if (param.ContainsKey("isendlessmode")) {
        isEndlessMode = (bool)param["isendlessmode"];
      }

      if (param.ContainsKey("gamestate")) {
        strGameState = (string) param["gamestate"];
      }

      // Setup Kaiju Defeated String
      if (param.ContainsKey("kaijuname")) {
        kaijuDefeated = (string)param["kaijuname"];
      }

      SetupEndlessModeSummary();
      SetupCampaignModeSummary();

      // Setup Win / Lose UI Elements
      if (!isEndlessMode) {      
        // Single player context
        if (param.ContainsKey("iswin")) {
          isWin = (bool)param["iswin"];
        } else {
          isWin = false;
        }
        ToggleContinueButton(isWin);
      } else {
        winBtnGroup.SetActive(false);
      }

      if (!string.IsNullOrEmpty(strGameState)) {
        ToggleContextMsg(strGameState, isWin);
      }

      base.Show(param);
    }

    public override void OnFinishedShow() {
      base.OnFinishedShow();

      if (GetUserDataMgr() != null) {
        GetUserDataMgr().UpdateHighScore();
      }

      // A level up holds back the daily reward here; OnOtherUIHideFinish turns it on once the
      // level-up reward UI hides.
      showDailyReward = !hasLeveledUp;

      if (screenshot != null) {
        screenshot.mainTexture = GameMgr.Instance.GetScreenshotTaker().GetScreenshotTexture();
      }
    }

    public override void Hide() {
      if (goXPBar != null) {
        goXPBar.SetActive(false);
      }

      // The messages are hidden only when all three are assigned.
      if (msgRunLose != null && msgRobotWin != null && msgRobotLose != null) {
        msgRunLose.SetActive(false);
        msgRobotWin.SetActive(false);
        msgRobotLose.SetActive(false);
      }
      
      // Cleared so a later show without a "kaijuname" key does not reuse this name.
      kaijuDefeated = string.Empty;

      ToggleScreenshotShareBtn(false);

      base.Hide();
    }

    public void OnScreenshotShareSuccess(Notify n) {
      ToggleScreenshotShareBtn(true);
    }

    void ToggleScreenshotShareBtn (bool t) {
      spriteSuccessSprite.SetActive(t);
      if (lblShareScreenshot != null) {
        lblShareScreenshot.SetActive(!t);
      }
      screenshotShared = t;
    }

    public void OnRetry () {
			if (!CanClickButtons ()) {
				return;
			}
			// The retry request carries "reviveexpired" set to true, and the summary hides right
			// after posting it.
			Hashtable retryParams = new Hashtable ();
			retryParams.Add ("reviveexpired", true);
			NotifyMgr notifier = GetNotifyMgr ();
			if (notifier != null) {
				notifier.PostNotify (NotifyType.UIPauseRetry, this, retryParams);
			}
			Hide ();
		}

    public void OnMap () {
			if (!CanClickButtons ()) {
				return;
			}
			NotifyMgr notifier = GetNotifyMgr();
			if (notifier != null) {
				notifier.PostNotify(NotifyType.UISummaryContinue, this);
			}
			Hide ();
		}

    public void OnGooglePlayConnect() {
      GPHelper.LogIn(delegate(bool success) {
        // The endless groups are refreshed whether or not the login succeeded.
        SetupEndlessModeSummary();
      });
    }

    public void OnGooglePlayLeaderboard() {
      GPHelper.ShowLeaderboardUI();
    }

    public void OnOtherUIHideFinish(Notify n) {
      if (n == null || n.data == null) {
        return;
      }
      if (!n.data.ContainsKey("name")) {
        return;
      }
      // Only the level-up reward UI closing makes the daily reward eligible again.
      if ((string)n.data["name"] == "UILevelUpReward") {
        showDailyReward = true;
      }
    }

  }
}
