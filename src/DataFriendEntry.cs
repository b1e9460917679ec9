/*
 * Holds one friend leaderboard row: rank, name, score text, user id and its rank label.
 */
using UnityEngine;
namespace LORVINEX
{
    public class DataFriendEntry : MonoBehaviour
    {
        public int ranking;
        public string nameVal;
        public string score;
        public UILabel lblRank;
        public string userId;
    }
}
