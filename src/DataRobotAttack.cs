/*
 * On Awake, stores every AttackStep component on this object and its children into
 * info.attackSteps, so the attack definition carries its steps from then on.
 */
namespace LORVINEX
{
    public class DataRobotAttack : ALTBehaviour
    {
        public InfoRobotAttack info;

        private void Awake()
        {
            info.attackSteps = GetComponentsInChildren<AttackStep>();
        }
    }
}
