// Stand-in for the Google Play Games plugin for Unity: a sign-in service where nobody is logged in and
// every sign-in attempt fails.
using System;
using UnityEngine;

namespace GooglePlayGames {
	public class PlayGamesPlatform {
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
		public static PlayGamesPlatform Instance { get { return instance; } }

		public void Authenticate(Action<bool> callback) {
			Debug.Log("PlayGames: sign-in failed");
			callback(false);
		}

		public bool IsAuthenticated() {
			return false;
		}

		public void SignOut() {
			Debug.Log("PlayGames: SignOut");
		}

		public void ShowLeaderboardUI() {
			Debug.Log("PlayGames: ShowLeaderboardUI");
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			Debug.Log("PlayGames: ReportScore refused, nobody is signed in");
			callback(false);
		}

		public void ShowAchievementsUI() {
			Debug.Log("PlayGames: ShowAchievementsUI");
		}
	}
}
