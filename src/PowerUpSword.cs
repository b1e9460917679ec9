/*
 * Kills enemies that enter the sword's trigger, records the death under the label Sword, plays the
 * object's own audio clip through the audio manager and posts a sword-kill notification.
 */
using UnityEngine;
using LORVINEX;

namespace LORVINEX{
	//--------------------------------------------------------------
	// Main Methods-
	//--------------------------------------------------------------
	public class PowerUpSword : ALTBehaviour {

		public PowerUpSword(){
		}
		
		void OnTriggerEnter2D(Collider2D col){
			
			int layerEnemy = LayerMask.NameToLayer ("Enemy");
			
			if(col.gameObject.layer != layerEnemy){
				return;
			}
			
			GameObject go = col.gameObject;
			Enemy e = go.GetComponent<Enemy>();
			
			if(e){
				e.OnDeath(true, false);
				Enemy.TrackDeath(go.name, "Sword");
			}
			
			// The sound and the notification follow any Enemy-layer contact, even when no Enemy
			// component was found.
			if(GetAudioMgr()!=null && audio!=null && audio.clip!=null){
				GetAudioMgr().PlaySFX(audio.clip, audio.volume);
			}

			NotifyMgr _nMgr = GetNotifyMgr();
			
			if(_nMgr!=null){
				_nMgr.PostNotify(NotifyType.RunSwordKillEnemy, this);
			}
		}
	}

}
