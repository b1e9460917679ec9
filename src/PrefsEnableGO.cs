using UnityEngine;

namespace LORVINEX
{
    /// <summary>
    /// Disable or enable a gameobject based on a player-pref value for it's given name.
    /// </summary>
    public class PrefsEnableGO : ALTBehaviour
    {
        private const float DEFAULT_INTERVAL = 0.1f;

        #region Public Members ================================================================================
        /// <summary>
        /// The name of the player pref to check.
        /// </summary>
        public string prefName;

        /// <summary>
        /// The gameobject to disable/enable.
        /// </summary>
        public GameObject go;

        /// <summary>
        /// Interval for updates.
        /// </summary>
        public float interval = DEFAULT_INTERVAL;
        #endregion ============================================================================================

        #region Private and Protected Members =================================================================
        /// <summary>
        /// Our counter.
        /// </summary>
        private Counter counter = new Counter(DEFAULT_INTERVAL);
        #endregion ============================================================================================

        /// <summary>
        /// Use this for initialization.
        /// </summary>
        private void Start()
        {
            // Counter was built with DEFAULT_INTERVAL before the inspector value was known, so the
            // limit is applied here once fields are set.
            counter.SetLimit(interval);
        }

        /// <summary>
        /// Update is called once per frame.
        /// </summary>
        private void Update()
        {
            if (go == null)
                return;

            // Unscaled time keeps polling running while the game is paused with a zero timescale.
            counter.Update(Time.unscaledDeltaTime);
            if (!counter.IsReady())
                return;
            counter.Reset();

            // A missing pref reads as false, so the object stays hidden until the pref is saved as
            // true.
            go.SetActive(GameMgr.GetUDM().GetBool(prefName, false));
        }
    }
}
