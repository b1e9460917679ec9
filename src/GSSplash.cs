/*
 * Runs the splash screen as a game state: on entering, it installs the push notification listener,
 * shows the splash, hides the loading screen and waits for a SplashFinished notification. That
 * notification swaps the splash for the loading screen and switches to the "loading" state; Exit
 * unregisters the listener and destroys the splash object.
 */
using UnityEngine;


namespace LORVINEX
{
    public class GSSplash : GameState
    {
        GameObject goSplash;
        GameObject goLoading;

        public GSSplash()
        {
        }

        public override  void Enter()
        {
            SwrveComponent.Instance.SDK.PushNotificationListener = new ALTPushEvent();
            Util.Log("Registered push notif listener: " + SwrveComponent.Instance.SDK.PushNotificationListener);

            NotifyMgr nm = GameMgr.Instance.GetNotifyMgr();
            if (nm != null) {
                nm.AddListener(NotifyType.SplashFinished, new NotifyMgr.NotifyDelegate(OnSplashFinished));
            }

            // goSplash and goLoading stay unset when no "UI Root" object exists.
            GameObject uiRoot = GameObject.Find("UI Root");
            if (uiRoot != null) {
                goSplash = Util.Find(uiRoot, "UISplash");
                goLoading = Util.Find(uiRoot, "UILoading");
                NGUITools.SetActive(goLoading, false);
            }

            bool useSplashScreen = true;
            if (useSplashScreen) {
                NGUITools.SetActive(goSplash, true);
            }
            else {
                OnSplashFinished(null);
            }
        }

        public override  void Exit()
        {
            NotifyMgr nm = GameMgr.Instance.GetNotifyMgr();
            if (nm != null) {
                // A fresh delegate over the same method and instance compares equal, so this
                // removes the one added in Enter.
                nm.RemoveListener(NotifyType.SplashFinished, new NotifyMgr.NotifyDelegate(OnSplashFinished));
            }
         
            if (goSplash != null) {
                GameObject.Destroy(goSplash);
            }
        }

        public void OnSplashFinished(Notify n)
        {
            NGUITools.SetActive(goLoading, true);
            NGUITools.SetActive(goSplash, false);
            SwitchToGameState("loading");
        }
    }
}
