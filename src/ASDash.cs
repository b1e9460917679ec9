/*
 * Dashes the fighter forward or back: the first allowed update starts the move, later updates add
 * frame time until DASH_DURATION, half a second, has passed, and then the step is done.
 */
using UnityEngine;

namespace LORVINEX {
public class ASDash : AttackStep
{
	private float duration;
	private const float DASH_DURATION = 0.5f;
	public bool dashForward = true;
	private bool hasDashed;
	private GSRobot gameState;

	public override void StateEnter()
	{
		fighter = attackBehaviour.gameObject.GetComponent<RobotFighter>();
		hasDashed = false;

		base.StateEnter();
	}

	public override void StateUpdate()
	{
		if (dashForward)
		{
			DashForward();
		}

		else
		{
			DashBackward();
		}
	}

	public override void StateExit()
	{
		base.StateExit();

		// duration is reset only here, so each entry relies on the previous exit or the field's
		// default of zero.
		duration = 0f;
		hasDashed = false;
	}

	private bool FinishedDash()
	{
		if (duration < DASH_DURATION)
			duration += Time.deltaTime;

		return duration >= DASH_DURATION;
	}

	private void DashForward()
	{
		// A true answer from the robot game state, or no game state at all, holds the dash back
		// for this frame.
		if (RequestAttack())
		{
			return;
		}

		// A hurt fighter pauses the dash without advancing the timer.
		if (fighter != null && fighter.IsHurtState())
		{
			return;
		}

		if (!hasDashed)
		{
			attackBehaviour.StartForward();
			hasDashed = true;
		}

		else if ( FinishedDash() )
		{
			isDone = true;
		}
	}

	private void DashBackward()
	{
		if (GetNotifyMgr() == null)
		{
			return;
		}

		if (!hasDashed)
		{
			attackBehaviour.StartReturn();
			hasDashed = true;
		}

		else if ( FinishedDash() )
		{
			isDone = true;
		}
	}

	private bool RequestAttack()
	{
		if (gameState == null && GetGameStateMgr() != null)
		{
			gameState = (GSRobot) GetGameStateMgr().GetGameState("robot");
		}

		if (gameState != null)
		{
			return gameState.RequestAttack();
		}

		return true;
	}

}
}
