using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace LORVINEX.Tests {
	// J25: the app going to the background saves the user data and schedules the daily-reward reminder, coming back
	// cancels it, quitting saves and schedules; none of it while loading.
	public class AppPauseTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void PauseSavesAndSchedulesTheReminderResumeCancelsQuitSavesAndARestartGoesOn() {
			HostRun.WriteUserData(data, ("TotalCoins", 1234));
			string[] lines = HostRun.Lines(data, "frames 1", "pause", "resume", "wait 4", "pause", "resume");
			int toMidnight = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;

			string[] events = lines.Where(l => l == "User data saved" || l.StartsWith("Notification") || l.StartsWith("AndroidJavaObject")).ToArray();
			Assert.True(Array.IndexOf(lines, events[0]) > Array.IndexOf(lines, "Finished OnLoadFinished!"));
			// Seconds to midnight plus eight hours, with the LocalNotif data's DAILY_REWARD title and text.
			Assert.InRange(int.Parse(Regex.Match(events[1], @"seconds=(\d+)").Groups[1].Value) - 8 * 3600, toMidnight - 60, toMidnight + 60);
			const string text = "Your daily reward is waiting!", body = "Come back and claim today's prize.";
			string notify = "Notification seconds=N title= " + text + " text= " + body;
			string create = "AndroidJavaObject.CallStatic com.altitude.localnotification.Main.create(N, " + text + ", " + body + ")";
			Assert.Equal(new[] {
				"User data saved", notify, create, "AndroidJavaObject.CallStatic com.altitude.localnotification.Main.cancelAll()",
				"User data saved", notify, create,
			}, events.Select(l => Regex.Replace(l, @"(seconds=|create\()\d+", "$1N")));
			var first = HostRun.ReadUserData(data);
			Assert.Equal(1234, first["TotalCoins"]);
			Assert.True((float)first["TotalPlayingTime"] > 0.5f);

			HostRun.Run(data, "wait 4");
			Assert.True((float)HostRun.ReadUserData(data)["TotalPlayingTime"] > (float)first["TotalPlayingTime"] + 0.5f);
		}
	}
}
