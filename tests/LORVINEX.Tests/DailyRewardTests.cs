using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace LORVINEX.Tests {
	// J14 through the host: after a run the stage summary opens the daily reward with the Constants prizes; closing
	// it grants day 1's 100 coins and counts the claim. The same day, the next run's summary opens nothing.
	public class DailyRewardTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		string[] RunToSummary(params string[] more) {
			return HostRun.Lines(data, new[] { "wait 4", "click UICheat.OnRunState", "wait 3", "click UIFTUERunStart.OnTap",
				"wait 8", "click UIRevive/SkipButton", "wait 2", "state" }.Concat(more).ToArray());
		}

		[Fact]
		public void TheSummaryOpensTheRewardWhoseCloseGrantsTodaysPrizeOnceADay() {
			HostRun.WriteUserData(data, ("TutorialXPDone", 1), ("RunTutorialDone", 1), ("RunReviveTutorialDone", 1));

			string[] lines = RunToSummary("labels UIDailyReward", "click UIDailyReward/CollectButton", "wait 2", "state");
			var saved = HostRun.ReadUserData(data);

			Assert.Contains("state run fsm Run ui UIDailyReward UIHUD UIStageSummary", lines);
			Assert.Contains("Day 7", lines);
			Assert.Contains("5(g)", lines);
			Assert.Equal("100(c)", lines[Array.IndexOf(lines, "Daily Reward") + 1]);
			Assert.Equal("state run fsm Run ui UIHUD UIStageSummary", lines.Last(l => l.StartsWith("state ")));
			Assert.Equal(1, saved["DailyRewardCount"]);
			Assert.Equal(53 + 100, saved["TotalCoins"]); // the course's coins before the enemy, and the prize

			lines = RunToSummary();
			Assert.Equal("state run fsm Run ui UIHUD UIStageSummary", lines.Last(l => l.StartsWith("state ")));
			Assert.Equal(1, HostRun.ReadUserData(data)["DailyRewardCount"]);
		}
	}

	// The date rules DailyReward.Exists reads from the stored start date and claim count.
	[Collection("Core engine")]
	public class DailyRewardDateTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();

		public DailyRewardDateTests() {
			Engine.Reset();
			InProcess.BootGameMgr();
		}

		public void Dispose() {
			Engine.Reset();
			Directory.Delete(data, true);
		}

		// The start date is days from today; returns whether a reward exists, then the stored start and count.
		static (bool, DateTime, int) Exists(int startDays, int count) {
			UserDataMgr udm = GameMgr.GetUDM();
			DateTime start = DateTime.Today.AddDays(startDays);
			udm.SetInt("DailyRewardStartY", start.Year);
			udm.SetInt("DailyRewardStartM", start.Month);
			udm.SetInt("DailyRewardStartD", start.Day);
			udm.SetInt("DailyRewardCount", count);
			bool exists = new DailyReward().Exists();
			return (exists, new DateTime(udm.GetInt("DailyRewardStartY"), udm.GetInt("DailyRewardStartM"), udm.GetInt("DailyRewardStartD")),
				udm.GetInt("DailyRewardCount"));
		}

		[Fact]
		public void SameDayNoneNextDayTheStreakLaterDayOneAndAClockSetBackResets() {
			DateTime today = DateTime.Today;
			// Claimed yesterday's day 1: nothing more today.
			Assert.Equal((false, today.AddDays(-1), 1), Exists(-1, 1));
			// Claimed day 1 the day before yesterday: day 2 now.
			Assert.Equal((true, today.AddDays(-2), 1), Exists(-2, 1));
			// Two days late: day 1 again, dated from yesterday.
			Assert.Equal((true, today.AddDays(-1), 0), Exists(-3, 1));
			// A start date after today: reset to today, no reward.
			Assert.Equal((false, today, 0), Exists(1, 0));
		}
	}
}
