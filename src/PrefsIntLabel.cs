using UnityEngine;

namespace LORVINEX
{
    /// <summary>
    /// Set the label based on the value of a user pref of type int.
    /// </summary>
    public class PrefsIntLabel : ALTBehaviour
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
        /// The locStr term; if populated this is preferred to prefix/postfix.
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
        private int currValue = -1;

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
            // Unscaled time keeps the label refreshing during a zero timescale pause.
            interval.Update(Time.unscaledDeltaTime);
            if (!interval.IsReady())
                return;
            interval.Reset();
            if (label == null)
                return;
            if (GameMgr.GetUDM() == null)
                return;

            // A missing pref reads as 0, so the first poll shows 0 and never skips, because
            // currValue starts at -1.
            int val = GameMgr.GetUDM().GetInt(prefName, 0);
            if (val == currValue)
                return;

            currValue = val;
            // A non-empty locTerm wins and prefix/postfix are then ignored.
            if (!string.IsNullOrEmpty(locTerm))
                label.text = Util.GetLocReplace(locTerm, currValue.ToString());
            else
                label.text = prefix + currValue.ToString() + postfix;
        }
    }
}
