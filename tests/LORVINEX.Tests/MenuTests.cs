using System;
using System.IO;
using System.Linq;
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
}
