/*
 * Asset listing comics. Each entry holds localization keys for its title and summary, thumbnail
 * paths, and a player level for unlocking.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LORVINEX
{
    public class DataComics : ScriptableObject
    {
        [System.Serializable]
        public class Info
        {
            private const string KEY_SUFFIX = "_Comic";

            public int index;
            public string locTitle;
            public string locSummary;
            public string previewThumbnailPath;
            public string btnThumbnailPath;

            [Tooltip("level a player unlocks a comic; for legacy players")]
            public int playerLevel = -1;

            public string GetLocName()
            {
                return Util.GetLoc(locTitle);
            }

            public string GetLocDesc()
            {
                return Util.GetLoc(locSummary);
            }

            /// <summary>
            /// Builds the key from the title with spaces removed plus "_Comic"; for example, "Issue
            /// One" gives "IssueOne_Comic".
            /// </summary>
            public string GetKey()
            {
                return locTitle.Replace(" ", string.Empty) + KEY_SUFFIX;
            }
        }

        public List<Info> itemSet = new List<Info>();
    }
}
