using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace LORVINEX.Tests {
	// J21 in the game's own _Main, booted in this process: the main camera's shots of a run (after the run tutorial),
	// the summary's screenshot and its share, which goes nowhere signed out; the share reward of DataScreenshotRewards
	// (2 gems for the first share) for the answer Facebook gives to a share that went through, handed in by the test.
	[Collection("Core engine")]
	public class ScreenshotTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();
		readonly TextWriter console = Console.Out;

		public void Dispose() {
			Console.SetOut(console);
			Engine.Reset();
			Directory.Delete(data, true);
		}

		static T Panel<T>(string name) where T : Component {
			return GameObject.Find("UI Root/" + name).GetComponent<T>();
		}

		[Fact]
		public void ARunTakesShotsTheSummaryShowsOneAndSignedOutItIsNotShared() {
			HostRun.WriteUserData(data, ("TutorialRunDone", 1), ("RunTutorialDone", 1), ("RunReviveTutorialDone", 1));
			InProcess.BootMain();
			FieldInfo shots = typeof(ScreenshotTaker).GetField("shotsTaken", BindingFlags.Instance | BindingFlags.NonPublic);

			GameMgr.Instance.GetGameStateMgr().SetState("prerun");
			InProcess.Seconds(3);
			ScreenshotTaker taker = GameMgr.Instance.GetScreenshotTaker();
			Panel<UIRunLoadout>("UIRunLoadout").OnRunBtn();
			InProcess.Seconds(4.4f);
			Engine.SetMouseButton(0, true);
			InProcess.Frames(1);
			Engine.SetMouseButton(0, false);
			InProcess.Seconds(4);
			// The enemy jumped over and the shield collected: two shots.
			Assert.Equal(2, shots.GetValue(taker));

			InProcess.Seconds(6);
			Panel<UIRevive>("UIRevive").OnSkip();
			InProcess.Seconds(1);
			Assert.Same(taker.GetScreenshotTexture(), Panel<UIStageSummary>("UIStageSummary").screenshot.mainTexture);
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			GameObject.Find("UI Root/UIStageSummary/ShareScreenshot").SendMessage("OnClick");
			InProcess.Seconds(1);
			Assert.Contains("FBHelper: share: nobody is signed in", log.ToString());
			Assert.Equal(0, GameMgr.GetUDM().GetInt("ScreenshotsTaken"));
			Assert.Equal(0, GameMgr.GetUDM().GetInt("TotalGems"));
		}

		// Each enable makes the shots' render target; the disable frees it, and the next enable makes a new one.
		[Fact]
		public void ADisabledScreenshotTakerFreesItsRenderTarget() {
			InProcess.BootMain();
			GameMgr.Instance.GetGameStateMgr().SetState("prerun");
			InProcess.Seconds(3);
			ScreenshotTaker taker = GameMgr.Instance.GetScreenshotTaker();
			FieldInfo rt = typeof(ScreenshotTaker).GetField("rt", BindingFlags.Instance | BindingFlags.NonPublic);
			Texture first = (Texture)rt.GetValue(taker);
			taker.enabled = false;
			InProcess.Frames(1);
			taker.enabled = true;

			Assert.True(first == null);
			Assert.True(rt.GetValue(taker) as Texture != null);
		}

		[Fact]
		public void TheShareRewardIsGivenWhenTheShareCountReachesItsRequirementAndNotOnTheNextShare() {
			InProcess.BootMain();

			FBHelper.Instance.OnScreenshotShared(new FBResult());
			InProcess.Seconds(1);
			Assert.Equal(2, GameMgr.GetUDM().GetInt("TotalGems"));
			Assert.Equal("2 Gems", Panel<UIReward>("UIRewardPrompt").lblRewardName.text);
			Panel<UIReward>("UIRewardPrompt").OnCancel();
			InProcess.Seconds(1);

			FBHelper.Instance.OnScreenshotShared(new FBResult());
			InProcess.Seconds(1);
			Assert.Equal(2, GameMgr.GetUDM().GetInt("ScreenshotsTaken"));
			Assert.Equal(2, GameMgr.GetUDM().GetInt("TotalGems"));
			Assert.Null(GameObject.Find("UI Root/UIRewardPrompt"));
		}
	}
}
