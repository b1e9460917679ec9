/*
 * Asks the behaviour for input on entry and finishes in the same step.
 */
using UnityEngine;

namespace LORVINEX {
public class ASInput : AttackStep
{
	public override void StateEnter()
	{
		base.StateEnter();
		attackBehaviour.GetInput();
		isDone = true;
	}
}
}
