/*
 * Posts RunPlayerJumpOverEnemy, carrying the entering object and its name, when a collider whose
 * shared physics material is named EnemyJumpTrigger enters this trigger.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
	public class PlayerJumpTrigger : ALTBehaviour
	{
		void OnTriggerEnter2D( Collider2D col )
		{
			if( col == null )
				return;
			
			// Colliders without a shared material are skipped before the name check.
			if( col.sharedMaterial == null )
				return;
			
			NotifyMgr notifyMgr = GetNotifyMgr();
			
			if( notifyMgr == null )
				return;
			
			if( col.sharedMaterial.name == "EnemyJumpTrigger" )
			{
				Hashtable ht = new Hashtable();
				
				ht.Add( "name", col.gameObject.name );
				ht.Add( "gameobject", col.gameObject );
				
				notifyMgr.PostNotify( NotifyType.RunPlayerJumpOverEnemy, this, ht );
			}
		}
		

	}
	
}
