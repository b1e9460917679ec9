/*
 * At the end of a run, posts RunEndReached once per enable when the portal touches the run ground,
 * and destroys any Enemy it touches.
 */
using UnityEngine;

namespace LORVINEX
{
	public class KaijuPortal : ALTBehaviour
	{
		bool hasEntered;

		void OnEnable ()
		{
			hasEntered = false;
		}

		void OnTriggerEnter2D (Collider2D other)
		{
			if (hasEntered)
				return;

			GameObject go = other.gameObject;

			// collide with run ground
			if (go.GetComponent<RunnerGround> () != null)
			{
				// Set before posting so that later ground contacts are ignored.
				hasEntered = true;
				GetNotifyMgr().PostNotify( NotifyType.RunEndReached, this );
			}
			
			// collide with enemy
			else if (go.GetComponent<Enemy> () != null)
			{
				Destroy (go);
			}
		}
	}
}
