/*
 * Wraps an FSM so each named state maps to a PlatformBarState object. The FSM gets the same three
 * callbacks for every state, and each callback looks up the object for the FSM's current state
 * name and forwards Enter, Update or Exit to it. Add registers both sides, SetState switches, and
 * Update must be called each frame to drive it.
 */
using System;
using System.Collections.Generic;

namespace LORVINEX
{
	public class PlatformBarMgr
	{
		private FSM fsm = new FSM();
		private Dictionary<string, PlatformBarState> states = new Dictionary<string, PlatformBarState>();

		public void Add(string name, PlatformBarState state, bool isDefault = false)
		{
			// Dictionary.Add throws on a duplicate name, before the FSM is touched.
			states.Add(name, state);
			fsm.AddState(name, StateEnter, StateUpdate, StateExit, isDefault);
		}

		public void SetState(string name)
		{
			fsm.SetState(name, false);
		}
		
		public void Update()
		{
			fsm.Update();
		}

		/// <summary>
		/// Uses whatever name the FSM reports as current during the callback; names without a
		/// registered object are skipped.
		/// </summary>
		public void StateEnter()
		{
			PlatformBarState state;
			if (!states.TryGetValue(fsm.GetCurrentState(), out state))
			{
				return;
			}
			
			state.Enter();
		}

		public void StateUpdate()
		{
			PlatformBarState state;
			if (!states.TryGetValue(fsm.GetCurrentState(), out state))
			{
				return;
			}
			state.Update();
		}

		public void StateExit()
		{
			PlatformBarState state;
			if (!states.TryGetValue(fsm.GetCurrentState(), out state))
			{
				return;
			}
			
			state.Exit();
		}

		public PlatformBarState GetGameState(string name)
		{
			PlatformBarState state;
			if (states.TryGetValue(name, out state))
			{
				return state;
			}
			return null;
		}

		public PlatformBarState GetCurrentState()
		{
			return GetGameState(fsm.GetCurrentState());
		}

		public string GetCurrentStateName()
		{
			return fsm.GetCurrentState();
		}

		public PlatformBarMode GetCurrentMode()
		{
			string curr = fsm.GetCurrentState();
			// Case-insensitive; every other name, including unregistered ones, maps to Null.
			if (String.Compare(curr, "loggedIn", true) == 0)
			{
				return PlatformBarMode.LoggedIn;
			}

			return PlatformBarMode.Null;
		}

		public float GetTimeElapsed()
		{
			PlatformBarState state;
			// Reports 0 when the current name has no registered state.
			if (!states.TryGetValue(fsm.GetCurrentState(), out state))
			{
				return 0.0f;
			}

			return state.GetTimeElapsed();
		}
	}
}
