using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace LORVINEX.Tests {
	// J19 through the host, in an endless run: the run's pit section holds a mystery box past the pit (x 106). The runner
	// jumps the enemy (x 40) and the pit, collects the box and the second round's coins and dies at the next enemy
	// (x 140); the box screen shows the prize, coins or gems drawn from the live-tuning tables, before the endless summary.
	// The retried run brings no box.
	public class MysteryBoxTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void TheCollectedBoxGrantsItsPrizeOnceAfterTheRunThenTheEndlessSummaryFollows() {
			HostRun.WriteUserData(data, ("TutorialRunDone", 1), ("RunTutorialDone", 1), ("RunLoadoutTutorialDone", 1), ("RunReviveTutorialDone", 1), ("TotalGems", 0));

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
			string prize = lines[Array.IndexOf(lines, "Mystery box!") + 1];
			int amount = int.Parse(prize.Substring(0, prize.Length - 3));
			// The run's coins and the box's coins, then the retried run's 53; or the box's gems.
			Assert.Contains("116(c)", lines);
			var saved = HostRun.ReadUserData(data);
			Assert.Equal(116 + (prize.EndsWith("(c)") ? amount : 0) + 53, saved["TotalCoins"]);
			Assert.Equal(prize.EndsWith("(g)") ? amount : 0, saved["TotalGems"]);
		}
	}

	// The box's draw on the live-tuning tables that the Swrve stand-in serves (MysteryBoxPercentages: coins 0.75, gems
	// 0.25; then CoinsPercentages or GemsPercentages for the amount): every prize with a weight comes up, about in its
	// share, and the coins' 5000 with its weight of 0 never.
	[Collection("Core engine")]
	public class MysteryBoxDrawTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();

		public MysteryBoxDrawTests() {
			Engine.Reset();
			InProcess.BootGameMgr();
		}

		public void Dispose() {
			Engine.Reset();
			Directory.Delete(data, true);
		}

		[Fact]
		public void APrizeIsATypeAndAnAmountOfTheTablesDrawnByTheirWeights() {
			UnityEngine.Random.seed = 1;
			string[] draws = Enumerable.Range(0, 400).Select(i => DataBoxPrize.GetRandomPrize()).Select(p => p.type + " " + p.amount).ToArray();

			Assert.Equal(new[] { "Coins 100", "Coins 1000", "Coins 250", "Coins 500", "Gems 1", "Gems 3", "Gems 5" }, draws.Distinct().OrderBy(d => d, StringComparer.Ordinal));
			Assert.InRange(draws.Count(d => d.StartsWith("Coins")), 270, 330);
			Assert.InRange(draws.Count(d => d == "Coins 100"), 120, 180);
		}

		// Tables whose numbered entries skip an index (PercentageID0 and 3, ChanceValue0, 2 and 3) still give each entry.
		[Fact]
		public void TablesThatSkipAnIndexStillGiveEachOfTheirPrizes() {
			var resources = SwrveComponent.Instance.SDK.ResourceManager.UserResources;
			foreach (var (table, id) in new[] { ("MysteryBoxPercentages", "PercentageID"), ("GemsPercentages", "ChanceValue") }) {
				var attributes = resources[table].Attributes;
				attributes[id + "3"] = attributes[id + "1"];
				attributes.Remove(id + "1");
			}
			UnityEngine.Random.seed = 1;
			string[] draws = Enumerable.Range(0, 400).Select(i => DataBoxPrize.GetRandomPrize()).Select(p => p.type + " " + p.amount).ToArray();

			Assert.Equal(new[] { "Gems 1", "Gems 3", "Gems 5" }, draws.Where(d => d.StartsWith("Gems")).Distinct().OrderBy(d => d, StringComparer.Ordinal));
			Assert.InRange(draws.Count(d => d.StartsWith("Coins")), 270, 330);
		}
	}
}
