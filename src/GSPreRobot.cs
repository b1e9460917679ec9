/*
 * Loading state before robot mode, driven by a four-step FSM. It waits half a second, shows the
 * robot loading screen and waits again. It then creates a GameObject with a PreRobotLoader and
 * calls Load, and switches to the "robot" state once the loader reports done. Exit destroys that
 * GameObject.
 */
using UnityEngine;

namespace LORVINEX
{
	public class GSPreRobot : GameState
	{
		private PreRobotLoader loader = null;

		private bool firstRun = true;
		private Counter wait = new Counter(1.0f);
		private FSM fsm = new FSM();
		
		private void InitFSM()
		{
			// States are added only on the first Enter. The FSM object outlives each visit, so
			// later entries just set it back to Wait.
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
			// Scaled time is used, so a time scale of zero holds the state in Wait.
			wait.Update(Time.deltaTime);
			if (wait.IsReady()) {
				fsm.SetState("ShowUI", false);
			}
		}
		
		public void ShowUIEnter()
		{
			// Only the limit changes here; unlike WaitEnter, the counter is not reset.
			wait.SetLimit(0.25f);
			
			GetUIMgr().ShowUI(GameMgr.Instance.GetDataConstants().robotLoadingScreenName);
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
			// goBase is not declared in this class; Exit destroys it, so the loader lives until
			// the state is left.
			goBase = new GameObject(GetType().Name);
			loader = goBase.AddComponent<PreRobotLoader>();
			loader.Load();
		}
		
		public void LoadUpdate()
		{
			// Stays in Load until the loader reports done; there is no timeout.
			if (loader != null) {
				if (loader.IsDone()) {
					fsm.SetState("Done", false);
				}
			}
		}
		
		public void DoneEnter()
		{
			// to next state
			SwitchToGameState("robot");
		}
		
		public void DoneUpdate()
		{
		}
		// END calculation fsm
	}
}
