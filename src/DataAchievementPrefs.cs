/*
 * Completes an achievement when a stored integer, counted from its value at the moment the
 * achievement started, meets a configured comparison against a target. OnStateStart saves the
 * current stored value under a separate key. While the state is Started, Update reads the live
 * value each frame, adds that saved start value to the target, and calls SetState(Completed) once
 * the chosen comparison holds.
 */
using UnityEngine;

namespace LORVINEX
{
    public class DataAchievementPrefs : DataAchievement
    {
        public enum Compare
        {
            Equal,
            LessThan,
            LessThanEqual,
            GreaterThan,
            GreaterThanEqual,
        }

        public string prefsName;
        public Compare compare;
        public int targetValue;

        /// <summary>
        /// The start-value key is built from GetPrefsName(), not from prefsName, so it never
        /// overwrites the tracked key itself.
        /// </summary>
        private string GetPrefsNameStartVal()
        {
            return GetPrefsName() + ".StartValue";
        }

        protected override void OnStateStart()
        {
            base.OnStateStart();

            // If there is no stored value yet, no start value is saved, so Update later reads a
            // start value of 0 and compares against the raw target.
            if (!GameMgr.GetUDM().HasKey(prefsName)) return;

            int prefsVal = GameMgr.GetUDM().GetInt(prefsName, 0);
            GameMgr.GetUDM().SetInt(GetPrefsNameStartVal(), prefsVal);
        }

        private void Update()
        {
            if (state != AchievementState.Started) return;
            if (string.IsNullOrEmpty(prefsName)) return;
            if (!GameMgr.GetUDM().HasKey(prefsName)) return;

            // since we don't reset prefsName from game, 
            // we need to keep track of the starting value and check if the level was completed from there on
            int prefsValStart = GameMgr.GetUDM().GetInt(GetPrefsNameStartVal(), 0);
            int prefsVal = GameMgr.GetUDM().GetInt(prefsName, 0);
            // Example: start value 3, targetValue 5 and GreaterThanEqual; the achievement
            // completes once the stored value reaches 8.
            int targetValueAdjusted = targetValue + prefsValStart;
            debugTrackValue = prefsVal;
            debugTargetValue = targetValueAdjusted;

            switch(compare)
            {
                case Compare.Equal:
                    if (prefsVal == targetValueAdjusted)
                    {
                        SetState(AchievementState.Completed);
                    }
                    break;
                case Compare.LessThan:
                    if (prefsVal < targetValueAdjusted)
                    {
                        SetState(AchievementState.Completed);
                    }
                    break;
                case Compare.LessThanEqual:
                    if (prefsVal <= targetValueAdjusted)
                    {
                        SetState(AchievementState.Completed);
                    }
                    break;
                case Compare.GreaterThan:
                    if (prefsVal > targetValueAdjusted)
                    {
                        SetState(AchievementState.Completed);
                    }
                    break;
                case Compare.GreaterThanEqual:
                    if (prefsVal >= targetValueAdjusted)
                    {
                        SetState(AchievementState.Completed);
                    }
                    break;
            }
        }
    }
}
