/*
 * While Started, each frame reads the player's run distance from its RunnerController and
 * completes the achievement once the distance reaches targetDistance. A missing player or
 * controller only skips that frame.
 */
using UnityEngine;

namespace LORVINEX
{
    public class DataAchievementRunDistance : DataAchievement
    {
        public int targetDistance = 100;

        private void Update()
        {
            if (state != AchievementState.Started) return;
            debugTargetValue = targetDistance;


            GameObject playerGO = GameMgr.Instance.GetPlayerGO();
            if (playerGO == null) return;

            RunnerController rc = playerGO.GetComponent<RunnerController>();
            if (rc == null) return;

            debugTrackValue = rc.GetDistance();

            if (debugTrackValue >= targetDistance)
            {
                SetState(AchievementState.Completed);
            }
        }
    }
}
