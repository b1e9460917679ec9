/*
 * On start, copies the inspector-set player level into every DataAchievement found on this object
 * and its children.
 */
using UnityEngine;

namespace LORVINEX
{
    public class DataAchievementLevel : ALTBehaviour
    {
        public int playerLevel;
        private void Start()
        {
            DataAchievement[] achievements = GetComponentsInChildren<DataAchievement>();

            foreach (DataAchievement da in achievements)
            {
                da.playerLevel = playerLevel;
            }
        }
    }
}
