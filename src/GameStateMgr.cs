using System.Collections.Generic;

namespace LORVINEX {
	/// <summary>
	/// Runs the game states over an FSM. The start state and every SetState take effect on the
	/// next Update, so a state may switch from inside its own callbacks.
	/// </summary>
	public class GameStateMgr {
		private FSM fsm = new FSM();
		private Dictionary<string, GameState> states = new Dictionary<string, GameState>();

		public void Add(string name, GameState state, bool isStart) {
			states.Add(name, state);
			fsm.AddState(name, StateEnter, StateUpdate, StateExit, isStart);
		}

		public void SetState(string name) {
			fsm.SetState(name, false);
		}

		public void Update() {
			fsm.Update();
		}

		private void StateEnter() {
			GetCurrentState().Enter();
		}

		private void StateUpdate() {
			GetCurrentState().Update();
		}

		private void StateExit() {
			GetCurrentState().Exit();
		}

		public GameState GetGameState(string name) {
			GameState state;
			if (states.TryGetValue(name, out state))
				return state;
			return null;
		}

		public GameState GetCurrentState() {
			return GetGameState(fsm.GetCurrentState());
		}

		/// <summary>
		/// Empty before the first Update.
		/// </summary>
		public string GetCurrentStateName() {
			return fsm.GetCurrentState();
		}

		public float GetTimeElapsed() {
			GameState state = GetCurrentState();
			return state != null ? state.GetTimeElapsed() : 0.0f;
		}

		/// <summary>
		/// Kept in user data by UserDataMgr.Update, so it adds up over sessions.
		/// </summary>
		public float GetTotalPlayingTime() {
			UserDataMgr udm = GameMgr.GetUDM();
			return udm != null ? udm.GetFloat(PrefsTypes.TotalPlayingTime) : 0.0f;
		}

		public bool IsCurrentStatePausable() {
			GameState state = GetCurrentState();
			return state != null && state.IsPausable();
		}

		// No state reacts to pause or quit; GameMgr saves the user data itself.
		public void OnApplicationPause(bool pauseStatus) {
		}

		public void OnApplicationQuit() {
		}
	}
}
