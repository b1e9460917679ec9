using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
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

	// J03 in the game's own _Main, booted in this process, with the enemy's entry of the enemy data (or the enemy itself)
	// changed before it is reached: a jump over an enemy that the data marks as not to be jumped over neither kills it
	// nor pays its prize, one without a prize dies to the jump, and an invulnerable one hit by the vehicle's laser is
	// neither killed nor paid for.
	[Collection("Core engine")]
	public class RunEnemyTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();

		public void Dispose() {
			Engine.Reset();
			Directory.Delete(data, true);
		}

		// From prerun into the run, the enemy's data entry changed first; the run's events are gathered.
		List<NotifyType> StartRun(Action<InfoEnemy> change) {
			HostRun.WriteUserData(data, ("TutorialRunDone", 1), ("RunTutorialDone", 1), ("RunReviveTutorialDone", 1));
			InProcess.BootMain();
			change(GameMgr.Instance.GetDataEnemy().infos[0]);
			List<NotifyType> events = new List<NotifyType>();
			foreach (NotifyType t in new[] { NotifyType.RunEnemyDied, NotifyType.RunPlayerDying })
				GameMgr.Instance.GetNotifyMgr().AddListener(t, n => events.Add(n.type));
			GameMgr.Instance.GetGameStateMgr().SetState("prerun");
			InProcess.Seconds(3);
			GameObject.Find("UI Root/UIRunLoadout").GetComponent<UIRunLoadout>().OnRunBtn();
			return events;
		}

		static void Tap() {
			Engine.SetMouseButton(0, true);
			InProcess.Frames(1);
			Engine.SetMouseButton(0, false);
		}

		// A double jump, clear over the enemy at x 40 and through its jump trigger.
		static void JumpOverTheEnemy() {
			InProcess.Seconds(4.4f);
			Tap();
			InProcess.Seconds(0.15f);
			Tap();
			InProcess.Seconds(2);
		}

		[Fact]
		public void AJumpKillsAnEnemyOnlyIfItsDataLetsItAndOneWithoutAPrizeDiesAndCounts() {
			List<NotifyType> events = StartRun(info => info.canJumpOver = false);
			int coins = GameMgr.GetUDM().GetInt(PrefsTypes.CurrentCoins);
			JumpOverTheEnemy();
			Assert.Empty(events);
			Assert.Equal(coins + 53, GameMgr.GetUDM().GetInt(PrefsTypes.CurrentCoins)); // the coins before the enemy
			Assert.False(GameObject.Find("Enemy").GetComponent<Enemy>().IsDead());

			events = StartRun(info => info.prize = null);
			JumpOverTheEnemy();
			Assert.Equal(new[] { NotifyType.RunEnemyDied }, events);
			Assert.Equal(1, GameMgr.GetUDM().GetInt(PrefsTypes.CurrentEnemyKill));
			Assert.True(GameObject.Find("Enemy").GetComponent<Enemy>().IsDead());
		}

		[Fact]
		public void TheLaserNeitherKillsNorPaysForAnInvulnerableEnemy() {
			StartRun(info => { });
			InProcess.Seconds(1);
			int coins = GameMgr.GetUDM().GetInt(PrefsTypes.CurrentCoins);
			Enemy enemy = GameObject.Find("Enemy").GetComponent<Enemy>();
			enemy.isInvulnerable = true;
			for (int i = 0; i < 2; i++)
				GameMgr.Instance.GetNotifyMgr().PostNotify(NotifyType.VehicleLaserHitEnemy, this, new Hashtable { { "gameobject", enemy.gameObject } });
			InProcess.Frames(2);

			Assert.False(enemy.IsDead());
			Assert.Equal(0, GameMgr.GetUDM().GetInt(PrefsTypes.CurrentEnemyKill));
			Assert.Equal(coins, GameMgr.GetUDM().GetInt(PrefsTypes.CurrentCoins));
		}
	}
}
