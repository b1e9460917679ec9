/*
 * A movement component that Enemy turns on and off; IsMoving is true unless a subclass overrides
 * it, and playRunAnimation lets Enemy start the Run animation.
 */
using UnityEngine;

namespace LORVINEX
{
	public class EnemyMovement : ALTBehaviour
	{
		public bool playRunAnimation = true;

		public virtual bool IsMoving()
		{
			return true;
		}
	}
}
