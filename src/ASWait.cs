/*
 * Holds an attack step open until the robot game state grants the attack, asking again every
 * frame.
 */
using UnityEngine;

namespace LORVINEX
{
public class ASWait : AttackStep
{
    private const float MIN_WAIT = 0.1f;
	private GSRobot			     gameState = null;

	// Update is called once per frame
	public override void StateUpdate()
	{
        isDone = RequestAttack();
	}
    
    private bool RequestAttack()
    {
        // The state is looked up once and cached; with no manager or no state the step finishes at
        // once.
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
}
}
