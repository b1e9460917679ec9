/*
 * Removes an object once the main camera has moved more than xDistFromCam units to its right,
 * checking about once a second. After a further 0.1 seconds, it hands the object to the pool
 * manager, or destroys it when no pool manager exists.
 */
using System.Collections;
using UnityEngine;

namespace LORVINEX
{
	public class DeleteObject : ALTBehaviour
	{
		public float xDistFromCam = 10f;

		private float delay = 1f;

		private void Update()
		{
			if (!Camera.main)
			{
				return;
			}
			delay -= Time.deltaTime;
			if (!(delay > 0f))
			{
				Transform camTransform = Camera.main.transform;
				// For example, with the camera at x 25, the object at x 12 and a distance of 10,
				// 25 > 22, so removal starts.
				if (camTransform.position.x > base.transform.position.x + xDistFromCam)
				{
					StartCoroutine(DestroyFromPoolWait(0.1f));
				}
				delay = 1f;
			}
		}

		private IEnumerator DestroyFromPoolWait(float seconds)
		{
			yield return new WaitForSeconds(seconds);
			if (GetPoolMgr() != null)
			{
				GetPoolMgr().Destroy(base.gameObject);
			}
			else
			{
				Object.Destroy(base.gameObject, 0.001f);
			}
		}
	}
}
