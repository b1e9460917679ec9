using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// Base of the game's components: the manager getters go through GameMgr.Instance and give
	/// null while there is none. It declares no Unity messages, so subclasses keep their own.
	/// </summary>
	public class ALTBehaviour : MonoBehaviour {

		public NotifyMgr GetNotifyMgr() {
			return GameMgr.Instance != null ? GameMgr.Instance.GetNotifyMgr() : null;
		}

		public UIMgr GetUIMgr() {
			return GameMgr.Instance != null ? GameMgr.Instance.GetUIMgr() : null;
		}

		public GameStateMgr GetGameStateMgr() {
			return GameMgr.Instance != null ? GameMgr.Instance.GetGameStateMgr() : null;
		}

		public UserDataMgr GetUserDataMgr() {
			return GameMgr.GetUDM();
		}

		public AudioMgr GetAudioMgr() {
			return GameMgr.Instance != null ? GameMgr.Instance.GetAudioMgr() : null;
		}

		public TutorialMgr GetTutorialMgr() {
			return GameMgr.Instance != null ? GameMgr.Instance.GetTutorialMgr() : null;
		}

		public AchievementMgr GetAchievementMgr() {
			return GameMgr.Instance != null ? GameMgr.Instance.GetAchievementMgr() : null;
		}

		public GOPoolMgr GetPoolMgr() {
			return GameMgr.Instance != null ? GameMgr.Instance.GetPoolMgr() : null;
		}

		public InventoryMgr GetInventoryMgr() {
			return GameMgr.Instance != null ? GameMgr.Instance.GetInventoryMgr() : null;
		}

		public HighScoreMgr GetHighScoreMgr() {
			return GameMgr.Instance != null ? GameMgr.Instance.GetHighScoreMgr() : null;
		}
	}
}
