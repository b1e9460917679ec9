/*
 * Vehicle result screen with two buttons: retry posts a UIPauseRetry notification and continue
 * switches the game state to "prerobot". Both then hide the screen, and both do nothing while
 * CanClickButtons returns false.
 */
using UnityEngine;


namespace LORVINEX {
    public class UIVehicleSummary : UIWinLose {
        public void OnRetry() {
            if (!CanClickButtons()) {
                return;
            }
            NotifyMgr notifyMgr = GetNotifyMgr();
            if (notifyMgr != null) {
                notifyMgr.PostNotify(NotifyType.UIPauseRetry, this);
            }
            Hide();
        }



        public void OnContinue() {
            if (!CanClickButtons()) {
                return;
            }
            GameStateMgr gameStateMgr = GetGameStateMgr();
            if (gameStateMgr != null) {
                gameStateMgr.SetState("prerobot");
            }
            Hide();
        }
    }
}
