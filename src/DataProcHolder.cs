/*
 * Describes one procedurally built run: localized name and description keys, an icon, the player
 * level, theme and city for the run, and a list of prefabs. GetData fetches the DataProcSections
 * component from one of those prefabs by index.
 */
using UnityEngine;

namespace LORVINEX
{
    public class DataProcHolder : ALTBehaviour
    {
        [Header("Name and description")]
        [SerializeField]
        private string locName;
        [SerializeField]
        private string locDesc;
        public string icon;
        public UIAtlas iconAtlas;

        [Header("Run level data")]
        public int playerLevel;
        public string theme;
        public WorldCity city;

        [Header("Data")]
        public GameObject[] dataSet;
        public bool repeatFirst = true;

        public string GetLocName()
        {
            return Util.GetLoc(locName);
        }

        public string GetLocDesc()
        {
            return Util.GetLoc(locDesc);
        }

        /// <summary>
        /// Returns null when the index is at or past the end of dataSet or the slot is empty.
        /// Otherwise it returns the DataProcSections component on that object, which is null if the
        /// object has none; the logs trace each check that passes.
        /// </summary>
        public DataProcSections GetData(int index)
        {
            if (index >= dataSet.Length)
            {
                return null;
            }

            Util.Log("DataProcHolder index in bounds");

            GameObject gameObj = dataSet[index];
            if (gameObj == null)
            {
                return null;
            }

            Util.Log("DataProcHolder game object exists");

            DataProcSections obj = gameObj.GetComponent<DataProcSections>();

            if (obj != null)
            {
                Util.Log("Found DataProcSections");
            }

            return obj;
        }
    }
}
