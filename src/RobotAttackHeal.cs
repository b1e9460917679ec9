/*
 * Uses the base attack unchanged; heal totals come from ComputeFinalHeal.
 */
using UnityEngine;

namespace LORVINEX
{
	public class RobotAttackHeal : RobotAttackBehaviour
	{
	}
}
