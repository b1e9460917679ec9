/*
 * Keeps the achievements registered for play and answers queries over the ones that are visible
 * and valid for the current level, the same filter being used for completion and for the displayed
 * list. A debug flag, flipped by ToggleGoalsDebug, gates a text dump of every level-valid entry.
 */
using System.Collections.Generic;
using UnityEngine;


namespace LORVINEX
{
	public class AchievementMgr
	{
        private bool goalsDebug = false;

        /// <summary>
        /// Filled only through Register, in registration order; nothing in this class removes
        /// entries.
        /// </summary>
        List<DataAchievement> activeList = new List<DataAchievement>();

        public AchievementMgr()
        {

        }

        public void Init()
        {
        }

        public void Register(DataAchievement da)
        {
            activeList.Add(da);
        }

        /// <summary>
        /// Returns true only when at least one visible, level-valid achievement exists and every
        /// such achievement is completed; an empty list, or one where all entries are hidden or out
        /// of level, gives false. The loop stops at the first incomplete one.
        /// </summary>
        public bool IsLevelComplete(int level = -1)
        {
            bool atLeastOneValid = false;
            bool atLeastOneIncomplete = false;

            foreach (DataAchievement da in activeList) {
                if (da.hidden == true) {
                    continue;
                }

                if (!da.IsLevelValid()) {
                    continue;
                }

                atLeastOneValid = true;

                if (!da.IsCompleted()) {
                    atLeastOneIncomplete = true;
                    break;
                }
            }

            if (atLeastOneIncomplete || !atLeastOneValid) {
                return false;
            }

            return true;
        }

    
        public DataAchievement[] GetCurrentList ()
        {
            List<DataAchievement> currentList = new List<DataAchievement>();

            foreach (DataAchievement da in activeList) {
                if (da.hidden == true) {
                    continue;
                }

                if (!da.IsLevelValid()) {
                    continue;
                }

                Util.Log("Current achievements " + da.name);
                currentList.Add(da);
            }

            return currentList.ToArray();
        }

        public void OnComplete(Notify n)
        {
        }

        public void ToggleGoalsDebug()
        {
            goalsDebug = !goalsDebug;
        }

        public string GetDebugString()
        {
            if (!goalsDebug) {
                return string.Empty;
            }

            string debugText = string.Empty;

            foreach (DataAchievement da in activeList) {
                if (da == null) {
                    continue;
                }

                if (!da.IsLevelValid()) {
                    continue;
                }
                
                // Hidden achievements are included here, unlike in the other two queries, and each
                // entry ends with a newline.
                debugText += ( da.GetDebugString() + "\n");
            }

            return debugText;
        }
	}
}
