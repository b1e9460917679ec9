/*
 * Trigger callback on a child of the player that tests whether a Ground-layer collider was touched
 * while the parent's 2D rigidbody is not moving upward.
 */
using UnityEngine;

public class PlayerClimb : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {

	}
	
	void OnTriggerEnter2D(Collider2D col){
		
		if(col==null || col.gameObject==null){
			return;
		}
		
		int layerGround = LayerMask.NameToLayer ("Ground");
		
		if(col.gameObject.layer != layerGround){
			return;
		}
		
		if(transform.parent==null || transform.parent.gameObject == null){
			return;
		}
		
		
		GameObject playerGo = transform.parent.gameObject;
		
		if(playerGo.rigidbody2D==null){
			return;
		}
		
		// Upward velocity ends the check; only a falling or resting body passes it.
		if(playerGo.rigidbody2D.velocity.y > 0){
			return;
		}
	}
	
	void OnTriggerEnd(Collider2D col){
		
	}
}
