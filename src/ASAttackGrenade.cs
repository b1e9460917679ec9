/*
 * Holds the inherited strike back for DELAY seconds, throws the grenade once if the behaviour is a
 * RobotAttackGrenade, then hands each later update to ASAttack.
 */
using UnityEngine;

namespace LORVINEX {
public class ASAttackGrenade : ASAttack
{
	private float _delay;
	private const float DELAY = 0.25f;
	private bool hasThrownGrenade;

	public override void StateEnter()
	{
		base.StateEnter();
		_delay = 0f;
		hasThrownGrenade = false;
	}

	public override void StateUpdate()
	{
		RobotAttackGrenade robAttackGrenade = attackBehaviour as RobotAttackGrenade;
		
		if (_delay >= DELAY && robAttackGrenade != null && !hasThrownGrenade)
		{
			robAttackGrenade.ThrowGrenade();
			hasThrownGrenade = true;
		}
		else if (_delay < DELAY)
		{
			_delay += Time.deltaTime;
			// Returning here keeps the base countdown from starting until the delay has run out.
			return;
		}
		
		base.StateUpdate();
	}
}
}
