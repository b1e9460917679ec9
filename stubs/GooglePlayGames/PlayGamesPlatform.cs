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

		public void ShowAchievementsUI() {
			Debug.Log("PlayGames: ShowAchievementsUI");
		}
	}
}
