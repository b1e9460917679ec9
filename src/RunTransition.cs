/*
 * Posts RunRobotTransitionDone when NotifyExit runs, and PlaySFX plays clipSfx through the audio
 * manager's background-music call.
 */
namespace LORVINEX
{
using UnityEngine;

public class RunTransition : ALTBehaviour
{
	public AudioClip clipSfx;

	//--------------------------------------------------------
	public void NotifyExit() {
		if(GetNotifyMgr() != null) {
			GetNotifyMgr().PostNotify(NotifyType.RunRobotTransitionDone, this);
		}
	}

	//--------------------------------------------------------
	public void PlaySFX() {
		if(GetAudioMgr() != null && clipSfx != null) {
			GetAudioMgr().SetBGMusic(clipSfx, false);
		}
	}
		
	//--------------------------------------------------------
	void OnApplicationPause(bool pauseStatus) {
		//Don't get stuck
		if(!pauseStatus) {
			// Resuming the app also posts the exit notification, so the transition is not left
			// waiting after a pause.
			NotifyExit();
		}
	}
}
} //namespace
