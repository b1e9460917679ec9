/*
 * Asset mapping each WorldCity to a Google Play leaderboard ID.
 */
using UnityEngine;
using System;

namespace LORVINEX
{
    public class DataGPLeaderboard : ScriptableObject
    {
        [Serializable]
        public class Level
        {
            public WorldCity city;
            [Tooltip("ID for google play leaderboard")]
            public string id;
        }

        public Level[] levels;

        private static DataGPLeaderboard instance;

        /// <summary>
        /// On first call, loads the asset named GPLeaderboard from Resources and caches it. A
        /// failed load returns null and is retried on the next call.
        /// </summary>
        public static DataGPLeaderboard GetInstance()
        {
            if (instance == null)
            {
                instance = Resources.Load<DataGPLeaderboard>("GPLeaderboard");
            }

            return instance;
        }
    }
}
