/*
 * Tracks the current runner's travel distance and, while active with spawning enabled, tries a
 * spawn each time the runner has covered spawnInterval meters since the last recorded distance.
 * Notifications drive its activity. RunPlayerStartRun calls Init, which fetches the GSRun state
 * and runner and resets the distances. PowerUpCollect activates the spawner and PowerUpExpired
 * deactivates it, each only while the runner is on the Ground plane. RunTogglePlane and disabling
 * the component also deactivate it.
 */
using UnityEngine;
using SWS;

namespace LORVINEX
{
	public class PowerupEnemySpawner : ALTBehaviour
	{
		const float SPAWNER_HEIGHT = 14.0f; // arbitrary, off screen, up high
		
		RunnerController currentRunner;
		
		// to do the spawning
		[Tooltip( "if false, will not spawn stuff" )]
		public bool isSpawning = true;
		
		[Tooltip( "if spawnInterval is reached, and it's not possible to spawn it there (pit, hazard, another minion), setting this to true will aggressively try to spawn a minion every meter after, until it is able to." )]
		public bool isGreedySpawn = true;
		
		[Tooltip( "front distance" )]
		public float distanceFromSentai = 14.0f;
		
		[Tooltip( "will attempt to spawn something every x meters" )]
		public int spawnInterval = 5;
		
		bool isActive;
		bool hasInitialized;
		bool didSpawn;
		
		Vector2 spawnPosition = new Vector2();
		GSRun runState;
		
		int currDist;
		int lastRecordedDist;
			
		// Use this for initialization
		void Start()
		{
		
		}
		
		// Update is called once per frame
		void Update()
		{	
			if( !isActive || !isSpawning )
				return;
			
			UpdatePosition();
			
			currDist = currentRunner.GetTotalTravelDistance();
			
			// With spawnInterval 5 and last distance 10, reaching 15 triggers an attempt.
			if( currDist - lastRecordedDist >= spawnInterval )
			{
				didSpawn = SpawnEnemy();
				
				if( !didSpawn )
				{
					Util.LogDebug( "Failed to spawn new enemy" );
				}
				
				// In greedy mode a failed attempt leaves lastRecordedDist at 10, so every later
				// frame at 15 or more retries. Otherwise it records 15 and waits until 20.
				if( didSpawn || !isGreedySpawn )
				{
					lastRecordedDist = currDist;
				}
			}
		}
		
		void OnEnable()
		{
			AddListeners();
		}
		
		void OnDisable()
		{
			RemoveListeners();
			isActive = false;
		}
		
		void Init()
		{
			spawnPosition = new Vector2();
			
			if( runState == null )
				runState = GetGameStateMgr().GetCurrentState() as GSRun;
			
			// If the current state is not a GSRun, Init stops here: hasInitialized stays false and
			// the distances are not reset.
			if( runState == null )
				return;
			
			currentRunner = runState.GetCurrentRunner();
			
			currDist = 0;
			lastRecordedDist = 0;
			
			// Init leaves the spawner inactive; only a power-up collected on the ground starts it.
			isActive = false;
			hasInitialized = true;
		}
		
		void UpdatePosition()
		{
		}
		
		void AddListeners()
		{
			GetNotifyMgr().AddListener( NotifyType.RunPlayerStartRun,      OnStartRun );
			GetNotifyMgr().AddListener( NotifyType.PowerUpCollect,         OnPowerupCollect );
			GetNotifyMgr().AddListener( NotifyType.PowerUpExpired,         OnPowerupExpired );
			GetNotifyMgr().AddListener( NotifyType.RunTogglePlane,         OnTogglePlane );
		}
		
		void RemoveListeners()
		{
			GetNotifyMgr().RemoveListener( NotifyType.RunPlayerStartRun,   OnStartRun );
			GetNotifyMgr().RemoveListener( NotifyType.PowerUpCollect,      OnPowerupCollect );
			GetNotifyMgr().RemoveListener( NotifyType.PowerUpExpired,      OnPowerupExpired );
			GetNotifyMgr().RemoveListener( NotifyType.RunTogglePlane,      OnTogglePlane );
		}
		
		bool SpawnEnemy()
		{
			return true;
		}

		void OnStartRun( Notify n )
		{	
			Init();
		}
		
		void OnPowerupCollect( Notify n )
		{
			// Relies on runState having been set by Init on a prior RunPlayerStartRun.
			if( runState.GetCurrentRunnerPlane() == RunnerPlane.Ground )
				isActive = true;
		}
		
		void OnPowerupExpired( Notify n )
		{
			if( runState.GetCurrentRunnerPlane() == RunnerPlane.Ground )
				isActive = false;
		}
		
		void OnTogglePlane( Notify n )
		{
			// Any plane change stops spawning until the next ground pickup.
			isActive = false;
		}
	}
}
