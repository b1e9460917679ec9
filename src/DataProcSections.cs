/*
 * Groups one run section's parts with its plane, background music and minimum power-up and hazard
 * spacing. GetPart gives bounds-checked access to the parts array.
 */
using UnityEngine;

namespace LORVINEX
{
    public class DataProcSections : ALTBehaviour
    {
        public RunnerPlane plane;
        public AudioClip bgMusic;
        public InfoProcPart[] parts;

        [Tooltip("Prefs name that tells if this sections data will be ignored")]
        public string prefsIgnoreFlag = string.Empty;

        public int minPowerUpSpace = 150;

        public int minHazardSpace = 150;

        /// <summary>
        /// An index below zero or past the end yields null instead of an index exception.
        /// </summary>
        public InfoProcPart GetPart(int index)
        {
            if (index < 0)
            {
                return null;
            }
            else if (index >= parts.Length)
            {
                return null;
            }

            return parts[index];
        }
    }
}
