using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// Base game state, run by GameStateMgr. Enter restarts timeElapsed and Update adds the frame
	/// time; a state counts as playing and pausable unless it says otherwise.
	/// </summary>
	public class GameState {
		protected GameObject goBase;
		protected float timeElapsed = 0.0f;
		protected bool isPausable = true;

		public NotifyMgr GetNotifyMgr() {
			return GameMgr.Instance.GetNotifyMgr();
		}

		public UIMgr GetUIMgr() {
			return GameMgr.Instance.GetUIMgr();
		}

		public GameStateMgr GetGameStateMgr() {
			return GameMgr.Instance.GetGameStateMgr();
		}

		public UserDataMgr GetUserDataMgr() {
			return GameMgr.GetUDM();
		}

		public TutorialMgr GetTutorialMgr() {
			return GameMgr.Instance.GetTutorialMgr();
		}

		public virtual void Enter() {
			timeElapsed = 0.0f;
		}

		public virtual void Update() {
			timeElapsed += Time.deltaTime;
		}

		public virtual void Exit() {
		}

		public virtual bool IsPlaying() {
			return true;
		}

		public virtual GameObject GetPlayerGO() {
			return null;
		}

		public virtual GameObject GetRootGO() {
			return null;
		}

		public bool IsPausable() {
			return isPausable;
		}

		public float GetTimeElapsed() {
			return timeElapsed;
		}

		/// <summary>
		/// The switch happens on the game state manager's next Update.
		/// </summary>
		protected void SwitchToGameState(string name) {
			GetGameStateMgr().SetState(name);
		}

		protected static void Destroy(Object obj) {
			Object.Destroy(obj);
		}
	}
}
