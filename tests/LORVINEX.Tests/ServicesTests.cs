using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

namespace LORVINEX.Tests {
	// J27 through the host: the first run's events, from its start screen to the enemy that kills the runner, reach
	// the Swrve stand-in with their names and data.
	public class RunAnalyticsTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void ARunsEventsReachTheAnalyticsStandInWithTheirNamesAndData() {
			HostRun.WriteUserData(data, ("RunTutorialDone", 1)); // past the first run's tutorial, which stops before the enemy
			string[] lines = HostRun.Lines(data, "wait 4", "click UICheat.OnRunState", "wait 3", "click UIFTUERunStart.OnTap", "wait 7")
				.Where(l => l.StartsWith("Swrve: event") || l.StartsWith("Swrve: user")).ToArray();

			Assert.Equal(3, lines.Length);
			Assert.Equal("Swrve: event tutorial.run.start {}", lines[0]);
			Assert.Matches(@"^Swrve: event run\.RedStar\.0\.death\.Enemy \{\[distancetravelled, 3\d\], \[totaltimeinlevel, [\d.]+\], " +
				@"\[playerlevel, 0\], \[currentprefab, SectionEnemy\(Clone\);no_coins;1\]\}$", lines[1]);
			Assert.Equal("Swrve: user update {[RunDeathCount, 1]}", lines[2]);
		}
	}

	// J26, J27 in the game's own _Main, booted in this process: the test hands in what the Swrve service and the
	// push service would (a message, its button action, a push payload) and reads the log the stand-ins write.
	[Collection("Core engine")]
	public class ServicesTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();
		readonly TextWriter console = Console.Out;
		readonly StringWriter log = new StringWriter();

		public ServicesTests() {
			InProcess.BootMain();
			Console.SetOut(log);
		}

		public void Dispose() {
			Console.SetOut(console);
			Engine.Reset();
			Directory.Delete(data, true);
		}

		string[] Lines() { return log.ToString().Replace("\r", "").Split('\n'); }

		[Fact]
		public void EventsOutOfOrderAreWarnedAndIgnored() {
			Analytics.EventDataEnd();
			Analytics.EventAddData("lost", "1");
			Analytics.EventDataBegin();
			Analytics.EventSetName("test.event");
			Analytics.EventAddData("kept", "2");
			Analytics.EventDataBegin();
			Analytics.EventDataEnd();
			Analytics.EventSetName("late");
			GA.Analytics.EventDataBegin();
			GA.Analytics.EventSetName("ga");
			GA.Analytics.EventAddData("key", "value");
			GA.Analytics.EventDataEnd();
			GA.Analytics.EventDataEnd();

			Assert.Equal(new[] {
				"Warning: EventDataEnd called without calling EventDataBegin",
				"Warning: EventAddData called without calling begin",
				"Warning: EventDataBegin called more than once without ending",
				"Swrve: event test.event {[kept, 2]}",
				"Warning: EventSetName called without calling begin",
				"GoogleAnalytics: event ga/key/value 0",
				"Warning: EventDataEnd called without calling EventDataBegin",
				"",
			}, Lines());
		}

		[Fact]
		public void ATransactionEntryIsFlushedToTheLogInFieldOrderAndSentToTheServer() {
			DateTime when = new DateTime(2015, 6, 1, 12, 30, 0, DateTimeKind.Utc);
			Transactions.Add(new Transactions.Entry { user = "u1", dateTime = when, delta = 50, balance = 60, itemCode = "gem",
				eventCode = "iap", description = "gems50", realMoneyCurrency = "USD", realMoneyAmount = "0.99", extras = "{\"a\":1}" });
			Transactions.Add(new Transactions.Entry { dateTime = when, eventCode = "dreward" });
			Transactions.FlushToFile();

			string file = Path.Combine(data, Transactions.FILENAME_LOG);
			string[] lines = File.ReadAllLines(file);
			Assert.Equal("u1;2015-06-01 12:30:00Z;50;60;gem;iap/gems50;USD;0.99;{\"a\":1}", lines[lines.Length - 2]);
			// No extras of its own: the device's, serialized at Init.
			Assert.Equal("default;2015-06-01 12:30:00Z;-1;-1;;dreward/;;;" + Transactions.extrasStr, lines[lines.Length - 1]);
			Assert.Contains("\"deviceModel\":\"" + SystemInfo.deviceModel + "\"", Transactions.extrasStr);

			// The file goes to the platform server's log call (nothing answers here), then is emptied.
			Transactions.SendToServer();
			for (int i = 0; i < 200 && AltitudePlatformMgr.Instance.hasPendingRequests(); i++)
				Thread.Sleep(50);
			Assert.Contains(Lines(), l => l.StartsWith("HTTP: POST ") && l.Contains("/log failed"));
			Assert.Equal("", File.ReadAllText(file));
		}

		// A log write that fails (here the log's path is taken by a folder) drops that flush's entries; the later
		// ones are flushed once the write goes through again.
		[Fact]
		public void AFailedLogWriteLeavesRoomForTheLaterTransactions() {
			string file = Path.Combine(data, Transactions.FILENAME_LOG);
			Directory.CreateDirectory(file);
			for (int i = 0; i < 64; i++)
				Transactions.Add(new Transactions.Entry { eventCode = "lost" });
			Directory.Delete(file);
			Transactions.Add(new Transactions.Entry { eventCode = "kept" });
			Transactions.FlushToFile();

			Assert.Equal(new[] { "kept/" }, File.ReadAllLines(file).Select(l => l.Split(';')[5]));
		}

		// A second GameMgr, as a reload of _Main brings, destroys itself and leaves the live one as it was: its
		// buffered transactions are kept.
		[Fact]
		public void ASecondGameMgrLeavesTheLiveOneAndItsBufferedTransactions() {
			GameMgr live = GameMgr.Instance;
			Transactions.Add(new Transactions.Entry { itemCode = "gem", eventCode = "dreward" });
			Application.LoadLevel("_Main");
			InProcess.Seconds(1);
			Transactions.FlushToFile();

			Assert.Same(live, GameMgr.Instance);
			Assert.Equal(new[] { "gem;dreward/" }, File.ReadAllLines(Path.Combine(data, Transactions.FILENAME_LOG)).Select(l => l.Split(';')[4] + ";" + l.Split(';')[5]));
		}

		[Fact]
		public void AMessagePausesTheGameItsStoreActionOpensTheStoreAndAPushOpensItsLink() {
			SwrveSDK sdk = SwrveComponent.Instance.SDK;
			sdk.GlobalMessageListener.OnShow(null);
			Assert.Equal(0, Time.timeScale);
			sdk.GlobalCustomButtonListener.OnAction("store");
			sdk.GlobalCustomButtonListener.OnAction("http://example.com/offer");
			sdk.GlobalMessageListener.OnDismiss(null);
			Assert.Equal(1, Time.timeScale);
			InProcess.Seconds(1);
			Assert.True(GameMgr.Instance.GetUIMgr().IsUIActive("UIStoreChar"));

			sdk.PushNotificationListener.OnOpenedFromPushNotification(new Dictionary<string, object> { { "external_link", "http://example.com/news" } });
			sdk.PushNotificationListener.OnNotificationReceived(new Dictionary<string, object> { { "store_page", "" } });

			string[] lines = Lines();
			Assert.Contains("Application.OpenURL: http://example.com/offer", lines);
			Assert.Contains("Application.OpenURL: http://example.com/news", lines);
			Assert.Contains("Application.OpenURL: market://details?id=" + Resources.Load<DataPlayerSettings>("PlayerSettings").GetBundleIdentifier(), lines);
		}
	}
}
