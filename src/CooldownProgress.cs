/*
 * Drives one cooldown button from RobotCooldownUpdate notifications that arrive while it is
 * enabled, and acts only on those whose index and team match its own id and team. Update finds the
 * fill sprite and the button component when they are missing, and OnCooldownUpdate ignores every
 * notification until the fill sprite has been found. Each matching update sets the icon, the
 * radial fill, the wait marker and whether the button can be clicked. ToggleButton also starts or
 * stops the group-0 pulse tweens.
 */
using System;
using UnityEngine;

namespace LORVINEX
{
	public class CooldownProgress : ALTBehaviour
	{
		public GameObject		fillSprite;

		public GameObject		waitObject;

		public UISprite			uiIcon;

		public int				id;

		public int				team;

		private UISprite		uiSprite;

		private UIButton		uiButton;

		private bool			isAttackingPrev;

		private void Start()
		{
		}

		/// <summary>
		/// If the notify manager is missing when the component is enabled, nothing subscribes, and
		/// the button gets no updates until it is enabled again.
		/// </summary>
		private void OnEnable()
		{
			NotifyMgr notifyMgr = GetNotifyMgr();
			if (notifyMgr != null)
			{
				notifyMgr.AddListener(NotifyType.RobotCooldownUpdate,
				                      OnCooldownUpdate);
			}
		}

		/// <summary>
		/// Removes what OnEnable added, so a disabled or destroyed button gets no more updates.
		/// </summary>
		private void OnDisable()
		{
			NotifyMgr notifyMgr = GetNotifyMgr();
			if (notifyMgr != null)
			{
				notifyMgr.RemoveListener(NotifyType.RobotCooldownUpdate,
				                         OnCooldownUpdate);
			}
		}

		/// <summary>
		/// OnCooldownUpdate returns early while uiSprite is null, so notifications that arrive
		/// before the first Update after fillSprite is assigned are dropped.
		/// </summary>
		private void Update()
		{
			if (fillSprite != null && uiSprite == null)
			{
				uiSprite = fillSprite.GetComponent<UISprite>();
			}
			if (uiButton == null)
			{
				uiButton = gameObject.GetComponent<UIButton>();
			}
		}

		public void OnCooldownUpdate(Notify n)
		{
			if (uiSprite == null)
			{
				return;
			}
			if (n == null || n.data == null)
			{
				return;
			}
			// index, percent and team are required. canclick defaults to 1 and isattacking to
			// false when they are absent. Each value is unboxed, so it must have been stored as
			// exactly int, float or int.
			if (!n.data.ContainsKey("index") || !n.data.ContainsKey("percent") || !n.data.ContainsKey("team"))
			{
				return;
			}
			int canClick = 1;
			bool isAttacking = false;
			int index = (int)n.data["index"];
			float percent = (float)n.data["percent"];
			int notifyTeam = (int)n.data["team"];
			if (n.data.ContainsKey("canclick"))
			{
				canClick = (int)n.data["canclick"];
			}
			if (n.data.ContainsKey("isattacking"))
			{
				isAttacking = (int)n.data["isattacking"] != 0;
			}
			if (index != id || team != notifyTeam)
			{
				return;
			}
			if (uiIcon != null && n.data.ContainsKey("icon"))
			{
				string iconName = (string)n.data["icon"];
				if (iconName != uiIcon.spriteName)
				{
					uiIcon.enabled = true;
					uiIcon.spriteName = iconName;
				}
			}
			// percent is the cooldown still left, so 0 means ready. A value of 0.25 fills a
			// quarter of the sprite, and at 1 or above the fill is hidden.
			if (percent < 1f)
			{
				fillSprite.gameObject.SetActive(true);
				uiSprite.fillAmount = percent;
			}
			else
			{
				fillSprite.gameObject.SetActive(false);
			}
			// When the tutorial names widgets, split on spaces, commas or newlines, this button is
			// locked unless its GameObject name compares equal to one of them. For example, "Jump,
			// Fire" leaves only objects named Jump or Fire unlocked.
			bool isTutorialLocked = false;
			if (GetTutorialMgr() != null)
			{
				string onlyActiveUIWidgets = GetTutorialMgr().GetOnlyActiveUIWidgets();
				if (!string.IsNullOrEmpty(onlyActiveUIWidgets))
				{
					isTutorialLocked = true;
					char[] separator = new char[3] { ' ', ',', '\n' };
					string[] widgetNames = onlyActiveUIWidgets.Split(separator, StringSplitOptions.RemoveEmptyEntries);
					foreach (string widgetName in widgetNames)
					{
						if (Util.StringCompare(widgetName, base.name) == 0)
						{
							isTutorialLocked = false;
							break;
						}
					}
				}
			}
			bool isPaused = false;
			if (GetUIMgr() != null)
			{
				isPaused = GetUIMgr().IsUIActive("UIPause");
			}
			// The button can be clicked only when percent is at or below 0, canclick is not 0 and
			// the pause UI is not open. The wait marker shows when the button is ready but clicks
			// are blocked. While the tutorial locks the button, the marker shows for any percent
			// below 1.
			bool isReady = percent <= 0f;
			bool isClickBlocked = canClick == 0;
			if (isTutorialLocked)
			{
				ToggleButton(false);
				if (waitObject != null)
				{
					waitObject.SetActive(percent < 1f);
				}
			}
			else
			{
				ToggleButton(isReady && !isClickBlocked && !isPaused);
				if (waitObject != null)
				{
					waitObject.SetActive(isReady && isClickBlocked && percent < 1f);
				}
			}
			// Group-5 tweens play forward when attacking starts and in reverse when it stops. They
			// react only to a change, so repeated notifications with the same flag do not restart
			// them.
			if (isAttackingPrev != isAttacking)
			{
				isAttackingPrev = isAttacking;
				UITweener[] tweeners = GetComponents<UITweener>();
				foreach (UITweener tweener in tweeners)
				{
					if (tweener.tweenGroup == 5)
					{
						if (isAttacking)
						{
							tweener.Play(true);
						}
						else
						{
							tweener.Play(false);
						}
					}
				}
			}
		}

		/// <summary>
		/// When active, group-0 tweens run as a ping-pong pulse; when inactive, they are disabled.
		/// Tweens already in the wanted state are skipped, so a running pulse is not restarted on
		/// every notification. Nothing happens until Update has found the UIButton.
		/// </summary>
		public void ToggleButton(bool isActive)
		{
			if (uiButton == null)
			{
				return;
			}
			if (uiButton.isEnabled != isActive)
			{
				uiButton.isEnabled = isActive;
			}
			UITweener[] tweeners = GetComponents<UITweener>();
			foreach (UITweener tweener in tweeners)
			{
				if (tweener.tweenGroup == 0)
				{
					if (isActive && tweener.enabled)
					{
						continue;
					}
					if (!isActive && !tweener.enabled)
					{
						continue;
					}
					if (isActive)
					{
						tweener.style = UITweener.Style.PingPong;
						tweener.PlayForward();
					}
					else
					{
						tweener.enabled = false;
					}
				}
			}
		}
	}
}
