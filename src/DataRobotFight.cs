/*
 * Holds the settings for one robot fight against a kaiju: the run distance needed to reach it,
 * title card and sprites, comic indices, win and lose texts, the run's theme, level and city, and
 * the attacks rewarded to the player or fixed for them.
 */
using UnityEngine;

namespace LORVINEX
{
    public class DataRobotFight : MonoBehaviour
    {
        [Tooltip("Minimum run distance to get to the kaiju")]
        public int baseRunDistanceTarget = 500;
        [Tooltip("This value is added to the final run distance ")]
        public int bonusDistanceModifier = -200;

        public string kaijuName;
        public InfoKaiju info;
        public InfoClip clipTitleCard;
        public string kaijuTitleCard;
        public string spriteChibi = string.Empty;
        public string spriteBig = string.Empty;
        public int fightLevel;
        public int comicsIntro;
        public int comicsWin;
        public int comicsLose;
        public string textLose = string.Empty;
        public string textWin = string.Empty;
        public string theme = string.Empty;
        public int playerLevel = 1;
        public WorldCity city;
        public int dataRunIndex;

        [Tooltip("Name of attack to reward (i.e. _AttackSPunch1)")]
        public string rewardCardName;

        [Tooltip("Names of player attacks (i.e. _AttackSPunch1)")]
        public string[] fixedPlayerAttacksName;
        public bool showLoadout = true;
    }
}
