using System;
using System.IO;
using Xunit;

namespace LORVINEX.Tests {
	// J28: the cheat console builds its buttons, and they change the user data, the debug display and the game state.
	public class CheatTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void TheCoinsAndLevelUpButtonsChangeTheUserDataAndMainMenuSwitchesTheState() {
			string[] lines = HostRun.Lines(data, "wait 5", "click UICheat.Show", "wait 1", "labels UI Root/UICheat",
				"click Add Coins 1000", "click Toggle Debug Display", "wait 0.5", "labels UI Root/UIMainMenu",
				"click UI Root/UICheat/BackBtn", "wait 1", "click Cheats", "wait 1", "click Level Up", "click Main Menu State", "wait 1", "state");

			Assert.Contains("Show UIDialog", lines);
			Assert.Contains("1000(c)", lines);
			Assert.Contains("Cheats", lines); // the main menu's debug display follows EnableDebugDisplay; its button opens the console again
			Assert.Contains("state mainmenu ui UIWorldMap", lines);
			Assert.Equal(1, HostRun.ReadUserData(data)["PlayerLevel"]);
		}
	}
}
