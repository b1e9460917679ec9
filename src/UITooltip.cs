/*
 * Shows a tooltip whose text comes from the "label" entry of the show parameters, and hides it on
 * the first touch or key press after a minimum delay.
 */
using UnityEngine;

namespace LORVINEX {
    //
    // This class handles the tooltip popup
    //
    public class UITooltip : UIBase {

        public UILabel label;

        public float minDelay = 0.5f;
        private Counter delay = new Counter(0.5f);
        
        public override void Show(System.Collections.Hashtable param) {
            base.Show(param);
            
            // Re-armed on each show with the current minDelay, so input during the first minDelay
            // seconds is ignored.
            delay.SetLimit(minDelay);
            delay.Reset();

            if(label != null && param != null && param.ContainsKey("label")) {
                label.text = (string)param["label"];
            }
        }

        private void Update() {

            delay.Update(Time.deltaTime);
            if(!delay.IsReady()) {
                return;
            }

            if(Input.touchCount > 0 || Input.anyKey) {
                this.Hide();
            }
        }

    }

}
