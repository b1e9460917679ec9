/*
 * Serializable data for a kaiju attack: its name, a clip override, and multipliers for cooldown,
 * damage and heal. DataKaijuAttack attaches this data to an object.
 */
using UnityEngine;
namespace LORVINEX
{
    [System.Serializable]
    public class InfoKaijuAttack
    {
        public string attackName;
        public InfoClip clipAttackOverride;
        public InfoRobotMultiplier mult;

        public InfoKaijuAttack()
        {
        }
    }

    [System.Serializable]
    public class InfoRobotMultiplier
    {
        [Range(0.0f, 10.0f)]
        public float multCooldown = 1.0f;
        [Range(0.0f, 10.0f)]
        public float multDamage = 1.0f;
        [Range(0.0f, 10.0f)]
        public float multHeal = 1.0f;
        [Tooltip("Overrides the original tell delay, negative value means it gets the original tell delay")]
        public float tellDelay = -1.0f;

        /// <summary>
        /// Sets the same defaults as the field initializers: multipliers of 1, and a tell delay of
        /// -1, which by its tooltip keeps the original delay.
        /// </summary>
        public InfoRobotMultiplier()
        {
            multCooldown = 1.0f;
            multDamage = 1.0f;
            multHeal = 1.0f;
            tellDelay = -1.0f;
        }
    }

    public class DataKaijuAttack : UnityEngine.MonoBehaviour
    {
        public InfoKaijuAttack info;
    }
}
