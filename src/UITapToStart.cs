/*
 * Posts a UITapToStart notification on any touch or key press while the screen is fully shown, but
 * not while it is animating in or out.
 */
using UnityEngine;

//
// This class handles the tap to start intro screen
//
namespace LORVINEX {
    public class UITapToStart : UIBase {

        private void Update() {
            if(this.IsShowing() || this.IsHiding()) {
                return;
            }
            
            if(Input.touchCount > 0 || Input.anyKey) {
                if(GetNotifyMgr() != null) {      
                    GetNotifyMgr().PostNotify(NotifyType.UITapToStart, this);
                }
            }
        }
    }
}
