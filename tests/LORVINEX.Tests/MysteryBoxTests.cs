using System;
using System.IO;
using System.Linq;
using Xunit;

namespace LORVINEX.Tests {
	// J19 through the host, in an endless run: the run's pit section holds a mystery box past the pit (x 106). The runner
	// jumps the enemy (x 40) and the pit, collects the box and the second round's coins and dies at the next enemy
	// (x 140); the box screen shows the prize (100 coins by default) before the endless summary. The retried run brings
	// no box.
	public class MysteryBoxTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void TheCollectedBoxGrantsItsPrizeOnceAfterTheRunThenTheEndlessSummaryFollows() {
			HostRun.WriteUserData(data, ("TutorialRunDone", 1), ("RunTutorialDone", 1), ("RunLoadoutTutorialDone", 1), ("RunReviveTutorialDone", 1));

			string[] lines = HostRun.Lines(data, "wait 4", "click UIMainMenu.OnPlayButton", "wait 1", "click UIWorldMap/EndlessButton", "wait 3",
				"click UIRunLoadout.OnRunBtn", "wait 4.55", "tap", "wait 7.57", "tap", "wait 7", "labels UIHUD/Coins", "click UIRevive/SkipButton", "wait 1",
				"state", "labels UIMysteryBox", "click UIMysteryBox/CloseButton", "wait 2", "state", "labels UIStageSummary",
				"click UIStageSummary/LoseButtons/RetryButton", "wait 3", "click UIRunLoadout.OnRunBtn", "wait 7", "click UIRevive/SkipButton", "wait 1", "state");

			Assert.Contains("ItemCollect::Collect", lines);
			string[] states = lines.Where(l => l.StartsWith("state ")).ToArray();
			Assert.Equal(3, states.Length);
			Assert.Equal("state run fsm Run ui UIHUD UIMysteryBox", states[0]);
			// The box closes into the summary; the retried run, with no box, goes to the summary at once.
			Assert.All(states.Skip(1), s => Assert.Contains("UIStageSummary", s));
			Assert.All(states.Skip(1), s => Assert.DoesNotContain("UIMysteryBox", s));
			Assert.Contains("How far can you go?", lines);
			Assert.DoesNotContain("The kaiju got away!", lines);
			Assert.Contains("100(c)", lines);
			// The run's coins and the box's 100, then the retried run's 53.
			Assert.Contains("116(c)", lines);
			Assert.Equal(116 + 100 + 53, HostRun.ReadUserData(data)["TotalCoins"]);
		}
	}
}
