using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace LORVINEX.Tests {
	// J29: the quit prompt on the back key and the one-at-a-time dialog, through the host.
	public class DialogTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void EscapeOnTheWorldMapOpensTheQuitPromptAndYesQuitsWithASave() {
			string[] lines = HostRun.Lines(data, "wait 5", "click UICheat.Show", "wait 1", "click Main Menu State", "wait 1",
				"click UICheat.Show", "wait 1", "click Add Coins 100", "click UI Root/UICheat/BackBtn", "wait 1",
				"key Escape", "wait 1", "state", "labels UI Root/UIQuitPrompt", "click UI Root/UIQuitPrompt/NoBtn", "wait 1", "state",
				"key Escape", "wait 1", "click UI Root/UIQuitPrompt/YesBtn", "state");

			Assert.Equal(new[] { "state mainmenu ui UIWorldMap UIQuitPrompt", "Quit the game?", "Yes", "No", "state mainmenu ui UIWorldMap" },
				lines.SkipWhile(l => !l.StartsWith("state ")).Take(5));
			Assert.Equal(2, Array.FindAll(lines, l => l.StartsWith("state ")).Length);
			Assert.Equal(100, HostRun.ReadUserData(data)["TotalCoins"]);
		}

		// The cheat shows the dialog (an ok one); the settings' reset asks through ShowDialog, which drops it while one is
		// open and shows it (yes and no) once ok has closed the first.
		[Fact]
		public void ASecondDialogWhileOneIsOpenIsNotShown() {
			string[] lines = HostRun.Lines(data, "wait 5", "click UICheat.Show", "wait 1", "click Show UIDialog", "wait 1",
				"click UI Root/UISettings.OnResetData", "wait 1", "labels UI Root/UIDialog", "click UI Root/UIDialog/OkBtn", "wait 1", "state",
				"click UI Root/UISettings.OnResetData", "wait 1", "labels UI Root/UIDialog");
			int closed = Array.IndexOf(lines, "state loading ui ");

			Assert.True(closed > 0);
			Assert.Equal(new[] { "OK" }, lines[..closed].Where(l => l == "OK" || l == "Yes" || l == "No"));
			Assert.Equal(new[] { "Yes", "No" }, lines[closed..].Where(l => l == "OK" || l == "Yes" || l == "No"));
		}
	}

	// J29 in this process: ok dialogs shown one after the other, each with its own ok delegates.
	[Collection("Core engine")]
	public class DialogOkTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();

		public void Dispose() {
			Engine.Reset();
			Directory.Delete(data, true);
		}

		[Fact]
		public void OkRunsOnlyTheShownDialogsDelegatesAndCloses() {
			InProcess.BootMain();
			UIMgr ui = GameMgr.Instance.GetUIMgr();
			int[] oks = new int[2];
			for (int i = 0; i < 2; i++) {
				int n = i;
				ui.ShowOKDialog("Title", "Body", new Hashtable { { "okdelegatelist", new List<EventDelegate> { new EventDelegate(() => oks[n]++) } } });
				InProcess.Seconds(1);
				GameObject.Find("UI Root/UIDialog/OkBtn").SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
				InProcess.Seconds(1);
			}

			Assert.Equal(new[] { 1, 1 }, oks);
			Assert.False(ui.IsUIActive("UIDialog"));
		}
	}
}
