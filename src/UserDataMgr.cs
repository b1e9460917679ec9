using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace LORVINEX {
	/// <summary>
	/// The player's saved data: one int, float or string per key (bools are kept as the ints 1
	/// and 0), apart from PlayerPrefs. Save writes it to userdata.dat under
	/// Application.persistentDataPath and Load reads it back. Keys are those of PrefsTypes.
	/// </summary>
	public class UserDataMgr {
		private const string FILENAME = "userdata.dat";

		private Dictionary<string, object> data = new Dictionary<string, object>();

		private static string GetFilePath() {
			return Path.Combine(Application.persistentDataPath, FILENAME);
		}

		/// <summary>
		/// Replaces the data with the file's; a missing or unreadable file gives empty data.
		/// </summary>
		public void Load() {
			data = new Dictionary<string, object>();
			if (!File.Exists(GetFilePath()))
				return;
			try {
				using (BinaryReader reader = new BinaryReader(File.OpenRead(GetFilePath()))) {
					Dictionary<string, object> loaded = new Dictionary<string, object>();
					int count = reader.ReadInt32();
					for (int i = 0; i < count; i++) {
						string key = reader.ReadString();
						byte type = reader.ReadByte();
						if (type == 0)
							loaded[key] = reader.ReadInt32();
						else if (type == 1)
							loaded[key] = reader.ReadSingle();
						else
							loaded[key] = reader.ReadString();
					}
					data = loaded;
				}
			}
			catch (Exception ex) {
				Util.LogWarning("Failed to load user data. Reason: " + ex.Message);
			}
		}

		/// <summary>
		/// Every getter takes its default for a missing key, so there is nothing to set up.
		/// </summary>
		public void Init() {
		}

		/// <summary>
		/// File layout: an Int32 count, then per entry the key, a type byte (0 int, 1 float,
		/// 2 string) and the value.
		/// </summary>
		public void Save() {
			try {
				using (BinaryWriter writer = new BinaryWriter(File.Create(GetFilePath()))) {
					writer.Write(data.Count);
					foreach (KeyValuePair<string, object> entry in data) {
						writer.Write(entry.Key);
						if (entry.Value is int) {
							writer.Write((byte)0);
							writer.Write((int)entry.Value);
						}
						else if (entry.Value is float) {
							writer.Write((byte)1);
							writer.Write((float)entry.Value);
						}
						else {
							writer.Write((byte)2);
							// A null string is saved as "", as BinaryWriter cannot write null.
							writer.Write((string)entry.Value ?? string.Empty);
						}
					}
				}
				Util.Log("User data saved");
			}
			catch (Exception ex) {
				Util.LogWarning("Failed to save user data. Reason: " + ex.Message);
			}
		}

		public void Update() {
			SetFloat(PrefsTypes.TotalPlayingTime, GetFloat(PrefsTypes.TotalPlayingTime) + Time.unscaledDeltaTime);
		}

		public void ResetSaveData() {
			data.Clear();
			Save();
			Post(NotifyType.PlayerPrefsReset);
		}

		#region Store
		public bool HasKey(string key) {
			return data.ContainsKey(key);
		}

		// A value of another type reads as the default, as in PlayerPrefs.
		public int GetInt(string key, int defaultValue = 0) {
			object v;
			return data.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public void SetInt(string key, int value) {
			data[key] = value;
		}

		public float GetFloat(string key, float defaultValue = 0.0f) {
			object v;
			return data.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public void SetFloat(string key, float value) {
			data[key] = value;
		}

		public string GetString(string key, string defaultValue = "") {
			object v;
			return data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public void SetString(string key, string value) {
			data[key] = value;
		}

		public bool GetBool(string key, bool defaultValue = false) {
			return HasKey(key) ? GetInt(key) != 0 : defaultValue;
		}

		public void SetBool(string key, bool value) {
			SetInt(key, value ? 1 : 0);
		}

		public void ToggleBool(string key) {
			SetBool(key, !GetBool(key));
		}

		/// <summary>
		/// Adds to an int (a missing key counts as 0) and, unless save is false, saves at once.
		/// </summary>
		public void AddInt(string key, int delta, bool save = true) {
			SetInt(key, GetInt(key) + delta);
			if (save)
				Save();
		}

		public static void AddToPrefsInt(string key, int delta = 1) {
			UserDataMgr udm = GameMgr.GetUDM();
			if (udm != null)
				udm.AddInt(key, delta, false);
		}
		#endregion

		#region Economy
		/// <summary>
		/// Coins go to the total and to this run's count.
		/// </summary>
		public void AddCoins(int coins) {
			AddInt(PrefsTypes.TotalCoins, coins, false);
			AddInt(PrefsTypes.CurrentCoins, coins, false);
		}

		/// <summary>
		/// Spends nothing and returns false when the player has too few coins.
		/// </summary>
		public bool UseCoins(int coins) {
			if (GetInt(PrefsTypes.TotalCoins) < coins)
				return false;
			AddInt(PrefsTypes.TotalCoins, -coins, false);
			return true;
		}

		public void BoughtCoins(int coins) {
			AddInt(PrefsTypes.TotalCoins, coins, false);
		}

		/// <summary>
		/// Spends nothing and returns false when the player has too few gems; a spend is logged
		/// as a transaction.
		/// </summary>
		public bool UseGems(int gems, string item, string logEvent) {
			if (GetInt(PrefsTypes.TotalGems) < gems)
				return false;
			AddGems(-gems, item, logEvent);
			return true;
		}

		public void EarnedGems(int gems, string source, string logEvent) {
			AddInt(PrefsTypes.EarnedGems, gems, false);
			AddGems(gems, source, logEvent);
		}

		public void BoughtGems(int gems, string source, string logEvent) {
			AddInt(PrefsTypes.BoughtGems, gems, false);
			AddGems(gems, source, logEvent);
		}

		private void AddGems(int gems, string description, string logEvent) {
			AddInt(PrefsTypes.TotalGems, gems, false);
			Transactions.Add(new Transactions.Entry { eventCode = logEvent, description = description, delta = gems, balance = GetInt(PrefsTypes.TotalGems), itemCode = "gem" });
		}

		/// <summary>
		/// Coins and gems are added; other prizes (items, physical prizes) are only logged.
		/// </summary>
		public void EarnedPrize(PrizeData prize, string source, string logEvent) {
			if (prize.type == PrizeType.Coins)
				AddCoins(prize.amount);
			else if (prize.type == PrizeType.Gems)
				EarnedGems(prize.amount, source, logEvent);
			else
				Transactions.Add(new Transactions.Entry { eventCode = logEvent, description = source, delta = prize.amount, itemCode = prize.id });
		}
		#endregion

		#region Progress
		public int GetPlayerLevel() {
			return GetInt(PrefsTypes.PlayerLevel);
		}

		public void LevelUp() {
			AddInt(PrefsTypes.PlayerLevel, 1, false);
			Post(NotifyType.PlayerLevelUp);
		}

		/// <summary>
		/// "runner.level" for analytics event names, e.g. "RedStar.3".
		/// </summary>
		public string GetCurrCharAndLevel() {
			return GetString(PrefsTypes.CurrentRunnerGround) + "." + GetPlayerLevel();
		}

		public void ResetCoinsForGameState() {
			SetInt(PrefsTypes.CurrentCoins, 0);
			SetInt(PrefsTypes.CurrentEnemyKill, 0);
			SetInt(PrefsTypes.CurrentPerfectGroup, 0);
		}

		public void UpdateRunPlayCount(float timeInRun) {
			AddInt(PrefsTypes.PlayCount, 1, false);
			AddInt(PrefsTypes.PlayCountRun, 1, false);
			float total = GetFloat(PrefsTypes.TotalRunTime) + timeInRun;
			SetFloat(PrefsTypes.TotalRunTime, total);
			SetFloat(PrefsTypes.AverageRunTime, total / GetInt(PrefsTypes.PlayCountRun));
		}

		public void UpdateTotalDistanceRun() {
			AddInt(PrefsTypes.TotalDistanceRun, GetInt(PrefsTypes.RunPlayerDistance), false);
		}

		public void UpdateHighScore() {
			UpdateHighScore(GetBool(PrefsTypes.RunIsEndlessMode));
		}

		/// <summary>
		/// Endless runs keep their records under HighScoreDistance/HighScoreCoins, level runs under
		/// the same keys + "Level". A new record is stored and posted.
		/// </summary>
		public void UpdateHighScore(bool endless) {
			string suffix = endless ? string.Empty : "Level";
			// The distance record starts at 1, as GSRun reads it.
			if (SetRecord(PrefsTypes.HighScoreDistance + suffix, GetInt(PrefsTypes.RunPlayerDistance), 1))
				Post(NotifyType.RunNewDistanceRecord);
			if (SetRecord(PrefsTypes.HighScoreCoins + suffix, GetInt(PrefsTypes.CurrentCoins), 0))
				Post(NotifyType.RunNewCoinRecord);
		}

		private bool SetRecord(string key, int value, int defaultValue) {
			if (value <= GetInt(key, defaultValue))
				return false;
			SetInt(key, value);
			return true;
		}

		public bool IsFBLoggedIn() {
			return FBHelper.IsLoggedIn();
		}

		public static void RateFeedback() {
			SetRateState(RateState.SentFeedback);
		}

		public static void RateRated() {
			SetRateState(RateState.Rated);
		}

		public static void RateShowOnWM() {
			SetRateState(RateState.ShowOnWorldMap);
		}

		private static void SetRateState(RateState state) {
			UserDataMgr udm = GameMgr.GetUDM();
			if (udm != null)
				udm.SetInt(PrefsTypes.CurrentRatingState, (int)state);
		}
		#endregion

		private void Post(NotifyType type) {
			if (GameMgr.Instance != null)
				GameMgr.Instance.GetNotifyMgr().PostNotify(type, this);
		}
	}
}
