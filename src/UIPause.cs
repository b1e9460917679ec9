/*
 * Runs the pause menu. Escape or the continue button unpauses. The retry and quit buttons post
 * their own notifications and hide the menu. The world map button is looked up by child name if it
 * isn't assigned, and is disabled only when the current state is named robot and the stored
 * RobotCurrentLevel is 0.
 */
using System.Collections;

using UnityEngine;

using RRCore;

namespace LORVINEX {
public class UIPause : UIBase
{
    // worldMapButton is active depending on the game level
    public UIButton btnWorldMap = null;

	private void Update()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
            OnContinue();
        }
    }
    
    public override void OnFinishedShow() {
        base.OnFinishedShow();
        // Initialize UIButton property, btnWorldMap
        if (btnWorldMap == null) {
            GameObject go = Util.Find(gameObject, "WorldMapButton");
            if (go != null) {
                btnWorldMap = go.GetComponent<UIButton>();
            }
        }
        // WorldMapButton should only be enabled if the player is playing a game outside tutorial level
        if (btnWorldMap != null) {
            btnWorldMap.isEnabled = true;
            GameStateMgr gsm = GetGameStateMgr();
            if (gsm != null) {
                string name = gsm.GetCurrentStateName();
                int level = GameMgr.GetUDM().GetInt("RobotCurrentLevel", -1);
                Util.Log("UIPause OnFinishedShow " + name + ", " + level);
                if ((level == 0) && (Util.StringCompare(name, "robot", false) == 0)) {
                    btnWorldMap.isEnabled = false;
                }
            }
        }
    }

	public void OnContinue()
	{
		GetNotifyMgr ().PostNotify (NotifyType.UnpauseGame, this);
		Hide ();
	}

	public void OnRetry()
	{
        Hashtable param = new Hashtable();
        // Marks the retry as not caused by an expired revive, unlike the death summary's retry,
        // which sends no parameters.
        param.Add("reviveexpired", false);
		GetNotifyMgr ().PostNotify (NotifyType.UIPauseRetry, this, param);
		Hide ();
	}

	public void OnQuit()
	{
		GetNotifyMgr ().PostNotify (NotifyType.UIPauseQuit, this);
		Hide ();
	}
} }
