using System;
using System.IO;
using System.Linq;
using Xunit;

namespace LORVINEX.Tests {
	// J17: the HQ gallery lists the shipped comics, a locked one ignores its button, an unlocked one is read
	// page by page in UIComics and marked read.
	public class ComicsTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void AnUnlockedComicIsReadPageByPageAndMarkedReadALockedOneStaysClosed() {
			// Level 3: "Team Up" (level 2) is unlocked, "Robot Assemble" (level 4) is not; the first was seen in a fight.
			HostRun.WriteUserData(data, ("PlayerLevel", 3), ("RedStarRising_Comic", 1));
			const string button = "click UI Root/UIHQComics/Scroll/Grid/ComicBtn(Clone)", page = "click UI Root/UIComics/Comics002/Panel";
			string[] lines = HostRun.Lines(data, "wait 4", "click UIHQ.OnComics", "wait 1",
				button + "[2]", "labels UIHQComics", button + "[1]", "labels UIHQComics", "click UIHQComics.OnComicView", "wait 0.5",
				page + "1", "tap", page + "1", page + "2", "wait 0.5", "tap", page + "2", page + "3", "wait 0.5", "tap", page + "3",
				"wait 0.5", "tap", "state", "tap", "wait 0.5", "state");

			Assert.DoesNotContain("RobotAssemble_Comic selected!", lines);
			int teamUp = Array.IndexOf(lines, "TeamUp_Comic selected!");
			Assert.True(Array.IndexOf(lines, "Red Star Rising") < teamUp && teamUp < Array.IndexOf(lines, "Team Up"));
			Assert.Contains("Swrve: event hq.view.comic2 {}", lines);
			// A page not yet shown cannot be clicked: each shows at the tap after the one before.
			Assert.Equal(new[] { page + "1", page + "2", page + "3" }.Select(c => "? " + c), lines.Where(l => l.StartsWith("? ")));
			Assert.Contains("state loading ui UIMainMenu UIComics UIHQComics", lines);
			Assert.Equal("state loading ui UIMainMenu UIHQComics", lines.Last(l => l.StartsWith("state")));
			var saved = HostRun.ReadUserData(data);
			Assert.Equal(1, saved["TeamUp_Comic"]);
			Assert.False(saved.ContainsKey("RobotAssemble_Comic"));
		}
	}
}
