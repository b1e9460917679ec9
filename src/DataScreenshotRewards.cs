/*
 * Lists reward entries as a ScriptableObject. Each entry reuses the level reward fields and adds a
 * share count requirement, read through GetShareReq.
 */
using UnityEngine;
using System.Collections.Generic;
using Swrve.ResourceManager;

namespace LORVINEX
{
    [System.Serializable]
    public class DataScreenshotRewards : ScriptableObject
    {
        public List<Info> infoSet = new List<Info>();

        [System.Serializable]
        public class Info : DataLevelRewards.RewardInfo
        {
            [SerializeField]
            private int shareRequirement;

            public int GetShareReq() { return shareRequirement; }
        }
    }
}
