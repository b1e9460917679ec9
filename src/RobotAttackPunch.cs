using UnityEngine;

namespace LORVINEX
{
    public class RobotAttackPunch : RobotAttackBehaviour
    {
        /*
         * Description: RobotAttackBehaviour derivitve. Hits the target in the direction that is sent in via infoAttack
         */
        public RobotAttackPunch() : base()
        {
        }


        public override void OnDone()
        {
            // When dashForward is set the hit is not posted here.
            if (infoAttack.dashForward == false)
            {
                // Hit the target, and check if they die
                PostFighterHit();
            }
         
            base.OnDone();
        }
    }
}
