using System;
using System.IO;
using System.Linq;
using Xunit;

namespace LORVINEX.Tests {
	// J10 through the host: Triface's fight shows the loadout. The five owned cards (the tutorial fight's) go into their
	// colour slots, which ends the loadout tutorial; of 600 coins, 500 buy the armour boost (+20% hitpoints), and the
	// power boost then costs more than is left. The robot fights with the cards, in the slots' order, and the armour.
	public class RobotLoadoutTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		internal static readonly (string, int)[] OwnedCards = {
			("_AttackSPunch1", 1), ("_AttackSHeal1", 1), ("_AttackSRockets1", 1), ("_AttackSSword1", 1), ("_AttackSBazooka1", 1) };

		// Each card clicked into its slot (the grid holds them by colour: Punch, Repair, Rockets, Sword, Bazooka), then Play
		// once it is enabled.
		internal static readonly string[] AllCards = Enumerable.Range(0, 5).Reverse()
			.Select(i => "click UIRobotLoadout/Scroll/Grid/CardSlot(Clone)[" + i + "]").Concat(new[] { "wait 1", "click PlayBtn", "wait 1" }).ToArray();

		[Fact]
		public void TheRobotFightsWithTheSlottedCardsAndTheBoughtBoostWhileABoostCostingMoreThanTheCoinsLeftIsRefused() {
			HostRun.WriteUserData(data, OwnedCards.Append(("TotalCoins", 600)).ToArray());
			string[] lines = HostRun.Lines(data, new[] { "wait 5", "click UICheat.Show", "wait 1", "click Robot Fight Triface", "wait 8", "tap",
				"wait 6", "state" }.Concat(AllCards).Concat(new[] { "state", "click Armor Boost", "click Power Boost", "state",
				"click UIRobotBoosts/FightButton", "click GameMgr/RobotMode/Player.GetHP", "click UIHUDRobot.OnPlayer1Attack", "wait 4",
				"click GameMgr/RobotMode/Triface.GetHP" }).ToArray());

			Assert.Equal(new[] { "state robot fsm Loadout ui UIRobotLoadout UITutorial", "state robot fsm BoostLoadout ui UIRobotBoosts",
				"state robot fsm BoostLoadout ui UIStoreCoins UIRobotBoosts" }, lines.Where(l => l.StartsWith("state ")));
			// The robot's hitpoints, then the kaiju's after the first HUD button: the red slot's punch.
			Assert.Equal(new[] { "GetHP -> 600", "GetHP -> 200" }, lines.Where(l => l.StartsWith("GetHP")));
			var saved = HostRun.ReadUserData(data);
			Assert.Equal(100, saved["TotalCoins"]);
			Assert.Equal(1, saved["RobotLoadoutTutorialDone"]);
		}
	}
}
