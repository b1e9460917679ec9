/*
 * Posts RunHazardKillPlayer when the player touches this hazard, unless the player is shielded or
 * holding the cheat key. It sends one notice per run and is re-armed by RunPlayerStartRun. The
 * listener is added on enable and removed on disable. Trigger and collision callbacks, both Enter
 * and Stay, all go through CheckCollision.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
	public class HazardBlock : ALTBehaviour
	{
		[SerializeField] float vehicleDamage = 2.0f;
		public bool allowGeneratorHide = true;
		bool killNotified;

		void Start ()
		{
		
		}
		
		void OnEnable ()
		{
			NotifyMgr notifyMgr = GetNotifyMgr();
			if (notifyMgr != null)
			{
				notifyMgr.AddListener (NotifyType.RunPlayerStartRun, OnStartRunning);
			}
		}
		
		void OnDisable()
		{
			NotifyMgr notifyMgr = GetNotifyMgr();
			if (notifyMgr != null)
			{
				notifyMgr.RemoveListener (NotifyType.RunPlayerStartRun, OnStartRunning);
			}
		}

		void CheckCollision (Collider2D other)
		{
			// Stay callbacks fire every frame during contact, so this flag limits a run to one
			// kill notice.
			if (killNotified)
				return;
			
			GameObject playerGO = GameMgr.Instance.GetPlayerGO ();
			if (playerGO == null)
				return;

			if (other.gameObject == playerGO)
			{
				RunnerController ctrlr = playerGO.GetComponent<RunnerController> ();
				if (ctrlr == null)
					return;

				// The flag stays unset here, so if the shield ends while the player is still in
				// contact, a later Stay callback can still kill.
				if (ctrlr.IsShielded () || ctrlr.IsCheatKeyHeld ())
					return;

				NotifyMgr notifyMgr = GetNotifyMgr();
				if (notifyMgr != null)
				{
					Hashtable param = new Hashtable();
					param.Add ("name", gameObject.name);
					param.Add ("gameobject", gameObject);
					param.Add ("vehicledamage", vehicleDamage);
					notifyMgr.PostNotify (NotifyType.RunHazardKillPlayer, this, param);
					// The flag is set only after a notice is actually posted.
					killNotified = true;
				}
			}
		}

		void OnTriggerEnter2D (Collider2D other)
		{
			CheckCollision (other);				
		}

		void OnTriggerStay2D (Collider2D other)
		{
			CheckCollision (other);					
		}

		void OnCollisionEnter2D (Collision2D other)
		{
			CheckCollision (other.collider);
		}

		void OnCollisionStay2D (Collision2D other)
		{
			CheckCollision (other.collider);
		}

		void OnStartRunning (Notify n)
		{
			Util.Log ("OnStartRunning");
			killNotified = false;
		}
	}
}
