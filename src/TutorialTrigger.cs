/*
 * A 2D trigger that reacts once to the player entering it. With a blank tutorialName it advances
 * the current tutorial; otherwise it starts the named tutorial.
 */
using UnityEngine;

namespace LORVINEX {
	public class TutorialTrigger : ALTBehaviour {
		private bool isTriggered;

		[Tooltip("Leave blank to just advance tutorial to next step")]
		public string tutorialName = string.Empty;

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

			if (string.IsNullOrEmpty(tutorialName)) {
				GetTutorialMgr().Advance();
			} else {
				GetTutorialMgr().StartTutorial(tutorialName, true);
			}
			// Blocks further entries until Init runs again.
			isTriggered = true;
		}
	}

}
