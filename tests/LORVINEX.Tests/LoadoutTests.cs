using System;
using System.IO;
using System.Linq;
using Xunit;

namespace LORVINEX.Tests {
	// J05 through the host: once the run tutorial is done the pre-run shows the loadout. Of 6500 coins, 5000 buy Blue
	// Spade in the character store, which makes it the hero; a tap on Red Star (x 0, the middle of the screen) chooses
	// it back, and 1000 buy the head start.
	public class LoadoutTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void TheTappedHeroRunsWithTheBoughtHeadStartWhileABoostCostingMoreThanTheCoinsLeftIsRefused() {
			HostRun.WriteUserData(data, ("TutorialRunDone", 1), ("RunTutorialDone", 1), ("RunLoadoutTutorialDone", 1), ("PlayerLevel", 2), ("TotalCoins", 6500));

			string[] lines = HostRun.Lines(data, "wait 4", "click UIStoreChar.Show", "wait 1", "click bluespade",
				"click UI Root/UIStoreChar/HeroesGroup/BuyUnlock", "click UIStoreChar.OnCancel", "click UICheat.OnRunState", "wait 3",
				"click GameMgr.GetPlayerGO", "tap 640 360", "click RunHeadStart", "click RunPowerUpDist", "state", "labels UIRunLoadout",
				"click UIRunLoadout.OnRunBtn", "wait 0.5", "state", "click GameMgr.GetPlayerGO", "labels UIHUD");

			Assert.Equal(new[] { "GetPlayerGO -> RunnerBlueSpade (UnityEngine.GameObject)", "GetPlayerGO -> RunnerRedStar (UnityEngine.GameObject)" },
				lines.Where(l => l.StartsWith("GetPlayerGO")));
			// The magnet's 750 coins are more than the 500 left: the coin store opens and only the head start is bought.
			Assert.Contains("state run fsm PreRun ui UIStoreCoins UIRunLoadout", lines);
			Assert.Single(lines, "Bought");
			Assert.Contains(lines, l => l.StartsWith("state run fsm Run "));
			Assert.Equal(500, HostRun.ReadUserData(data)["TotalCoins"]);
			Assert.Equal("RedStar", HostRun.ReadUserData(data)["CurrentRunnerGround"]);
			// The head start runs at 20 a second (8 without): about 10 m in half a second.
			Assert.InRange(RunTests.Distances(lines)[0], 8, 12);
		}

		// The revive boost gets the runner back up once: the death at the first enemy goes on from the tap to start, the
		// next death opens the revive screen.
		[Fact]
		public void TheReviveBoostTakesThePlaceOfTheReviveScreenOnce() {
			HostRun.WriteUserData(data, ("TutorialRunDone", 1), ("RunTutorialDone", 1), ("RunReviveTutorialDone", 1), ("TotalCoins", 600));

			string[] lines = HostRun.Lines(data, "wait 4", "click UICheat.OnRunState", "wait 3", "click RunRevive",
				"click UIRunLoadout.OnRunBtn", "wait 8", "state", "tap", "wait 12", "state");

			Assert.Contains("state run fsm PreRun ui UITapToStart UIHUD", lines);
			Assert.Contains("state run fsm Run ui UIHUD UIRevive", lines); // the second death
		}
	}
}
