/*
 * Declares an attack behaviour that inherits everything from RobotAttackBehaviour and adds only an
 * empty constructor and an empty method.
 */
using UnityEngine;

namespace LORVINEX
{
    public class RobotAttackShield : RobotAttackBehaviour 
    {
        public RobotAttackShield()
        {

        }
        
        public void Test()
        {
        }
    }
}
