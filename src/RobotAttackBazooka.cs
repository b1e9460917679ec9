/*
 * Runs a charged attack. For the player, input pauses the game and posts ChargeAttack with the
 * target. The ChargeAttackDone reply carries a multiplier that becomes rangeFactor, unpauses play
 * and starts the steps. AI fighters start attacking at once.
 */
using System;
using System.Collections;
using UnityEngine;

namespace LORVINEX
{
	public class RobotAttackBazooka : RobotAttackBehaviour
	{
		public virtual void OnEnable()
		{
			NotifyMgr notifyMgr = GetNotifyMgr();
			if (notifyMgr != null)
			{
				notifyMgr.AddListener(NotifyType.ChargeAttackDone, new NotifyMgr.NotifyDelegate(OnChargeAttackDone));
			}
		}
		
		public virtual void OnDisable()
		{
			NotifyMgr notifyMgr = GetNotifyMgr();
			if (notifyMgr != null)
			{
				notifyMgr.RemoveListener(NotifyType.ChargeAttackDone, new NotifyMgr.NotifyDelegate(OnChargeAttackDone));
			}
		}
		
		public override void GetInput()
		{
			if (isPlayer)
			{
				StartChargeAttack();
			}
			else
			{
				isAttacking = true;
			}
		}
		
		public virtual void StartChargeAttack()
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("gameobject", goTarget);
			PauseGame();
			GetNotifyMgr().PostNotify(NotifyType.ChargeAttack, this, hashtable);
		}
		
		public virtual void OnChargeAttackDone(Notify n)
		{
			if (n == null || n.data == null)
			{
				return;
			}
			// The value must be a boxed float, since the unboxing cast throws on any other type.
			if (!n.data.ContainsKey("multiplier"))
			{
				return;
			}
			// The multiplier is stored and play unpaused even when the target is gone, but without
			// a target the attack never starts.
			rangeFactor = (float)n.data["multiplier"];
			if (isPlayer)
			{
				UnpauseGame();
			}
			if (goTarget == null)
			{
				return;
			}
			isAttacking = true;
		}
		
		public override bool IsWaiting()
		{
			// Waits through both the Action and the Done animation of the attack's animation name,
			// where the base waits only on Action.
			return Util.IsAnimationPlaying(base.gameObject, (GetAnimationName() + "Action")) || Util.IsAnimationPlaying(base.gameObject, (GetAnimationName() + "Done"));
		}
		
		public override void TrackAttack()
		{
			Analytics.EventDataBegin();
			// Unlike the base, every attack is reported, with its final damage and heal, before
			// its use is counted.
			Analytics.EventSetName("robot." + GetTarget() + "." + this.infoAttack.name);
			Analytics.EventAddData("damage", ComputeFinalDamage().ToString());
			Analytics.EventAddData("heal", ComputeFinalHeal().ToString());
			Analytics.EventDataEnd();
			UpdateUsageProperty();
		}
		
		public override void OnDone()
		{
			PostFighterHit();
			base.OnDone();
		}
		
		/// <summary>
		/// Left empty so the start notification never sets isAttacking; only GetInput or the charge
		/// reply does.
		/// </summary>
		public override void NotifyStartAttack()
		{
		}
	}
}
