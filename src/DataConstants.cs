using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// Game-wide tuning values, loaded from Resources "Constants".
	/// </summary>
	public class DataConstants : ScriptableObject {
		public string runLoadingScreenName;
		public string robotLoadingScreenName;
		public string nameRobot;

		public AudioClip coinCollect;
		public int coinCollectSourceCount;
		public float coinCollectPitchDelta;
		public float coinCollectPitchMax;
		public int coinGroupCompleteBonus;

		public float diffRunEnemy;
		public float diffRunPit;
		public float diffRunHazard;

		public int reviveCostCoins;
		public int reviveCostGems;
		public float robotCelebrateDelay;

		// daily reward of each day in a row; the last repeats
		public PrizeData[] prizes;
		// reward for connecting to Facebook
		public PrizeData fbConnect;
	}
}
