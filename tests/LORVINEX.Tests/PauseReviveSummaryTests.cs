using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace LORVINEX.Tests {
	// J06-J08 through the host: a run of _DataCity00 (enemy at x 40, pit at x 100) is paused and continued; the
	// enemy kills the runner, who is revived for the one gem; the pit kills it again, and with no gem left the
	// revive opens the coin store; the skipped countdown leads to the stage summary, whose Map ends at the menu. The
	// summary's first experience shows its tutorial; once that is tapped away the daily reward shows.
	public class PauseReviveSummaryTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void PauseStopsTheRunAPaidReviveGoesOnAnUnpaidOneOpensTheStoreAndExpiryLeadsToTheSummaryAndMap() {
			HostRun.WriteUserData(data, ("TotalGems", 1), ("RunTutorialDone", 1), ("RunReviveTutorialDone", 1));

			string[] lines = HostRun.Lines(data, "wait 4", "click UICheat.OnRunState", "wait 3", "click UIFTUERunStart.OnTap",
				"wait 1", "click UIHUD/PauseButton", "labels UIHUD/Distance", "wait 2", "state", "labels UIHUD/Distance",
				"click UIPause/ContinueButton", "wait 1", "labels UIHUD/Distance",
				"wait 6", "labels UIRevive", "click UIRevive/ReviveButton", "wait 1", "state", "tap",
				"wait 10", "click UIRevive/ReviveButton", "state", "click UIStoreCoins.OnCancel",
				"click UIRevive/SkipButton", "wait 1", "state", "labels UIStageSummary", "tap",
				"click UIStageSummary/LoseButtons/MapButton", "wait 2", "state");
			var saved = HostRun.ReadUserData(data);
			string[] states = lines.Where(l => l.StartsWith("state ")).ToArray();
			string[] distances = lines.Where(l => l.EndsWith("m") && l.Length > 1 && char.IsDigit(l[0])).ToArray();

			// Paused, the distance stands still; continued, it rises.
			Assert.Equal("state run fsm Run ui UIHUD UIPause", states[0]);
			Assert.Equal(distances[0], distances[1]);
			Assert.True(int.Parse(distances[2].TrimEnd('m')) > int.Parse(distances[1].TrimEnd('m')));
			// The revive costs the gem; no ad is ready, so its button is hidden.
			Assert.Contains("1(g)", lines);
			Assert.DoesNotContain("Watch a video", lines);
			Assert.Equal("state run fsm PreRun ui UITapToStart UIHUD", states[1]);
			Assert.Equal("state run fsm Run ui UIStoreCoins UIHUD UIRevive", states[2]);
			Assert.Equal("state run fsm Run ui UIHUD UIStageSummary UITutorial", states[3]);
			Assert.Contains("The kaiju got away!", lines);
			Assert.Equal("state mainmenu ui UIWorldMap UIDailyReward", states[4]);
			Assert.Equal(0, saved["TotalGems"]);
			Assert.Equal(53 + 10, saved["TotalCoins"]); // the coins before the enemy, and the enemy that the revived runner's shield beat
			Assert.Equal(1, saved["TotalRevives"]);
			// The XP the summary showed is banked.
			Assert.Contains(saved["PlayerExperience"] + "xp", lines);
			Assert.True((int)saved["PlayerExperience"] > 50);
		}

		// Revived in the pit that took it (the enemy jumped, the shield power-up run out at x 100), the runner gets back
		// up behind a short shield and runs on instead of falling again at once, its distance going on from the pit.
		[Fact]
		public void ARevivedRunnerIsNotTakenAgainByThePitItFellInAndItsDistanceGoesOn() {
			HostRun.WriteUserData(data, ("TotalGems", 1), ("RunTutorialDone", 1), ("RunReviveTutorialDone", 1));

			string[] lines = HostRun.Lines(data, "wait 4", "click UICheat.OnRunState", "wait 3", "click UIFTUERunStart.OnTap",
				"wait 4.55", "tap", "wait 10", "state", "labels UIHUD/Distance", "click UIRevive/ReviveButton", "wait 1", "tap",
				"frames 1", "labels UIHUD/Distance", "wait 2", "state", "labels UIHUD/Distance");

			Assert.Equal(new[] { "state run fsm Run ui UIHUD UIRevive", "state run fsm Run ui UIHUD" }, lines.Where(l => l.StartsWith("state ")));
			Assert.Single(lines, "RunnerGround::OnHazardKillPlayer");
			int[] distances = RunTests.Distances(lines);
			Assert.InRange(distances[0], 97, 99);
			Assert.Equal(distances[0], distances[1]);
			Assert.InRange(distances[2], distances[0] + 14, distances[0] + 18);
		}
	}

	// J07 in the game's own _Main, booted in this process, with the revive tutorial disabled in DataTutorialConfig: its
	// done flag is never set, yet the tutorial counts as finished, so the first revive screen can be skipped to the
	// summary.
	[Collection("Core engine")]
	public class ReviveSkipTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();

		public void Dispose() {
			Engine.Reset();
			Directory.Delete(data, true);
		}

		[Fact]
		public void WithTheReviveTutorialDisabledTheReviveScreenCanBeSkipped() {
			HostRun.WriteUserData(data, ("TutorialRunDone", 1), ("RunTutorialDone", 1));
			InProcess.BootMain();
			foreach (DataTutorialConfig.Info info in Resources.Load<DataTutorialConfig>("DataTutorialConfig").tutorials)
				if (info.prefsName == "_DataRunReviveTutorial")
					info.enabled = false;
			GameMgr.Instance.GetGameStateMgr().SetState("prerun");
			InProcess.Seconds(3);
			GameObject.Find("UI Root/UIRunLoadout").GetComponent<UIRunLoadout>().OnRunBtn();
			InProcess.Seconds(8);
			UIMgr ui = GameMgr.Instance.GetUIMgr();
			Assert.True(ui.IsUIActive("UIRevive"));

			GameObject.Find("UI Root/UIRevive").GetComponent<UIRevive>().OnSkip();
			InProcess.Seconds(1);
			Assert.True(ui.IsUIActive("UIStageSummary"));
			Assert.Equal(0, GameMgr.GetUDM().GetInt("RunReviveTutorialDone"));
		}
	}
}
