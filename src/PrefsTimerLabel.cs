using UnityEngine;

namespace LORVINEX
{
    /// <summary>
    /// Set the label as a minutes:seconds timer based on the value of a user pref of type float.
    /// </summary>
    public class PrefsTimerLabel : ALTBehaviour
    {
        #region Public Members ================================================================================
        /// <summary>
        /// The name of the player preference to check.
        /// </summary>
        public string prefName = string.Empty;

        /// <summary>
        /// The prefix to show before the value.
        /// </summary>
        public string prefix = string.Empty; 

        /// <summary>
        /// The postfix to show after the value.
        /// </summary>
        public string postfix = string.Empty;

        /// <summary>
        /// The locStr term.
        /// </summary>
        public string locTerm = string.Empty;
        #endregion ============================================================================================

        #region Private and Protected Members =================================================================
        /// <summary>
        /// Cache of the label.
        /// </summary>
        private UILabel label;

        /// <summary>
        /// What is the currentvalue? For cache/dirty flag.
        /// </summary>
        private float currValue = -1.0f;

        /// <summary>
        /// How often we check the value.
        /// </summary>
        private Counter interval = new Counter(1.0f / 30);
        #endregion ============================================================================================

        // Use this for initialization
        private void Start()
        {
            label = gameObject.GetComponent<UILabel>();
        }

        // Update is called once per frame
        private void Update()
        {
            // Unscaled time keeps the timer label updating while paused.
            interval.Update(Time.unscaledDeltaTime);
            if (!interval.IsReady())
                return;
            interval.Reset();
            if (label == null)
                return;
            if (GameMgr.GetUDM() == null)
                return;

            float val = GameMgr.GetUDM().GetFloat(prefName, 0.0f);
            // The raw pref value is compared before clamping, so a stored negative is reformatted
            // on every poll.
            if (val == currValue)
                return;

            currValue = val;
            // Negative values show as 00:00 rather than a negative minute count.
            if (currValue < 0.0f)
                currValue = 0.0f;

            // Seconds are split into minutes and remainder, e.g. 125.7 gives "02:05"; minutes
            // above 99 print with more digits.
            label.text = string.Format("{0:00}:{1:00}", Mathf.Floor(currValue / 60), Mathf.Floor(currValue % 60));
        }
    }
}
