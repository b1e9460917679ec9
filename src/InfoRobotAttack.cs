/*
 * Defines one robot attack: display strings, damage, heal and cooldown numbers, range tables,
 * behaviour flags, clips, and steps filled at runtime. Its methods build localized text, pick a
 * value from a range table, take a level from the name's last character, and read or write
 * ownership in the user data store under the attack name.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace LORVINEX
{
    [Serializable]
    public class InfoRobotAttack
    {
        public string name;
        public string nameLocalized;
        public RobotAttackType behaviour;
        public RobotAttackColor color;
        public string code;
        public string addEffect;
        public string icon;
        public string animName;
        public string otherDescription;

        public int count;
        [Space(10)]
        public float baseCooldown;
        public float baseDamage;
        public float baseHeal;
        [Space(10)]
        public List<InfoDamageRange> infoDamageRange = new List<InfoDamageRange>();
        public List<InfoDamageRange> infoHealRange = new List<InfoDamageRange>();

        [Space(10)]
        public bool targetSelf;
        public bool dashForward;
        public bool interrupt;
        public bool hideInLoadout;

        [Tooltip("set to zero if there is no tell")]
        public float tellDelay;  // set to zero if there is no tell

        public InfoClip clipStart;
        public InfoClip clipTell;
        public InfoClip clipAttack;
        public InfoClip clipDashForward;
        public InfoClip clipDashBackward;

        /// <summary>
        /// DataRobotAttack.Awake fills this from its own and its child components, so any inspector
        /// value would be overwritten.
        /// </summary>
        [HideInInspector]
        public AttackStep[] attackSteps;

        public string GetFormattedName()
        {
            return Util.GetLoc(nameLocalized);
        }

        /// <summary>
        /// Inserts baseCooldown, in its default ToString form, into the localized cooldown
        /// template.
        /// </summary>
        public string GetFormattedCooldown()
        {
            return Util.GetLocReplace("UIRobot/Attack_Cooldown", baseCooldown.ToString());
        }

        /// <summary>
        /// Only the final character of name is parsed, so "_AttackSPunch1" gives level 1. A name
        /// ending in a non-digit makes Convert.ToInt32 throw a FormatException.
        /// </summary>
        public int GetLevel()
        {
            string levelString = name.Substring(name.Length - 1);
            return Convert.ToInt32(levelString);
        }

        /// <summary>
        /// Joins up to four localized parts in fixed order: damage, heal, counter text, then
        /// otherDescription. ", " goes only between parts that are present. For example, baseDamage
        /// 10, baseHeal 0 and interrupt true give the damage text, the separator, then the counter
        /// text; with nothing set the result is empty.
        /// </summary>
        public string GetFormattedDesc()
        {
            string result = string.Empty;
            bool hasPrevDesc = false;

            string seperatorString = ", ";

            if (baseDamage > 0)
            {
                result = Util.GetLocReplace("UIRobot/Attack_Damage", baseDamage.ToString());
                hasPrevDesc = true;
            }

            if (baseHeal > 0)
            {
                if (hasPrevDesc)
                {
                    result += seperatorString;
                }
                result += Util.GetLocReplace("UIRobot/Attack_Heal", baseHeal.ToString());
                hasPrevDesc = true;
            }

            if (interrupt)
            {
                if (hasPrevDesc)
                {
                    result += seperatorString;
                }
                result += Util.GetLoc("UIStoreRobot/Skill_Counter_Desc");
                hasPrevDesc = true;
            }

			if (!string.IsNullOrEmpty(otherDescription))
            {
                if (hasPrevDesc)
                {
                    result += seperatorString;
                }
                result += Util.GetLoc(otherDescription);
                hasPrevDesc = true;
            }

            return result;
        }

        /// <summary>
        /// Returns the damage of the first entry whose inclusive span holds rangeFactor, so list
        /// order settles overlaps. With spans 0 to 0.5 giving 10 and 0.5 to 1 giving 20, a factor
        /// of 0.5 yields 10; no match yields 0.
        /// </summary>
        public int GetRangeValue(List<InfoDamageRange> idrList, float rangeFactor)
        {
            foreach (InfoDamageRange idr in idrList)
            {
                // If factor is in range
                if (rangeFactor >= idr.min && rangeFactor <= idr.max)
                {
                    return idr.damage;
                }
            }

            return 0;
        }

        /// <summary>
        /// Colors without a case here give an empty string.
        /// </summary>
        public string GetColorString()
        {
            switch (color)
            {
                case RobotAttackColor.Red:
                    return "Red";
                case RobotAttackColor.Green:
                    return "Green";
                case RobotAttackColor.Blue:
                    return "Blue";
                case RobotAttackColor.Yellow:
                    return "Yellow";
				case RobotAttackColor.Pink:
					return "Pink";

				default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A missing key means the attack is not owned; otherwise any nonzero stored int counts as
        /// owned.
        /// </summary>
        public bool IsOwnedByPlayer()
        {
            if (!GameMgr.GetUDM().HasKey(GetPrefsKey()))
            {
                return false;
            }

            return GameMgr.GetUDM().GetInt(GetPrefsKey(), 0) == 0 ? false : true;
        }

        public void SetOwnedByPlayer(bool isOwned)
        {
            GameMgr.GetUDM().SetInt(GetPrefsKey(), isOwned ? 1 : 0);
        }

        /// <summary>
        /// The key is the bare attack name, so renaming an attack loses its stored ownership, and
        /// attacks with the same name share one record.
        /// </summary>
        public string GetPrefsKey()
        {
            return name;
        }
    }
}
