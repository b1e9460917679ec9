using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace LORVINEX.Tests {
	// J18 through the host, on a fresh save: the first run's tutorial (from its trigger at the coins, a bubble while
	// they come, then the game stops before the enemy until the tap that jumps it) and the first fall's (the game stops and
	// a gem pays the revive) run in order and store their done flags; a second start shows neither.
	public class TutorialTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		string[] FirstRun(params string[] commands) {
			return HostRun.Lines(data, new[] { "wait 4", "click UICheat.OnRunState", "wait 3", "click UIFTUERunStart.OnTap" }.Concat(commands).ToArray());
		}

		[Fact]
		public void TheFirstRunsTutorialStepsRunInOrderAndStoreTheirFlagsSoASecondStartSkipsThem() {
			string[] lines = FirstRun("wait 2", "labels UITutorial", "wait 2.5", "labels UITutorial", "labels UI Root/UIHUD/Distance", "wait 2",
				"labels UI Root/UIHUD/Distance", "tap", "wait 12", "state", "labels UITutorial", "click UIRevive/ReviveButton", "wait 1", "state");

			string[] tips = { "Collect the coins!", "Tap to jump!", "Use a gem to get back up!" };
			Assert.Equal(tips, lines.Where(tips.Contains));
			string[] stopped = lines.Where(l => l.EndsWith("m") && l.Length > 1 && l.TrimEnd('m').All(char.IsDigit)).ToArray();
			Assert.Equal(stopped[0], stopped[1]);
			Assert.Contains("Enemy::OnJumpedOver", lines);
			Assert.Contains("state run fsm Run ui UIHUD UIRevive UITutorial", lines);
			Assert.Contains("state run fsm PreRun ui UITapToStart UIHUD", lines);
			var saved = HostRun.ReadUserData(data);
			Assert.Equal(1, saved["RunTutorialDone"]);
			Assert.Equal(1, saved["RunReviveTutorialDone"]);

			lines = FirstRun("wait 7", "state");
			Assert.DoesNotContain("UITutorial::Show", lines);
			Assert.Contains("state run fsm Run ui UIHUD UIRevive", lines);
		}

		// Left for the map from the pause menu while the coins' bubble shows, the first run takes its tutorial with it:
		// the map shows no tip and the next first run starts as the first did.
		[Fact]
		public void AFirstRunLeftDuringItsTutorialLeavesNoTutorialBehind() {
			string[] lines = FirstRun("wait 2", "labels UITutorial", "click UIHUD/PauseButton", "click UIPause/WorldMapButton", "wait 4", "state",
				"click UICheat.OnRunState", "wait 3", "state");

			Assert.Contains("Collect the coins!", lines);
			Assert.Equal(new[] { "state mainmenu ui UIWorldMap", "state run fsm PreRun ui UIFTUERunStart UIHUD" }, lines.Where(l => l.StartsWith("state ")));
			Assert.False(HostRun.ReadUserData(data).ContainsKey("RunTutorialDone"));
		}
	}

	[Collection("Core engine")]
	public class TutorialConfigTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();

		public void Dispose() {
			Engine.Reset();
			Directory.Delete(data, true);
		}

		// The config's enabled flag is the gate: the first run's tutorial, listed as disabled, shows nothing.
		[Fact]
		public void ATutorialDisabledInTheConfigDoesNotStart() {
			InProcess.BootMain();
			DataTutorialConfig config = new DataTutorialConfig();
			config.tutorials.Add(new DataTutorialConfig.Info { prefsName = "_DataRunTutorial", enabled = false });
			Engine.RegisterAsset("DataTutorialConfig", config);

			GameMgr.Instance.GetTutorialMgr().StartTutorial("_DataRunTutorial");
			InProcess.Frames(3);

			Assert.False(GameMgr.Instance.GetTutorialMgr().IsActive());
		}

		// An object that starts a tutorial as it comes into the main camera starts none when the player's saved flag
		// says that tutorial is done.
		[Fact]
		public void AnObjectComingIntoViewStartsNoTutorialThatIsSavedAsDone() {
			InProcess.BootMain();
			GameMgr.GetUDM().SetInt("SightTutorialDone", 1);
			GameObject go = new GameObject("SightTrigger");
			go.SetActive(false);
			StartTutorialOnEnterScene trigger = go.AddComponent<StartTutorialOnEnterScene>();
			foreach (var f in new[] { ("tutorialName", "_DataSightTutorial"), ("prefsTypeFlag", "SightTutorialDone") })
				typeof(StartTutorialOnEnterScene).GetField(f.Item1, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(trigger, f.Item2);
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>().orthographicSize = 5;
			go.SetActive(true);
			InProcess.Seconds(0.5f);

			Assert.NotEqual("_DataSightTutorial", GameMgr.Instance.GetTutorialMgr().currentTutorialName);
		}
	}
}
