/*
 * Boots the game through HostRun on a data folder of its own, sends it scripted commands and
 * checks the output lines. The first test checks that the splash comes before the loading state,
 * that loading ends on the main menu, and what the two managers GameMgr returns are. The second
 * checks that coins written to the folder before boot appear on the main menu on two boots in a
 * row. xUnit makes a new instance for each test, so each test gets a fresh folder, and Dispose
 * deletes it.
 */
using System;
using System.IO;
using Xunit;

namespace LORVINEX.Tests {
	// J01: the host loads _Main and the game boots as on a device, splash, loading, main menu.
	public class BootTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void SplashThenLoadingLandsOnTheMainMenuWithTheManagersMade() {
			string[] lines = HostRun.Lines(data, "frames 1", "state", "wait 4", "state",
				"click GameMgr.GetInventoryMgr", "click GameMgr.GetHighScoreMgr", "labels UI Root/UILoading");

			Assert.Contains("state splash ui UISplash", lines);
			Assert.Contains("state loading ui UIMainMenu", lines);
			Assert.True(Array.IndexOf(lines, "state splash ui UISplash") < Array.IndexOf(lines, "Enter GSLoading"));
			Assert.True(Array.IndexOf(lines, "Enter GSLoading") < Array.IndexOf(lines, "Finished OnLoadFinished!"));
			Assert.Contains("GetInventoryMgr -> LORVINEX.InventoryMgr", lines);
			Assert.Contains("GetHighScoreMgr -> LORVINEX.HighScoreMgr", lines);
			// By this point the loading panel is gone, so the host answers the labels command with
			// a "? " line, as it does for a target it cannot use.
			Assert.Contains("? labels UI Root/UILoading", lines);
		}

		[Fact]
		public void UserDataComesFromTheDataFolderAndASecondBootKeepsIt() {
			// Both boots show "1234(c)", so the second boot reads the saved value from the same
			// folder instead of starting over.
			HostRun.WriteUserData(data, ("TotalCoins", 1234));

			string[] first = HostRun.Lines(data, "wait 4", "labels UI Root/UIMainMenu");
			string[] second = HostRun.Lines(data, "wait 4", "labels UI Root/UIMainMenu");

			Assert.Contains("1234(c)", first);
			Assert.Contains("1234(c)", second);
		}
	}
}
