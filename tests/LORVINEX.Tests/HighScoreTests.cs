using System;
using System.IO;
using System.Linq;
using Xunit;

namespace LORVINEX.Tests {
	// J22 through the host: the world map's endless run of _DataCity00 races the player's own record on the kaiju
	// bar. The first run (enemy jumped, dead at the pit near 98 m) has no record ahead, so the bar bursts at once and
	// the distance is stored as the new record; the retried run, dead at the enemy (38 m), has the record ahead of it
	// all the way and leaves it. Google Play is signed out, so the summary offers to connect, which fails.
	public class HighScoreTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void AnEndlessRunSetsTheHighScoreAndAShorterOneLeavesIt() {
			HostRun.WriteUserData(data, ("TutorialRunDone", 1), ("RunTutorialDone", 1), ("RunLoadoutTutorialDone", 1), ("RunReviveTutorialDone", 1));

			string[] lines = HostRun.Lines(data, "wait 4", "click UIMainMenu.OnPlayButton", "wait 1", "click UIWorldMap/EndlessButton",
				"wait 3", "click UIRunLoadout.OnRunBtn", "wait 1", "labels UIKaijuBar", "wait 3.55", "tap", "wait 10",
				"click UIRevive/SkipButton", "wait 1", "labels UIStageSummary", "click UIStageSummary/OfflineEndless/ConnectButton",
				"labels UIStageSummary/OfflineEndless", "click UIStageSummary/LoseButtons/RetryButton", "wait 3",
				"click UIRunLoadout.OnRunBtn", "wait 7", "labels UIKaijuBar", "labels UIHUD/Distance");
			var saved = HostRun.ReadUserData(data);

			Assert.Equal(new[] { "New high score!", "You" }, lines.Where(l => l == "New high score!" || l == "You"));
			Assert.Single(lines, "Swrve: event run.newhigh.distance {}");
			Assert.Contains("How far can you go?", lines);
			Assert.Contains("PlayGames: sign-in failed", lines);
			Assert.Equal(2, lines.Count(l => l == "Connect to Google Play"));
			Assert.Equal("EndlessSilverCity", saved["CurrentKaijuTarget"]);
			Assert.InRange((int)saved["HighScoreDistance"], 90, 100);
			Assert.Equal(38, RunTests.Distances(lines).Last());
		}
	}
}
