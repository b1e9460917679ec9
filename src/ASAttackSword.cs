/*
 * Drives a RobotAttackSword: the first slash plays on entry, and after FIRST_SLASH_DELAY seconds
 * later slashes follow at SLASH_DELAY gaps until all are done; any other behaviour type makes the
 * step do nothing.
 */
using UnityEngine;

namespace LORVINEX {
public class ASAttackSword : AttackStep
{
	private RobotAttackSword swordAttackBehaviour;
	private float delay;
	private float firstSlashDelay;

	private const float SLASH_DELAY = 0.1f;
	private const float FIRST_SLASH_DELAY = 0.5f;

	public override void StateEnter()
	{
		base.StateEnter();

		swordAttackBehaviour = attackBehaviour as RobotAttackSword;

		if (swordAttackBehaviour == null)
		{
			return;
		}

		delay = 0f;
		firstSlashDelay = 0f;

		swordAttackBehaviour.PostAttackStart();
		swordAttackBehaviour.PlayFirstSlash();
	}

	public override void StateUpdate()
	{
		if (swordAttackBehaviour == null)
		{
			return;
		}

		else if (firstSlashDelay < FIRST_SLASH_DELAY)
		{
			firstSlashDelay += Time.deltaTime;
			return;
		}

		else if (swordAttackBehaviour.AllSlashesDone())
		{
			isDone = true;
			return;
		}

		// A slash plays only while SlashDone() is false and the gap has counted down; while
		// SlashDone() is true the gap countdown is paused as well.
		if (delay <= 0 && !swordAttackBehaviour.SlashDone())
		{
			swordAttackBehaviour.PlayNextSlash();
			delay = SLASH_DELAY;
		}

		else if (delay > 0 && !swordAttackBehaviour.SlashDone())
		{
			delay -= Time.deltaTime;
		}
	}
}
}
