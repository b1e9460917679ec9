using System;
using System.IO;
using Xunit;

namespace LORVINEX.Tests {
	// J01: the host loads _Main and the game boots as on a device, splash, loading, main menu.
	public class BootTests {
		static string[] Lines(string output) { return output.Replace("\r", "").Split('\n'); }

		static void WriteSave(string dir, string key, int value) {
			using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, "userdata.dat")))) {
				w.Write(1); w.Write(key); w.Write((byte)0); w.Write(value);
			}
		}

		[Fact]
		public void SplashThenLoadingLandsOnTheMainMenuWithTheManagersMade() {
			string data = HostRun.NewDataDir();
			string o = HostRun.Run(data, "frames 1", "state", "wait 4", "state",
				"click GameMgr.GetInventoryMgr", "click GameMgr.GetHighScoreMgr", "labels UI Root/UILoading", "quit");
			string[] lines = Lines(o);

			Assert.Contains("state splash ui UISplash", lines);
			Assert.Contains("state loading ui UIMainMenu", lines);
			Assert.True(Array.IndexOf(lines, "state splash ui UISplash") < Array.IndexOf(lines, "Enter GSLoading"));
			Assert.True(Array.IndexOf(lines, "Enter GSLoading") < Array.IndexOf(lines, "Finished OnLoadFinished!"));
			Assert.Contains("GetInventoryMgr -> LORVINEX.InventoryMgr", lines);
			Assert.Contains("GetHighScoreMgr -> LORVINEX.HighScoreMgr", lines);
			Assert.Contains("? labels UI Root/UILoading", lines);
			Assert.True(File.Exists(Path.Combine(data, "userdata.dat")));
		}

		[Fact]
		public void UserDataComesFromTheDataFolderAndASecondBootKeepsIt() {
			string data = HostRun.NewDataDir();
			WriteSave(data, "TotalCoins", 1234);

			string first = HostRun.Run(data, "wait 4", "labels UI Root/UIMainMenu");
			string second = HostRun.Run(data, "wait 4", "state", "labels UI Root/UIMainMenu");

			Assert.Contains("1234(c)", Lines(first));
			Assert.Contains("state loading ui UIMainMenu", Lines(second));
			Assert.Contains("1234(c)", Lines(second));
		}

		[Fact]
		public void WithNoInputTheHostRunsTheBootAndExits() {
			Assert.Contains("Finished OnLoadFinished!", Lines(HostRun.Run(HostRun.NewDataDir())));
		}
	}
}
