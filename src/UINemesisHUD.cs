/*
 * Drives the in-run HUD. While enabled it listens to the notification manager and shows the active
 * power-up with a countdown bar and a blink near its end. It queues goal and mystery-box messages
 * that a single coroutine shows one at a time, and rebuilds a grid of boost icons from the current
 * runner. Button handlers post pause, cheat and toggle notifications or flip a saved setting. The
 * isRunning flag, set by run start and cleared on death, gates the countdown and the power-up
 * blink.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ArabicSupport;

namespace LORVINEX
{
	public class UINemesisHUD : UIBase
	{
		/// <summary>
		/// Prefix marking a queued message as a goal; NotifCoroutine strips it and shows the rest
		/// on notifGoal instead of notifGeneric.
		/// </summary>
		private const string GOAL_TAG					= "[GOAL]";
	
		public UILabel				playerName;
		public UILabel				opponentName;
		public UITexture			playerImage;
		public UITexture 			opponentImage;

		public UILabel				labelCurrentSection;
		public UILabel				labelTutorialText;

		public UIWidget				powerUpParent;
		public UIProgressBar		powerUpBar;
		public TweenAlpha 			powerUpTween;

		public UIWidget				notifGeneric;
		public UIWidget				notifGoal;
		/// <summary>
		/// Seconds a message stays fully shown between its enter and exit tweens.
		/// </summary>
		public float				notifDelay				= 2f;
		private bool				notifActive				= false;
		/// <summary>
		/// First-in-first-out queue; the head stays in the list while it is on screen and is
		/// removed only after its exit animation.
		/// </summary>
		private List<string>		notifList				= new List<string>();

		/// <summary>
		/// Total and remaining seconds of the current power-up; their ratio is the bar value, and
		/// both at zero means no timed power-up.
		/// </summary>
		private float				powerUpDurationTotal	= 0;
		private float				powerUpDuration			= 0;
		
		public UIButton 			pauseButton;

		// mystery box
		public string				notifMysteryBoxText		= "You got the mystery box!";
		public string				notifGoalsCompleteText	= "All goals complete!";

		/// <summary>
		/// Filled on the first IsPlaying call that finds a state, then reused on later calls.
		/// </summary>
		private GameState			currGameState			= null;
		private bool				isRunning				= false;
		private bool				isHeadstart				= false;

		// boosts in the hud
		public UIGrid				boostsGrid;
		public UIWidget				boostsItem;

		/// <summary>
		/// Boost count from the last PopulateBoosts; reset to zero when a new runner arrives.
		/// </summary>
		private int					boostsLastCount			= 0;
		private RunnerController	runner					= null;
	
		private void Update()
		{
			// The countdown only advances during a run, so it freezes once OnPlayerDying clears
			// isRunning. Example: a 10 s power-up after 4 s has 6 s left, so the bar shows 0.6.
			if (powerUpBar != null && powerUpDurationTotal > 0.0f && powerUpDuration > 0.0f && isRunning)
			{
				powerUpDuration -= Time.deltaTime;
				if (powerUpDuration <= 0.0f)
				{
					NGUITools.SetActive(powerUpBar.gameObject, false);
					if (powerUpParent != null)
					{
						powerUpParent.gameObject.SetActive(false);
					}

					// Zeroing both fields makes the outer condition false, so the expiry branch
					// runs once.
					powerUpDurationTotal	= 0.0f;
					powerUpDuration			= 0.0f;
				}
				else
				{
					powerUpBar.value = powerUpDuration / powerUpDurationTotal;
				}
			}
		
			// prevents players from touching the pause button
			// for certain HUD actions
			if (isHeadstart && pauseButton != null)
			{
				// Reapplied every frame of the head start so nothing can re-enable the button;
				// OnRunHeadStartEnd turns it back on.
				pauseButton.isEnabled = false;
			}
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			if (! pauseStatus && haveFocus)
			{
				// On resume with focus, OnPause runs after 0.1 s; Invoke looks it up by name, so
				// renaming OnPause breaks this.
				Invoke("OnPause", 0.1f);
			}
		}

		
		private void NotifAdd(string text)
		{
			notifList.Add(text);
			// Only one coroutine drains the queue; later messages just append and wait their turn.
			if (! notifActive)
			{
				notifActive = true;
				StartCoroutine(NotifCoroutine());
			}
		}
		
		private bool IsPlaying()
		{
			if (currGameState == null)
			{
				if (GetGameStateMgr() == null)
				{
					return false;
				}

				currGameState = GetGameStateMgr().GetCurrentState();
				if (currGameState == null)
				{
					return false;
				}
			}
		
			return currGameState.IsPlaying();
		}
		
		override public void OnFinishedShow()
		{
			base.OnFinishedShow();

			// remove all power up notifications
			OnPowerUpChanged(string.Empty, 0);

			// Falls back to "YOU" and "OPPONENT" when no names are stored.
			playerName.text		= GetUserDataMgr().GetString("PlayerName", "YOU");
			opponentName.text	= GetUserDataMgr().GetString("OpponentName", "OPPONENT");
		}
		
		// Notifications
		private void OnEnable()
		{
			NotifyMgr nm = GetNotifyMgr();
			if (nm != null)
			{
				// Each listener here is removed in OnDisable; both run-change and run-start events
				// go to OnStartRunning.
				nm.AddListener(NotifyType.PowerUpChanged,			OnPowerUpChanged);
				nm.AddListener(NotifyType.AchievementComplete,		OnAchievementComplete);
				nm.AddListener(NotifyType.RunPlayerChanged,			OnStartRunning);
				nm.AddListener(NotifyType.RunPlayerStartRun,		OnStartRunning);
				nm.AddListener(NotifyType.RunBoostConsumed,			OnBoostConsumed);
				nm.AddListener(NotifyType.RunPlayerDying,			OnPlayerDying);
				nm.AddListener(NotifyType.RunCollectItem,			OnCollectItem);
				nm.AddListener(NotifyType.RunHeadStartBegin,		OnRunHeadStartBegin);
				nm.AddListener(NotifyType.RunHeadStartEnd,			OnRunHeadStartEnd);
			}
		}

		private void OnDisable()
		{
			NotifyMgr nm = GetNotifyMgr();
			if (nm != null)
			{
				nm.RemoveListener(NotifyType.PowerUpChanged,		OnPowerUpChanged);
				nm.RemoveListener(NotifyType.AchievementComplete,	OnAchievementComplete);
				nm.RemoveListener(NotifyType.RunPlayerChanged,		OnStartRunning);
				nm.RemoveListener(NotifyType.RunPlayerStartRun,		OnStartRunning);
				nm.RemoveListener(NotifyType.RunBoostConsumed,		OnBoostConsumed);
				nm.RemoveListener(NotifyType.RunPlayerDying,		OnPlayerDying);
				nm.RemoveListener(NotifyType.RunCollectItem,		OnCollectItem);
				nm.RemoveListener(NotifyType.RunHeadStartBegin,		OnRunHeadStartBegin);
				nm.RemoveListener(NotifyType.RunHeadStartEnd,		OnRunHeadStartEnd);
			}
			
			if (notifGoal != null)
			{
				// Dropping the queue and clearing the flag lets the next NotifAdd start a fresh
				// coroutine.
				notifList.Clear();
				notifActive = false;
				NGUITools.SetActive(notifGoal.gameObject, false);
				NGUITools.SetActive(notifGeneric.gameObject, false);
			}
		}

		public void SetCurrentSection(string section)
		{
			if (labelCurrentSection)
			{
				if (!labelCurrentSection.gameObject.activeSelf)
				{
					labelCurrentSection.gameObject.SetActive(true);
				}

				labelCurrentSection.text = section;
			}
		}
		
		public void OnPause()
		{
			UIMgr uiMgr = GetUIMgr();
			if (uiMgr == null)
			{
				return;
			}
		
			// Returns early if UIPause is already open, so it is neither shown again nor
			// re-posted.
			if (uiMgr.IsUIActive("UIPause"))
			{
				return;
			}
		
			uiMgr.ShowUI("UIPause");
			
			// Have the Game state follow the PauseGame()
			// whereby we can call back GamePause() and launch UIPause.
			NotifyMgr nm = GetNotifyMgr();
			if (nm != null)
			{
				nm.PostNotify(NotifyType.PauseGame, this);
			}
		}
		
		public void RunFlyCheat()
		{
			NotifyMgr nm = GetNotifyMgr();
			if (nm != null)
			{
				nm.PostNotify(NotifyType.RunFlyCheat, this);
			}
		}

		public void TogglePlane()
		{
			NotifyMgr nm = GetNotifyMgr();
			if (nm != null)
			{
				nm.PostNotify(NotifyType.RunTogglePlane, this);
			}
		}
		
		public void ToggleAttackMode()
		{
			// Flips the stored mode between 0 and 1; any nonzero stored value becomes 0.
			int mode = GameMgr.GetUDM().GetInt("RightTapMode", 0);
			if (mode == 0)
			{
				mode = 1;
			}
			else
			{
				mode = 0;
			}

			GameMgr.GetUDM().SetInt("RightTapMode", mode);
		}

		public void SetTutorialText(string text)
		{
			if (labelTutorialText == null)
			{
				return;
			}

			// Empty text hides the label; any other text shows it.
			labelTutorialText.gameObject.SetActive(text != string.Empty);
			labelTutorialText.text = text;
		}

		private void OnPowerUpChanged(Notify n)
		{
			if (n == null || n.data == null)
			{
				return;
			}
			
			if (! n.data.ContainsKey("name"))
			{
				return;
			}
			
			string name = (string) n.data["name"];
			
			float duration = 0;
			if (n.data.ContainsKey("duration"))
			{
				// The stored value must be a boxed float for this cast; with no duration it stays
				// 0, which hides the bar.
				duration = (float) n.data["duration"];
			}

			OnPowerUpChanged(name, duration);
		}
		
		private void OnAchievementComplete(Notify n)
		{
			if (n == null || n.data == null)
			{
				return;
			}
			
			if (! n.data.ContainsKey("description"))
			{
				return;
			}
		
			// Queued with the goal tag; if the achievement manager then reports every goal done, a
			// second message follows it.
			NotifAdd(GOAL_TAG + (string) n.data["description"]);
			
			if (GetAchievementMgr() != null && GetAchievementMgr().IsLevelComplete(-1))
			{
				Util.Log("add all goals complete");
				NotifAdd(notifGoalsCompleteText);		
			}
		}

		private void OnStartRunning(Notify n)
		{
			isRunning = true;
			if (powerUpTween != null)
			{
				// Starts the blink tween that OnPowerUpChanged left disabled while no run was
				// active.
				powerUpTween.enabled = true;
			}

			if (n != null && n.data != null && n.data.ContainsKey("controller"))
			{
				runner = (RunnerController)n.data["controller"];
				// Count is reset before the grid is rebuilt for the new runner.
				boostsLastCount = 0;
				PopulateBoosts(runner);
			}
		}

		private void OnBoostConsumed(Notify n)
		{
			// Rebuilds from the runner saved at run start; does nothing until one has been
			// received.
			PopulateBoosts(runner);
		}

		private void OnPlayerDying(Notify n)
		{
			isRunning = false;
			OnPowerUpChanged(string.Empty, 0);
		}

		private void OnCollectItem(Notify n)
		{
			if (n == null || n.data == null)
			{
				return;
			}
			
			if (! n.data.ContainsKey("name"))
			{
				return;
			}

			string name = (string) n.data["name"];
		
			// Either mystery-box item name queues the same message.
			if ((Util.StringCompare(name, "ItemMysteryBox", false) == 0) || 
				(Util.StringCompare(name, "ItemVMMysteryBox",  false) == 0))
			{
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

			// if for some reason the pause button is disabled, re-enable it
			if (pauseButton != null)
			{
				pauseButton.isEnabled = true;
			}
		}

		private void OnPowerUpChanged(string name, float duration)
		{
			Util.Log(this.GetType ().Name + "::" + MethodInfo.GetCurrentMethod().Name);

			if (powerUpParent == null)
			{
				return;
			}
			
			GameObject parent = powerUpParent.gameObject;
			if (parent == null)
			{
				return;
			}
		
			// Each child of powerUpParent is one power-up icon; the child whose name matches is
			// shown and all others are hidden.
			foreach (Transform child in parent.transform)
			{
				if (child == null)
				{
					continue;
				}

				if (child.gameObject == null)
				{
					continue;
				}
			
				// remove previous TweenAlpha components
				TweenAlpha[] tweens = child.gameObject.GetComponents<TweenAlpha>();
				foreach (TweenAlpha tween in tweens)
				{
					// Only group-99 tweens, the ones this method adds, are removed, so other alpha
					// tweens on the icon survive.
					if (tween.tweenGroup != 99)
					{
						continue;
					}

					Destroy(tween);
				}

				if (Util.StringCompare(name, child.gameObject.name, false) == 0)
				{
					NGUITools.SetActive(child.gameObject, true);

					// add a tween
					powerUpTween = child.gameObject.AddComponent<TweenAlpha>();
					if (powerUpTween != null)
					{
						powerUpTween.to					= 0.0f;
						powerUpTween.method				= UITweener.Method.EaseInOut;
						powerUpTween.style				= UITweener.Style.PingPong;
						powerUpTween.steeperCurves		= true;
						powerUpTween.duration			= 0.1f;
						// Blinking starts two seconds before expiry, e.g. a 10 s power-up gets an
						// 8 s delay, then ping-pongs alpha to 0 every 0.1 s.
						powerUpTween.delay				= duration - 2;
						powerUpTween.tweenGroup			= 99;
						powerUpTween.ignoreTimeScale	= false;
						powerUpTween.enabled			= isRunning;
					}

					// force show the power up, it might have been flickering?
					UISprite sprite = child.GetComponent<UISprite>();
					if (sprite != null)
					{
						Color color = sprite.color;
						// Resets full opacity in case an earlier blink left the sprite partly
						// faded.
						color.a = 1.0f;
						sprite.color = color;
					}
				}
				else
				{
					NGUITools.SetActive(child.gameObject, false);
				}
			}

			// The bar starts full; a zero duration hides both the bar and the icon parent.
			powerUpDurationTotal	= duration;
			powerUpDuration			= duration;
			if (powerUpBar != null)
			{
				NGUITools.SetActive(powerUpBar.gameObject, duration > 0);
				powerUpBar.value = 1.0f;
			}
			if (parent != null)
			{
				parent.SetActive(duration > 0);
			}
		}

		private void PopulateBoosts(RunnerController rc)
		{
			if (rc == null || boostsItem == null || boostsGrid == null)
			{
				return;
			}
		
			List<DataRunBoosts.Info> boosts = rc.GetBoosts();

			// clear
			Util.DeleteAllChildren(boostsGrid.gameObject, string.Empty);
			boostsGrid.cellWidth	= boostsItem.width + 2;
			boostsGrid.cellHeight	= boostsItem.height;

			foreach(DataRunBoosts.Info boost in boosts)
			{
				GameObject obj = NGUITools.AddChild(boostsGrid.gameObject, boostsItem.gameObject);
				if (obj == null)
				{
					continue;
				}
		
				NGUITools.SetActive(obj, true);
				
				// a little hacky, but better than maintaining the same code
				GameObject spriteObj = Util.Find(obj, "Sprite");
				if (spriteObj == null)
				{
					continue;
				}
				
				UISprite sprite = spriteObj.GetComponent<UISprite>();
				if (sprite == null)
				{
					continue;
				}
				
				sprite.atlas = boost.iconAtlasHUD;
				sprite.spriteName = boost.iconHUD;
			}
		
			// Has the grid lay out the new children on its next update.
			boostsGrid.repositionNow = true;
			
			boostsLastCount = boosts.Count;
		}
		
		// ------ Co-routines -------------
		private IEnumerator NotifCoroutine()
		{
			if (notifGoal == null)
			{
				yield break;
			}
			
			notifActive = true;
			
			while (notifList.Count > 0)
			{
				// initialize
				UITweener tweenEnter	= null;
				UITweener tweenExit		= null;

				// force disable both
				Util.Log("Show goal parent");
				NGUITools.SetActive(notifGoal.gameObject, false);
				NGUITools.SetActive(notifGeneric.gameObject, false);
				
				string text = notifList[0];
				
				// determine the parent by the tag
				UIWidget parent;
				// The tag counts only at the start. Example: "[GOAL]Collect 50" has 16 characters,
				// so Substring(6, 10) leaves "Collect 50".
				if (text.IndexOf(GOAL_TAG) == 0)
				{
					parent				= notifGoal;

					int goalTagLen = GOAL_TAG.Length;
					text = text.Substring(goalTagLen, text.Length - goalTagLen);
				}
				else
				{
					parent				= notifGeneric;
				}
				
				// activate the selctec
				NGUITools.SetActive(parent.gameObject, true);

				// determine which tween is which for the current parent
				UITweener[] tweens = parent.GetComponents<UITweener>();
				foreach (UITweener tw in tweens)
				{
					if (tw.tweenGroup == 10)
					{
						tweenEnter = tw;
					}
					else if (tw.tweenGroup == 11)
					{
						tweenExit = tw;
					}
				}

				// change the parent label's text
				UILabel goalLabel = parent.GetComponentInChildren<UILabel>();
				if (goalLabel != null)
				{
					goalLabel.text = text;
				}
				
				// animate in
				if (tweenEnter != null)
				{
					Util.Log("Tween enter play");
					tweenEnter.ResetToBeginning();
					tweenEnter.PlayForward();
					// Each message is on screen for the enter duration, plus notifDelay, plus the
					// exit duration.
					yield return new WaitForSeconds(tweenEnter.duration);
				}
				
				// idle
				yield return new WaitForSeconds(notifDelay);
				
				// animate out
				if (tweenExit != null)
				{
					tweenExit.ResetToBeginning();
					tweenExit.PlayForward();
					yield return new WaitForSeconds(tweenExit.duration);
				}
				
				NGUITools.SetActive(parent.gameObject, false);

				// Removed only after it has been shown, so anything added meanwhile queues behind
				// it.
				notifList.RemoveAt(0);
			}
			
			// Cleared once the queue is empty so the next NotifAdd starts a new coroutine.
			notifActive = false;
		}
	}
}
