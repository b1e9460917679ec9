/*
 * Moves its own object in x and y by a share of the main camera's movement, giving a parallax
 * layer. Start caches the main camera and its position. LateUpdate compares the camera's current
 * position with the stored one, and on any change OnCameraMoved shifts the object and stores the
 * new position.
 */
using UnityEngine;
using LORVINEX;

namespace LORVINEX{
	//--------------------------------------------------------------
	// Main Methods-
	//--------------------------------------------------------------
	public class ParallaxScroll : ALTBehaviour{

		//--------------------------------------------------------------
		// Member Properties-
		//--------------------------------------------------------------
		private Transform cam;
		/// <summary>
		/// Fraction of the camera's movement removed before the object is shifted: 0 makes the
		/// object follow the camera fully, and 1 leaves it fixed in the world.
		/// </summary>
		public float moveScale;
		public bool fixedX;
		public bool fixedY;

		private Vector3 camPosPrev;
		private Vector3 camPos;

		//--------------------------------------------------------------
		// Main Methods-
		//--------------------------------------------------------------
		void Start () {
			Init();
		}
		
		/// <summary>
		/// Called only from Start, so if there is no main camera at that point, cam stays null and
		/// LateUpdate does nothing for the life of the object.
		/// </summary>
		private void Init(){

			if (Camera.main!=null){
				cam = Camera.main.transform;
				camPosPrev = cam.position;
			}
		}

		private void LateUpdate(){

			if(cam==null){
				return;
			}

			camPos = cam.position;

			// Move the background
			if(camPosPrev!=camPos){
				OnCameraMoved();
			}
		}

		private void OnEnable(){
		}

		private void OnDisable(){
		}

		//--------------------------------------------------------------
		// Custom Methods-
		//--------------------------------------------------------------
		private void OnCameraMoved(){

			if(cam==null){
				return;
			}

			Vector3 camVel = camPos - camPosPrev;
			// Keeps (1 - moveScale) of the camera's step; for example, a 0.4 step in x with
			// moveScale 0.25 becomes 0.4 - 0.1 = 0.3.
			camVel -= (camVel * moveScale); // since camera is chasing the player..

			float epsilon = -0.01f;
			float epsilon2 = 0.01f; 
			if(epsilon<camVel.x && camVel.x<epsilon2 &&
			   epsilon<camVel.y && camVel.y<epsilon2 &&
			   epsilon<camVel.z && camVel.z<epsilon2)
			{
				// changes too small, do not update...
			}else{
				Vector3 pos = transform.position;

				pos.x += camVel.x;
				pos.y += camVel.y;

				transform.position = pos;
			}
			
			// Advances even when the step was skipped, so moves under 0.01 per axis in a single
			// frame are dropped rather than added up; z is never applied to the object.
			camPosPrev = camPos;	
		}
	}

}
