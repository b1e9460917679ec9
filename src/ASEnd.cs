/*
 * Ends the attack sequence once the behaviour's object is playing its Idle animation.
 */
using UnityEngine;

namespace LORVINEX {
public class ASEnd : AttackStep
{
	protected bool hasPosted;
	private float _delay;
	public float endDelay = 1.0f;

	public override void StateEnter()
	{
		base.StateEnter();
		_delay = endDelay;
		hasPosted = false;
	}

	public override void StateUpdate()
	{
		if ( Util.IsAnimationPlaying(attackBehaviour.gameObject, "Idle") )
		{
			isDone = true;
		}
	}
}
}
