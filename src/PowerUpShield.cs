/*
 * Kills living enemies that touch the shield's trigger and reports each kill through the
 * notification manager, with the enemy's object name stored under the key enemyname.
 */
using UnityEngine;
using LORVINEX;
using System.Collections;

namespace LORVINEX{

	//--------------------------------------------------------------
	// Main Methods-
	//--------------------------------------------------------------
	public class PowerUpShield : ALTBehaviour {

		public PowerUpShield(){
		}

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		void OnTriggerEnter2D(Collider2D col){
			
			int layerEnemy = LayerMask.NameToLayer ("Enemy");
			
			// The Unity object test rejects a destroyed game object as well as a null one.
			if(!col.gameObject || col.gameObject.layer != layerEnemy){
				return;
			}
			
			GameObject go = col.gameObject;
			Enemy e = go.GetComponent<Enemy>();
			
			if(e==null){
				return;
			}
			
			// Skipping dead enemies keeps one enemy from being killed and reported twice.
			if(e.IsDead()){
				return;
			}
			
			Hashtable data = new Hashtable ();
			data ["enemyname"] = e.gameObject.name;

			e.OnDeath(true, false);

			if(GetNotifyMgr()!=null){
				GetNotifyMgr().PostNotify(NotifyType.RunShieldKillEnemy, this, data);
			}
		}
	}

}// end of namespace LORVINEX
