using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace LORVINEX.Tests {
	// J09 through the host: the run of _DataCity00 (enemies at x 40 + 100k, pits at x 100 + 100k, the shield at
	// x 60 outlasting the hazard) to the kaiju's 500 m, the transformation, the intro comic, the title card and the
	// loadout (the tutorial fight's cards, no boost) and the fight against Triface (300 hitpoints) to the stage summary:
	// the rockets' two target circles (on the kaiju at x 3, under the fight's camera) each tapped once both are
	// up, then the robot's punches (100 each).
	public class FightTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void ARunToTheKaijuEndsInTheFightWhereTappedCirclesAimTheRocketsAndPunchesWinIt() {
			HostRun.WriteUserData(data, RobotLoadoutTests.OwnedCards.Concat(new[] {
				("RunTutorialDone", 1), ("RobotCurrentLevel", 1), ("CurrentFightLevel", 1), ("PlayerLevel", 3) }).ToArray());
			List<string> commands = new List<string> { "wait 4", "click UICheat.OnRunState", "wait 3", "click UIFTUERunStart.OnTap" };
			// Jump each enemy and each pit of the first 500 m.
			for (int k = 0; k < 5; k++)
				commands.AddRange(new[] { k == 0 ? "wait 4.55" : "wait 4.8333", "tap", "wait 7.6", "tap" });
			commands.AddRange(new[] { "wait 16", "state", "tap", "wait 1", "state", "labels UIRobotTitleCard", "wait 5" });
			commands.AddRange(RobotLoadoutTests.AllCards.Concat(new[] { "click UIRobotBoosts/FightButton", "wait 1", "state",
				"click UIHUDRobot.OnPlayer3Attack", "wait 1.2", "tap 856 360", "tap 856 432", "wait 4", "click GameMgr/RobotMode/Triface.GetHP" }));
			for (int i = 0; i < 3; i++)
				commands.AddRange(new[] { "click UIHUDRobot.OnPlayer1Attack", "wait 4" });
			commands.AddRange(new[] { "wait 5", "state", "labels UIStageSummary" });
			string[] lines = HostRun.Lines(data, commands.ToArray());

			string[] states = lines.Where(l => l.StartsWith("state ")).ToArray();
			Assert.Equal(new[] {
				"state robot fsm ComicsStart ui UIComics UIRunLoadoutTEMP", "state robot fsm Generate ui UIRobotTitleCard", "state robot fsm Fighting ui UIHUDRobot",
			}, states.Take(3));
			// The summary (with the first summary's experience tutorial).
			Assert.Matches("^state robot fsm Finish ui .*UIStageSummary", states[3]);
			Assert.Contains("Triface attacks the city!", lines);
			Assert.Single(lines, "Swrve: event robot.Triface._AttackSRockets1 {[hits, 2]}");
			// The rockets took 60 at least; the punches, each put off while the kaiju attacks, win the fight.
			Assert.InRange(int.Parse(lines.Single(l => l.StartsWith("GetHP -> ")).Substring(9)), 0, 240);
			Assert.Contains("You defeated", lines);
			var saved = HostRun.ReadUserData(data);
			Assert.Equal(1, saved["RobotFinishedLevel"]);
			Assert.Equal(2, saved["CurrentFightLevel"]);
			Assert.Equal(1, saved["RobotPlayerWin"]);
		}
	}

	// The fight's rules on the host's scenes in this process: Triface (its claw takes 50) against the robot (500
	// hitpoints; punch 100, repair 150, a shield halving the next hit, its cards from the loadout; 250 hitpoints and
	// a few seconds unhurt after a revive).
	[Collection("Core engine")]
	public class FightRulesTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();
		readonly List<string> attacks = new List<string>();

		public void Dispose() {
			Engine.Reset();
			Directory.Delete(data, true);
		}

		static void Until(Func<bool> done) {
			for (int i = 0; i < 1200 && !done(); i++)
				InProcess.Frames(1);
		}

		int Done(string fighter) { return attacks.Count(a => a == "done " + fighter); }

		// Until the kaiju's next attack has hit.
		void NextKaijuHit() {
			int hits = Done("Triface");
			Until(() => Done("Triface") > hits);
			InProcess.Seconds(0.6f);
		}

		// Triface's fight with the owned cards (the HUD's buttons in the loadout's colour order), to its start.
		GSRobot Fight(params string[] cards) {
			InProcess.BootMain();
			NotifyMgr notify = GameMgr.Instance.GetNotifyMgr();
			bool fighting = false;
			notify.AddListener(NotifyType.RobotStartFight, n => fighting = true);
			notify.AddListener(NotifyType.RobotAttackStart, n => attacks.Add("start " + ((GameObject)n.data["gameobject"]).name));
			notify.AddListener(NotifyType.RobotAttackDone, n => attacks.Add("done " + ((GameObject)n.data["gameobject"]).name));
			GameMgr.GetUDM().SetInt("RobotCurrentLevel", 1);
			foreach (string card in cards)
				GameMgr.GetUDM().SetInt(card, 1);
			GameMgr.Instance.GetGameStateMgr().SetState("prerobot");
			InProcess.Seconds(3);
			notify.PostNotify(NotifyType.UIComicsClicked, null);
			// The loadout: the owned cards into their slots, no boost.
			Until(() => GameMgr.Instance.GetUIMgr().IsUIActive("UIRobotLoadout"));
			UIRobotLoadout loadout = GameObject.Find("UI Root/UIRobotLoadout").GetComponent<UIRobotLoadout>();
			foreach (AttackDragDropItem card in loadout.GetComponentsInChildren<AttackDragDropItem>()) card.OnClick();
			loadout.OnPlayBtn();
			InProcess.Frames(2);
			GameObject.Find("UI Root/UIRobotBoosts").GetComponent<UIRobotBoosts>().OnFightBtn();
			Until(() => fighting);
			return (GSRobot)GameMgr.Instance.GetGameStateMgr().GetCurrentState();
		}

		[Fact]
		public void OneAttackRunsAtATimeDamageLowersTheHitpointsARepairStopsAtTheMaximumAShieldHalvesOneHitALossOffersTheReviveAndTheRevivedRobotIsUnhurtAWhile() {
			UnityEngine.Random.seed = 1; // the kaiju's choices, so that its next hit after the revive comes within the robot's unhurt time
			GSRobot fight = Fight("_AttackSPunch1", "_AttackSHeal1", "_AttackSShield1");
			Hitpoints player = fight.GetPlayerGO().GetComponent<Hitpoints>(), kaiju = fight.GetKaijuGO().GetComponent<Hitpoints>();
			UIHUDRobot hud = GameObject.Find("UI Root/UIHUDRobot").GetComponent<UIHUDRobot>();

			// The punch chosen while the kaiju's attack is under way waits for it to end.
			Until(() => fight.GetKaijuGO().GetComponent<RobotAttackBehaviour>() != null);
			hud.OnPlayer1Attack();
			Until(() => attacks.Contains("done Player"));
			Assert.Equal(new[] { "start Triface", "done Triface", "start Player", "done Player" }, attacks);
			InProcess.Seconds(0.6f);
			Assert.Equal(450, player.GetHP());
			Assert.Equal(200, kaiju.GetHP());

			hud.OnPlayer2Attack();
			InProcess.Seconds(1.5f);
			Assert.Equal(500, player.GetHP());

			// The shield (the third card) halves the kaiju's next hit, and that one only.
			int players = Done("Player");
			hud.OnPlayer3Attack();
			Until(() => Done("Player") > players);
			int shielded = player.GetHP();
			NextKaijuHit();
			Assert.Equal(shielded - 25, player.GetHP());
			NextKaijuHit();
			Assert.Equal(shielded - 75, player.GetHP());

			// Shift+L, the fight's debug key, takes the robot's hitpoints.
			Engine.SetKey(KeyCode.LeftShift, true);
			Engine.SetKey(KeyCode.L, true);
			InProcess.Frames(2);
			Engine.SetKey(KeyCode.LeftShift, false);
			Engine.SetKey(KeyCode.L, false);
			InProcess.Seconds(5);
			Assert.True(GameMgr.Instance.GetUIMgr().IsUIActive("UIRevive"));
			Assert.Equal(1, GameMgr.GetUDM().GetInt("RobotPlayerLoss"));

			// A revive brings the robot back at 250 hitpoints, unhurt by the kaiju's next hit.
			GameMgr.GetUDM().SetInt("TotalGems", 1);
			GameObject.Find("UI Root/UIRevive").GetComponent<UIRevive>().OnRevive();
			NextKaijuHit();
			Assert.Equal(250, player.GetHP());
		}

		// The robot's own attacks and moves: the grenade's two throws (80 each), each landing reported once, whether its
		// copy is destroyed at the path's end or stays there; a rocket from the robot's one spawn (60); a queued animation.
		[Fact]
		public void AGrenadeLandsOnceARobotWithOneRocketSpawnFiresOneRocketAndAQueuedAnimationSetPlays() {
			UnityEngine.Random.seed = 1; // the kaiju's choices and the circles' order
			GSRobot fight = Fight("_AttackSRockets1", "_AttackSGrenade1");
			int landings = 0;
			List<int> damage = new List<int>();
			GameMgr.Instance.GetNotifyMgr().AddListener(NotifyType.GrenadeTweenDone, n => landings++);
			GameMgr.Instance.GetNotifyMgr().AddListener(NotifyType.RobotDoDamage, n => {
				if ((GameObject)n.data["target"] == fight.GetKaijuGO()) damage.Add((int)n.data["damage"]);
			});
			UIHUDRobot hud = GameObject.Find("UI Root/UIHUDRobot").GetComponent<UIHUDRobot>();

			// The grenade, its copy destroyed at the path's end; then one whose copy stays there.
			hud.OnPlayer2Attack();
			Until(() => Done("Player") == 1);
			InProcess.Seconds(3);
			Assert.Equal(1, landings);
			fight.GetPlayerGO().transform.Find("GrenadeSource").GetComponent<GrenadeTween>().destroyOnEnd = false;
			hud.OnPlayer2Attack();
			Until(() => Done("Player") == 2);
			InProcess.Seconds(1);
			Assert.Equal(2, landings);

			// The rockets from the one spawn left, both circles tapped.
			UnityEngine.Object.Destroy(fight.GetPlayerGO().transform.Find("RocketSpawn2").gameObject);
			InProcess.Seconds(3);
			hud.OnPlayer1Attack();
			InProcess.Seconds(1.2f);
			foreach (float y in new[] { 360f, 432f }) {
				Engine.SetMousePosition(new Vector3(856, y, 0));
				Engine.SetMouseButton(0, true);
				InProcess.Frames(1);
				Engine.SetMouseButton(0, false);
				InProcess.Frames(1);
			}
			Until(() => Done("Player") == 3);
			Assert.Equal(new[] { 80, 80, 60 }, damage);

			// The set starts once the robot is idle.
			RobotFighter robot = fight.GetPlayerGO().GetComponent<RobotFighter>();
			robot.PlayAnimationSet(new[] { "Win" });
			Until(() => Util.IsAnimationPlaying(robot.gameObject, "Win"));
			Assert.True(Util.IsAnimationPlaying(robot.gameObject, "Win"));
		}
	}
}
