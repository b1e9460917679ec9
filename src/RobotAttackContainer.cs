/*
 * Drives one attack button's look through a three-state FSM (Neutral, Attack, Hurt) that shows the
 * matching sprite. When the Player selects the attack whose index equals number, the button enters
 * Attack. When the Player's attack finishes, it returns to Neutral. A hit on the Player from
 * someone else while Neutral enters Hurt, which falls back to Neutral after transitionDelay
 * seconds. Attack and Hurt may disable the button and restore it on exit.
 */
using UnityEngine;

namespace LORVINEX
{
	public class RobotAttackContainer : ALTBehaviour
	{
		public int number;
		
		public float transitionDelay = 1f;
		
		public UIButton self;
		
		public UISprite neutral;
		
		public UISprite attack;
		
		public UISprite hurt;
		
		private FSM fsm = new FSM();
		
		/// <summary>
		/// Records whether the button was enabled on entering Attack or Hurt, so that exit
		/// re-enables it only then.
		/// </summary>
		private bool alreadyEnabled;
		
		private string previousState;
		
		private Counter neutralTransitionDelay;

		private NotifyMgr notifyMgr;
		
		private void OnEnable()
		{
			InitFSM();
			// The counter is built once from transitionDelay; each later enable resets it.
			if (neutralTransitionDelay == null)
			{
				neutralTransitionDelay = new Counter(transitionDelay);
			}
			else
			{
				neutralTransitionDelay.Reset();
			}
			if (notifyMgr == null)
			{
				notifyMgr = GetNotifyMgr();
			}
			notifyMgr.AddListener(NotifyType.RobotAttackDone, new NotifyMgr.NotifyDelegate(OnPlayerAttackDone));
			notifyMgr.AddListener(NotifyType.RobotAttackSelected, new NotifyMgr.NotifyDelegate(OnAttackSelected));
			notifyMgr.AddListener(NotifyType.RobotFighterHit, new NotifyMgr.NotifyDelegate(OnPlayerHit));
		}
		
		private void OnDisable()
		{
			// Uses the manager cached in OnEnable, which must have run first.
			notifyMgr.RemoveListener(NotifyType.RobotAttackDone, new NotifyMgr.NotifyDelegate(OnPlayerAttackDone));
			notifyMgr.RemoveListener(NotifyType.RobotAttackSelected, new NotifyMgr.NotifyDelegate(OnAttackSelected));
			notifyMgr.RemoveListener(NotifyType.RobotFighterHit, new NotifyMgr.NotifyDelegate(OnPlayerHit));
		}
		
		private void Update()
		{
			fsm.Update();
		}
		
		private void InitFSM()
		{
			// States are added only once, since OnEnable runs on every enable.
			if (!fsm.IsEmpty())
			{
				return;
			}
			fsm.AddState("Neutral", new FSMStateEventDg(NeutralEnter), new FSMStateEventDg(NeutralUpdate), new FSMStateEventDg(NeutralExit), true);
			fsm.AddState("Attack", new FSMStateEventDg(AttackEnter), new FSMStateEventDg(AttackUpdate), new FSMStateEventDg(AttackExit), false);
			fsm.AddState("Hurt", new FSMStateEventDg(HurtEnter), new FSMStateEventDg(HurtUpdate), new FSMStateEventDg(HurtExit), false);
		}
		
		public void OnPlayerAttackDone(Notify n)
		{
			if (!n.data.ContainsKey("gameobject"))
			{
				return;
			}
			if (fsm.GetCurrentState() == "Neutral")
			{
				return;
			}
			// A finished Player attack ends Attack or Hurt.
			if (((GameObject)n.data["gameobject"]).name == "Player")
			{
				fsm.SetState("Neutral", false);
			}
		}
		
		public void OnAttackSelected(Notify n)
		{
			if (!n.data.ContainsKey("index"))
			{
				return;
			}
			if (!n.data.ContainsKey("name"))
			{
				return;
			}
			if ((string)n.data["name"] != "Player")
			{
				return;
			}
			// The index must be a boxed int for this cast.
			if ((int)n.data["index"] == number)
			{
				fsm.SetState("Attack", false);
			}
		}
		
		public void OnPlayerHit(Notify n)
		{
			if (!n.data.ContainsKey("target"))
			{
				return;
			}
			if (!n.data.ContainsKey("name"))
			{
				return;
			}
			string attackerName = (string)n.data["name"];
			string targetName = ((GameObject)n.data["target"]).name;
			// Self-damage hits from PostDoDamage carry no name and are skipped above; the Player's
			// own attacks never show the hurt sprite.
			if (attackerName == "Player")
			{
				return;
			}
			// Hurt starts only from Neutral, so an Attack display is not interrupted.
			if (targetName == "Player" && fsm.GetCurrentState() == "Neutral")
			{
				fsm.SetState("Hurt", false);
			}
		}
		
		private void UpdateToState(string state)
		{
			// Time.deltaTime is 0 while the time scale is 0, so Hurt lasts until play resumes.
			neutralTransitionDelay.Update(Time.deltaTime);
			if (neutralTransitionDelay.IsReady())
			{
				fsm.SetState(state, false);
			}
		}
		
		private void NeutralEnter()
		{
			neutral.gameObject.SetActive(true);
		}
		
		private void NeutralUpdate()
		{
		}
		
		private void NeutralExit()
		{
			neutral.gameObject.SetActive(false);
		}
		
		private void AttackEnter()
		{
			attack.gameObject.SetActive(true);
			alreadyEnabled = self.isEnabled;
			if (alreadyEnabled)
			{
				self.isEnabled = false;
			}
		}
		
		private void AttackUpdate()
		{
		}
		
		private void AttackExit()
		{
			attack.gameObject.SetActive(false);
			if (alreadyEnabled)
			{
				self.isEnabled = true;
			}
		}
		
		private void HurtEnter()
		{
			hurt.gameObject.SetActive(true);
			alreadyEnabled = self.isEnabled;
			// The button is disabled only while the game is paused.
			if (alreadyEnabled && Time.timeScale <= 0f)
			{
				self.isEnabled = false;
			}
			// Restarting the counter gives each hurt the full delay.
			neutralTransitionDelay.Reset();
		}
		
		private void HurtUpdate()
		{
			UpdateToState("Neutral");
		}
		
		private void HurtExit()
		{
			hurt.gameObject.SetActive(false);
			if (alreadyEnabled)
			{
				self.isEnabled = true;
			}
		}
	}
}
