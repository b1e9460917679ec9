/*
 * Describes a timed effect by name and target object name. It carries a duration, modifiers for
 * health, damage, heal and cooldown speed, and a flag for whether a hit ends it.
 * DataEffectOverTime attaches one to an object and restores its defaults when Unity resets the
 * component.
 */
using UnityEngine;
using System;
namespace LORVINEX
{
    #region info
    [Serializable]
    public class InfoEffectOverTime
    {
        public string name = string.Empty;
        public string gameObjectName = string.Empty;
        public float duration = 10.0f;
        [Range(0.0f, 3.0f)]
        public float multHealth = 1.0f;
        public float addDamage = 0.0f;
        [Range(0.0f, 2.0f)]
        public float multDamageAttack = 1.0f;
        public float addHeal = 0.0f;
        [Range(0.0f, 2.0f)]
        public float multDamage = 1.0f;
        public float multCDSpeed = 1.0f;
        public bool disableOnHit = false;

        /// <summary>
        /// Copy constructor that duplicates every field of src, so the new effect can be changed
        /// without touching the source entry.
        /// </summary>
        public InfoEffectOverTime(InfoEffectOverTime src)
        {
            name = string.Copy(src.name);
            gameObjectName = string.Copy(src.gameObjectName);

            duration = src.duration;
            multHealth = src.multHealth;
            addDamage = src.addDamage;
            multDamageAttack = src.multDamageAttack;
            addHeal = src.addHeal;
            multDamage = src.multDamage;
            multCDSpeed = src.multCDSpeed;

            disableOnHit = src.disableOnHit;
        }

        public void Reset()
        {
            name = string.Empty;
            gameObjectName = string.Empty;
            duration = 10.0f;
            addDamage = 0.0f;
            addHeal = 0.0f;
            multHealth = 1.0f;
            multCDSpeed = 1.0f;
            multDamage = 1.0f;
            disableOnHit = false;
        }
    }//End class

    public class DataEffectOverTime : MonoBehaviour
    {
        public InfoEffectOverTime info;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor; a null info is
        /// left as it is.
        /// </summary>
        void Reset()
        {
            if (info != null)
            {
                info.Reset();
            }
        }
    }
    #endregion
}
