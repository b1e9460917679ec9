/*
 * A fighter robot, on the player or kaiju side as isPlayer says, runs through a state machine of
 * Stop, Idle, Attack, Hurt, Dying and Celebrate states that Awake registers. Fight notifications
 * move it between states: attack start and done switch between Attack and Idle, hits enter Hurt,
 * and damage or heal messages change Hitpoints after effect multipliers are applied. Each Update
 * ticks the state machine, advances the queued animation sequence and checks HP. When HP is
 * depleted, this robot starts Dying, goTarget starts Celebrate, and a win notification is posted.
 * Effects over time in eotList scale damage and cooldown speed, and they are removed when they
 * expire or when the robot is hit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LORVINEX
{
	//=====================
	// RobotFighter
	// -Base class for fighter robot
	//  player and kaiju
	//=====================
	public class RobotFighter : ALTBehaviour
	{
		/// <summary>
		/// Set outside this class. It picks the win notification, the HUD side names, the cooldown
		/// team index (0 or 1), and whether OnShowTargets calls GetTargets or ShowTargets.
		/// </summary>
		protected bool			isPlayer;
		
		/// <summary>
		/// Fetched lazily as the "robot" game state by IsAttackInProgress and GetPlayerTargetName.
		/// </summary>
		protected GSRobot		gameState;
		/// <summary>
		/// The opponent. CheckHPDepleted reads its RobotFighter and name without a null check, so
		/// it has to be set before this robot's HP can reach zero.
		/// </summary>
		public GameObject		goTarget;

		public AudioClip		clipDashForward;
		public AudioClip		clipDashBack;
		public AudioClip		clipHurt;
		public AudioClip		clipDeath;
		public AudioClip		clipWin;		
						
		/// <summary>
		/// Not filled here. Cooldown notifications number these entries from 1, Init resets each
		/// one, and a damage message that interrupts stops whichever entries are active.
		/// </summary>
		protected List<RobotAttack>		attackList = new List<RobotAttack>();

		/// <summary>
		/// Captured in Start after Init runs; DyingEnter tweens the robot back to this point.
		/// </summary>
		protected Vector3		resetPos;
		/// <summary>
		/// Saved by HurtEnter so that HurtUpdate can restore this animation once Hurt finishes.
		/// </summary>
		protected string		prevAnim;
		/// <summary>
		/// The state that HurtUpdate returns to after Hurt.
		/// </summary>
		protected string		prevState;

		/// <summary>
		/// A queue of animation names whose head is the one currently running. UpdateAnimation pops
		/// the head each time it sees Idle playing and starts the next entry.
		/// </summary>
		protected List<string>	animList = new List<string>();

		// End of turn effects
		protected List<InfoEffectOverTime>	eotList = new List<InfoEffectOverTime>();
		
		/// <summary>
		/// Cached in Start. HurtUpdate can only leave Hurt while this is non-null.
		/// </summary>
		protected Animator animator;
		/// <summary>
		/// True while an opponent's attack that targets this robot is running. It is set in
		/// OnAttackStart and cleared in OnAttackDone.
		/// </summary>
		protected bool isTargetted;
		/// <summary>
		/// The adjusted damage taken during the current incoming attack. It is zeroed at the start
		/// and end of that attack, and a positive total on attack done strips the effects that
		/// break on hit.
		/// </summary>
		protected int damageRecieved;
		
		protected Hitpoints hp;
		/// <summary>
		/// A latch that lets the death sequence run once per Init.
		/// </summary>
		protected bool hpDepDone;

		/// <summary>
		/// One explosion spawns every 0.2 seconds for this long. The count is truncated, so any
		/// value under 0.2 spawns none.
		/// </summary>
		public float deathExplosionTime = 3f; 
		[SerializeField]
		protected List<string> boostList = new List<string>();
		/// <summary>
		/// Keeps the reduced-damage HUD message to once per attack. OnAttackDone resets it.
		/// </summary>
		protected bool reducedDamageTextDone;

		protected FSM fsm = new FSM();	
		
		public RobotFighter( )
		{			
		}

		void Awake()
		{
			// States are registered in Awake so they already exist when Start calls Init, which
			// sets "Stop".
			fsm.AddState("Stop",  StopEnter, StopUpdate, StopExit, true);
			fsm.AddState("Idle",  IdleEnter, IdleUpdate, IdleExit, false);			
			fsm.AddState("Attack",AttackEnter, AttackUpdate, AttackExit, false);	
			fsm.AddState("Hurt",  HurtEnter, HurtUpdate, HurtExit, false);		
			fsm.AddState("Dying", DyingEnter, DyingUpdate, DyingExit, false);		
			fsm.AddState("Celebrate", CelebrateEnter, CelebrateUpdate, CelebrateExit, false);	
		}

		public virtual void Start()
		{
			// If there is no Hitpoints component, IsHPDepleted reports true, so the death sequence
			// starts on the first Update.
			hp 			= gameObject.GetComponent<Hitpoints>();

			animator = gameObject.GetComponent<Animator>();
			
			// Init runs before resetPos is captured, so any running tween has been stopped before
			// the position is read.
			Init();
			resetPos = transform.position;
			
			// 0.1, use this as buffer.. at 0 models will get clipped
			// between the back plane and type
			Vector3 s = transform.localScale;
			s.z = 0.1f;
			transform.localScale = s; 	
						
			// Add audiosource to robot if it does not have one
			if( audio == null )
			{
				gameObject.AddComponent<AudioSource>();
			}
		}

		public virtual void Update()
		{			
			// The state logic runs first, then the animation queue, then the HP check. The Attack
			// state also checks HP inside its own update.
			fsm.Update();
			UpdateAnimation();
			
			CheckHPDepleted();
		}

		public virtual void OnEnable()
		{
			// Listeners are added on enable and removed on disable and on destroy, so a disabled
			// robot ignores fight notifications.
			AddListeners();
		}

		public virtual void OnDisable()
		{
			// Reset robot animation
			Util.SetAnimation(gameObject, "Idle");
			
			RemoveListeners();
			// Stops any tween still running, such as the move back to resetPos that Dying starts.
			iTween.Stop(gameObject);
		}

		public virtual void OnDestroy()
		{
			RemoveListeners();
			iTween.Stop(gameObject);
		}

		protected virtual void InitCustom()
		{
			// Clears the current effects before applying boosts again, so an effect carried over
			// from an earlier fight is not just refreshed.
			RemoveAllEOT();
			LoadBoosts();
		}

		public virtual void Init()
		{
			// Clears the latch so the robot can die again in the next match.
			hpDepDone = false;

			// If robot transition effects are playing,
			// might have to move this to CleanUp instead
			iTween.Stop(gameObject);		
			
			// Make sure all of these robots are cleaned up before
			// the next match
			RobotAttackBehaviour[] comps = gameObject.GetComponents<RobotAttackBehaviour>();
			foreach( RobotAttackBehaviour comp in comps )
			{
				// Running attack behaviours are interrupted before their cloned children are
				// deleted.
				comp.Interrupt();
			}
			
			// Delete prefabs that have been cloned as attacks
			Util.DeleteAllChildrenClones(gameObject);
			
			foreach( RobotAttack attack in attackList )
			{
				attack.Init();
			}
			Util.SetAnimation(gameObject, "Idle");		
			// In Stop, cooldowns are posted with zero elapsed time and attacks cannot be clicked,
			// because clicking needs the Idle state.
			fsm.SetState("Stop", true);	
			
			// Reset to normal speed
			Animator anim = GetComponent<Animator>();
			if( anim != null )
			{
				// OnAttackDone also resets this speed, so attack code can change it without
				// leaving it changed.
				anim.speed = 1f;
			}
		}
		
		public virtual void InitWithDataRobotFight( DataRobotFight data )
		{
		}

		public virtual void AddListeners()
		{			
			// With no NotifyMgr, the robot subscribes to nothing. RemoveListeners has to mirror
			// this exact list of types and handlers.
			NotifyMgr nmgr = GetNotifyMgr();

			if ( nmgr != null )
			{
				nmgr.AddListener( NotifyType.RobotDoDamage, OnDoDamage );
				nmgr.AddListener( NotifyType.RobotFighterHit, OnFighterHit );
				nmgr.AddListener( NotifyType.AddEffectOverTime, OnAddEffect );
				nmgr.AddListener( NotifyType.RobotFighterShowTargets, OnShowTargets);
				
				nmgr.AddListener( NotifyType.RobotAttackStart, OnAttackStart );
				nmgr.AddListener( NotifyType.RobotAttackDone, OnAttackDone );

				nmgr.AddListener( NotifyType.RobotStartFight,OnStartFight );
				nmgr.AddListener( NotifyType.RobotStopFight, OnStopFight );
			}
		}

		public virtual void RemoveListeners()
		{
			NotifyMgr nmgr = GetNotifyMgr();

			if ( nmgr != null )
			{
				nmgr.RemoveListener( NotifyType.RobotDoDamage, OnDoDamage );
				nmgr.RemoveListener( NotifyType.RobotFighterHit, OnFighterHit );
				nmgr.RemoveListener( NotifyType.AddEffectOverTime, OnAddEffect );
				nmgr.RemoveListener( NotifyType.RobotFighterShowTargets, OnShowTargets);
				
				nmgr.RemoveListener( NotifyType.RobotAttackStart, OnAttackStart );
				nmgr.RemoveListener( NotifyType.RobotAttackDone, OnAttackDone );

				nmgr.RemoveListener( NotifyType.RobotStartFight, OnStartFight );
				nmgr.RemoveListener( NotifyType.RobotStopFight, OnStopFight );
			}
		}

		public void ResetAnimAndDisable()
		{
			// If already deactivated don't run co routine
			if ( !gameObject.activeInHierarchy )
			{
				return;
			}

			StartCoroutine(ResetAnimAndDisableCR());
		}
		
		public void InitHP(int maxHP)
		{
			// Looks the component up instead of using the cached field, so this works even before
			// Start has cached hp.
			Hitpoints hp = GetComponent<Hitpoints>();
			if( hp != null )
			{
				hp.hpMax = maxHP;
				hp.Init();
			}
		}

		private IEnumerator ResetAnimAndDisableCR()
		{
			Util.SetAnimation(gameObject, "Idle");
			
			// Waits one frame at a time until Idle reports playing, then deactivates the object.
			// If Idle never plays, the object stays active.
			while( ! Util.IsAnimationPlaying(gameObject, "Idle") )
			{
				yield return null;
			}

			gameObject.SetActive(false);
		}

		public bool IsHurtState() 
		{
			return fsm.GetCurrentState() == "Hurt";
		}
		
		public virtual void SetBoost( string boostName )
		{
			boostList.Add(boostName);
		}

		public virtual List<string> GetBoostList()
		{
			return boostList;
		}

		public virtual void LoadBoosts()
		{
			foreach( string boost in boostList )
			{
				AddEffect(boost);
			}
		}
		
		public virtual void ClearBoosts()
		{
			boostList.Clear();
		}

		public bool IsHPDepleted()
		{
			// A robot without Hitpoints counts as depleted.
			if ( hp == null )
			{
				return true;
			}

			return ( hp.GetHP() <= 0 );
		}

		protected bool IsAttackInProgress()
		{
			// Fetches the state lazily. The method returns false when there is no manager or no
			// robot state.
			if( gameState == null && GetGameStateMgr() != null )
			{
				gameState = (GSRobot)GetGameStateMgr().GetGameState("robot");
			}
			
			if( gameState != null )
			{
				return gameState.IsAttackInProgress();
			}
			return false;
		}

		private void CheckHPDepleted()
		{
			if ( hpDepDone )
			{
				return;
			}

			if (IsHPDepleted())
			{
				hpDepDone = true;
				// Dying is entered before the opponent celebrates, and the latch above keeps this
				// from running again.
				fsm.SetState("Dying", true);

				// tell the target it won, win pose
				RobotFighter robotTarget = goTarget.GetComponent<RobotFighter>();
				if ( robotTarget != null )
				{
					robotTarget.StartCelebrate();
				}

				// Post notify that player killed kaiju!
				// or that kaiju killed player...
				NotifyMgr notifyMgr = GetNotifyMgr();
				if ( notifyMgr == null )
				{
					return;
				}

				Hashtable notifyData = new Hashtable();
				// The notification names the winner. The player dying posts KaijuWin with the
				// opponent's name, and the kaiju dying posts PlayerWin with its own name, so
				// "kaiju" holds the kaiju's name in both cases.
				if ( isPlayer )
				{
					notifyData.Add( "kaiju", goTarget.name );
					notifyMgr.PostNotify( NotifyType.RobotKaijuWin, this, notifyData );
				}
				else
				{
					notifyData.Add( "kaiju", gameObject.name );
					notifyMgr.PostNotify( NotifyType.RobotPlayerWin, this, notifyData );
				}
			}
		}
		
		private void UpdateAnimation()
		{
			// For example, PlayAnimationSet({"A","B"}) gives ["", "A", "B"]. The first Idle frame
			// drops "" and starts A. The next time Idle is seen, A is dropped and B starts. After
			// that, B is dropped and the queue is empty.
			if ( Util.IsAnimationPlaying( gameObject, "Idle" ) && animList.Count > 0 )
			{
				animList.RemoveAt(0);

				if ( animList.Count > 0 )
				{
					Util.SetAnimation( gameObject, animList[0] );
				}
			}
		}
		
		protected void UpdateCooldown(float time)
		{
			// Attacks are clickable only in Idle, before death, and while no RobotAttackBehaviour
			// component is attached.
			bool enableAttack = ( fsm.GetCurrentState() == "Idle" && !hpDepDone );
			if( enableAttack )
			{
				RobotAttackBehaviour rcomp = GetComponent<RobotAttackBehaviour>();
				if( rcomp != null )
				{
					enableAttack = false;
				}
			}
			
			// Attack slots are numbered from 1 in the notification.
			int index = 1;
			NotifyMgr notifyMgr = GetNotifyMgr();			
			foreach(RobotAttack ra in attackList)
			{				
				// Update cooldown
				ra.Update( time );
				
				Hashtable notifyData = new Hashtable();
				notifyData.Add("index", index);
				notifyData.Add("percent", ra.cooldown.GetInvProgress());
				notifyData.Add("team", (isPlayer)?0:1);
				notifyData.Add("canclick", (enableAttack)?1:0);
				notifyData.Add("isattacking", (ra.IsActive())?1:0 );
				notifyData.Add("icon", ra.GetIcon());
				
				// The manager is used here without a null check.
				notifyMgr.PostNotify(NotifyType.RobotCooldownUpdate, this, notifyData);
				
				++index;
			}			
		}
		
		private void UpdateEOT()
		{
			// Every effect's duration goes down by the frame time. Only effects without
			// disableOnHit are removed by time; the others stay until RemoveEOTOnHit or
			// RemoveAllEOT removes them.
			foreach( InfoEffectOverTime eot in eotList )
			{
				eot.duration -= Time.deltaTime;
			}
			
			for( int i = 0; i < eotList.Count; ++i )
			{
				if( eotList[i].duration <= 0 && eotList[i].disableOnHit == false)
				{
					// Disable the game object
					GameObject obj = Util.Find(gameObject, eotList[i].gameObjectName);
					if( obj != null )
					{
						obj.SetActive(false);
					}
					
					// Remove the effect
					eotList.RemoveAt(i);
					i=0;
				}
			}
		}
		
		protected virtual void UpdateAI()
		{	
		}

		public void RemoveEOT( string name )
		{
			int count = 0;
			foreach( InfoEffectOverTime eot in eotList )
			{			
				// The name is matched ignoring case, and only the first match is removed. The
				// break is required because changing the list inside foreach would throw on the
				// next step.
				if( string.Compare(eot.name, name, true) == 0 )
				{
					GameObject obj = Util.Find(gameObject, eotList[count].gameObjectName);
					if( obj != null )
					{
						obj.SetActive(false);
					}
					
					eotList.RemoveAt(count);
					break;
				}				
				
				++count;
			}	
		}

		public List<InfoEffectOverTime> RemoveEOTOnHit()
		{
			// Collects what was removed so OnAttackDone can report shield effects.
			List<InfoEffectOverTime> result = new List<InfoEffectOverTime>();

			bool done = false;
			while ( !done )
			{
				done = true;
				for ( int i = 0; i < eotList.Count; ++i )
				{
					InfoEffectOverTime eot = eotList[i];
					if ( eot == null )
					{
						continue;
					}

					if ( eot.disableOnHit == false )
					{
						continue;
					}

					GameObject obj = Util.Find( gameObject, eot.gameObjectName );
					if ( obj != null )
					{
						obj.SetActive( false );
					}

					result.Add( eotList[i] );
					eotList.RemoveAt( i );
					done = false;
					// Leaving the for loop after each removal means indices never go stale. The
					// while loop keeps scanning until a full pass removes nothing. Null entries
					// are skipped and kept.
					break; // restart for loop
				}
			}

			return result;
		}

		public void RemoveAllEOT()
		{
			foreach ( InfoEffectOverTime eot in eotList )
			{
				GameObject obj = Util.Find( gameObject, eot.gameObjectName );
				if ( obj != null )
				{
					obj.SetActive( false );
				}
			}
			// Each effect's object is hidden first, then the list is emptied.
			eotList.Clear();
		}

		public int GetAttackCount()
		{
			return attackList.Count;
		}
				
		public void PlayAnimationSet( string[] names )
		{
			animList.Clear();
			// The empty placeholder stands for the animation already running; UpdateAnimation
			// drops it first.
			animList.Add( string.Empty );
			
			foreach ( string name in names )
			{
				animList.Add( name );
			}
		}

		public float GetMultHealth()
		{
			float add = 0.0f;
			foreach ( InfoEffectOverTime eot in eotList )
			{
				// Additive: effects of 0.2 and 0.3 give 1.5, and an empty list gives 1.
				add += eot.multHealth;
			}

			return ( 1f + add );
		}
	
		public float GetMultDamage()
		{
			float mult = 1f;
			foreach ( InfoEffectOverTime eot in eotList )
			{
				// Multiplicative: 0.5 and 0.8 give 0.4. OnDoDamage applies this to incoming
				// damage.
				mult *= eot.multDamage;
			}

			return mult;
		}
		
		public float GetAddDamage()
		{
			float add = 0f;
			foreach( InfoEffectOverTime eot in eotList )
			{
				add += eot.addDamage;
			}

			return add;
		}
		
		public virtual float GetMultDamageAttack()
		{			
			float add = 0f;
			foreach( InfoEffectOverTime eot in eotList)
			{
				// Additive like GetMultHealth: effects of 0.25 and 0.25 give 1.5.
				add += eot.multDamageAttack;
			}

			return ( 1f + add );
		}

		public float GetAddHeal()
		{
			float add = 0f;
			foreach(InfoEffectOverTime eot in eotList )
			{
				add += eot.addHeal;
			}

			return add;
		}
		
		public float GetMultCDSpeed()
		{
			float mult = 1f;
			foreach( InfoEffectOverTime eot in eotList )
			{
				mult *= eot.multCDSpeed;
			}

			// Returns the reciprocal of the product: effects of 0.5 and 0.5 give 0.25, so
			// cooldowns advance by 4 times the frame time in Idle and Attack. An empty list gives
			// 1.
			return (1f/mult);
		}
		
		public Vector3 GetResetPos()
		{
			return resetPos;
		}
			
		public void HUDTextDamage( int damage, GameObject target )
		{
			Hashtable notifyData = new Hashtable();

			// The name is the target's side: this robot's own side when it is the target,
			// otherwise the opposite side. Heal values arrive positive and damage negative.
			if ( target == gameObject )
			{
				notifyData.Add( "name", ( isPlayer ? "Player" : "Kaiju" ) );
				notifyData.Add( "damage", damage );
			}
			else
			{
				notifyData.Add( "name", ( isPlayer ? "Kaiju" : "Player" ) );
				notifyData.Add( "damage", damage );
			}

			// GetNotifyMgr is used here without a null check.
			GetNotifyMgr().PostNotify(NotifyType.RobotHUDTextMsg, this, notifyData );
		}

		public void HUDTextMessage( string message, GameObject target )
		{
			Hashtable notifyData = new Hashtable();

			if ( target == gameObject )
			{
				notifyData.Add( "name", ( isPlayer ? "Player" : "Kaiju" ) );
				notifyData.Add( "message", message );
			}
			else
			{
				notifyData.Add( "name", ( isPlayer ? "Kaiju" : "Player" ) );
				notifyData.Add("message", message );
			}

			GetNotifyMgr().PostNotify(NotifyType.RobotHUDTextMsg, this, notifyData );
		}

		public void StartDeathExplosion()
		{
			StartCoroutine( DeathExplosion() );
		}

		public void CreateExplosion( Vector3 pos )
		{
			// A child named "Explosion" serves as a template. Each clone is activated and parented
			// to the robot, and z is forced to -3 whatever pos held.
			GameObject obj = Util.Find( gameObject, "Explosion" );
			if ( obj != null )
			{
				GameObject objClone = (GameObject)Instantiate(obj);
				objClone.SetActive(true);
				objClone.transform.parent = transform;

				pos.z = -3f;
				objClone.transform.position = pos;
			}
		}
		
		private IEnumerator DeathExplosion()
		{
			// Explosions land at random x and y within the 2D bounds of the "Parts" child, one
			// every 0.2 seconds.
			Bounds bounds = Util.GetBounds2D( Util.Find( gameObject, "Parts" ) );

			int count = (int)(deathExplosionTime / 0.2f);
			for ( int i = 0; i < count; ++i )
			{
				Vector3 pos = new Vector3();
				pos.x = UnityEngine.Random.Range( bounds.min.x, bounds.max.x );
				pos.y = UnityEngine.Random.Range( bounds.min.y, bounds.max.y );

				CreateExplosion( pos );
				yield return new WaitForSeconds( 0.2f );
			}

			yield return null;
		}
		
		public void StartCelebrate()
		{
			fsm.SetState( "Celebrate", true );
		}

		public void OnFighterHit( Notify n )
		{
			if ( n == null || n.data == null )
			{
				return;
			}

			// Both the attacker ("gameobject") and the "target" entries must be present.
			if ( !n.data.ContainsKey( "target" ) || !n.data.ContainsKey( "gameobject" ) )
			{
				return;
			}

			// Don't bother attacking ourselves
			GameObject obj = (GameObject)n.data["gameobject"];
			if ( obj == gameObject )
			{
				return;
			}

			// Not on this robot, leave
			GameObject target = (GameObject)n.data["target"];
			if ( target != gameObject )
			{
				return;
			}

			fsm.SetState("Hurt", false);
		}
		
		public void OnDoDamage( Notify n )
		{
			if ( n == null || n.data == null )
			{
				return;
			}

			if ( !n.data.ContainsKey( "target" ) )
			{
				return;
			}

			// Get damage and heal
			int heal = 0;
			int damage = 0;
			InfoRobotAttack info = null;

			if(n.data.ContainsKey("heal"))
			{
				heal = (int)n.data["heal"];	
			}

			if(n.data.ContainsKey("damage"))
			{
				damage = (int)n.data["damage"];
			}				
			
			if( n.data.ContainsKey("info") )
			{
				info = (InfoRobotAttack)n.data["info"];
			}
			
			// No heal no damage, leave
			if ( heal == 0 && damage == 0 )
			{
				return;
			}

			// Not on this robot
			GameObject target = (GameObject)n.data["target"];
			if ( target != gameObject )
			{
				return;
			}			

			// Play hurt animation when robot recieves damage
			GameObject obj = (GameObject)n.data["gameobject"];
			// A missing "gameobject" key reads as null from a Hashtable, so in that case Hurt is
			// not set.
			if ( obj == gameObject )
			{
				fsm.SetState( "Hurt", false );
			}

			if ( hp == null )
			{
				return;
			}
			
			float multHealth		= 1f;
			int adjHeal = (int)(heal*multHealth);

			// Example: 15 damage with one 0.5 effect gives 7.5, which the int cast truncates to 7.
			float multDamage		= GetMultDamage();		// effect gives extra damage		
			int adjDamage = (int)(damage*multDamage);
		
			Util.Log("Damage=" + adjDamage + ", Heal=" + adjHeal);

			// If damaged was reduced, let player know there are buffs increasing it
			if ( multDamage < 1f && adjDamage > 0 && !reducedDamageTextDone )
			{
				HUDTextMessage(Util.GetLoc("UIRobot/Reduced_Damage"), target); 
				reducedDamageTextDone = true;
			}

			// Show damage and heal
			if(adjHeal > 0)
			{
				HUDTextDamage(adjHeal, target);
			}

			if(adjDamage > 0)
			{
				HUDTextDamage(-adjDamage, target);
			}			

			// Apply and heal damage, take it away from HP
			hp.AddHP(adjHeal - adjDamage, true);
			
			// Update damage taken
			damageRecieved += adjDamage;
			
			string attackcountered = string.Empty;
			// Every active attack is interrupted, and the last one found with a behaviour supplies
			// the name. No attacks at all records "miss"; none active records an empty string.
			if( info != null && info.interrupt )
			{
				if ( attackList.Count == 0 )
				{
					attackcountered = "miss";
				}
				else
				{
					foreach(RobotAttack attack in attackList)
					{
						if(attack.IsActive())
						{
							RobotAttackBehaviour comp = attack.GetBehaviour();
							if( comp != null )
							{
								attackcountered = comp.infoAttack.name;
							}
							
							// Stop the behaviour and return the hold to the pool
							attack.Interrupt();
						}
					}
				}

				// Analytics is sent only when this robot is the kaiju. The event name is "robot.",
				// the kaiju name or "tutorial", then the interrupting attack's name.
				if ( !isPlayer )
				{
					Analytics.EventDataBegin();
					Analytics.EventSetName( "robot." + GetPlayerTargetName() + "." + info.name );
					Analytics.EventAddData("attackcountered", attackcountered);	
					Analytics.EventDataEnd();						
				}
			}						
		}
		
		
		public void OnAddEffect( Notify n )
		{
			if ( n == null || n.data == null )
			{
				return;
			}

			if ( !n.data.ContainsKey( "target" ) )
			{
				return;
			}

			if ( !n.data.ContainsKey( "effectname" ) )
			{
				return;
			}

			// Not on this robot
			GameObject target = (GameObject)n.data["target"];
			if ( target != gameObject )
			{
				return;
			}

			// The entry is cast to string; any other type would throw.
			AddEffect( (string)n.data["effectname"] );
		}

		// Goal of AddEffect is to create a name/value pair 
		// that we can see upon viewing and influence a 
		// robot's performace.   
		public InfoEffectOverTime AddEffect( string effectName )
		{
			// Grab the eot info
			DataRobotMode mode = GameMgr.Instance.GetDataRobotMode();
			if( mode == null )
			{
				return null;
			}

			InfoEffectOverTime infoEOT = mode.GetEOT( effectName );
			if( infoEOT == null )
			{
				return null;
			}
			
			// Update duration if this effect already exists
			foreach( InfoEffectOverTime eot in eotList )
			{
				if( eot.name == infoEOT.name )
				{
					eot.duration = infoEOT.duration;
					return null;
				}
			}
			
			// New effect, add it to the list
			eotList.Add( new InfoEffectOverTime(infoEOT) );
			Util.Log("add effect " + infoEOT.name + " to " + gameObject.name);

			// Enable any game objects associated with this effect
			GameObject eotObj = Util.Find(gameObject, infoEOT.gameObjectName);
			if( eotObj != null )
			{
				eotObj.SetActive(true);
			}
			
			return infoEOT;
		}

		public void OnShowTargets( Notify n )
		{
			if ( n == null || n.data == null )
			{
				return;
			}

			if ( !n.data.ContainsKey( "gameobject" ) )
			{
				return;
			}

			if ( !n.data.ContainsKey("targetcount"))
			{
				return;
			}

			GameObject obj = (GameObject)n.data["gameobject"];
			// The count is cast before the ownership check, so a non-int value throws even for
			// other robots.
			int targetCount = (int)n.data["targetcount"];
			
			if ( obj != gameObject )
			{
				return;
			}

			// Show targets
			TargetCircleSet tcs = gameObject.GetComponentInChildren<TargetCircleSet>();
			if( tcs == null )
			{
				Debug.LogWarning("TargetCircleSet component not found");
				return;
			}
			
			if(isPlayer)
			{
				// The player side calls GetTargets and the other side calls ShowTargets, both with
				// the same count.
				tcs.GetTargets( targetCount );
			}
			else
			{
				tcs.ShowTargets( targetCount );
			}
		}	
		
		public GameObject GetRandomTarget()
		{
			TargetCircleSet tcs = gameObject.GetComponentInChildren<TargetCircleSet>();
			if( tcs == null )
			{
				Debug.LogWarning( "TargetCircleSet component not found" );
				return null;
			}
			
			return tcs.GetRandomTarget();
		}

		// Robot starts attack
		public virtual void OnAttackStart( Notify n )
		{
			if ( n == null || n.data == null )
			{
				return;
			}

			if ( !n.data.ContainsKey( "gameobject" ) )
			{
				return;
			}

			GameObject obj = (GameObject)n.data["gameobject"];
			// If this robot started the attack, it enters Attack. If it is the attack's target, it
			// starts tracking damage for that attack.
			if ( obj == gameObject )
			{
				Util.Log( GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + gameObject.name );
				fsm.SetState("Attack", false);
			}
			else
			{
				GameObject attackTarget = null;
				if ( n.data.ContainsKey( "target" ))
				{
					attackTarget = (GameObject)n.data["target"];
				}
				
				if ( attackTarget == gameObject )
				{
					isTargetted = true;
					damageRecieved = 0;
				}
			}
		}

		// Robot completes attack
		public virtual void OnAttackDone( Notify n )
		{
			if ( n == null || n.data == null )
			{
				return;
			}

			if ( !n.data.ContainsKey( "gameobject" ) )
			{
				return;
			}

			// This runs for every finished attack, whoever attacked: the animator speed and the
			// once-per-attack message flag are reset.
			Animator animator = GetComponent<Animator>();
			if( animator != null )
			{
				animator.speed = 1f;
			}
			reducedDamageTextDone = false;

			GameObject obj = (GameObject)n.data["gameobject"];
			if ( obj == gameObject )
			{
				Util.Log( GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + gameObject.name );
				Util.Log( "OnAttackDone SetState Idle" );
				fsm.SetState("Idle", false);
			}
			else
			{
				GameObject attackTarget= null;
				if ( n.data.ContainsKey( "target" ))
				{
					attackTarget = (GameObject)n.data["target"];
				}
				
				if (attackTarget == gameObject )
				{
					List<InfoEffectOverTime> lstRemoved = new List<InfoEffectOverTime>();
					// Effects that break on hit are removed only if damage actually landed during
					// this attack.
					if ( damageRecieved > 0 )
					{
						lstRemoved = RemoveEOTOnHit();
					}

					// Attack performed on player that halved damage
					if ( isPlayer )
					{
						// Was there a shield type eot that was removed 
						InfoRobotAttack attack = new InfoRobotAttack();
						foreach ( InfoEffectOverTime eot in lstRemoved )
						{
							// Each removed "EffectShield1" on the player posts an event, which
							// includes the attack's name when "info" is present.
							if ( eot.name == "EffectShield1" )
							{
								Analytics.EventDataBegin();
								Analytics.EventSetName( "robot." + GetPlayerTargetName() + ".Shield1" );	
								if ( n.data.ContainsKey( "info" ) )
								{
									attack = (InfoRobotAttack)n.data["info"];
									Analytics.EventAddData("attackhalved", attack.name);
								}
								Analytics.EventDataEnd();
							}
						}
					}

					isTargetted = false;
					damageRecieved = 0;
				}
			}
		}

		public string GetPlayerTargetName()
		{
			// Returns an empty string when there is no manager or no kaiju. In a tutorial,
			// "tutorial" replaces the kaiju name.
			if ( GetGameStateMgr() == null )
			{
				return string.Empty;
			}

			// Player vs AI, or Player vs Player
			if ( gameState == null )
			{
				gameState = (GSRobot)GetGameStateMgr().GetGameState("robot");
			}

			GameObject kaiju = gameState.GetGOKaiju();
			if ( kaiju == null )
			{
				return string.Empty;
			}

			string name = kaiju.name;
			if ( gameState.IsTutorial() )
			{
				name = "tutorial";
			}

			return name;
		}

		public virtual void OnStartFight( Notify n )
		{
			// The fight starting moves the robot to Idle, which enables clicking attacks and
			// ticking cooldowns.
			fsm.SetState("Idle", false);
		}

		public virtual void OnStopFight( Notify n )
		{
			fsm.SetState("Stop", false);
		}
		
		//---------
		// FSM
		//---------
		protected virtual void StopEnter()
		{
		}
				
		protected virtual void StopUpdate()
		{
			// Zero elapsed time keeps cooldowns frozen while still posting their state to the HUD.
			UpdateCooldown(0.0f);
		}
		
		protected virtual void StopExit()
		{
		}
		
			
		protected virtual void IdleEnter()
		{	
			Util.Log( GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + gameObject.name );
			Util.SetAnimation(gameObject, "Idle");
			if ( GetNotifyMgr() != null )
			{
				if ( isPlayer )
				{
					GetNotifyMgr().PostNotify( NotifyType.RobotPlayerIdle, this );
				}
				else
				{
					GetNotifyMgr().PostNotify( NotifyType.RobotKaijuIdle, this );
				}
			}
		}
		
		protected virtual void IdleUpdate()
		{
			// Cooldowns advance faster or slower according to the effect speed factor.
			UpdateCooldown(Time.deltaTime*GetMultCDSpeed());
			UpdateEOT();
			UpdateAI();						
		}
		
		protected virtual void IdleExit()
		{
		}
		
		protected virtual void AttackEnter()
		{
		}
		
				
		protected virtual void AttackUpdate()
		{
			// Cooldowns and effects keep running during the robot's own attack.
			UpdateCooldown(Time.deltaTime*GetMultCDSpeed());
			UpdateEOT();

			CheckHPDepleted();
		}
		
		protected virtual void AttackExit()
		{
		}
		
		
		protected virtual void HurtEnter()
		{	
			Util.Log( GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + gameObject.name );

			AnimatorHelper helper = gameObject.GetComponent<AnimatorHelper>();
			if ( helper != null )
			{
				// prevAnim is updated only when an AnimatorHelper exists; otherwise it keeps its
				// earlier value.
				prevAnim = helper.GetCurrentAnimation();
			}
			prevState = fsm.GetPreviousState();
			
			Util.SetAnimation(gameObject, "Hurt");

			if ( GetAudioMgr() != null && clipHurt != null )
			{
				GetAudioMgr().PlaySFX(clipHurt);
			}
		}
				
		protected virtual void HurtUpdate()
		{			
			// The robot leaves Hurt once the Hurt animation has stopped and layer 0 is not in a
			// transition, restoring the saved animation and state.
			if(Util.IsAnimationPlaying(gameObject, "Hurt")==false && animator != null)
			{
				if(animator.IsInTransition(0) == false)
				{
					Util.Log("Set to prev state: " + prevState);
					Util.SetAnimation(gameObject, prevAnim);
					fsm.SetState(prevState, false);
				}
			}
		}
		
		protected virtual void HurtExit()
		{
		}


		protected virtual void DyingEnter()
		{
			// Delete all the attacks so we don't get any info from the
			// child clones after we have died
			RobotAttackBehaviour[] comps = gameObject.GetComponents<RobotAttackBehaviour>();
			foreach(RobotAttackBehaviour comp in comps)
			{
				Destroy(comp);
			}
			
			// Iterating to the reset position
			iTween.Stop(gameObject);
			// A 0.2-second cubic ease back to the position captured in Start.
			Hashtable args = new Hashtable();
			args.Add("easeType", "easeInOutCubic");
			args.Add("time", 0.2f);
			args.Add ("position", resetPos);
			iTween.MoveTo(gameObject, args);
			
			StartDeathExplosion();
			Util.SetAnimation(gameObject, "Death");

			if ( GetAudioMgr() != null && clipDeath != null )
			{
				GetAudioMgr().PlaySFX(clipDeath);
			}
		}
		
		
		protected virtual void DyingUpdate()
		{
		}
		
		protected virtual void DyingExit()
		{
		}

		protected virtual void CelebrateEnter()
		{
			// The win pose and sound, started through StartCelebrate by a robot whose HP ran out.
			Util.SetAnimation(gameObject, "Win");

			if ( GetAudioMgr() != null && clipWin!=null)
			{
				GetAudioMgr().PlaySFX(clipWin);
			}
		}
		
		protected virtual void CelebrateUpdate()
		{			
		}
		
		protected virtual void CelebrateExit()
		{
		}
	}
}
