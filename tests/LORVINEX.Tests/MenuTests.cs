using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace LORVINEX.Tests {
	// J02, J11: from the main menu to the world map, its globe turned by a drag and spun by F to Technopolis, where Silver
	// City first faced the camera, a kaiju chosen on it: the one
	// above the player's level shows its locks and no fight button, the reached one fights, which leads to "prerun".
	public class MenuTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void MainMenuLeadsThroughTheWorldMapAndAReachedKaijuToThePreRun() {
			string[] lines = HostRun.Lines(data, "wait 4", "click UIMainMenu.OnPlayButton", "wait 1", "state",
				"click SuperV_Globe.GetCityVPPos 4", "drag 640 360 840 360", "click SuperV_Globe.GetCityVPPos 4",
				"key F", "wait 2", "click SuperV_Globe.GetCityVPPos 5",
				"click UIWorldMap.OnKaijuSelect 1", "wait 1", "labels UI Root/UIKaijuSelect", "click UI Root/UIKaijuSelect/FightButton",
				"click UIWorldMap.OnKaijuSelect 0", "wait 1", "labels UI Root/UIKaijuSelect", "click UI Root/UIKaijuSelect/FightButton",
				"frames 2", "state");

			Assert.Contains("state mainmenu ui UIWorldMap", lines);
			Assert.Equal(2, lines.Where(l => l.StartsWith("GetCityVPPos -> ")).Distinct().Count());
			Assert.Equal(lines.First(l => l.StartsWith("GetCityVPPos -> ")), lines.Last(l => l.StartsWith("GetCityVPPos -> "))); // F: Technopolis faces the camera
			Assert.Contains("keysNeeded=2 keysHave=-1", lines);
			Assert.Single(lines, "Run to reach level 3");
			Assert.Single(lines, "? click UI Root/UIKaijuSelect/FightButton");
			Assert.True(Array.IndexOf(lines, "Fight") > Array.IndexOf(lines, "? click UI Root/UIKaijuSelect/FightButton"));
			Assert.Contains(lines, l => l.StartsWith("state prerun "));
		}

		// The episode screen's run button goes through the pre-run, which builds the run, as every other way to a run does.
		[Fact]
		public void AnEpisodesRunButtonLeadsToARun() {
			string[] lines = HostRun.Lines(data, "wait 4", "click UIMainMenu.OnPlayButton", "wait 1", "click UIEpSelect.Show", "wait 1",
				"click UIEpSelect.OnRunButton", "wait 3", "state", "click GameMgr.GetPlayerGO");

			Assert.Contains("state run fsm PreRun ui UIFTUERunStart UIHUD", lines);
			Assert.Contains("GetPlayerGO -> RunnerRedStar (UnityEngine.GameObject)", lines);
		}
	}

	// The world map's globe and a fullscreen overlay, in this process.
	[Collection("Core engine")]
	public class MenuInProcessTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();

		public void Dispose() {
			Engine.Reset();
			Directory.Delete(data, true);
		}

		// The settings, which stop the globe's rotation, open while a drag turns it: the globe stays still.
		[Fact]
		public void SettingsOpenedMidDragLeaveTheGlobeStill() {
			InProcess.BootMain();
			UIMgr ui = GameMgr.Instance.GetUIMgr();
			((UIMainMenu)ui.GetUIBase("UIMainMenu")).OnPlayButton();
			InProcess.Seconds(1);
			Transform globe = GameObject.Find("SuperV_Globe").transform;

			Engine.SetMouseButton(0, true);
			for (int x = 640; x <= 700; x += 10) {
				Engine.SetMousePosition(new Vector3(x, 360, 0));
				InProcess.Frames(1);
			}
			ui.ShowUI("UISettings");
			Engine.SetMouseButton(0, false);
			InProcess.Seconds(1);
			Quaternion settled = globe.rotation;
			InProcess.Seconds(1);

			Assert.Equal(settled, globe.rotation);
		}

		// A camera away from the origin that does not move: the overlay goes to it.
		[Fact]
		public void AFullscreenOverlayGoesToAStillCamera() {
			Engine.Reset();
			GameObject cam = new GameObject("Main Camera");
			cam.AddComponent<Camera>();
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(3, 2, -10);
			GameObject overlay = new GameObject("Overlay");
			overlay.AddComponent<SpriteRenderer>().sprite = new Sprite();
			overlay.AddComponent<FullscreenOverlay>();
			InProcess.Frames(3);

			Assert.Equal(new Vector3(3, 2, -10), overlay.transform.position);
		}
	}
}
