/*
 * Declares an empty behaviour that adds no code of its own.
 */
using UnityEngine;

namespace LORVINEX
{
	public class EnemyJumpTrigger : ALTBehaviour
	{
	}
}
