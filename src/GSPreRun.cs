/*
 * Loading state before a run, with the same four-step FSM as the robot loader. It waits, shows the
 * run loading screen, then creates a GameObject holding a PreRunLoader and starts it. Once the
 * loader reports done it switches to "run". Exit hides UIRunLoadout and destroys the loader
 * object.
 */
using UnityEngine;

namespace LORVINEX
{
	public class GSPreRun : GameState
	{			
		private PreRunLoader loader = null;
		
		private bool firstRun = true;
		private Counter wait = new Counter(1.0f);
		private FSM fsm = new FSM();

		private void InitFSM()
		{
			// Adds states on the first Enter only; later visits reuse them and restart at Wait.
			if (firstRun) {
				fsm.AddState("Wait", 
				             WaitEnter,
				             WaitUpdate,
				             null,
				             true);

				fsm.AddState("ShowUI", 
				             ShowUIEnter,
				             ShowUIUpdate,
				             null,
				             false);

				fsm.AddState("Load", 
				             LoadEnter,
				             LoadUpdate,
				             null,
				             false);

				fsm.AddState("Done", 
				             DoneEnter,
				             DoneUpdate,
				             null,
				             false);

				firstRun = false;
			}
			else {
				fsm.SetState("Wait", true);
			}
		}

		public override void Enter ()
		{
			base.Enter();
			InitFSM();
		}

		public override void Update ()
		{
			base.Update ();
			fsm.Update();
		}

		public override void Exit ()
		{
			// Hides the run loadout UI before the loader object is destroyed.
			GetUIMgr().HideUI("UIRunLoadout");

			GameObject.Destroy(goBase);
			base.Exit ();
		}
		
		public override bool IsPlaying()
		{
			return false;
		}

		// START calculate fsm
		public void WaitEnter()
		{
			wait.SetLimit(0.5f);
			wait.Reset();
		}

		public void WaitUpdate()
		{
			// The counter runs on scaled time, so the steps stall while time scale is zero.
			wait.Update(Time.deltaTime);
			if (wait.IsReady()) {
				fsm.SetState("ShowUI", false);
			}
		}

		public void ShowUIEnter()
		{
			// Sets a shorter limit without resetting the counter.
			wait.SetLimit(0.25f);

			GetUIMgr().ShowUI(GameMgr.Instance.GetDataConstants().runLoadingScreenName);
		}
		
		public void ShowUIUpdate()
		{
			wait.Update(Time.deltaTime);
			if (wait.IsReady()) {
				fsm.SetState("Load", false);
			}
		}
		
		public void LoadEnter()
		{
			// The new object takes this state's type name, and Exit destroys it with the loader.
			goBase = new GameObject(GetType().Name);
			loader = goBase.AddComponent<PreRunLoader>();
			loader.Load();
		}

		public void LoadUpdate()
		{
			// There is no timeout; the state waits in Load for as long as the loader is not done.
			if (loader != null) {
				if (loader.IsDone()) {
					fsm.SetState("Done", false);
				}
			}
		}
		
		public void DoneEnter()
		{
			// to next state
			SwitchToGameState("run");
		}
		
		public void DoneUpdate()
		{
		}
		// END calculation fsm
	}
}
