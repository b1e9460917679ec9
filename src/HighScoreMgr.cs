/*
 * Builds and queries a leaderboard of generated offline rivals plus the player's own entry.
 * HighScoreMgr copies the rival identity pool from a DataHighScore asset, generates scores for
 * randomly picked rivals at evenly spaced base scores, and sorts them ascending. The player's
 * entry is a single HighScoreItem refreshed from user data and the inventory's current character,
 * then reused in place and added to the shown list. Init runs these steps in order; until it runs
 * the lists are null, and the FB steps return true without doing anything.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace LORVINEX {

	/// <summary>
	/// One leaderboard row; isSelf marks the player's own row.
	/// </summary>
	public class HighScoreItem {

		public enum HighScoreType { Offline, Facebook }
		public HighScoreType scoreType;
		public int score;
        public string name;
        public string portraitSpriteName;
		public UIAtlas portraitSpriteAtlas;
		public bool isSelf;

		public HighScoreItem() {
			scoreType = HighScoreType.Offline;
			name = "Joe";
            portraitSpriteName = null;
            portraitSpriteAtlas = null;
			score = 500;
			isSelf = false;
		}

		/// <summary>
		/// True gives the player's row, with the localized You label and score 0; false matches the
		/// parameterless constructor.
		/// </summary>
		public HighScoreItem(bool defaultSelf) {
			if (defaultSelf) {
				scoreType = HighScoreType.Offline;
				name = Util.GetLoc("UIRun/Endless_You");
				portraitSpriteName = null;
				portraitSpriteAtlas = null;
				score = 0;
				isSelf = true;
			} else {
				scoreType = HighScoreType.Offline;
				name = "Joe";
				portraitSpriteName = null;
				portraitSpriteAtlas = null;
				score = 500;
				isSelf = false;
			}
		}

		/// <summary>
		/// With null info, all fields keep their type defaults (score 0, name null, Offline) rather
		/// than the defaults above.
		/// </summary>
		public HighScoreItem(DataHighScore.OfflineScoreInfo info, int scoreArg, HighScoreType type) {
			if (info == null)
				return;
			Init(info, scoreArg, type);
		}

		public void Init(DataHighScore.OfflineScoreInfo info, int scoreArg, HighScoreType type) {
			Init (info, scoreArg, type, false);
		}

		/// <summary>
		/// Copies name and portrait from the identity entry, so info must not be null.
		/// </summary>
		public void Init(DataHighScore.OfflineScoreInfo info, int scoreArg, HighScoreType type, bool isSelfArg) {
			scoreType = type;
			score = scoreArg;
			name = info.playerName;
			portraitSpriteAtlas = info.playerPortraitAtlas;
			portraitSpriteName = info.playerPortraitName;
			isSelf = isSelfArg;
		}

		/// <summary>
		/// Debug line; the score is printed with an m suffix.
		/// </summary>
		public string ToString() {
			return name + " | " + portraitSpriteName + " | " + score + "m | ScoreType: " + scoreType.ToString() + " | isSelf: " + isSelf;
		}
	}

	public class HighScoreMgr {
		/// <summary>
		/// The list shown to the player. After Init it starts as the same object as
		/// offlineHighScoreList, until a reorder replaces it with a new sorted list.
		/// </summary>
		public List<HighScoreItem> highScoreList;
        public List<HighScoreItem> offlineHighScoreList;	// holds local highscores generated from hardcoded assets
		public List<HighScoreItem> FBHighScoreList; 		// holds online highscores queried from fb
		public HighScoreItem selfHighScoreItem; 			// direct reference to self

		private int scoreInterval;
        private DataHighScore highScoreData;
        /// <summary>
        /// Copy of the asset's identity pool made by PopulateOfflineIdentityPool; generation fails
        /// while it is null or empty.
        /// </summary>
        private DataHighScore.OfflineScoreInfo[] offlinePlayerList;

		/// <summary>
		/// Only stores the data asset; the lists stay null until Init.
		/// </summary>
		public HighScoreMgr(DataHighScore scoreDataArg) {
			if (scoreDataArg == null) {
				Util.LogWarning("HighScoreMgr: scoreDataArg is null; aborting");
				return;
			}
			highScoreData = scoreDataArg;
		}

		public bool Init() {
			return Init (highScoreData);
		}
		/// <summary>
		/// Order matters: lists are reset, identities copied, offline scores generated, FB steps
		/// run, the offline list becomes the shown list, then self is added and sorted in. Returns
		/// false at the first failing step or when the self item could not be built, which needs
		/// user data and the inventory to be ready.
		/// </summary>
		public bool Init(DataHighScore scoreDataArg) {
			if (scoreDataArg == null) {
				Util.LogWarning("HighScoreMgr: Init: scoreDataArg is null");
				return false;
			}
			highScoreData = scoreDataArg;

			// (no FB) init and gen offline scores only

			InitHighScoreLists();

			if (!PopulateOfflineIdentityPool(highScoreData)) {
				return false;
			}
			if (!GenerateOfflineHighScoreList(0, highScoreData.scoreGenVariance, 0)) {
				return false;
			}

			// (FB) init and gen FB scores

			if (!PopulateFBIdentityPool()) {
				return false;
			}
			if (!GenerateFBHighScoreList(0)) {
				return false;
			}

			TempOverrideHighScoreListToPureOffline();
			AddSelfHighScoreToList();

			if (selfHighScoreItem == null) {
				Util.LogWarning("HighScoreMgr: Init: selfHighScoreItem not init'd properly");
				return false;
			}

			Util.LogWarning("HighScoreMgr: Init:");
			foreach (HighScoreItem item in highScoreList) {
				Util.LogWarning("-- " + item.ToString());
			}
			return true;
		}

		public void InitHighScoreLists() {
			highScoreList = new List<HighScoreItem>();
			offlineHighScoreList = new List<HighScoreItem>();
			FBHighScoreList = new List<HighScoreItem>();
		}

		public bool GenerateOfflineHighScoreList(int scoreBase) {
			return GenerateOfflineHighScoreList(scoreBase, 50);
		}
		public bool GenerateOfflineHighScoreList(int scoreBase, int variance) {
			return GenerateOfflineHighScoreList (scoreBase, variance, 5);
		}
		public bool GenerateOfflineHighScoreList(int scoreBase, int variance, int amount) {
			return GenerateOfflineHighScoreList(scoreBase, variance, amount, 0);
		}
		/// <summary>
		/// Rivals are drawn at random with replacement and kept with probability
		/// chanceSpawnPercent, so the loop runs until amount rows are accepted. For example, with
		/// scoreBase 0, interval 100, variance 50 and amount 5, base scores run from 100 to 500,
		/// each shifted by a random amount from -50 to 49 once the base exceeds 50. lastBaseScore
		/// is then 500, so a playerHighScore from 0 to 500 adds self. The result is sorted
		/// ascending into a new list.
		/// </summary>
		public bool GenerateOfflineHighScoreList(int scoreBase, int variance, int amount, int playerHighScore) {
			if (amount == 0) {
				Util.LogWarning("HighScoreMgr: GenerateOfflineHighScoreList: asked for 0 amount, returning");
				return true;
			}

			if (highScoreData == null) {
				return false;
			}
			if (offlinePlayerList == null) {
				return false;
			}
			if (offlinePlayerList.Length <= 0) {
				return false;
			}
			
			// initialize list in case somehow missed, yet not necessarily an error
			if (offlineHighScoreList == null) {
				Util.LogWarning ("offlineHighScoreList not yet initialized! initializing");
				offlineHighScoreList = new List<HighScoreItem>();
			}

			// Self is needed before the loop so it can be inserted below; building it needs user
			// data and the inventory.
			if (selfHighScoreItem == null) {
				UpdatePlayerHighScoreFromUDM();
				if (selfHighScoreItem == null)
					return false;
			}

			int lastBaseScore = 0;

			int infoCount = offlinePlayerList.Length;
			DataHighScore.OfflineScoreInfo personInfo;
			int currScore = scoreBase + highScoreData.offlineScoreGenInterval;
			int generatedCount = 0;
			while (generatedCount < amount) {
				personInfo = offlinePlayerList[UnityEngine.Random.Range(0, infoCount)];

				if (personInfo.chanceSpawnPercent >= UnityEngine.Random.Range(0.0f, 1.0f)) {
					int modScore = currScore;
					// Base scores at or below variance are not shifted, so when scoreBase is not
					// negative the shift never takes a score below zero.
					if (currScore > variance) {
						modScore += UnityEngine.Random.Range(-variance, variance);
					}
					
					HighScoreItem hsItem = new HighScoreItem(personInfo, modScore, HighScoreItem.HighScoreType.Offline);
					if (hsItem == null) {
						Util.LogWarning("Error creating new offine player score!");
						return false;
					}
					
					Util.Log( (generatedCount+1) + ".) Created " + hsItem.name + " with score "+hsItem.score);
					offlineHighScoreList.Add(hsItem);
					generatedCount++;
					
					if (generatedCount == amount) {
						// The last row's base score is the upper bound for inserting self.
						lastBaseScore = currScore;
					}
					currScore += highScoreData.offlineScoreGenInterval;
				}
			}

			if (playerHighScore >= scoreBase && playerHighScore <= lastBaseScore) {
				Util.LogWarning ("HighScoreMgr: added self to offline list!");
				offlineHighScoreList.Add (selfHighScoreItem);
			}

			// sort the generated score in ascending order based on their score; this is required
			offlineHighScoreList = offlineHighScoreList.OrderBy(i => i.score).ToList();

			return true;
		}

		public bool PopulateFBIdentityPool() {
			return true;
		}

		public bool GenerateFBHighScoreList(int scoreBase) {
			return true;
		}
	
		/// <summary>
		/// Needs the user data manager, the inventory, the current character item and its info; if
		/// any is missing it returns false without touching the self item. The item is created once
		/// and then updated in place, so every list holding it sees the new values, though a sorted
		/// list is not re-sorted.
		/// </summary>
		public bool UpdatePlayerHighScoreFromUDM() {
			UserDataMgr udm = GameMgr.GetUDM();
			if (udm == null)
				return false;
			
			InventoryMgr invMgr = GameMgr.Instance.GetInventoryMgr();
			if (invMgr == null)
				return false;

			// update icon name: looks at userdatamgr Current used skin; gets associated iconName (i.e LORVINEX_CharIconIdle_RedStar)
			string usedSkin = udm.GetString("CurrentRunnerGround", "RedStar");
			DataInventoryItem currentlyUsedItem = invMgr.GetCurrentlyUsedItem(ResourcesStore.Type.IAP_Char);
			if (currentlyUsedItem == null)
				return false;
			
			ResourcesStore.Info itemInfo = currentlyUsedItem.GetItemInfo();
			if (itemInfo == null)
				return false;
			
			if (selfHighScoreItem == null) {
				selfHighScoreItem = new HighScoreItem();
				selfHighScoreItem.isSelf = true;
			}
			
			// update other fields
			selfHighScoreItem.scoreType = HighScoreItem.HighScoreType.Offline;
			selfHighScoreItem.name = Util.GetLoc("UIRun/Endless_You");
			selfHighScoreItem.portraitSpriteName = itemInfo.iconName;
			selfHighScoreItem.portraitSpriteAtlas = itemInfo.iconAtlas;
			// Stored distance: an absent key reads 1, and a stored 0 becomes 1 below.
			selfHighScoreItem.score = udm.GetInt("HighScoreDistance", 1);

			// if self's score is less than 1, then set it to 1 for "You" to be visibled as eligible for high score
			if(selfHighScoreItem.score == 0){
				selfHighScoreItem.score = 1;
			}
			
			
			Util.LogDebug("update high score done: " + selfHighScoreItem.ToString());
			return true;
		}

		public bool AddSelfHighScoreToList() {
			// default to reodering the list
			return AddSelfHighScoreToList(true);
		}

		/// <summary>
		/// Adds self without checking whether it is already in the list, so a second call adds it
		/// again. While highScoreList and offlineHighScoreList are the same object, the add shows
		/// in both; reordering builds a new list and ends that sharing.
		/// </summary>
		public bool AddSelfHighScoreToList(bool doReorder) {
			UpdatePlayerHighScoreFromUDM();
			if (selfHighScoreItem == null)
				return false;

			highScoreList.Add(selfHighScoreItem);

			if (doReorder) {
				highScoreList = highScoreList.OrderBy(t => t.score).ToList();
			}

			return true;
		}

		/// <summary>
		/// List.Remove drops only the first occurrence; returns false when self was never built or
		/// is not in the list.
		/// </summary>
		public bool RemoveSelfHighScoreFromList() {
			if (selfHighScoreItem == null)
				return false;

			if (highScoreList.Remove(selfHighScoreItem)) {
				Util.LogDebug("Removed existing self in high score list");
				return true;
			}
			Util.LogDebug("self not yet in high score list");
			return false;
		}

		public List<HighScoreItem> GetHighScoreList(int startDistance) {
			if (highScoreList == null)
				return null;

			return highScoreList;
		}

		/// <summary>
		/// Walks the list in ascending score order and returns the first row with a strictly higher
		/// score: with 100, 200, 300 and specifiedScore 200 it returns 300. When none is higher, it
		/// returns a fresh default item (score 500) rather than null. Self can be returned if it is
		/// in the list.
		/// </summary>
		public HighScoreItem GetClosestHighScore(int specifiedScore) {
			if (highScoreData == null)
				return null;
			if (selfHighScoreItem == null)
				return null;
			
			HighScoreItem highScoreItem = new HighScoreItem();
			if (highScoreList == null) {
				Util.LogWarning("No high score list set, yet GetClosestHighScore is already being called! ret null");
				return null;
			}

			foreach (HighScoreItem hsItem in highScoreList.OrderBy(t => t.score)) {
				if (hsItem.score > specifiedScore) {
					highScoreItem = hsItem;
					// get out of the loop
					break;
				}
			}

			return highScoreItem;
		}

		public HighScoreItem GetSelfHighScoreItem() {
			return selfHighScoreItem;
		}

		/// <summary>
		/// Fills a new array with the same entries as the asset's pool, so later changes to the
		/// asset's array do not affect generation.
		/// </summary>
		bool PopulateOfflineIdentityPool(DataHighScore sourceArg) {
			if (sourceArg == null) {
				return false;
			}
			offlinePlayerList = new DataHighScore.OfflineScoreInfo[sourceArg.infoPool.Length];
			int index = 0;
			foreach (DataHighScore.OfflineScoreInfo info in sourceArg.infoPool) {
				offlinePlayerList[index] = info;
				++index;
			}
			return true;
		}
		
		/// <summary>
		/// Makes the shown list the offline list itself, not a copy, and refreshes self from user
		/// data.
		/// </summary>
		void TempOverrideHighScoreListToPureOffline() {
			highScoreList = offlineHighScoreList;
			UpdatePlayerHighScoreFromUDM();
		}

	}

}
