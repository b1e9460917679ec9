/*
 * Base for one linked step of a robot attack; subclasses override the enter, update and exit hooks
 * and set isDone to finish.
 */
using UnityEngine;

namespace LORVINEX
{
public class AttackStep : ALTBehaviour
{
	public string		stateName;
	
	// These have to be public because Unity serializes one-way references
	[HideInInspector]
	public AttackStep	previousState;
	[HideInInspector]
	public AttackStep	nextState;
	
	protected bool		isDone;
	protected RobotFighter fighter;
	protected RobotAttackBehaviour attackBehaviour;
	protected DataRobotAttack dataAttack;
	
	public virtual void StateEnter()
	{
		// The attack data comes from the parent object, so each step must sit under an object with
		// a DataRobotAttack; ASTell calls this before reading it.
		dataAttack = transform.parent.gameObject.GetComponent<DataRobotAttack>();
	}
	
	public virtual void StateUpdate()
	{
	}
	
	public virtual void StateExit()
	{
		// Clearing the flag lets the same step run again on a later attack.
		isDone = false;
	}
	
	public virtual bool IsDone()
	{
		return isDone;
	}
	
	public virtual string GetStateName()
	{
		return stateName;
	}
	
	public virtual void SetAttackBehaviour(RobotAttackBehaviour rab)
	{
		attackBehaviour = rab;
	}
}
}
