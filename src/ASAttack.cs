/*
 * Runs the strike step of an attack: entry plays the sound, posts the start and sets the step
 * animation; update finishes when the behaviour stops waiting or the countdown ends; exit posts
 * the hit.
 */
using UnityEngine;

namespace LORVINEX {
public class ASAttack : AttackStep
{
    /// <summary>
    /// Decremented once per update, not per second, so waiting is capped at 50 frames.
    /// </summary>
    int timeout = 50;

	public override void StateEnter()
	{
		base.StateEnter();
		timeout = 50;
		// play sound
		attackBehaviour.TriggerSound();
		// Post message that we are starting the attack
		attackBehaviour.PostAttackStart();
		Util.SetAnimation(attackBehaviour.gameObject, dataAttack.info.animName + this.stateName);
	}

	public override void StateUpdate()
	{
		if( attackBehaviour.IsWaiting() == false || timeout == 0)
		{
			isDone = true;

			if (attackBehaviour.infoAttack != null && 
                !string.IsNullOrEmpty(attackBehaviour.infoAttack.addEffect) )
			{
				attackBehaviour.PostAddEffectOverTime();
			}
		}
		else
		{
			timeout--;
		}
	}

	public override void StateExit()
	{
		attackBehaviour.PostFighterHit();
		base.StateExit();
	}

}
}
