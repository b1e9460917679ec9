/*
 * Fills the child goal rows from the achievement manager's current list. It refreshes them
 * whenever prefs reset, goals update or the player levels up. Listeners are added on enable and
 * removed on disable, so only an active checklist reacts.
 */
namespace LORVINEX
{
using UnityEngine;

public class UIGoalsChecklist : ALTBehaviour {

    //----------------------------------------------------------
    // Private Methods

    private void OnEnable() {
        this.UpdateCheckList();
        if (GetNotifyMgr() != null) {
            GetNotifyMgr().AddListener(NotifyType.PlayerPrefsReset, this.OnNeedUpdate);
            GetNotifyMgr().AddListener(NotifyType.UpdateGoals, this.OnNeedUpdate);
            GetNotifyMgr().AddListener(NotifyType.PlayerLevelUp, this.OnNeedUpdate);
        }
    }

    private void OnDisable() {
        if (GetNotifyMgr() != null) {
            GetNotifyMgr().RemoveListener(NotifyType.PlayerPrefsReset, this.OnNeedUpdate);
            GetNotifyMgr().RemoveListener(NotifyType.UpdateGoals, this.OnNeedUpdate);
            GetNotifyMgr().RemoveListener(NotifyType.PlayerLevelUp, this.OnNeedUpdate);
        }
    }

    private void OnNeedUpdate(Notify n) {
        this.UpdateCheckList();
    }

    private void UpdateCheckList() {
        // Includes inactive children, so rows hidden by an earlier refresh can be reused.
        UIGoalsCheckItem[] checkItems = this.GetComponentsInChildren<UIGoalsCheckItem>(true);
        
        // Hide check item slots
        if (GetAchievementMgr() == null) {
            // Without the manager it returns before hiding anything, so the rows keep their last
            // state.
            return;
        }
        foreach (UIGoalsCheckItem uicbi in checkItems) {
            NGUITools.SetActive(uicbi.gameObject, false);
        }

        // Update check items
        DataAchievement[] currAchievements = GetAchievementMgr().GetCurrentList();
        for (int i = 0; i < currAchievements.Length; i++) {
            DataAchievement da = currAchievements[i];
            if (da == null) {
                continue;
            }
            if (da.hidden == true) {
                continue;
            }
            // Row i always shows achievement i, so skipped entries leave gaps. With A, hidden B
            // and C in three rows, rows 0 and 2 show and row 1 stays hidden. Achievements beyond
            // the row count are not shown.
            if (checkItems.Length > i && checkItems[i] != null) {
                UIGoalsCheckItem uicbi = checkItems[i];
                NGUITools.SetActive(uicbi.gameObject, true);
                if (uicbi.label != null) {
                    uicbi.label.text = da.GetLocDesc();
                }
                if (uicbi.check != null) {
                    NGUITools.SetActive(uicbi.check.gameObject, da.IsCompleted());
                }
                // Completed goals show the complete state; the others pass debugTrackValue and
                // debugTargetValue as the count.
                if (da.IsCompleted()) {
                    uicbi.SetCompleted();
                }
                else {
                    uicbi.UpdateTracker(da.debugTrackValue, da.debugTargetValue);
                }                
            }
        }
    }

}
}
