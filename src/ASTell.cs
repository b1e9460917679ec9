/*
 * Plays a robot's tell animation and sound on entry, counts down a delay while speeding up the
 * animator, and reports done once the delay is used up; exit restores normal animator speed.
 */
using UnityEngine;

namespace LORVINEX
{
public class ASTell : AttackStep
{
	private float			delay;
	private Animator		animator;
	private bool			hasPlayed;

	public override void StateEnter()
	{
		base.StateEnter();
		animator = attackBehaviour.GetComponent<Animator>();
		hasPlayed = false;		
		
		if (dataAttack != null && dataAttack.info != null)
		{
			delay = attackBehaviour.tellDelay;
		}
		
		PlayTellAnim();
	}
	
	// Update is called once per frame
	public override void StateUpdate()
	{
		if (delay > 0)
		{
			delay -= Time.deltaTime;
			
			if (animator != null)
			{
				// Lerp clamps the ratio to 0..1, so speed rises from 1 at the full delay to 3 near
				// zero; with 0.25 left of a 0.5 delay the speed is 2.
				animator.speed = Mathf.Lerp(3f, 1f, delay / dataAttack.info.tellDelay);
			}
		}
		else
		{
			isDone = true;
		}
	}
	
	public override void StateExit()
	{
		if (animator != null)
		{
			animator.speed = 1f;
		}
		
		base.StateExit();
	}
	
	private void PlayTellAnim()
	{
		RobotFighter f = attackBehaviour.GetComponent<RobotFighter>();
		
		if (f != null && Util.IsAnimationPlaying(attackBehaviour.gameObject, "Idle"))
		{
			Util.SetAnimation(f.gameObject, dataAttack.info.animName + stateName);
			
			if (dataAttack != null && dataAttack.info != null && GetAudioMgr() != null)
				GetAudioMgr().PlaySFX(dataAttack.info.clipTell);
			
			hasPlayed = true;
		}
	}
}
}
