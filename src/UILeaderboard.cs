/*
 * Fills the child goal items from the achievement manager's current list each time this object is
 * enabled. While enabled, it registers OnNeedUpdate for three notification types and removes those
 * listeners again on disable.
 */
using UnityEngine;

namespace LORVINEX
{
    public class UILeaderboard : ALTBehaviour
    {
        void OnEnable()
        {
            UpdateLeaderboard();

            if (GetNotifyMgr() != null)
            {
                GetNotifyMgr().AddListener(NotifyType.PlayerPrefsReset, OnNeedUpdate);
                GetNotifyMgr().AddListener(NotifyType.UpdateGoals, OnNeedUpdate);
                GetNotifyMgr().AddListener(NotifyType.PlayerLevelUp, OnNeedUpdate);
            }
        }

        void OnDisable()
        {
            if (GetNotifyMgr() != null)
            {
                GetNotifyMgr().RemoveListener(NotifyType.PlayerPrefsReset, OnNeedUpdate);
                GetNotifyMgr().RemoveListener(NotifyType.UpdateGoals, OnNeedUpdate);
                GetNotifyMgr().RemoveListener(NotifyType.PlayerLevelUp, OnNeedUpdate);
            }
        }

        void OnNeedUpdate(Notify n)
        {
        }

        void UpdateLeaderboard()
        {
            // Passing true also finds inactive children, which matters because this method hides
            // items and later calls must still find them.
            UIGoalsCheckItem[] items = GetComponentsInChildren<UIGoalsCheckItem>(true);

            // Without an achievement manager this returns before hiding anything, so items keep
            // their previous visibility.
            if (GetAchievementMgr() == null)
                return;

            // Hide all
            foreach (UIGoalsCheckItem item in items)
            {
                NGUITools.SetActive(item.gameObject, false);
            }

            // Fill the grid with challenges
            DataAchievement[] challenges = GetAchievementMgr().GetCurrentList();
            // Challenge i fills item i by position. With 5 challenges and 3 items, challenges 3
            // and 4 are not shown; with fewer challenges than items, the extra items stay hidden.
            for (int i = 0; i < challenges.Length; ++i)
            {
                DataAchievement c = challenges[i];

                // A null entry still uses up its slot, so the item at that index stays hidden.
                if (c == null)
                    continue;

                if (items.Length > i && items[i] != null)
                {
                    UIGoalsCheckItem item = items[i];
                    NGUITools.SetActive(item.gameObject, true);

                    if (item.label != null)
                        item.label.text = c.GetLocDesc();

                    if (item.check != null)
                        NGUITools.SetActive(item.check.gameObject, c.IsCompleted());

                    // Completed challenges get the completed state; others show progress as
                    // debugTrackValue against debugTargetValue.
                    if (c.IsCompleted())
                    {
                        item.SetCompleted();
                    }
                    else
                    {
                        item.UpdateTracker(c.debugTrackValue, c.debugTargetValue);
                    }

                }
            }
        }
    }
}
