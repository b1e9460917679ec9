/*
 * Drives the runner-mode HUD. While enabled, it listens for game notifications and shows the
 * active power-up icon with a draining bar that blinks near expiry. It rebuilds the boosts grid
 * from the runner controller and queues text popups that one coroutine plays in order.
 * OnStartRunning supplies the runner that later boost refreshes reuse, and OnPlayerDying stops the
 * bar countdown and hides the power-up. Goal popups and generic popups share one queue and are
 * told apart by a tag prefix.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

namespace LORVINEX {
public class UIHUD : UIBase {
	/// <summary>
	/// NotifAdd puts this prefix on achievement text so NotifCoroutine routes it to the goal
	/// widget; the coroutine strips the prefix before display.
	/// </summary>
	private const string GOAL_TAG = "[GOAL]";

	public UILabel labelCurrentSection;
	public UILabel labelTutorialText;

	public UIWidget powerUpParent;
	public UIProgressBar powerUpBar;
	public TweenAlpha powerUpTween;

	public UIWidget notifGeneric;
	public UIWidget notifGoal;
	/// <summary>
	/// Seconds each popup stays fully shown, between its enter tween and its exit tween.
	/// </summary>
	public float notifDelay = 2;

	public string notifMysteryBoxText = "You got the mystery box!";
	public string notifGoalsCompleteText = "All goals complete!";

	/// <summary>
	/// FIFO of pending popup texts; the head entry stays in the list while it is on screen and is
	/// removed only after its exit tween.
	/// </summary>
	private List<string> notifList = new List<string>();
	/// <summary>
	/// True while the popup coroutine is draining notifList, so NotifAdd does not start a second
	/// one.
	/// </summary>
	private bool notifActive = false;

	public UIButton pauseButton;
 
	public UIGrid boostsGrid;
	public UIWidget boostsItem;
	private int boostsLastCount = 0;

	/// <summary>
	/// Full length and remaining seconds of the current power-up; the bar shows their ratio, and a
	/// 0 in either means no countdown runs.
	/// </summary>
	private float powerUpDurationTotal = 0;
	private float powerUpDuration = 0;

	private GameState currGameState;

	private bool isRunning = false;
	private bool isHeadstart = false;

	private RunnerController runner = null;

	/// <summary>
	/// Counts the power-up down only while running, so time before the run starts or after death
	/// does not drain it. Example: with a total of 10 and 2.5 left, the bar value is 0.25; once the
	/// remainder reaches 0, the bar and icon parent are hidden and both durations are cleared.
	/// </summary>
	private void Update() {
		if (powerUpBar != null && powerUpDurationTotal > 0 && powerUpDuration > 0 && isRunning) {
			powerUpDuration -= Time.deltaTime;

			if (powerUpDuration <= 0) {
				NGUITools.SetActive(powerUpBar.gameObject, false);

				if (powerUpParent != null)
					powerUpParent.gameObject.SetActive(false);

				powerUpDurationTotal = 0;
				powerUpDuration = 0;
			} else {
				powerUpBar.value = powerUpDuration / powerUpDurationTotal;
			}
		}

		// Disabled again on every frame of a headstart; only OnRunHeadStartEnd re-enables it.
		if (isHeadstart && pauseButton != null) {
			pauseButton.isEnabled = false;
		}

	}

	/// <summary>
	/// When the app resumes with focus, opens the pause menu after 0.1 s through Invoke by method
	/// name, so renaming OnPause would stop this from working.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus) {
		if (!pauseStatus && haveFocus) {
			Invoke("OnPause", 0.1f);
		}
	}

	/// <summary>
	/// Appends to the queue and starts the draining coroutine only when none is active; otherwise
	/// the running loop picks the entry up.
	/// </summary>
	private void NotifAdd(string text) {
		notifList.Add(text);

		if (!notifActive)
			{
				notifActive = true;
				StartCoroutine(NotifCoroutine());
			}
	}

	/// <summary>
	/// Caches the current game state on the first successful lookup and reuses it afterwards;
	/// returns false while no state manager or state is available.
	/// </summary>
	private bool IsPlaying() {
		if (currGameState == null) {
			if (GetGameStateMgr() == null)
				return false;

			currGameState = GetGameStateMgr().GetCurrentState();
			if (currGameState == null)
				return false;
		}

		return currGameState.IsPlaying();
	}

	public override void OnFinishedShow() {
		base.OnFinishedShow();
		// Resets the power-up display with an empty name and zero duration, which hides the bar
		// and the icon parent.
		OnPowerUpChanged(string.Empty, 0);
	}

	/// <summary>
	/// Each listener added here is removed with the same handler in OnDisable; both
	/// RunPlayerChanged and RunPlayerStartRun route to OnStartRunning.
	/// </summary>
	private void OnEnable() {
		NotifyMgr notifyMgr = GetNotifyMgr();
		if (notifyMgr != null) {
			notifyMgr.AddListener(NotifyType.PowerUpChanged, OnPowerUpChanged);
			notifyMgr.AddListener(NotifyType.AchievementComplete, OnAchievementComplete);

			notifyMgr.AddListener(NotifyType.RunPlayerChanged, OnStartRunning);
			notifyMgr.AddListener(NotifyType.RunPlayerStartRun, OnStartRunning);

			notifyMgr.AddListener(NotifyType.RunBoostConsumed, OnBoostConsumed);

			notifyMgr.AddListener(NotifyType.RunPlayerDying, OnPlayerDying);
			notifyMgr.AddListener(NotifyType.RunCollectItem, OnCollectItem);

			notifyMgr.AddListener(NotifyType.RunHeadStartBegin, OnRunHeadStartBegin);
			notifyMgr.AddListener(NotifyType.RunHeadStartEnd, OnRunHeadStartEnd);
		}
	}

	private void OnDisable() {
		NotifyMgr notifyMgr = GetNotifyMgr();
		if (notifyMgr != null) {
			notifyMgr.RemoveListener(NotifyType.PowerUpChanged, OnPowerUpChanged);
			notifyMgr.RemoveListener(NotifyType.AchievementComplete, OnAchievementComplete);

			notifyMgr.RemoveListener(NotifyType.RunPlayerChanged, OnStartRunning);
			notifyMgr.RemoveListener(NotifyType.RunPlayerStartRun, OnStartRunning);

			notifyMgr.RemoveListener(NotifyType.RunBoostConsumed, OnBoostConsumed);

			notifyMgr.RemoveListener(NotifyType.RunPlayerDying, OnPlayerDying);
			notifyMgr.RemoveListener(NotifyType.RunCollectItem, OnCollectItem);

			notifyMgr.RemoveListener(NotifyType.RunHeadStartBegin, OnRunHeadStartBegin);
			notifyMgr.RemoveListener(NotifyType.RunHeadStartEnd, OnRunHeadStartEnd);
		}

		// Drops queued popups and hides both popup widgets; clearing notifActive lets the next
		// NotifAdd start a fresh coroutine.
		if (notifGoal != null) {
			notifList.Clear();
			notifActive = false;

			NGUITools.SetActive(notifGoal.gameObject, false);
			NGUITools.SetActive(notifGeneric.gameObject, false);
		}
	}

	/// <summary>
	/// Activates the section label on first use, then sets its text; does nothing when no label is
	/// assigned.
	/// </summary>
	public void SetCurrentSection(string section) {
		if (labelCurrentSection) {
			if (!labelCurrentSection.gameObject.activeSelf)
				labelCurrentSection.gameObject.SetActive(true);

			labelCurrentSection.text = section;
		}
	}

	/// <summary>
	/// Returns early if UIPause is already active, so repeated calls neither reopen it nor post
	/// PauseGame again.
	/// </summary>
	public void OnPause() {
		UIMgr uiMgr = GetUIMgr();
		if (uiMgr == null)
			return;

		if (uiMgr.IsUIActive("UIPause"))
			return;

		uiMgr.ShowUI("UIPause");

		NotifyMgr notifyMgr = GetNotifyMgr();
		if (notifyMgr != null) {
			notifyMgr.PostNotify(NotifyType.PauseGame, this);
		}
	}

	public void RunFlyCheat() {
		NotifyMgr notifyMgr = GetNotifyMgr();
		if (notifyMgr != null) {
			notifyMgr.PostNotify(NotifyType.RunFlyCheat, this);
		}
	}

	public void TogglePlane() {
		NotifyMgr notifyMgr = GetNotifyMgr();
		if (notifyMgr != null) {
			notifyMgr.PostNotify(NotifyType.RunTogglePlane, this);
		}
	}

	/// <summary>
	/// Flips the stored RightTapMode between 0 and 1. Any stored value other than 0 becomes 0, and
	/// a missing key reads as 0, so the first toggle stores 1.
	/// </summary>
	public void ToggleAttackMode() {

		int nCurrentMode = GameMgr.GetUDM().GetInt("RightTapMode", 0);

		if (nCurrentMode == 0) {
			nCurrentMode = 1;
		}
		else {
			nCurrentMode = 0;
		}

		GameMgr.GetUDM().SetInt("RightTapMode", nCurrentMode);
	}

	public void SetTutorialText(string text) {
		if (labelTutorialText == null)
			return;

		// An empty string hides the label; any other text shows it.
		labelTutorialText.gameObject.SetActive(text != string.Empty);
		labelTutorialText.text = text;
	}

	/// <summary>
	/// Unpacks a PowerUpChanged notification: a name is required, and a missing duration defaults
	/// to 0, which hides the power-up display.
	/// </summary>
	private void OnPowerUpChanged(Notify n) {
		if (n == null || n.data == null)
			return;

		if (!n.data.ContainsKey("name"))
			return;

		string name = (string)n.data["name"];

		float duration = 0;
		if (n.data.ContainsKey("duration"))
			duration = (float)n.data["duration"];

		OnPowerUpChanged(name, duration);
	}

	/// <summary>
	/// Queues the achievement text behind the goal tag. When the achievement manager reports
	/// IsLevelComplete(-1), it also queues the all-goals text, which therefore plays right after.
	/// </summary>
	private void OnAchievementComplete(Notify n) {
		if (n == null || n.data == null)
			return;

		if (!n.data.ContainsKey("description"))
			return;

		NotifAdd(GOAL_TAG + (string)n.data["description"]);

		if (GetAchievementMgr() != null && GetAchievementMgr().IsLevelComplete(-1)) {
			Util.Log("add all goals complete");
			NotifAdd(notifGoalsCompleteText);
		}
	}

	/// <summary>
	/// Marks the run active so Update drains the bar, and resumes the blink tween. If the
	/// notification carries a controller, it stores it as the runner that OnBoostConsumed reuses
	/// and rebuilds the boosts grid.
	/// </summary>
	private void OnStartRunning(Notify n) {
		isRunning = true;

		if (powerUpTween != null)
			powerUpTween.enabled = true;

		if (n != null && n.data != null) {
			if (n.data.ContainsKey("controller")) {
				runner = (RunnerController)n.data["controller"];

				// we use this to force it to repopulate upon first UI show
				boostsLastCount = 0;
				PopulateBoosts(runner);
			}
		}
	}

	private void OnBoostConsumed(Notify n) {
		PopulateBoosts(runner);
	}

	/// <summary>
	/// Stops the countdown and hides the power-up display.
	/// </summary>
	private void OnPlayerDying(Notify n) {
		isRunning = false;
		OnPowerUpChanged(string.Empty, 0);
	}

	private void OnCollectItem(Notify n) {
		if (n == null || n.data == null)
			return;

		if (!n.data.ContainsKey("name"))
			return;

		string itemName = (string)n.data["name"];

		// Either mystery box item name triggers the same popup.
		if (Util.StringCompare(itemName, "ItemMysteryBox", false) == 0 || Util.StringCompare(itemName, "ItemVMMysteryBox", false) == 0)
			NotifAdd(notifMysteryBoxText);
	}

	private void OnRunHeadStartBegin(Notify n) {
		isHeadstart = true;
	}

	private void OnRunHeadStartEnd(Notify n) {
		isHeadstart = false;

		if (pauseButton != null) {
			pauseButton.isEnabled = true;
		}
	}

	/// <summary>
	/// Shows the child of powerUpParent whose name matches and hides the rest, first destroying
	/// earlier blink tweens (tweenGroup 99) on every child so they don't pile up. The matched child
	/// gets a new ping-pong alpha tween delayed by duration - 2, so a 10 s power-up starts blinking
	/// after 8 s. Its sprite alpha is reset to 1 in case a destroyed tween left it faded. Bar and
	/// parent are shown only when duration &gt; 0.
	/// </summary>
	private void OnPowerUpChanged(string name, float duration) {
		Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

		if (powerUpParent == null)
			return;

		GameObject puParent = powerUpParent.gameObject;

		if (puParent == null)
			return;

		foreach (Transform child in puParent.transform) {
			if (child == null)
				continue;

			if (child.gameObject == null)
				continue;
			
			// disable the blinking that happens when powerup is close to expire
			TweenAlpha[] alphaTweens = child.gameObject.GetComponents<TweenAlpha>();
			foreach (TweenAlpha tween in alphaTweens) {
				if (tween.tweenGroup != 99)
					continue;

				Destroy(tween);
			}

			if (Util.StringCompare(name, child.gameObject.name, false) == 0) {
				NGUITools.SetActive(child.gameObject, true);

				powerUpTween = child.gameObject.AddComponent<TweenAlpha>();

				if (powerUpTween != null) {
					powerUpTween.to = 0;
					powerUpTween.method = UITweener.Method.EaseInOut;
					powerUpTween.style = UITweener.Style.PingPong;
					powerUpTween.steeperCurves = true;
					powerUpTween.duration = 0.1f;
					powerUpTween.delay = duration - 2;
					powerUpTween.tweenGroup = 99;
					powerUpTween.ignoreTimeScale = false;
					// Stays paused unless the run is active; OnStartRunning enables it later.
					powerUpTween.enabled = isRunning;
				}

				UISprite uiSprite = child.GetComponent<UISprite>();
				if (uiSprite != null) {
					Color c = uiSprite.color;
					c.a = 1;
					uiSprite.color = c;
				}
			} else {
				NGUITools.SetActive(child.gameObject, false);
			}
		}

		powerUpDurationTotal = duration;
		powerUpDuration = duration;

		if (powerUpBar != null) {
			NGUITools.SetActive(powerUpBar.gameObject, duration > 0);
			powerUpBar.value = 1;
		}

		if (puParent != null) {
			puParent.SetActive(duration > 0);
		}
	}

	/// <summary>
	/// Rebuilds the grid from the controller's current boost list: deletes every child, clones
	/// boostsItem once per boost and sets the clone's Sprite child to the boost's HUD icon. Cells
	/// are the item width plus 2, so a 40-wide item gives 42-pixel spacing. A clone without a
	/// Sprite child or UISprite is kept with the template's icon.
	/// </summary>
	private void PopulateBoosts(RunnerController rc)
	{
		if (rc == null || boostsItem == null || boostsGrid == null) 
			return;

		List<DataRunBoosts.Info> boosts = rc.GetBoosts();

		// clean the table
		Util.DeleteAllChildren(boostsGrid.gameObject, string.Empty);

		boostsGrid.cellWidth = boostsItem.width + 2;
		boostsGrid.cellHeight = boostsItem.height;

		// populate the boosts grid
		foreach (DataRunBoosts.Info info in boosts)
		{
			GameObject go = NGUITools.AddChild(boostsGrid.gameObject, boostsItem.gameObject);
			if (go == null)
				continue;

			NGUITools.SetActive(go, true);

			GameObject spriteNode = Util.Find(go, "Sprite");
			if (spriteNode == null)
				continue;

			UISprite uiSprite = spriteNode.GetComponent<UISprite>();
			if (uiSprite == null)
				continue;

			uiSprite.atlas = info.iconAtlasHUD;
			uiSprite.spriteName = info.iconHUD;
		}

		// Asks the grid to lay out the newly added children.
		boostsGrid.repositionNow = true;

		boostsLastCount = boosts.Count;
	}

	/// <summary>
	/// Plays queued popups one at a time until the queue is empty. For each, it picks the goal or
	/// generic widget by the tag prefix, fills the first child label, plays the enter tween
	/// (tweenGroup 10), waits notifDelay, plays the exit tween (tweenGroup 11) and hides the
	/// widget. With a 0.5 s enter, a 2 s delay and a 0.5 s exit, each popup takes 3 s.
	/// </summary>
	private IEnumerator NotifCoroutine() {
		if (notifGoal == null)
			yield break;

		notifActive = true;

		while (notifList.Count > 0) {
			UITweener tweenEnter = null;
			UITweener tweenExit = null;

			Util.Log("Show goal parent");

			NGUITools.SetActive(notifGoal.gameObject, false);
			NGUITools.SetActive(notifGeneric.gameObject, false);

			// a quick hack to use notifList for both
			// generic notifications AND goal notifications
			// we just check for the goal tag and remove the tag
			// and show the goal notify instead
			// generic text notification will be default

			string text = notifList[0];

			var parent = notifGeneric;
			// Counts as a goal only when the tag is at index 0; "[GOAL]Jump 10 times" shows "Jump
			// 10 times" in the goal widget.
			if (text.IndexOf(GOAL_TAG) == 0)
			{
				parent = notifGoal;
				int goalTagLen = GOAL_TAG.Length;
				text = text.Substring(goalTagLen, text.Length - goalTagLen); 
			}

			NGUITools.SetActive(parent.gameObject, true);

			var tweens = parent.GetComponents<UITweener>();
			foreach (var tw in tweens) {
				if (tw.tweenGroup == 10)
					tweenEnter = tw;
				else if (tw.tweenGroup == 11)
					tweenExit = tw;
			}

			UILabel goalLabel = parent.GetComponentInChildren<UILabel>();
			if (goalLabel != null)
				goalLabel.text = text;

			if (tweenEnter != null) {
				Util.Log("Tween enter play");
				tweenEnter.ResetToBeginning();
				tweenEnter.PlayForward();
				yield return new WaitForSeconds(tweenEnter.duration);
			}

			yield return new WaitForSeconds(notifDelay);

			if (tweenExit != null) {
				tweenExit.ResetToBeginning();
				tweenExit.PlayForward();
				yield return new WaitForSeconds(tweenExit.duration);
			}

			NGUITools.SetActive(parent.gameObject, false);

			notifList.RemoveAt(0);
		}

		notifActive = false;
	}
}

}
