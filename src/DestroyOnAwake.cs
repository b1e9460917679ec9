/*
 * Destroys its own GameObject as soon as Start runs on the object's first active frame.
 */
using UnityEngine;

namespace LORVINEX
{
	public class DestroyOnAwake : ALTBehaviour
	{
		private void Start()
		{
			Object.Destroy(base.gameObject);
		}
	}
}
