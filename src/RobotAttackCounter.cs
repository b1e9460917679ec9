/*
 * Sets maxCount to 1 and calls InstantFire right after base setup; needs no targets.
 */
using UnityEngine;

namespace LORVINEX
{
	public class RobotAttackCounter : RobotAttackProjectile
	{
		public override void Start()
		{
			base.Start();
			maxCount = 1;
			InstantFire();
		}
		
		public override bool NeedTargets()
		{
			return false;
		}
	}
}
