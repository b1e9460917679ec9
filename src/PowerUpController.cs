/*
 * Runs a power-up's timed lifecycle as a state machine with the states Active, Fade, Exit and
 * Inactive, ticked from Update. Time is not counted down here: callers push the remaining time
 * through Activate and UpdateTime. Each state's update moves on once that time falls to its
 * threshold: fadeStart for Fade, exitStart for Exit and zero for Inactive. Entering Active enables
 * the object's 2D colliders and ProjectileGenerators; entering Inactive disables them and posts
 * PowerUpExpired with the object's name. Each state entry plays a matching animation on the child
 * that carries AnimatorHelper.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
	public class PowerUpController : ALTBehaviour
	{
		float timeLeft;
		GameObject goAnimated;
	
		FSM fsm = new FSM();
	
		float fadeStart = 3.0f;
		float exitStart = 1.0f;
		
		void Awake()
		{
			fsm.AddState( "Active",   new FSMStateEventDg( ActiveEnter ),    new FSMStateEventDg( ActiveUpdate ),    null, false );
			fsm.AddState( "Fade",     new FSMStateEventDg( FadeEnter ),      new FSMStateEventDg( FadeUpdate ),      null, false );
			fsm.AddState( "Exit",     new FSMStateEventDg( ExitEnter ),      new FSMStateEventDg( ExitUpdate ),      null, false );
			fsm.AddState( "Inactive", new FSMStateEventDg( InactiveEnter ),  new FSMStateEventDg( InactiveUpdate ), null, true  );
		}
		
		void Start()
		{			
			var animatorHelper = GetComponentInChildren<AnimatorHelper>();
			
			if( animatorHelper != null )
			{
				goAnimated = animatorHelper.gameObject;
			}
		}
		
		void Update()
		{
			fsm.Update();
		}
		
		public void Init()
		{
		}
		
		// countdown will begin at _duration and get toggled at _fadeStart
		public void Activate( float _duration, float _fadeStart )
		{
			Init();
			
			timeLeft = _duration;
			
			fadeStart = _fadeStart;
			
			fsm.SetState( "Active", true );
			// Ticks the machine right away instead of waiting for the next frame's Update.
			fsm.Update();
		}
		
		public void Deactivate()
		{
			timeLeft = 0f;
			fsm.SetState( "Inactive", false );
		}
		
		public void UpdateTime( float _timeLeft )
		{
			timeLeft = _timeLeft;
		}
		
		public void ToggleComponents( bool isActive )
		{		
			Collider2D[] cols = GetComponents<Collider2D>();
			
			foreach( Collider2D c2 in cols )
			{
				if( c2 == null )
					continue;
			
				c2.enabled = isActive;
			}
			
			var projectors = GetComponents<ProjectileGenerator>();
			
			foreach( ProjectileGenerator p in projectors )
			{
				if( p == null )
					continue;
				
				p.enabled = isActive;
			}
		}
		
		
		void ActiveEnter()
		{
			Util.SetAnimation( goAnimated, "Enter" );
			
			ToggleComponents( true );
		}
		
		void ActiveUpdate()
		{
			// With fadeStart 3 and exitStart 1, a pushed time of 2.5 moves to Fade, 0.8 moves on
			// to Exit, and 0 ends in Inactive.
			if( timeLeft <= fadeStart )
			{
				fsm.SetState( "Fade", false );	
			}
		}
		
		void FadeEnter()
		{
			Util.SetAnimation( goAnimated, "Fade" );
		}
		
		void FadeUpdate()
		{			
			if( timeLeft <= exitStart )
			{
				fsm.SetState( "Exit", false );
			}
		}
		
		void ExitEnter()
		{
			Util.SetAnimation( goAnimated, "Exit" );
		}
		
		void ExitUpdate()
		{
			if( timeLeft <= 0.0f )
			{
				fsm.SetState( "Inactive", false );	
			}
		}
		
		void InactiveEnter()
		{
			Util.SetAnimation( goAnimated, "Inactive" );
			
			Hashtable ht = new Hashtable();
			
			// Listeners can use the name to tell which power-up expired.
			ht["name"] = gameObject.name;

			GetNotifyMgr().PostNotify( NotifyType.PowerUpExpired, this, ht );
			
			ToggleComponents( false );
		}
		
		void InactiveUpdate()
		{
		}	
	}
}
