using System;
using System.Collections.Generic;
using System.IO;
using LORVINEX;
using UnityEngine;
using Xunit;

namespace LORVINEX.Tests {
	/// <summary>
	/// A run as GSRun joins it: GameMgr with a RunMode of one ground runner, its vehicle and a
	/// ground generator with one section, a tracking main camera and a _DataCity00 object.
	/// </summary>
	[Collection("Core engine")]
	public class RunnerTests : IDisposable {
		const float DT = InProcess.DT;
		readonly List<NotifyType> posted = new List<NotifyType>();
		GameObject runner, vehicle, generator;
		GSRun gsRun;
		readonly string data = HostRun.UseNewDataDir();

		public RunnerTests() {
			Engine.Reset();
			InProcess.BootGameMgr();
			Engine.RegisterScene("RunTest", BuildScene);
			Application.LoadLevelAdditive("RunTest");

			NotifyMgr nm = GameMgr.Instance.GetNotifyMgr();
			foreach (NotifyType t in new[] { NotifyType.RunGenerateFinished, NotifyType.RunPlayerDying, NotifyType.RunPlayerDead, NotifyType.VehiclePlayerDead })
				nm.AddListener(t, n => posted.Add(n.type));

			GameMgr.Instance.GetGameStateMgr().SetState("run");
			InProcess.Seconds(0.25f);
			gsRun = (GSRun)GameMgr.Instance.GetGameStateMgr().GetCurrentState();
			nm.PostNotify(NotifyType.UITapToStart, this);
			InProcess.Seconds(0.1f);
		}

		public void Dispose() {
			Engine.Reset();
			Directory.Delete(data, true);
		}

		void BuildScene() {
			GameObject runMode = Child(GameObject.Find("GameMgr"), "RunMode");
			GameObject ground = Child(runMode, "GroupGround");
			Child(ground, "Camera").AddComponent<Camera>().orthographicSize = 5;

			generator = Child(ground, "Generator");
			GameObject section = Child(generator, "SectionA");
			section.tag = "Section";
			section.AddComponent<BoxCollider2D>().size = new Vector2(20, 10);
			section.GetComponent<BoxCollider2D>().isTrigger = true;
			section.AddComponent<DataSection>();
			section.AddComponent<DeleteSection>();
			section.SetActive(false);
			generator.AddComponent<GenerateSectionNew>();

			runner = Runner(ground, "RunnerRedStar");
			runner.AddComponent<RunnerGround>();
			GameObject sky = Child(runMode, "GroupSky");
			Child(sky, "Camera").AddComponent<Camera>().orthographicSize = 5;
			vehicle = Runner(sky, "RunnerJet");
			vehicle.AddComponent<RunnerSky>().timeLimit = 2;

			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>().orthographicSize = 5;
			cam.AddComponent<CameraTracking>();

			GameObject data = new GameObject("_DataCity00");
			DataProcSections sections = Child(data, "Ground").AddComponent<DataProcSections>();
			sections.parts = new[] { new InfoProcPart { auto = true, diffMinMax = new MinMaxF(0, 10) } };
			DataProcHolder holder = data.AddComponent<DataProcHolder>();
			holder.dataSet = new[] { sections.gameObject };

			DataSentaiToVehicle pairs = new DataSentaiToVehicle();
			pairs.pairs.Add(new Pair { sentai = runner, vehicle = vehicle });
			Engine.RegisterAsset("DataSentaiToVehicle", pairs);
		}

		static GameObject Child(GameObject parent, string name) {
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		static GameObject Runner(GameObject parent, string name) {
			GameObject go = Child(parent, name);
			go.tag = "Player";
			go.AddComponent<Rigidbody2D>();
			go.AddComponent<BoxCollider2D>();
			return go;
		}

		static void Tap() {
			Engine.SetMouseButton(0, true);
			Engine.Step(DT);
			Engine.SetMouseButton(0, false);
		}

		[Fact]
		public void JumpLeavesAndReturnsToTheGround() {
			float groundY = runner.transform.position.y;
			float startX = runner.transform.position.x;
			float top = groundY;
			Tap();
			InProcess.Seconds(0.15f);
			Tap();
			for (int i = 0; i < 120; i++) {
				Engine.Step(DT);
				top = Math.Max(top, runner.transform.position.y);
			}

			Assert.True(top > groundY + 1);
			Assert.Equal(groundY, runner.transform.position.y, 3);
			Assert.True(runner.transform.position.x > startX + 5);
			Assert.Equal(1, gsRun.GetJumps());
			Assert.Equal(1, gsRun.GetDoubleJumps());
		}

		[Fact]
		public void KilledRunnerPostsDyingThenDeadOnce() {
			NotifyMgr nm = GameMgr.Instance.GetNotifyMgr();
			System.Collections.Hashtable data = new System.Collections.Hashtable { { "name", "Enemy" } };
			nm.PostNotify(NotifyType.RunEnemyKillPlayer, this, data);
			nm.PostNotify(NotifyType.RunHazardKillPlayer, this, data);
			float x = runner.transform.position.x;
			InProcess.Seconds(3);
			nm.PostNotify(NotifyType.RunEnemyKillPlayer, this, data);
			InProcess.Seconds(3);

			Assert.Equal(new[] { NotifyType.RunPlayerDying, NotifyType.RunPlayerDead }, posted.FindAll(t => t != NotifyType.RunGenerateFinished));
			Assert.Equal(x, runner.transform.position.x, 3);
		}

		[Fact]
		public void VehicleEndsWhenItsTimeRunsOut() {
			GameMgr.Instance.GetNotifyMgr().PostNotify(NotifyType.RunTogglePlane, this);
			InProcess.Seconds(1);
			Assert.Equal(RunnerPlane.Sky, gsRun.GetCurrentRunnerPlane());
			Assert.True(vehicle.activeSelf);
			InProcess.Seconds(1.5f);

			Assert.Equal(RunnerPlane.Ground, gsRun.GetCurrentRunnerPlane());
			Assert.Single(posted, NotifyType.VehiclePlayerDead);
			Assert.Same(runner, gsRun.GetPlayerGO());
			InProcess.Seconds(2);
			Assert.False(vehicle.activeSelf);
			Assert.Single(posted, NotifyType.VehiclePlayerDead);
		}

		[Fact]
		public void GeneratorKeepsSectionsAheadOfTheCamera() {
			Transform cam = Camera.main.transform;
			for (int i = 0; i < 600; i++) {
				if (i == 300)
					generator.GetComponent<GenerateSectionNew>().StartGenerate();
				Engine.Step(DT);
				float end = float.MinValue;
				foreach (Transform t in generator.transform)
					if (t.gameObject.activeSelf)
						end = Math.Max(end, t.position.x + 20);
				Assert.True(end > cam.position.x + 10);
			}

			Assert.True(cam.position.x > 30);
			Assert.Single(posted, NotifyType.RunGenerateFinished);
		}
	}
}
