/*
 * Moves an enemy up and down at a fixed vertical speed between minHeight and maxHeight, turning
 * once its world y passes a bound, and leaves horizontal velocity as it is.
 */
using UnityEngine;

namespace LORVINEX
{
	public class EnemyHover : EnemyMovement
	{
		public float speed = 0f;
		public float maxHeight = 0f;
		public float minHeight = 0f;
		
		private bool hoverUp = true;

		// Use this for initialization
		void Start ()
		{
		}

		void OnEnable()
		{
			// The enemy rises first when enabled below maxHeight, so one enabled above it starts
			// by descending.
			hoverUp = transform.position.y < maxHeight;
		}
		
		// Update is called once per frame
		void Update ()
		{
			Vector2 velocity = rigidbody2D.velocity;
			
			if (hoverUp) {
				velocity.y = speed;
				rigidbody2D.velocity = velocity;

				hoverUp = transform.position.y < maxHeight ? true : false;
			}
			else {			
				velocity.y = -speed;
				rigidbody2D.velocity = velocity;

				hoverUp = transform.position.y <= minHeight ? true : false;
			}
		}
	}
}
