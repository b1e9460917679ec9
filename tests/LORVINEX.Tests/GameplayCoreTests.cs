/*
 * Drives SceneLoader, GOPoolMgr, ExperienceBar and DataAchievementPrefs by stepping Engine frames.
 * Listen records the notifications they post, and the tests check the load progress fractions,
 * pool reuse, level-up arithmetic and one-time achievement completion. Each test starts and ends
 * with Engine.Reset and uses a fresh data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LORVINEX;
using UnityEngine;
using Xunit;

namespace LORVINEX.Tests {
	/// <summary>
	/// SceneLoader, GOPoolMgr, ExperienceBar and DataAchievement on the engine stand-in, with a
	/// GameMgr object as the game has one.
	/// </summary>
	[Collection("Core engine")]
	public class GameplayCoreTests : IDisposable {
		const float DT = InProcess.DT;
		List<string> log = new List<string>();

		readonly string data = HostRun.UseNewDataDir();

		public GameplayCoreTests() {
			Engine.Reset();
		}

		public void Dispose() {
			Engine.Reset();
			Directory.Delete(data, true);
		}

		void Listen(NotifyType type, string key) {
			// Logs the notification type, followed by the value under key in the posted data when
			// a key is given.
			GameMgr.Instance.GetNotifyMgr().AddListener(type, n => log.Add(type + (key != null ? " " + n.data[key] : "")));
		}

		[Fact]
		public void LoadFinishedIsPostedOnceAfterEveryScene() {
			SceneLoader loader = InProcess.BootGameMgr().AddComponent<SceneLoader>();
			loader.scenes = new[] { "A", "B" };
			Engine.RegisterScene("A", () => log.Add("built A"));
			Engine.RegisterScene("B", () => log.Add("built B"));
			Listen(NotifyType.LoadUpdateProgress, "progress");
			Listen(NotifyType.LoadFinished, null);

			loader.StartLoading();
			InProcess.Frames(10);

			// With two scenes, progress goes 1/2 = 0.5 after A and 1 after B. LoadFinished follows
			// once, after both are built.
			Assert.Equal(new[] { "built A", "LoadUpdateProgress 0.5", "built B", "LoadUpdateProgress 1", "LoadFinished" }, log);
		}

		[Fact]
		public void ThePoolHandsBackAReturnedObject() {
			GameObject prefab = Engine.BuildAsset(() => new GameObject("Coin"));
			GOPoolMgr pool = new GOPoolMgr();

			GameObject first = pool.Instantiate(prefab, true);
			first.SetActive(true);
			// Destroying through the pool only deactivates the object. The next Instantiate
			// returns that same object, and the one after makes a new one because the pool is
			// empty. After DestroyAllPools and a step, Unity's overloaded == reports both as null.
			pool.Destroy(first);
			Assert.False(first.activeSelf);

			Assert.Same(first, pool.Instantiate(prefab, true));
			GameObject second = pool.Instantiate(prefab, true);
			Assert.NotSame(first, second);

			pool.DestroyAllPools();
			Engine.Step(DT);
			Assert.True(first == null && second == null);
		}

		[Fact]
		public void ExperienceLevelsUpExactlyWhenItReachesTheTarget() {
			InProcess.BootGameMgr();
			UserDataMgr udm = GameMgr.GetUDM();
			ExperienceBar bar = new GameObject("XPBar").AddComponent<ExperienceBar>();
			Listen(NotifyType.PlayerLevelUp, null);

			// 900 plus 99 buffered gives 999, one short of the first level. Adding 1 reaches 1000,
			// which gives level 1 with experience and buffer at 0. Then 2500 gives two more levels
			// (2000) and leaves 500. Initialize returns whether a level was gained, and one
			// PlayerLevelUp is posted for each level, three in all.
			udm.SetInt(PrefsTypes.PlayerExperience, 900);
			udm.SetInt(PrefsTypes.BufferedExperience, 99);
			Assert.False(bar.Initialize());
			Assert.Equal(0, udm.GetPlayerLevel());
			Assert.Equal(999, udm.GetInt(PrefsTypes.PlayerExperience));

			udm.SetInt(PrefsTypes.BufferedExperience, 1);
			Assert.True(bar.Initialize());
			Assert.Equal(1, udm.GetPlayerLevel());
			Assert.Equal(0, udm.GetInt(PrefsTypes.PlayerExperience));
			Assert.Equal(0, udm.GetInt(PrefsTypes.BufferedExperience));

			udm.SetInt(PrefsTypes.BufferedExperience, 2500);
			Assert.True(bar.Initialize());
			Assert.Equal(3, udm.GetPlayerLevel());
			Assert.Equal(500, udm.GetInt(PrefsTypes.PlayerExperience));
			Assert.Equal(3, log.Count);
		}

		[Fact]
		public void AnAchievementCompletesOnceAndPostsItsEvents() {
			InProcess.BootGameMgr();
			UserDataMgr udm = GameMgr.GetUDM();
			udm.SetInt("EnemyKills", 2);
			DataAchievementPrefs goal = new GameObject("Kill3").AddComponent<DataAchievementPrefs>();
			goal.prefsName = "EnemyKills";
			goal.compare = DataAchievementPrefs.Compare.GreaterThanEqual;
			goal.targetValue = 3;
			goal.locDesc = "Defeat 3 enemies";
			Listen(NotifyType.AchievementComplete, "description");
			Listen(NotifyType.UpdateGoals, null);
			// The frames let the goal start while EnemyKills is 2. The assertions show that
			// progress counts from that value: 4 is a gain of 2 and does not complete the goal,
			// while 5 is a gain of 3 and does.
			InProcess.Frames(3);

			udm.SetInt("EnemyKills", 4);
			InProcess.Frames(2);
			Assert.False(goal.IsCompleted());
			Assert.Empty(log);

			udm.SetInt("EnemyKills", 5);
			InProcess.Frames(2);
			// A later rise to 9 posts nothing more, so the goal completes only once. Its state is
			// saved under "Achievement.0.Kill3".
			udm.SetInt("EnemyKills", 9);
			InProcess.Frames(2);

			Assert.True(goal.IsCompleted());
			Assert.True(GameMgr.Instance.GetAchievementMgr().IsLevelComplete());
			Assert.Equal(new[] { "AchievementComplete Defeat 3 enemies", "UpdateGoals" }, log);
			Assert.Equal((int)AchievementState.Completed, udm.GetInt("Achievement.0.Kill3"));
		}
	}
}
