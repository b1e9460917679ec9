using UnityEngine;

namespace LORVINEX
{
    public class RobotAttackRockets : RobotAttackProjectile
    {
        /*
         * Description: RobotAttackProjectile derivitve. Creates a clone of the "Rocket" object
         *              multiple times (# is set in AttackInfo), spawning all at rockets at once from FP to target.
         */


        /// <summary>
        /// Initializes a new instance of the <see cref="LORVINEX.RobotAttackRockets"/> class.
        /// </summary>
        public RobotAttackRockets()
            : base()
        {
        }


        public override void TrackAttack()
        {
            Analytics.EventDataBegin();
            Analytics.EventSetName("robot." + GetTarget() +  "." + infoAttack.name);

            // Reports the planned hit count from the last projectile set.
            Analytics.EventAddData("hits", GetHitProjectiles().ToString());

            Analytics.EventDataEnd();

            UpdateUsageProperty();
        }
    }
}
