/*
 * Handles a pickup touched by an object tagged "Player". It plays the "Get" animation and sound,
 * posts RunCollectItem with the name minus "(Clone)", and destroys the pickup once the collect
 * delay is ready. Items whose preference flag is already set are destroyed before they can be
 * collected.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
	public class ItemCollect : ALTBehaviour
	{
		public InfoClip clipCollect;
		public string prefNameDisable;
		
		bool isCollected;
		Counter collectDelay = new Counter( 1.0f );
		
		void Collect()
		{
			Util.Log(GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);
			Util.SetAnimation (gameObject, "Get");
			// Restarts the delay that Update advances only while isCollected is true.
			collectDelay.Reset();
			
			if (clipCollect != null && clipCollect.clip != null && GetAudioMgr() != null)
			{
				GetAudioMgr().PlaySFX( clipCollect.clip, clipCollect.volume );
			}

			// trim name of "(Clone)"
			string name = this.name;
			name = name.Replace ("(Clone)", string.Empty);
			Hashtable param = new Hashtable();
			param.Add ("name", name);
			param.Add ("gameobject", gameObject);
			GetNotifyMgr().PostNotify( NotifyType.RunCollectItem, this, param);
		}
		
		void Update()
		{
			// The ready check comes first, so the pickup is destroyed on the frame the delay
			// reports ready.
			if( collectDelay.IsReady() )
			{
				collectDelay.Reset();
				Destroy( gameObject );
			}
			else if( isCollected )
			{
				collectDelay.Update(Time.deltaTime);
			}
			else
			{
				// Uncollected items are destroyed as soon as the named preference reads true.
				if (!string.IsNullOrEmpty (prefNameDisable) && 
					GameMgr.GetUDM().GetBool(prefNameDisable, false) && 
					!isCollected)
				{
					Destroy( gameObject );
				}
			}
		}		

		void OnTriggerEnter2D (Collider2D col)
		{
			if( isCollected )
				return;
			
			if( col == null || col.gameObject == null )
				return;
			
			if( col.gameObject.tag != "Player" )
				return;
						
			Collect();
			// Set after Collect, which blocks repeated triggers during the delay.
			isCollected = true;
		}
	}
}
