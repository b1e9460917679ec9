using System;
using System.IO;
using System.Linq;
using Xunit;

namespace LORVINEX.Tests {
	// J03 and J04 through the host: the run of _DataCity00 lays coins (x 14-18), an enemy (x 40), a shield (x 60),
	// a hazard (x 80) and a pit (x 100); the runner runs at 8 from x 0.
	public class RunTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		// From the main menu to "prerun" (the cheat menu's run button), then the first run's start screen is tapped; the
		// save is past the first run's and the first fall's tutorials (TutorialTests).
		static string[] Run(string data, params string[] commands) {
			HostRun.WriteUserData(data, ("RunTutorialDone", 1), ("RunReviveTutorialDone", 1));
			return HostRun.Lines(data, new[] { "wait 4", "click UICheat.OnRunState", "wait 3", "click UIFTUERunStart.OnTap" }.Concat(commands).ToArray());
		}

		internal static int[] Distances(string[] lines) {
			return lines.Where(l => l.Length > 1 && l.EndsWith("m") && l.Substring(0, l.Length - 1).All(char.IsDigit))
				.Select(l => int.Parse(l.Substring(0, l.Length - 1))).ToArray();
		}

		// The saved user data (UserDataMgr's file: count, then key, type byte 0 int / 1 float / 2 string, value).
		int SavedInt(string key) {
			using (BinaryReader r = new BinaryReader(File.OpenRead(Path.Combine(data, "userdata.dat"))))
				for (int n = r.ReadInt32(); n > 0; n--) {
					string k = r.ReadString();
					byte type = r.ReadByte();
					object v = type == 0 ? r.ReadInt32() : type == 1 ? (object)r.ReadSingle() : r.ReadString();
					if (k == key)
						return (int)v;
				}
			return 0;
		}

		[Fact]
		public void TheRunnerCollectsCoinsThenAnEnemyNotJumpedKillsItIntoTheReviveScreen() {
			string[] lines = Run(data, "wait 1", "state", "labels UIHUD", "wait 6", "state", "labels UIHUD");

			Assert.Equal(new[] { "state run fsm Run ui UIHUD", "state run fsm Run ui UIHUD UIRevive" }, lines.Where(l => l.StartsWith("state ")));
			Assert.Contains("RunnerGround::OnEnemyKillPlayer", lines);
			Assert.InRange(Distances(lines)[1], 37, 39);
			// three coins and the bonus for the whole group
			Assert.Contains("53(c)", lines);
			Assert.Equal(53, SavedInt("TotalCoins"));
		}

		[Fact]
		public void AJumpOverTheEnemyIsNoDeathAndTheShieldOutlastsTheHazardButNotThePit() {
			string[] lines = Run(data, "wait 4.55", "tap", "wait 3", "state", "labels UIHUD", "wait 3", "state", "labels UIHUD", "wait 4", "state");

			Assert.Equal(new[] { "state run fsm Run ui UIHUD", "state run fsm Run ui UIHUD", "state run fsm Run ui UIHUD UIRevive" }, lines.Where(l => l.StartsWith("state ")));
			Assert.Contains("Enemy::OnJumpedOver", lines);
			Assert.Contains("63(c)", lines); // the enemy's prize of 10 coins
			Assert.Contains("SetPowerUp Shield", lines);
			Assert.True(Distances(lines)[1] > 81);
			Assert.Single(lines, "RunnerGround::OnHazardKillPlayer");
		}

		// J04: the plane button switches to the sky; when the vehicle's time is over the runner is back on the ground.
		[Fact]
		public void TheVehicleFliesUntilItsTimeIsOverThenTheRunGoesOnOnTheGround() {
			string[] lines = Run(data, "wait 1", "click UIHUD.TogglePlane", "wait 2", "click GameMgr.GetPlayerGO", "labels UIVehicleTimer",
				"wait 9", "click GameMgr.GetPlayerGO", "wait 1", "state", "labels UIHUD");

			Assert.Equal(new[] { "GetPlayerGO -> RunnerJet (UnityEngine.GameObject)", "GetPlayerGO -> RunnerRedStar (UnityEngine.GameObject)" },
				lines.Where(l => l.StartsWith("GetPlayerGO")));
			Assert.Contains("00:08", lines);
			Assert.Contains("vehicle time's up!", lines);
			Assert.Contains("state run fsm Run ui UIHUD", lines);
			Assert.True(Distances(lines)[0] > 90);
		}
	}
}
