using System;
using System.IO;
using System.Linq;
using UnityEngine;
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

	// The rival rule of HighScoreMgr.GetClosestHighScore, on rivals from the shipped DataHighScore (one every 500 m, up
	// to 50 either way). Init asks for none, as the game plays it, so the test generates three beside the player's own
	// record of 700.
	[Collection("Core engine")]
	public class HighScoreRivalTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();

		public void Dispose() {
			Engine.Reset();
			Directory.Delete(data, true);
		}

		[Fact]
		public void TheClosestRivalIsTheNextOneAheadOfTheDistanceAndPastTheLastAPlaceholder() {
			InProcess.BootMain();
			GameMgr.GetUDM().SetInt("HighScoreDistance", 700);
			HighScoreMgr hsm = GameMgr.Instance.GetHighScoreMgr();
			Assert.True(hsm.Init());
			// Init already put the player's own row in the list, so the generator is not asked to add it again.
			Assert.True(hsm.GenerateOfflineHighScoreList(0, 50, 3, -1));
			hsm.highScoreList = hsm.offlineHighScoreList;
			HighScoreItem[] rows = hsm.highScoreList.ToArray();
			Assert.Equal(4, rows.Length);
			Assert.Equal("You", rows[1].name);
			Assert.All(rows.Where(r => !r.isSelf), r => Assert.Contains(r.name, new[] { "Kenji", "Mika", "Taro" }));

			Assert.Same(rows[0], hsm.GetClosestHighScore(0));
			Assert.Same(rows[1], hsm.GetClosestHighScore(rows[0].score));
			Assert.Same(rows[2], hsm.GetClosestHighScore(800));
			Assert.Same(rows[3], hsm.GetClosestHighScore(rows[2].score));
			HighScoreItem past = hsm.GetClosestHighScore(rows[3].score);
			Assert.DoesNotContain(past, rows);
			Assert.Equal(("Joe", 500), (past.name, past.score));
		}
	}
}
