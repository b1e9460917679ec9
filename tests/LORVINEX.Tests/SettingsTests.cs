/*
 * Tests the settings screen and the rating prompt by running the game host on a temporary data
 * folder. Each test writes a user data file, drives the game with scripted commands, then checks
 * the printed lines and the saved file. The first test runs the host twice, so the toggles have to
 * survive a restart before the reset wipes the save.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace LORVINEX.Tests {
	// J23 settings and J24 the rate prompt, through the host.
	public class SettingsTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		// The user data file as the game saves it, with these entries (int or string values).
		void SaveUserData(params object[] keyValues) {
			// Layout: an int entry count, then each key string, a type byte (0 followed by an int,
			// 2 by a string) and the value.
			using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(data, "userdata.dat")))) {
				// Keys and values alternate, so three pairs give six arguments and a count of 3.
				w.Write(keyValues.Length / 2);
				for (int i = 0; i < keyValues.Length; i += 2) {
					w.Write((string)keyValues[i]);
					if (keyValues[i + 1] is int) { w.Write((byte)0); w.Write((int)keyValues[i + 1]); }
					else { w.Write((byte)2); w.Write((string)keyValues[i + 1]); }
				}
			}
		}

		[Fact]
		public void MusicAndSoundTogglesSurviveARestartAndResetWipesTheSave() {
			SaveUserData("TotalCoins", 500, "PlayerLevel", 3, "InventoryMgrList", "com.altitude.lorvinex.bluespade;#");
			HostRun.Run(data, "wait 4", "click UISettings.Show", "wait 1", "click UISettings.OnMusicMute", "click UISettings.OnSfxMute");

			string[] lines = HostRun.Lines(data, "wait 4", "click UISettings.Show", "wait 1", "labels UISettings",
				"click UISettings.OnResetData", "wait 1", "click UI Root/UIDialog/YesBtn", "wait 1", "labels UI Root/UIMainMenu", "state");
			// Latin1 maps each byte to one char, so key strings can be searched for in the binary
			// file.
			string saved = File.ReadAllText(Path.Combine(data, "userdata.dat"), Encoding.Latin1);

			Assert.Contains("Music off", lines);
			Assert.Contains("Sound off", lines);
			Assert.DoesNotContain("Music on", lines);
			// The 500 saved coins read 0 once the reset has run.
			Assert.Contains("0(c)", lines);
			Assert.Contains("state loading ui UIMainMenu", lines);
			Assert.DoesNotContain("PlayerLevel", saved);
			Assert.DoesNotContain("bluespade", saved);
		}

		[Fact]
		public void TheWorldMapAsksForARatingUntilThePlayerRates() {
			SaveUserData("CurrentRatingState", (int)RateState.ShowOnWorldMap);

			string[] lines = HostRun.Lines(data, "wait 4", "click UIWorldMap.Show", "wait 1", "state",
				"click UIRatingPrompt1.OnLoveBtn", "wait 1", "state", "click UIRatingPrompt2.OnRateBtn", "wait 1",
				"click UIWorldMap.Hide", "wait 1", "click UIWorldMap.Show", "wait 1", "state");

			Assert.Contains("state loading ui UIMainMenu UIWorldMap UIRatingPrompt1", lines);
			Assert.Contains("state loading ui UIMainMenu UIWorldMap UIRatingPrompt2", lines);
			Assert.Contains("Application.OpenURL: market://details?id=com.altitude.lorvinex", lines);
			// Only the last state line, after the map is shown again, must lack a prompt.
			Assert.Equal("state loading ui UIMainMenu UIWorldMap", Array.FindLast(lines, l => l.StartsWith("state ")));
		}
	}
}
