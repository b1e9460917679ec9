/*
 * Posts RunEndReached when a collider whose shared physics material is named "Player" enters the
 * trigger.
 */
using UnityEngine;

namespace LORVINEX
{
	public class EndTrigger : ALTBehaviour
	{
		void OnTriggerEnter2D(Collider2D col)
		{
			if (!col || !col.sharedMaterial) return;
			
			string mat = col.sharedMaterial.name;
			if (mat != "Player") return;
			
			GetNotifyMgr().PostNotify(NotifyType.RunEndReached, this);
		}
	}
}
