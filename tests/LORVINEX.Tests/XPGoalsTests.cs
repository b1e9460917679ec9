using System;
using System.Collections;
using System.IO;
using System.Linq;
using Xunit;

namespace LORVINEX.Tests {
	// J15, J16 through the host: a run's distance is banked as XP; on 990 xp the summary's bar levels the player up
	// and the level-up screen shows level 1's reward, which is granted; the run completes both level 0 goals once
	// (the HUD pops them up), and the checklist then lists level 1's goals.
	public class XPGoalsTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void ARunsXPLevelsUpOnTheSummaryGrantsTheRewardAndTheChecklistMovesOnToTheNextLevel() {
			HostRun.WriteUserData(data, ("PlayerExperience", 990), ("RunTutorialDone", 1), ("RunReviveTutorialDone", 1));

			string[] lines = HostRun.Lines(data, "wait 4", "click UICheat.OnRunState", "wait 3", "click UIFTUERunStart.OnTap",
				"wait 4", "labels UIHUD/GoalNotif", "wait 4", "click UIRevive/SkipButton", "wait 1", "labels UILevelUpReward",
				"click UILevelUpReward/ContinueButton", "wait 1", "state", "click UIHQ.OnPlayerLevelBtn", "wait 1",
				"labels UIChecklist");
			var saved = HostRun.ReadUserData(data);

			Assert.Equal(1, lines.Count(l => l == "Achievement complete: Run30"));
			Assert.Equal(1, lines.Count(l => l == "Achievement complete: Coins5"));
			Assert.Contains("Collect 5 coins", lines);
			Assert.Contains("add all goals complete", lines); // the HUD's pop-up once the level's goals are all done
			Assert.Equal(1, saved["PlayerLevel"]);
			Assert.Equal(990 + (int)saved["RunPlayerDistance"] - 1000, saved["PlayerExperience"]);
			Assert.Equal(53 + 500, saved["TotalCoins"]); // the run's coins and the reward
			int levelUp = Array.IndexOf(lines, "Level up!");
			Assert.Equal(new[] { "1", "Level", "1", "500 Coins" }, lines.Skip(levelUp + 1).Take(4));
			Assert.Contains("state run fsm Run ui UIHUD UIStageSummary UITutorial", lines); // the experience tutorial follows
			int goals = Array.IndexOf(lines, "Goals");
			Assert.Equal(new[] { "Run 100 m", "Collect 20 coins" }, new[] { lines[goals + 1], lines[goals + 4] });
		}
	}

	// The rules under them, in the game's _Main booted in this process.
	[Collection("Core engine")]
	public class XPGoalsRuleTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();

		public XPGoalsRuleTests() { InProcess.BootMain(); }

		public void Dispose() {
			UnityEngine.Engine.Reset();
			Directory.Delete(data, true);
		}

		[Fact]
		public void ExperienceJustBelowTheTargetGivesNoLevelReachingItGivesOneItsScreenPostsItsCloseAndLevelSixOwnsTheShieldCard() {
			UserDataMgr udm = GameMgr.GetUDM();
			udm.SetInt("PlayerExperience", 900);
			udm.SetInt("BufferedExperience", 99);
			GameMgr.Instance.GetUIMgr().ShowUI("UIStageSummary", new Hashtable());
			InProcess.Seconds(1);
			Assert.Equal(0, udm.GetPlayerLevel());
			Assert.Equal(999, udm.GetInt("PlayerExperience"));
			Assert.False(GameMgr.Instance.GetUIMgr().IsUIActive("UILevelUpReward"));

			udm.SetInt("BufferedExperience", 1);
			GameMgr.Instance.GetUIMgr().ShowUI("UIStageSummary", new Hashtable());
			InProcess.Seconds(1);
			Assert.Equal(1, udm.GetPlayerLevel());
			Assert.Equal(0, udm.GetInt("PlayerExperience"));
			Assert.True(GameMgr.Instance.GetUIMgr().IsUIActive("UILevelUpReward"));
			int closed = 0;
			GameMgr.Instance.GetNotifyMgr().AddListener(NotifyType.LevelUpRewardUIClosed, n => closed++);
			GameMgr.Instance.GetUIMgr().HideUI("UILevelUpReward");
			InProcess.Seconds(1);
			Assert.Equal(1, closed);

			// Level 6's reward, an attack card of the Robot scene's _DataRobot (loaded by the boot).
			udm.SetInt("PlayerLevel", 5);
			udm.LevelUp();
			Assert.True(GSRobot.GetDataRobotMode().GetAttack("_AttackSShield1").IsOwnedByPlayer());
		}

		// Before the live-tuning service has its resource manager, a level-up's reward is the asset's, and reading it
		// fails nowhere.
		[Fact]
		public void WithoutTheLiveTuningResourceManagerALevelUpGrantsTheAssetsRewardQuietly() {
			SwrveComponent.Instance.SDK.ResourceManager = null;
			StringWriter log = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(log);
			try { GameMgr.GetUDM().LevelUp(); }
			finally { Console.SetOut(console); }

			Assert.Equal(500, GameMgr.GetUDM().GetInt("TotalCoins"));
			Assert.DoesNotContain("unable to load level rewards from swrve", log.ToString());
		}

		[Fact]
		public void AGoalCompletesOncePostsItsEventsOnceAndIsNotCountedAtTheNextLevel() {
			UserDataMgr udm = GameMgr.GetUDM();
			AchievementMgr am = GameMgr.Instance.GetAchievementMgr();
			int completes = 0, updates = 0;
			GameMgr.Instance.GetNotifyMgr().AddListener(NotifyType.AchievementComplete, n => completes++);
			GameMgr.Instance.GetNotifyMgr().AddListener(NotifyType.UpdateGoals, n => updates++);

			udm.SetInt("TotalCoins", 5);
			InProcess.Frames(2);
			udm.SetInt("TotalCoins", 6);
			InProcess.Frames(2);
			Assert.Equal((1, 1), (completes, updates));
			Assert.Equal(new[] { false, true }, am.GetCurrentList().Select(g => g.IsCompleted()));

			udm.LevelUp();
			udm.AddInt("TotalCoins", 19, false);
			InProcess.Frames(2);
			Assert.Equal(new[] { "Run100", "Coins20" }, am.GetCurrentList().Select(g => g.name));
			Assert.False(am.IsLevelComplete());
			udm.AddInt("TotalCoins", 1, false);
			InProcess.Frames(2);
			Assert.Equal((2, 2), (completes, updates));
		}
	}
}
