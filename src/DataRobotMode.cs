/*
 * Builds name-keyed tables of robot attacks and effects over time from the DataRobotAttack and
 * DataEffectOverTime components on this object's children. The tables are filled in Start, so
 * GetAttack, GetAttackA and GetEOT return nothing before that.
 */
using System.Collections.Generic;

namespace LORVINEX
{
    public class DataRobotMode : ALTBehaviour
    {
        private Dictionary<string, InfoRobotAttack> attackSet 
            = new Dictionary<string, InfoRobotAttack>();

        private Dictionary<string, InfoEffectOverTime> eotSet 
            = new Dictionary<string, InfoEffectOverTime>();

        private void Start()
        {
            Util.LogDebug("DataRobotMode:Start");

            attackSet.Clear();
            eotSet.Clear();

            // Iterating a transform visits direct children only, so components on grandchildren
            // are not registered.
            foreach (UnityEngine.Transform tf in transform)
            {
                // Grab component that's on child
                DataRobotAttack robotAtt = tf.GetComponent<DataRobotAttack>();
                if (robotAtt != null && robotAtt.info != null)
                {
                    // When two children share an attack name, the later one in sibling order wins
                    // and the clash is logged.
                    if (attackSet.ContainsKey(robotAtt.info.name))
                    {
                        attackSet[robotAtt.info.name] = robotAtt.info;
                        Util.Log("attack set already has this key " + robotAtt.info.name);
                    }
                    else
                    {
                        attackSet.Add(robotAtt.info.name, robotAtt.info);
                    }
                }

                DataEffectOverTime dataEOT = tf.GetComponent<DataEffectOverTime>();
                if (dataEOT != null && dataEOT.info != null)
                {
                    // As with attacks above, a later effect of the same name replaces the earlier one.
                    eotSet[dataEOT.info.name] = dataEOT.info;
                }
            }
        }

        /// <summary>
        /// Returns null for unknown names, including any lookup made before Start has filled the
        /// table.
        /// </summary>
        public InfoRobotAttack GetAttack(string name)
        {
            if (attackSet.ContainsKey(name))
            {
                return attackSet[name];
            }

            return null;
        }

        /// <summary>
        /// Copies the values into a new array, so changing the array leaves the table untouched.
        /// The order follows the dictionary's enumeration.
        /// </summary>
        public InfoRobotAttack[] GetAttackA()
        {
            if (attackSet != null)
            {
                InfoRobotAttack[] robotAttacks = new InfoRobotAttack[attackSet.Count];
                attackSet.Values.CopyTo(robotAttacks, 0);
                return robotAttacks;
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetAttack, for effects over time; an unknown name gives null.
        /// </summary>
        public InfoEffectOverTime GetEOT(string name)
        {
            if (eotSet.ContainsKey(name))
            {
                return eotSet[name];
            }

            return null;
        }
    }
}
