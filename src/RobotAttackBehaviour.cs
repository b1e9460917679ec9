/*
 * Plays one robot attack as an ordered queue of AttackStep objects, each registered in Start as a
 * state of a private FSM. Update runs the current step through fsm.Update and advances the queue
 * once isAttacking is set, or at once when the next step is an ASInput. When the queue is empty
 * and no step remains, OnDone posts damage, heal and done notifications and destroys the
 * component. The shared fields rangeFactor, damage, heal and wantPaused feed the damage math and
 * the Time.timeScale control that subclasses use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace LORVINEX
{
	public class RobotAttackBehaviour : ALTBehaviour
	{
		protected Queue<AttackStep> _steps = new Queue<AttackStep>();
		
		private FSM fsm = new FSM();

		protected const float DASH_DURATION = 0.5f;
		
		protected const float MIN_WAIT = 0.1f;
		
		protected GSRobot gameState;
		
		[HideInInspector]
		public GameObject goTarget;
		
		[HideInInspector]
		public RobotFighter owner;
		
		[HideInInspector]
		public Vector3 startPos;
		
		[HideInInspector]
		public Vector3 targetPos;
		
		[HideInInspector]
		public Vector3 moveDelta;
		
		[HideInInspector]
		public bool isPlayer;
		
		[HideInInspector]
		public InfoClip clipOverride;
		
		[HideInInspector]
		public InfoRobotAttack infoAttack;
		
		[HideInInspector]
		public InfoRobotMultiplier infoMult;
		
		[HideInInspector]
		public int damage;
		
		[HideInInspector]
		public int heal;
		
		[HideInInspector]
		public float tellDelay;
		
		protected bool isAttacking;
		
		/// <summary>
		/// While set, Update forces Time.timeScale back to 0 every frame.
		/// </summary>
		protected bool wantPaused;
		
		protected AttackStep currentStep;
		
		protected bool currentStepRunning;
		
		/// <summary>
		/// Scales the damage and heal ranges through GetRangeValue; it is 1 unless a subclass
		/// changes it.
		/// </summary>
		protected float rangeFactor = 1f;
		
		public virtual void OnEnable()
		{
			NotifyMgr notifyMgr = GetNotifyMgr();
			if (notifyMgr == null)
			{
				return;
			}
		}
		
		public virtual void OnDisable()
		{
			NotifyMgr notifyMgr = GetNotifyMgr();
			if (notifyMgr == null)
			{
				return;
			}
		}
		
		public virtual void Start()
		{
			owner = GetComponent<RobotFighter>();
			_steps = new Queue<AttackStep>();
			if (_steps != null)
			{
				// infoAttack must be assigned before Start runs; each step is queued in order and
				// added as an FSM state named by GetStateName.
				foreach (AttackStep step in infoAttack.attackSteps)
				{
					_steps.Enqueue(step);
					fsm.AddState(step.GetStateName(), new FSMStateEventDg(step.StateEnter), new FSMStateEventDg(step.StateUpdate), new FSMStateEventDg(step.StateExit), false);
				}
			}
		}
		
		public virtual void Update()
		{
			if (infoAttack == null || _steps == null)
			{
				return;
			}
			// Re-applies the pause each frame, so anything that restores the time scale is
			// overridden while wantPaused holds.
			if (wantPaused && Time.timeScale > 0f)
			{
				Time.timeScale = 0f;
			}
			fsm.Update();
			// currentStep becomes null only when GetNextStep finds the queue empty, so the attack
			// ends one frame after its last step is done; an empty attackSteps list ends on the
			// first frame.
			if (_steps.Count == 0 && currentStep == null)
			{
				OnDone();
				return;
			}
			if (isAttacking)
			{
				if (currentStep == null || currentStep.IsDone())
				{
					GetNextStep();
				}
			}
			else if (_steps.Peek().GetType() == typeof(ASInput))
			{
				// An ASInput step is entered before isAttacking is set; every other step waits for
				// it.
				GetNextStep();
			}
		}
		
		/// <summary>
		/// Links neighbours as it goes. With steps A, B, C the first call makes A current with
		/// nextState B, and the second sets B.previousState to A and B.nextState to C. The third
		/// makes C current with previousState B, and the fourth, on an empty queue, clears
		/// currentStep.
		/// </summary>
		protected void GetNextStep()
		{
			if (_steps.Count == 0)
			{
				currentStep = null;
				return;
			}
			if (currentStep != null)
			{
				_steps.Peek().previousState = currentStep;
			}
			currentStep = _steps.Dequeue();
			if (_steps.Count > 0)
			{
				currentStep.nextState = _steps.Peek();
			}
			currentStep.SetAttackBehaviour(this);
			fsm.SetState(currentStep.GetStateName(), false);
		}
		
		protected void PauseGame()
		{
			if (Time.timeScale > 0f)
			{
				Time.timeScale = 0f;
			}
			wantPaused = true;
		}
		
		protected void UnpauseGame()
		{
			// Restores full speed from any lower scale, so 0.5 becomes 1, not the value held
			// before pausing.
			if (Time.timeScale < 1f)
			{
				Time.timeScale = 1f;
			}
			wantPaused = false;
		}

		public virtual void GetInput()
		{
		}
		
		public virtual void GetInputAI()
		{
		}
		
		protected bool RequestAttack()
		{
			// Caches the "robot" game state; with no manager or state, the attack is allowed.
			if (gameState == null && GetGameStateMgr() != null)
			{
				gameState = (GSRobot)GetGameStateMgr().GetGameState("robot");
			}
			if (gameState != null)
			{
				return gameState.RequestAttack();
			}
			return true;
		}
		
		private Hashtable GetAttackNotifyData()
		{
			Hashtable hashtable = new Hashtable();
			if (base.gameObject != null)
			{
				hashtable.Add("name", base.gameObject.name);
			}
			hashtable.Add("behaviour", this);
			hashtable.Add("gameobject", base.gameObject);
			hashtable.Add("target", goTarget);
			hashtable.Add("info", infoAttack);
			return hashtable;
		}
		
		public virtual string GetAnimationName()
		{
			if (infoAttack != null)
			{
				return infoAttack.animName;
			}
			return "None";
		}
		
		public virtual int GetDamageAdd()
		{
			// No bonus is given without an owner or when the attacker targets itself; the sum is
			// truncated, so 2 + 3.7 gives 5.
			if (owner != null && goTarget != base.gameObject)
			{
				float total = owner.GetAddDamage() + infoAttack.GetRangeValue(infoAttack.infoDamageRange, rangeFactor);
				return (int)total;
			}
			return 0;
		}
		
		public virtual float GetHealAdd()
		{
			if (owner != null)
			{
				// The owner's heal bonus is truncated before the range value is added, and the sum
				// stays a float, so 2.6 + 1.5 gives 3.5.
				float total = (int)owner.GetAddHeal() + infoAttack.GetRangeValue(infoAttack.infoHealRange, rangeFactor);
				return total;
			}
			return 0f;
		}
		
		public virtual bool DoDamageOnDone()
		{
			return true;
		}
		
		public void UpdateUsageProperty()
		{
			// The first use stores 1 under the attack name; each later use adds 1.
			if (!GameMgr.GetUDM().HasKey(infoAttack.name))
			{
				GameMgr.GetUDM().SetInt(infoAttack.name, 1);
			}
			else
			{
				UserDataMgr.AddToPrefsInt(infoAttack.name, 1);
			}
		}
		
		public virtual void TrackAttack()
		{
			UpdateUsageProperty();
			// Usage is always counted, but analytics skip the EffectShield1 effect, sword attacks
			// and interrupting attacks.
			if (infoAttack.addEffect == "EffectShield1" || infoAttack.behaviour == RobotAttackType.Sword || infoAttack.interrupt)
			{
				return;
			}
			string value = "robot." + GetTarget() + "." + infoAttack.name;
			Analytics.EventDataBegin();
			Analytics.EventSetName(value);
			Analytics.EventDataEnd();
		}
		
		public string GetTarget()
		{
			if (GetGameStateMgr() == null)
			{
				return string.Empty;
			}
			// The current state must be a GSRobot or null, since the cast throws otherwise. The
			// result is empty without a kaiju, "tutorial" in the tutorial, and otherwise the
			// kaiju's name.
			GSRobot robotState = (GSRobot)GetGameStateMgr().GetCurrentState();
			GameObject kaiju = (robotState != null) ? robotState.GetGOKaiju() : null;
			if (robotState == null || kaiju == null)
			{
				return string.Empty;
			}
			if (robotState.IsTutorial())
			{
				return "tutorial";
			}
			return kaiju.name;
		}
		
		public void PostAttackStart()
		{
			if (isPlayer)
			{
				// Only the player's attacks are tracked.
				TrackAttack();
			}
			GetNotifyMgr().PostNotify(NotifyType.RobotAttackStart, this, GetAttackNotifyData());
		}
		
		public void PostAttackDone()
		{
			GetNotifyMgr().PostNotify(NotifyType.RobotAttackDone, this, GetAttackNotifyData());
		}
		
		public void PostFighterHit()
		{
			NotifyMgr notifyMgr = GameMgr.Instance.GetNotifyMgr();
			if (notifyMgr != null)
			{
				notifyMgr.PostNotify(NotifyType.RobotFighterHit, this, GetAttackNotifyData());
			}
		}
		
		public void TriggerSound()
		{
			if (GetAudioMgr() != null)
			{
				if (clipOverride != null)
				{
					GetAudioMgr().PlaySFX(clipOverride.clip, clipOverride.volume);
				}
				else if (infoAttack != null && infoAttack.clipAttack != null)
				{
					GetAudioMgr().PlaySFX(infoAttack.clipAttack.clip, infoAttack.clipAttack.volume);
				}
			}
		}
		
		public virtual void Interrupt()
		{
			// Ends the attack without dealing damage.
			PostAttackDone();
			UnityEngine.Object.Destroy(this);
		}
		
		public virtual void OnDone()
		{
			// Damage is posted before the done notification; Unity's Destroy takes effect at the
			// end of the frame, so listeners still see this component.
			if (DoDamageOnDone())
			{
				PostDoDamage();
			}
			PostAttackDone();
			this.isAttacking = false;
			UnityEngine.Object.Destroy(this);
		}
		
		public virtual void PostDoDamage()
		{
			NotifyMgr notifyMgr = GameMgr.Instance.GetNotifyMgr();
			if (notifyMgr != null)
			{
				// The cooldown resumes before any damage is reported.
				notifyMgr.PostNotify(NotifyType.RobotResumeCooldown, this);
				Hashtable attackNotifyData = GetAttackNotifyData();
				int finalHeal = ComputeFinalHeal();
				int finalDamage = ComputeFinalDamage();
				// Damage goes to goTarget only when it is positive.
				if (finalDamage > 0)
				{
					attackNotifyData.Add("damage", finalDamage);
					notifyMgr.PostNotify(NotifyType.RobotDoDamage, this, attackNotifyData);
				}
				if (finalHeal != 0)
				{
					// The same table is cleared and reused, so this post carries only this robot
					// as target plus heal or damage. A negative heal becomes self-damage: -4 posts
					// damage 4, then RobotFighterHit.
					attackNotifyData.Clear();
					attackNotifyData["target"] = base.gameObject;
					if (finalHeal > 0)
					{
						attackNotifyData.Add("heal", finalHeal);
					}
					else
					{
						attackNotifyData.Add("damage", -1 * finalHeal);
					}
					notifyMgr.PostNotify(NotifyType.RobotDoDamage, this, attackNotifyData);
					if (finalHeal < 0 && notifyMgr != null)
					{
						notifyMgr.PostNotify(NotifyType.RobotFighterHit, this, attackNotifyData);
					}
				}
			}
		}
		
		public virtual void StartForward()
		{
			// Needs currentStep set; the animation is the attack's animation name plus the step's
			// stateName.
			Util.SetAnimation(base.gameObject, GetAnimationName() + currentStep.stateName);
			if (GetAudioMgr() != null && infoAttack != null)
			{
				GetAudioMgr().PlaySFX(infoAttack.clipDashForward);
			}
			Hashtable hashtable = new Hashtable();
			// moveDelta.z drops by 1 on each call, and the fallback in StartReturn reverses this
			// accumulated delta.
			moveDelta.z -= 1f;
			hashtable.Add("amount", moveDelta);
			hashtable.Add("easeType", "easeInOutCubic");
			// iTween calls OnForwardComplete by name on this GameObject when the 0.5 s dash ends.
			hashtable.Add("oncomplete", "OnForwardComplete");
			hashtable.Add("time", DASH_DURATION);
			iTween.MoveBy(base.gameObject, hashtable);
		}
		
		public virtual void OnForwardComplete()
		{
		}
		
		public virtual void StartReturn()
		{
			Util.SetAnimation(base.gameObject, GetAnimationName() + currentStep.stateName);
			if (GetAudioMgr() != null && infoAttack != null)
			{
				GetAudioMgr().PlaySFX(infoAttack.clipDashBackward);
			}
			Hashtable hashtable = new Hashtable();
			hashtable.Add("easeType", "easeInOutCubic");
			hashtable.Add("oncomplete", "OnReturnComplete");
			hashtable.Add("time", DASH_DURATION);
			RobotFighter fighter = GetComponent<RobotFighter>();
			// With a RobotFighter, the robot moves back to its reset position; otherwise it moves
			// by -moveDelta.
			if (fighter != null)
			{
				Vector3 resetPos = fighter.GetResetPos();
				hashtable.Add("position", resetPos);
				iTween.MoveTo(base.gameObject, hashtable);
			}
			else
			{
				hashtable.Add("amount", -moveDelta);
				iTween.MoveBy(base.gameObject, hashtable);
			}
		}
		
		protected virtual void OnReturnComplete()
		{
		}
		
		public virtual void NotifyStartAttack()
		{
			Util.Log(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name);
			// Lets Update start advancing the steps.
			isAttacking = true;
		}
		
		public virtual bool IsWaiting()
		{
			// Requires infoAttack; true while the Action animation of animName plays.
			return Util.IsAnimationPlaying(base.gameObject, infoAttack.animName + "Action");
		}
		
		public void PostAddEffectOverTime()
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("gameobject", base.gameObject);
			hashtable.Add("target", goTarget);
			hashtable.Add("effectname", infoAttack.addEffect);
			NotifyMgr notifyMgr = GetNotifyMgr();
			if (notifyMgr != null)
			{
				notifyMgr.PostNotify(NotifyType.AddEffectOverTime, this, hashtable);
			}
		}
		
		public virtual int ComputeFinalDamage()
		{
			float result = this.damage + GetDamageAdd();
			// owner must be set here. Damage 10, bonus 5 and multiplier 1.5 give 22.5, which
			// truncates to 22.
			result *= owner.GetMultDamageAttack();
			return (int)result;
		}
		
		public virtual int ComputeFinalHeal()
		{
			// Truncates toward zero, so heal 3 plus 2.9 gives 5; a negative result becomes
			// self-damage in PostDoDamage.
			return (int)(this.heal + GetHealAdd());
		}
	}
}
