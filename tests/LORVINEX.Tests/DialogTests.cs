using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace LORVINEX.Tests {
	// J29: the quit prompt on the back key, through the host.
	public class DialogTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		// The user data as UserDataMgr saved it: count, then key, type (0 int, 1 float, 2 string) and value.
		internal static Dictionary<string, object> Saved(string dir) {
			Dictionary<string, object> d = new Dictionary<string, object>();
			using (BinaryReader r = new BinaryReader(File.OpenRead(Path.Combine(dir, "userdata.dat"))))
				for (int n = r.ReadInt32(); n > 0; n--) {
					string key = r.ReadString();
					byte type = r.ReadByte();
					d[key] = type == 0 ? r.ReadInt32() : type == 1 ? (object)r.ReadSingle() : r.ReadString();
				}
			return d;
		}

		[Fact]
		public void EscapeOnTheWorldMapOpensTheQuitPromptAndYesQuitsWithASave() {
			string[] lines = HostRun.Run(data, "wait 5", "click UICheat.Show", "wait 1", "click Main Menu State", "wait 1",
				"click UICheat.Show", "wait 1", "click Add Coins 100", "click UI Root/UICheat/BackBtn", "wait 1",
				"key Escape", "wait 1", "state", "labels UI Root/UIQuitPrompt", "click UI Root/UIQuitPrompt/NoBtn", "wait 1", "state",
				"key Escape", "wait 1", "click UI Root/UIQuitPrompt/YesBtn", "state").Replace("\r", "").Split('\n');

			Assert.Equal(new[] { "state mainmenu ui UIWorldMap UIQuitPrompt", "Quit the game?", "Yes", "No", "state mainmenu ui UIWorldMap" },
				lines.SkipWhile(l => !l.StartsWith("state ")).Take(5));
			Assert.Equal(2, Array.FindAll(lines, l => l.StartsWith("state ")).Length);
			Assert.Equal(100, Saved(data)["TotalCoins"]);
		}
	}

	// The dialog service in the game as the host joins it: one dialog at a time, its buttons as the scene wires them.
	[Collection("Core engine")]
	public class DialogServiceTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();

		public void Dispose() {
			Engine.Reset();
			Directory.Delete(data, true);
		}

		[Fact]
		public void ASecondDialogWhileOneIsOpenIsDroppedAndYesRunsItsDelegateOnce() {
			Engine.Reset();
			Host.Scenes.Register();
			Application.LoadLevel("_Main");
			InProcess.Seconds(5);
			UIMgr ui = GameMgr.Instance.GetUIMgr();
			UIDialog dialog = (UIDialog)ui.GetUIBase("UIDialog");
			int yes = 0;

			ui.ShowDialog(new DataDialog { title = "Sure?", body = "Really", yesDelegates = { new EventDelegate(() => yes++) } });
			ui.ShowOKDialog("Done", "All done", null);
			InProcess.Seconds(0.5f);
			Assert.Equal("Sure?", dialog.title.text);
			Assert.True(dialog.yesBtn.gameObject.activeSelf && !dialog.okBtn.gameObject.activeSelf);

			dialog.yesBtn.SendMessage("OnClick");
			InProcess.Seconds(0.5f);
			Assert.Equal(1, yes);
			Assert.False(dialog.gameObject.activeSelf);

			ui.ShowOKDialog("Done", "All done", null);
			InProcess.Seconds(0.5f);
			Assert.Equal("All done", dialog.body.text);
			Assert.True(dialog.okBtn.gameObject.activeSelf && !dialog.yesBtn.gameObject.activeSelf);
			dialog.okBtn.SendMessage("OnClick");
			InProcess.Seconds(0.5f);
			Assert.False(dialog.gameObject.activeSelf);
		}
	}
}
