/*
 * A 2D trigger that stops the running tutorial the first time the player's GameObject enters it.
 * When the current tutorial is "_DataRunTutorial", it first sends a "complete.Tutorial" analytics
 * event with the time elapsed in the current run state.
 */
using UnityEngine;

namespace LORVINEX {
	public class TutorialStop : ALTBehaviour {
		private bool isTriggered;

		protected void Start() {
			Init();
		}

		protected void Init() {
			isTriggered = false;
		}

		protected void OnTriggerEnter2D(Collider2D other) {

			if (isTriggered) {
				return;
			}

			GameObject playerGO = GameMgr.Instance.GetPlayerGO();
			if (playerGO == null) {
				return;
			}

			if (other.gameObject != playerGO) {
				return;
			}

			if (GetTutorialMgr() == null) {
				return;
			}

			if (GetTutorialMgr().currentTutorialName == "_DataRunTutorial")
			{
				GameStateMgr gsm = GameMgr.Instance.GetGameStateMgr();
				if (gsm != null)
				{
					GSRun gsr = (GSRun) gsm.GetCurrentState();
					if (gsr != null)
					{
						Analytics.EventDataBegin();
						Analytics.EventSetName("complete.Tutorial");
						Analytics.EventAddData("complete.totaltimeinlevel", gsr.GetTimeElapsed().ToString());
						Analytics.EventDataEnd();
					}
				}
			}

			GetTutorialMgr().Stop();
			// Set only after Stop runs, so an early return (no player or no manager) leaves the
			// trigger armed for a later entry.
			isTriggered = true;
		}
	}

}
