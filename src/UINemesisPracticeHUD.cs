/*
 * Runs the in-run HUD for a practice mode. While enabled, it listens for notifications about
 * power-ups, goals, pickups, boosts, run start, death and head starts. A power-up change shows one
 * matching child icon with a blinking tween, plus a bar that Update drains each frame while the
 * run is active. Goal and mystery-box messages go into a queue, which a single coroutine shows and
 * removes in order. The boost grid is rebuilt from the runner's list at each start and each
 * consumed boost, and the pause button stays disabled during a head start.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;
using RRCore;

namespace LORVINEX {
public class UINemesisPracticeHUD : UIBase
{
	// To differentiate goals messages from notifications
	private const string GOAL_TAG = "[GOAL]";

    public UILabel              labelCurrentSection;
    public UILabel              labelTutorialText;
    
    public UIWidget             powerUpParent;

    public UIProgressBar        powerUpBar;
    public TweenAlpha           powerUpTween;
    public float              notifDelay = 2.0f;

    // UIWidget  parent object of the notification
    public UIWidget             notifGeneric;
    public UIWidget             notifGoal;

    // UILabel text to show when the player picks up the mystery box item
    public String notifMysteryBoxText = "You got the mystery box!";
    // UILabel text to show when player completes all goals
    public String notifGoalsCompleteText = "All goals complete!";
    
    // is replaying notification coroutine is active?
    private Boolean notifActive = false;

    // list of notifications to be played and shown to player
    private List<String> notifList = new List<String>();
    
    /// <summary>
    /// Both durations are set together by OnPowerUpChanged, and Update lowers only the second; the
    /// bar shows remaining over total, so 2 seconds left of 8 gives a fill of 0.25.
    /// </summary>
    private float powerUpDurationTotal;
    private float powerUpDuration;


    public UIButton pauseButton = null;
    /// <summary>
    /// Cached lazily by IsPlaying; once a state is found it is reused and never looked up again.
    /// </summary>
    private GameState currGameState = null;

    /// <summary>
    /// Set by the start-run and player-changed notifications and cleared on death; it gates both
    /// the bar countdown and whether a new blink tween starts enabled.
    /// </summary>
    private bool isRunning = false;
    private bool isHeadstart = false;

	public UIGrid boostsGrid = null;
	public UIWidget boostsItem = null;
    private int boostsLastCount = 0;
    private RunnerController runner = null;

    private void Update()
    {
        // The countdown runs only while the run is active, so the bar freezes rather than drains
        // between death and the next start.
        if (powerUpBar != null && (powerUpDurationTotal > 0) && (powerUpDuration > 0) && isRunning)
        {
            powerUpDuration -= Time.deltaTime;
            // On expiry, both durations are zeroed so this block stops running on later frames
            // until a new power-up arrives.
            if (powerUpDuration <= 0.0f) {
                NGUITools.SetActive(powerUpBar.gameObject, false);
                if (powerUpParent != null)
                    powerUpParent.gameObject.SetActive(false);
                powerUpDurationTotal = 0.0f;
                powerUpDuration = 0.0f;
            } else {
                powerUpBar.value = powerUpDuration / powerUpDurationTotal;
            }
        }

        // Re-disabled every frame during a head start, so nothing else can turn the pause button
        // back on until OnRunHeadStartEnd clears the flag.
        if (isHeadstart) {
            if (pauseButton != null) {
                pauseButton.isEnabled = false;
            }
        }
    }
    
    void OnApplicationPause(bool pauseStatus) {
        // haveFocus comes from the base class; OnPause is invoked by name, so renaming that method
        // would silently stop this prompt.
        if (!pauseStatus && haveFocus) {
            // Show the pause prompt after a small delay so the game
            // doesn't abruptly resume when the application regains focus
            Invoke("OnPause", 0.1f);
        }
    }

    // Insert a notification into the list and play it when user gets notified
    void NotifAdd(String text) {
        notifList.Add(text);
        // Only one coroutine runs at a time: it keeps draining the list until empty, so a message
        // added while it runs just joins the queue.
        if (!notifActive) {
            notifActive = true;
            StartCoroutine(NotifCoroutine());
        }
    }

    /// <summary>
    /// Returns false if no state manager or current state is available yet; otherwise asks the
    /// cached state.
    /// </summary>
    private bool IsPlaying() {
        if (currGameState == null) {
            if (GetGameStateMgr() == null)
                return (false);
            currGameState = GetGameStateMgr().GetCurrentState();
            if (currGameState == null)
                return (false);
        }
        return (currGameState.IsPlaying());
    }
    
    public override void OnFinishedShow() {
        base.OnFinishedShow();

        // An empty name matches no child icon and a zero duration hides the bar and parent, so the
        // HUD opens with no power-up showing.
        OnPowerUpChanged(string.Empty, 0.0f);
    }

	/// <summary>
	/// Every listener added here is removed in OnDisable with the same handler, and both the
	/// player-changed and start-run notifications are routed to OnStartRunning.
	/// </summary>
	private void OnEnable()
	{
		NotifyMgr notifyMgr = GetNotifyMgr ();
		if (notifyMgr != null)
        {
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
	
	private void OnDisable()
	{
		NotifyMgr notifyMgr = GetNotifyMgr ();
		if (notifyMgr != null)
        {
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
        
        // Clear out the notification list for next game play
        if (notifGoal != null) {
            // Resetting notifActive lets the next NotifAdd start a fresh coroutine in the next
            // play session.
            notifList.Clear();
            notifActive = false;
            NGUITools.SetActive(notifGoal.gameObject, false);
            NGUITools.SetActive(notifGeneric.gameObject, false);
        }
	}

	public void SetCurrentSection( string section )
	{
		if ( labelCurrentSection )
		{
			// Reactivates the label in case it was hidden, then shows the new section text.
			if( !labelCurrentSection.gameObject.activeSelf )
			{
				labelCurrentSection.gameObject.SetActive( true );
			}
			labelCurrentSection.text = section;
		}
	}
	
    public void OnPause()
    {
        UIMgr uiMgr = GetUIMgr();
        if (uiMgr != null)
            uiMgr.ShowUI("UIQuitPrompt");
    }

    public void RunFlyCheat()
    {
        NotifyMgr notifyMgr = GetNotifyMgr();
        if (notifyMgr != null)
            notifyMgr.PostNotify(NotifyType.RunFlyCheat, this);
    }

    public void TogglePlane()
    {
        NotifyMgr notifyMgr = GetNotifyMgr();
        if (notifyMgr != null)
            notifyMgr.PostNotify(NotifyType.RunTogglePlane, this);
    }

    public void ToggleAttackMode()
    {
		// Flips the stored RightTapMode between 0 and 1; any stored non-zero value becomes 0.
		int value = GameMgr.GetUDM().GetInt("RightTapMode", 0);
		if (value == 0) {
			value = 1;
		} else {
			value = 0;
		}
		GameMgr.GetUDM().SetInt("RightTapMode", value);
    }
 
    public void SetTutorialText( string text )
    {
        if( labelTutorialText == null ) return;
        // An empty string hides the label; any other text, including null, leaves it active.
        labelTutorialText.gameObject.SetActive( text != string.Empty );
        labelTutorialText.text = text;
    }

    private void OnPowerUpChanged(Notify n)
    {
        // Notifications without a name are ignored, and a missing duration counts as 0, which
        // hides the power-up display.
        if (n != null && n.data != null) {
            if (!n.data.ContainsKey("name"))
                return;
            String name = (String)n.data["name"];
            float duration = 0.0f;
            if (n.data.ContainsKey("duration"))
                duration = (float)n.data["duration"];
            OnPowerUpChanged(name, duration);
        }
    }

    // Watch for goal completion events and add the description to list of notifications
    private void OnAchievementComplete(Notify n)
    {
        if (n != null && n.data != null) {
            if (!n.data.ContainsKey("description"))
                return;
            // The tag marks the message so the coroutine routes it to the goal widget and strips
            // the tag before display.
            NotifAdd(GOAL_TAG + (String)n.data["description"]);
            // If all achievements are complete when notify, add "goals completed" to notif
            if (GetAchievementMgr() != null && GetAchievementMgr().IsLevelComplete(-1)) {
                Util.Log("add all goals complete");
                NotifAdd(notifGoalsCompleteText);
            }
        }
    }

    private void OnStartRunning(Notify n)
    {
        isRunning = true;
        if (powerUpTween != null) {
            // Starts a blink tween that OnPowerUpChanged may have created disabled while the run
            // was not active.
            powerUpTween.enabled = true;
        }

		// Populate boosts at the beginning of every attempt
		if (n != null && n.data != null) {
			if (n.data.ContainsKey("controller")) {
				runner = (RunnerController)n.data ["controller"];
				// Each new attempt rebuilds the boost icons from the runner carried in the
				// notification, which is also kept for later boost-consumed updates.
				boostsLastCount = 0;
				PopulateBoosts (runner);
			}
		}
    }
    
    private void OnBoostConsumed( Notify n )
    {
		// Remove boost indicator when consumed
		PopulateBoosts (runner);    	
    }

    private void OnPlayerDying(Notify n)
    {
        isRunning = false;
        // Passing an empty name and zero duration hides every power-up icon, the bar and the
        // parent.
        OnPowerUpChanged(string.Empty, 0.0f);
    }

    // Watch for collection events and add text to notification
    private void OnCollectItem(Notify n)
    {
        if (n != null && n.data != null) {
            if (!n.data.ContainsKey("name"))
                return;
            String name = (String)n.data["name"];
            if ((Util.StringCompare(name, "ItemMysteryBox", false) == 0) ||
                (Util.StringCompare(name, "ItemVMMysteryBox", false) == 0))
                NotifAdd(notifMysteryBoxText);
        }
    }

    private void OnRunHeadStartBegin(Notify n)
    {
        isHeadstart = true;
    }

    private void OnRunHeadStartEnd(Notify n)
    {
        isHeadstart = false;
        if (pauseButton != null) {
            pauseButton.isEnabled = true;
        }
    }

    /// <summary>
    /// Walks each child of powerUpParent, destroying the blink tweens this method added earlier
    /// (group 99) so repeated calls don't stack them. The child whose name matches is shown with a
    /// new tween, and all others are hidden. Finally, both durations are reset and the bar is
    /// refilled.
    /// </summary>
    private void OnPowerUpChanged(String name, float duration)
    {
        Util.Log(this.GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name);

		if( powerUpParent == null ) return;
		GameObject go = powerUpParent.gameObject;
        if( go == null ) return;
		foreach( Transform t in go.transform )
		{
            if( t == null )
            {
                continue;
            }

			if( t.gameObject == null )
			{
				continue;
			}
			
			TweenAlpha[] tweens = t.gameObject.GetComponents<TweenAlpha>();
            foreach( TweenAlpha tween in tweens ) {
				if( tween.tweenGroup != 99 ) continue;
				UnityEngine.Object.Destroy( tween );
			}

			// A child matches only when its object name equals the power-up name from the
			// notification.
			if (Util.StringCompare(name, t.gameObject.name, false) == 0) {
				NGUITools.SetActive( t.gameObject, true );
				// powerUpTween is pointed at the new component so OnStartRunning can enable it
				// later.
				powerUpTween = t.gameObject.AddComponent<TweenAlpha>();
                if (powerUpTween != null) {
                    powerUpTween.to = 0.0f;
                    powerUpTween.method = UITweener.Method.EaseInOut;
                    powerUpTween.style = UITweener.Style.PingPong;
                    powerUpTween.steeperCurves = true;
                    powerUpTween.duration = 0.1f;
                    // The blinking is delayed until 2 seconds before the power-up ends; with a
                    // duration of 8 it waits 6 seconds, then ping-pongs the alpha every 0.1
                    // seconds.
                    powerUpTween.delay = duration - 2.0f;
                    powerUpTween.tweenGroup = 99;
                    powerUpTween.ignoreTimeScale = false;
                    powerUpTween.enabled = isRunning;
                }

				// Reset the alpha of the sprite
				UISprite powerUpSprite = t.GetComponent<UISprite>();
				if (powerUpSprite != null) {
					Color color = powerUpSprite.color;
					color.a = 1.0f;
					powerUpSprite.color = color;
				}

			} else
			{
				NGUITools.SetActive( t.gameObject, false );
			}
        }
        powerUpDurationTotal = duration;
        powerUpDuration = duration;
        if ((powerUpBar != null)) {
            // The bar is shown only for a positive duration and always starts full; Update then
            // drains it.
            NGUITools.SetActive(powerUpBar.gameObject, (duration > 0));
            powerUpBar.value = 1.0f;
        }

        if (go != null)
            go.SetActive(duration > 0);
	}

	/// <summary>
	/// Clears every child of the grid, then clones the boostsItem template once per boost and sets
	/// the clone's icon from that boost's HUD atlas and sprite.
	/// </summary>
	private void PopulateBoosts(RunnerController rc)
	{
		if ((rc == null) || (boostsItem == null) || (boostsGrid == null))
			return;
		List<DataRunBoosts.Info> boosts = rc.GetBoosts();
		
		Util.DeleteAllChildren ((boostsGrid.gameObject), string.Empty);
		
		// Cells are the template's width plus a 2-unit gap; for example, a 40-wide item gives
		// 42-wide cells.
		boostsGrid.cellWidth = boostsItem.width + 2.0f;
		boostsGrid.cellHeight = boostsItem.height;
		
		foreach( DataRunBoosts.Info boost in boosts )
		{
			GameObject entryObj = NGUITools.AddChild(boostsGrid.gameObject, boostsItem.gameObject);
			
			if ( entryObj == null )
            {
				continue;
			}

			NGUITools.SetActive(entryObj, true);
			
			// add boost icon
			GameObject spriteObj = Util.Find(entryObj, "Sprite");
            if( spriteObj == null )
            {
                continue;
            }

            UISprite missionIcon = spriteObj.GetComponent<UISprite>();
            if( missionIcon == null )
            {
                continue;
            }

            missionIcon.atlas = boost.iconAtlasHUD;
            missionIcon.spriteName = boost.iconHUD;
		}

        // Asks the NGUI grid to lay out the new children on its next update.
        boostsGrid.repositionNow = true;
        boostsLastCount = boosts.Count;
    }
    
    /// <summary>
    /// Shows queued messages one at a time. The head of the list stays in place while it is
    /// displayed and is removed only afterwards, so messages added meanwhile are picked up by the
    /// same loop. Each message takes the enter tween's duration plus notifDelay plus the exit
    /// tween's duration; for example, 0.3 + 2 + 0.3 = 2.6 seconds.
    /// </summary>
    private System.Collections.IEnumerator NotifCoroutine() {
        if (notifGoal == null) { 
            yield break;
        }
        notifActive = true;
        while (notifList.Count > 0) {
            UITweener tweenEnter = null;
            UITweener tweenExit = null;

            Util.Log("Show goal parent");
            // Both widgets are hidden first so only the one chosen for this message is visible.
            NGUITools.SetActive(notifGoal.gameObject, false);
            NGUITools.SetActive(notifGeneric.gameObject, false);
            
            String GoalText = notifList[0];
            UIWidget parent = null;
            // Check if notification message is a goal message
            if (GoalText.IndexOf(GOAL_TAG) == 0) {
                parent = notifGoal;
                int goalTagLen = GOAL_TAG.Length;
                GoalText = GoalText.Substring(goalTagLen,
                                              GoalText.Length - goalTagLen);
            } else {
                parent = notifGeneric;
            }
            NGUITools.SetActive(parent.gameObject, true);

            // Enter and exit animations are found by tween group on the chosen widget: 10 for
            // enter and 11 for exit. Either may be missing, in which case that wait is skipped.
            UITweener[] tweens = parent.GetComponents<UITweener>();
            foreach (UITweener tw in tweens) {
                if (tw.tweenGroup == 10) {
                    tweenEnter = tw;
                } else if (tw.tweenGroup == 11) {
                    tweenExit = tw;
                }
            }
            UILabel goalLabel = parent.GetComponentInChildren<UILabel>();
            if (goalLabel != null) {
                goalLabel.text = GoalText;
            }
            if (tweenEnter != null) {
                Util.Log("Tween enter play");
                tweenEnter.ResetToBeginning();
                tweenEnter.PlayForward();
                yield return new WaitForSeconds( tweenEnter.duration );
            }
            yield return new WaitForSeconds( notifDelay );
            if (tweenExit != null) {
                tweenExit.ResetToBeginning();
                tweenExit.PlayForward();
                yield return new WaitForSeconds( tweenExit.duration );
            }
            NGUITools.SetActive(parent.gameObject, false);
            notifList.RemoveAt(0);
        }
        notifActive = false;
    }
}
}
