using UnityEngine;
using GooglePlayGames;

namespace LORVINEX {
	/// <summary>
	/// Google Play Games sign-in and leaderboards. A player who was signed in is signed in again
	/// at start (GooglePlayIsLoggedIn remembers it).
	/// </summary>
	public static class GPHelper {
		public static void Init() {
			if (PlayerPrefs.GetInt(PrefsTypes.GooglePlayIsLoggedIn, 0) == 1)
				LogIn(null);
		}

		public static bool IsLoggedIn() {
			return PlayGamesPlatform.Instance.IsAuthenticated();
		}

		public static void LogIn(System.Action<bool> callback) {
			PlayGamesPlatform.Instance.Authenticate(delegate(bool success) {
				Util.Log("GPHelper: login " + success);
				PlayerPrefs.SetInt(PrefsTypes.GooglePlayIsLoggedIn, success ? 1 : 0);
				if (callback != null)
					callback(success);
			});
		}

		public static void LogOut() {
			PlayGamesPlatform.Instance.SignOut();
			PlayerPrefs.SetInt(PrefsTypes.GooglePlayIsLoggedIn, 0);
		}

		public static void ShowLeaderboardUI() {
			PlayGamesPlatform.Instance.ShowLeaderboardUI();
		}

		/// <summary>
		/// Posts the distance to the leaderboard of the city (GPLeaderboard data) when signed in.
		/// </summary>
		public static void UpdateScore(WorldCity city, int distance) {
			DataGPLeaderboard data = DataGPLeaderboard.GetInstance();
			if (!IsLoggedIn() || data == null)
				return;
			foreach (DataGPLeaderboard.Level level in data.levels) {
				if (level.city == city) {
					PlayGamesPlatform.Instance.ReportScore(distance, level.id, delegate(bool success) {
						Util.Log("GPHelper: score " + distance + " for " + city + " posted " + success);
					});
				}
			}
		}
	}
}
