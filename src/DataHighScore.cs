/*
 * Settings asset for generating offline scores. It holds a pool of player names and portraits with
 * spawn chances, the number of meters between generated entries, and the plus-or-minus range
 * applied to each generated score.
 */
using UnityEngine;
namespace LORVINEX
{
    public class DataHighScore : ScriptableObject
    {
        [System.Serializable]
        public class OfflineScoreInfo
        {
            public string playerName;
            public UIAtlas playerPortraitAtlas;
            public string playerPortraitName;

            [Range(0.0f, 1.0f)]
            public float chanceSpawnPercent = 1.0f;
            private float currChanceSpawn = 1.0f;
        }

        [Header("Generate Pool")]
        public OfflineScoreInfo[] infoPool;

        [Tooltip("How often in meters new info will be generated (every x meters)")]
        public int offlineScoreGenInterval = 500;

        [Tooltip("generated score will be plus/minus this value")]
        public int scoreGenVariance = 50;
    }
}
