/*
 * Plays the projectile attack animation and, on every update while it is playing, asks a
 * RobotAttackProjectile behaviour to launch its projectiles; the step ends when the behaviour
 * stops waiting.
 */
using UnityEngine;

namespace LORVINEX {
public class ASAttackProjectile : AttackStep
{
	private float _delay;
	private const float DELAY = 0.25f;

	public override void StateEnter()
	{
		base.StateEnter();
		attackBehaviour.PostAttackStart();

		Util.SetAnimation(attackBehaviour.gameObject, dataAttack.info.animName + stateName);
	}

	public override void StateUpdate()
	{
		if (Util.IsAnimationPlaying(attackBehaviour.gameObject, dataAttack.info.animName + stateName))
		{
			RobotAttackProjectile robotProjectileAttack = attackBehaviour as RobotAttackProjectile;

			if (robotProjectileAttack != null)
			{
				robotProjectileAttack.LaunchProjectiles();
			}
		}

		// Checked whether or not the animation is still playing, so the step can end
		// mid-animation.
		if (attackBehaviour.IsWaiting() == false)
		{
			isDone = true;
		}
	}
}
}
