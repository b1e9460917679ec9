/*
 * Tests the core classes directly: NotifyMgr listener order and removal, FSM deferred and
 * immediate switches, and Counter timing. The UserDataMgr and UIBase tests share the process-wide
 * data folder and engine, so they run in the non-parallel "Core engine" collection. The UIBase
 * tests rebuild Engine and a GameMgr for each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace LORVINEX.Tests {
	public class NotifyMgrTests {
		[Fact]
		public void ListenersRunInAddOrderEvenWhenOneRemovesItselfDuringThePost() {
			NotifyMgr nm = new NotifyMgr();
			List<string> log = new List<string>();
			NotifyMgr.NotifyDelegate first = null;
			// The first listener removes itself while its own post is running. The second listener
			// still runs in that post, and the next post runs only the second, which gives first,
			// second, second.
			first = n => { log.Add("first"); nm.RemoveListener(NotifyType.LoadFinished, first); };
			nm.AddListener(NotifyType.LoadFinished, first);
			nm.AddListener(NotifyType.LoadFinished, n => log.Add("second"));

			nm.PostNotify(NotifyType.LoadFinished, this);
			nm.PostNotify(NotifyType.LoadFinished, this);

			Assert.Equal(new[] { "first", "second", "second" }, log);
		}

		class Listener {
			public List<Notify> got = new List<Notify>();
			public void On(Notify n) { got.Add(n); }
		}

		[Fact]
		public void AFreshDelegateOverTheSameMethodRemovesOneRegistration() {
			NotifyMgr nm = new NotifyMgr();
			Listener l = new Listener();
			// Two registrations of one method through separate delegate instances both fire, so
			// the count is 2. A new delegate over the same target and method compares equal and
			// removes one registration, so the next post adds one (3). The second removal leaves
			// none, so the last post adds nothing.
			nm.AddListener(NotifyType.SplashFinished, new NotifyMgr.NotifyDelegate(l.On));
			nm.AddListener(NotifyType.SplashFinished, l.On);
			nm.PostNotify(NotifyType.SplashFinished, this);
			Assert.Equal(2, l.got.Count);

			nm.RemoveListener(NotifyType.SplashFinished, new NotifyMgr.NotifyDelegate(l.On));
			nm.PostNotify(NotifyType.SplashFinished, this);
			nm.RemoveListener(NotifyType.SplashFinished, l.On);
			nm.PostNotify(NotifyType.SplashFinished, this);

			Assert.Equal(3, l.got.Count);
			// The post passes no data, so the data the listener receives is empty.
			Assert.Empty(l.got[2].data);
		}
	}

	public class FSMTests {
		List<string> log = new List<string>();
		FSM fsm = new FSM();

		/// <summary>
		/// Each callback logs the current and previous state at the moment it runs, which shows
		/// when the FSM changes them relative to enter and exit.
		/// </summary>
		void Add(string name, bool isDefault) {
			fsm.AddState(name,
				() => log.Add("enter " + name + " cur=" + fsm.GetCurrentState() + " prev=" + fsm.GetPreviousState()),
				() => log.Add("update " + name),
				() => log.Add("exit " + name + " cur=" + fsm.GetCurrentState()),
				isDefault);
		}

		[Fact]
		public void DefaultStateAndSetStateWaitForUpdate() {
			Add("A", true);
			Add("B", false);
			Assert.Empty(log);
			// Adding states, even a default one, enters nothing. The current state stays "" until
			// the first Update.
			Assert.Equal("", fsm.GetCurrentState());

			fsm.Update();
			// Without the immediate flag, SetState only queues the switch. On the next Update, A
			// exits while it is still current, then B enters with A as previous. The Update after
			// that runs B's update.
			fsm.SetState("B");
			Assert.Equal("A", fsm.GetCurrentState());
			fsm.Update();
			fsm.Update();

			Assert.Equal(new[] { "enter A cur=A prev=", "exit A cur=A", "enter B cur=B prev=A", "update B" }, log);
		}

		[Fact]
		public void ImmediateSwitchExitsThenEntersAtOnceAndReplacesThePendingDefault() {
			Add("A", true);
			Add("B", false);
			// An immediate switch to an unknown name logs nothing. The immediate switch to B
			// enters it at once with an empty previous state, and the pending default A is never
			// entered.
			fsm.SetState("Nope", true);
			fsm.SetState("B", true);
			Assert.Equal(new[] { "enter B cur=B prev=" }, log);

			fsm.SetState("A", true);
			// The deferred switch to an unknown name is ignored, so after the switch to A, the
			// Update runs A's update.
			fsm.SetState("Nope");
			fsm.Update();

			Assert.Equal(new[] { "enter B cur=B prev=", "exit B cur=B", "enter A cur=A prev=B", "update A" }, log);
		}
	}

	public class CounterTests {
		[Fact]
		public void ReadyOnceTheLimitHasRunDown() {
			Counter c = new Counter(1.0f);
			c.Update(0.75f);
			Assert.False(c.IsReady());
			// After 0.75 of a 1.0 limit, 0.25 remains, and GetInvProgress returns that share.
			// Another 0.25 makes the counter ready.
			Assert.Equal(0.25f, c.GetInvProgress(), 3);
			c.Update(0.25f);
			Assert.True(c.IsReady());
			c.Reset();
			Assert.False(c.IsReady());
			c.ForceReady();
			Assert.True(c.IsReady());
		}

		[Fact]
		public void SetLimitRestartsTheCount() {
			Counter c = new Counter(1.0f);
			c.Update(1.0f);
			// SetLimit on a ready counter makes it not ready and counts toward the new 0.25 from
			// zero.
			c.SetLimit(0.25f);
			Assert.False(c.IsReady());
			c.Update(0.25f);
			Assert.True(c.IsReady());
		}
	}

	// These use the process-wide data folder and engine, so they run alone.
	[CollectionDefinition("Core engine", DisableParallelization = true)]
	public class CoreEngineCollection {
	}

	[Collection("Core engine")]
	public class UserDataMgrTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();

		public void Dispose() {
			Directory.Delete(data, true);
		}

		[Fact]
		public void SavedDataLoadsIntoANewManager() {
			UserDataMgr udm = new UserDataMgr();
			udm.SetInt(PrefsTypes.TotalCoins, 120);
			udm.SetFloat(PrefsTypes.TotalRunTime, 12.5f);
			udm.SetString(PrefsTypes.CurrentRunnerGround, "RedStar");
			udm.SetBool(PrefsTypes.RunIsEndlessMode, true);
			udm.Save();

			UserDataMgr loaded = new UserDataMgr();
			loaded.Load();

			Assert.Equal(120, loaded.GetInt(PrefsTypes.TotalCoins));
			Assert.Equal(12.5f, loaded.GetFloat(PrefsTypes.TotalRunTime));
			Assert.Equal("RedStar", loaded.GetString(PrefsTypes.CurrentRunnerGround));
			Assert.True(loaded.GetBool(PrefsTypes.RunIsEndlessMode));
			// TotalGems was never set, so GetInt returns the default it is given.
			Assert.Equal(int.MinValue, loaded.GetInt(PrefsTypes.TotalGems, int.MinValue));
		}

		[Fact]
		public void SpendingMoreThanThePlayerHasIsRefusedAndSpendsNothing() {
			UserDataMgr udm = new UserDataMgr();
			udm.AddCoins(50);
			udm.SetInt(PrefsTypes.TotalGems, 3);

			// 51 coins against 50 and 4 gems against 3 are both refused and change nothing.
			// Spending exactly the 50 held succeeds and leaves 0.
			Assert.False(udm.UseCoins(51));
			Assert.False(udm.UseGems(4, "revive", StringConstants.LogEvtRunRev));
			Assert.Equal(50, udm.GetInt(PrefsTypes.TotalCoins));
			Assert.Equal(3, udm.GetInt(PrefsTypes.TotalGems));

			Assert.True(udm.UseCoins(50));
			Assert.Equal(0, udm.GetInt(PrefsTypes.TotalCoins));
		}
	}

	[Collection("Core engine")]
	public class UIBaseTests : IDisposable {
		class Panel : UIBase {
			public List<string> log = new List<string>();
			public override void OnFinishedShow() { log.Add("finished show"); }
			public override void OnFinishedHide() { log.Add("finished hide"); }
			protected override void OnGainFocus() { log.Add("gain"); }
			protected override void OnLoseFocus() { log.Add("lose"); }
		}

		List<string> events = new List<string>();
		Panel panel;

		public UIBaseTests() {
			Engine.Reset();
			InProcess.BootGameMgr();
			foreach (NotifyType t in new[] { NotifyType.UIShowStart, NotifyType.UIShowFinished, NotifyType.UIHideStart, NotifyType.UIHideFinished }) {
				NotifyType type = t;
				// Each entry records the type, the posted name, whether the posted gameobject is
				// the panel's, and IsShowing at the time of the post.
				GameMgr.Instance.GetNotifyMgr().AddListener(t, n => events.Add(type + " " + n.data["name"] + " " + (n.data["gameobject"] == (object)panel.gameObject) + " " + panel.IsShowing()));
			}
			GameObject go = new GameObject("UITest");
			panel = go.AddComponent<Panel>();
			// The panel starts inactive. Show activates it, and Hide on an inactive panel posts
			// nothing.
			go.SetActive(false);
		}

		public void Dispose() {
			Engine.Reset();
		}

		[Fact]
		public void ShowAndHidePostTheirEventsAndFinishAfterTheTransition() {
			TweenAlpha tween = panel.gameObject.AddComponent<TweenAlpha>();
			tween.duration = 0.5f;

			panel.Show(null);
			Assert.True(panel.gameObject.activeSelf);
			Assert.True(panel.IsShowing());
			// With a 0.5 s TweenAlpha, one frame does not finish the show. After 0.5 s,
			// OnFinishedShow has run and IsShowing is false. Hide runs the same tween, and after
			// 0.6 s the object is inactive.
			Engine.Step(1 / 60f);
			Assert.Empty(panel.log);
			InProcess.Seconds(0.5f);
			Assert.False(panel.IsShowing());

			panel.Hide();
			Assert.True(panel.IsHiding());
			InProcess.Seconds(0.6f);

			Assert.False(panel.gameObject.activeSelf);
			Assert.Equal(new[] { "finished show", "finished hide" }, panel.log);
			// IsShowing is true only at UIShowStart. Every event carries the panel's own
			// gameobject.
			Assert.Equal(new[] { "UIShowStart UITest True True", "UIShowFinished UITest True False", "UIHideStart UITest True False", "UIHideFinished UITest True False" }, events);
		}

		[Fact]
		public void HideOnAnInactivePanelPostsNothing() {
			panel.Hide();
			Engine.Step(1 / 60f);

			Assert.Empty(events);
			Assert.Empty(panel.log);
		}

		[Fact]
		public void FocusCallsOnlyOnAChange() {
			// Setting the same focus again calls nothing: true, true, false, false, true gives
			// gain, lose, gain.
			panel.SetFocus(true);
			panel.SetFocus(true);
			panel.SetFocus(false);
			panel.SetFocus(false);
			panel.SetFocus(true);

			Assert.Equal(new[] { "gain", "lose", "gain" }, panel.log);
		}
	}
}
