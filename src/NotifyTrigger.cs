/*
 * Posts the inspector-chosen notification the first time the player's object enters this 2D
 * trigger.
 */
using UnityEngine;

namespace LORVINEX
{
	public class NotifyTrigger : ALTBehaviour
	{
		public NotifyType notify;
		
		bool isTriggered; // used to disable repeated calls
		
		void Start()
		{
			Init();
		}
		
		void Init()
		{
			isTriggered = false;
		}
		
		void OnTriggerEnter2D( Collider2D other )
		{
			if( isTriggered )
				return;
			
			GameObject player = GameMgr.Instance.GetPlayerGO();
			
			if( player == null )
				return;
			
			if( other.gameObject != player )
				return;
			
			NotifyMgr notifyMgr = GetNotifyMgr();
			
			if( notifyMgr == null )
				return;
			
			notifyMgr.PostNotify( notify, this );
			
			// The flag is set only after a successful post, so an entry with no player or no
			// NotifyMgr still leaves the trigger armed.
			isTriggered = true;
		}
	}
}
