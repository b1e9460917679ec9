using UnityEngine;

namespace LORVINEX
{
    /// <summary>
    /// Settings for one part of a generated course, either picked automatically by difficulty or
    /// set by hand.
    /// </summary>
    [System.Serializable]
    public class InfoProcPart
    {
        public int length = 0;							// Length of part
        public MinMaxF space = new MinMaxF(20.0f, 100.0f);		// Space between enemies
        public bool auto = false;						// Use auto

        [Header("Auto Settings")]
        public MinMaxF diffMinMax = new MinMaxF(0.0f, 1.0f);			// Difficulty range to use for calculations
        /// <summary>
        /// Example: with diffIncDist 100 and a range of 0 to 1, the range is 2 to 3 at 200m.
        /// </summary>
        [Tooltip("Difficulty will increase with distance. Ex: diffIncDist = 100, difficulty will add +1 for both min and max every 100m")]
        public int diffIncDist;			// Distance needed to increase difficulty

        [Multiline(6)]
        public string obstacleNames;
        [Header("Manual Settings")]
        public bool random = true;                      // Random selection
    }
}
