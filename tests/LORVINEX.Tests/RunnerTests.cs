/*
 * Builds a small run scene inside this process and drives it frame by frame to check the runner's
 * jump, death notices, vehicle timeout, section generation and reporting, shared projectile pools,
 * random sprites and skin sets. The constructor boots GameMgr, registers BuildScene under the name
 * RunTest and loads it additively, which fills the runner, vehicle and generator fields. It then
 * subscribes to four notices and sets the run state, with the scene already loaded. After posting
 * UITapToStart it leaves each test with a running runner. Dispose resets the engine and deletes
 * the data directory, so no scene or listener outlives its test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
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
		/// <summary>
		/// One frame's step; Tap and the hand-stepped loops advance by exactly this much.
		/// </summary>
		const float DT = InProcess.DT;
		/// <summary>
		/// Collects only the four notice types subscribed in the constructor, in the order they
		/// were posted.
		/// </summary>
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

			// The listeners are already in place here, so a RunGenerateFinished posted when the
			// run starts is caught.
			GameMgr.Instance.GetGameStateMgr().SetState("run");
			InProcess.Seconds(0.25f);
			// The cast throws unless the current state is a GSRun.
			gsRun = (GSRun)GameMgr.Instance.GetGameStateMgr().GetCurrentState();
			// The run does not start until this notice; the tenth of a second after it lets the
			// run begin moving.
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
			// Sections are 20 wide; GeneratorKeepsSectionsAheadOfTheCamera counts each active
			// section's end as its x plus 20.
			section.AddComponent<BoxCollider2D>().size = new Vector2(20, 10);
			section.GetComponent<BoxCollider2D>().isTrigger = true;
			section.AddComponent<DataSection>();
			section.AddComponent<DeleteSection>();
			// Inactive, the section stays out of the run until the generator places it.
			section.SetActive(false);
			generator.AddComponent<GenerateSectionNew>();

			runner = Runner(ground, "RunnerRedStar");
			runner.AddComponent<RunnerGround>();
			GameObject sky = Child(runMode, "GroupSky");
			Child(sky, "Camera").AddComponent<Camera>().orthographicSize = 5;
			vehicle = Runner(sky, "RunnerJet");
			// With a limit of 2 seconds, the vehicle test sees the sky after 1 second and the
			// ground after 2.5.
			vehicle.AddComponent<RunnerSky>().timeLimit = 2;

			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>().orthographicSize = 5;
			cam.AddComponent<CameraTracking>();

			// Here data is a local GameObject, not the field that holds the data directory.
			GameObject data = new GameObject("_DataCity00");
			DataProcSections sections = Child(data, "Ground").AddComponent<DataProcSections>();
			// A single automatic part with a difficulty range of 0 to 10.
			sections.parts = new[] { new InfoProcPart { auto = true, diffMinMax = new MinMaxF(0, 10) } };
			DataProcHolder holder = data.AddComponent<DataProcHolder>();
			holder.dataSet = new[] { sections.gameObject };

			DataSentaiToVehicle pairs = new DataSentaiToVehicle();
			pairs.pairs.Add(new Pair { sentai = runner, vehicle = vehicle });
			// Registered as the asset DataSentaiToVehicle, pairing the ground runner with the jet.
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

		/// <summary>
		/// The button is held for a single step and then released, so exactly one frame sees the
		/// press.
		/// </summary>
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

		// A section over the runner that its check hit once and that then goes (turned off, as a used section is) is not
		// reported again from that earlier check's hits.
		[Fact]
		public void ASectionNoLongerOverTheRunnerIsNotReportedAgain() {
			List<string> sections = new List<string>();
			GameMgr.Instance.GetNotifyMgr().AddListener(NotifyType.CurrentSectionChanged, n => sections.Add((string)n.data["name"]));
			// A trigger 1000 wide at a height of 8, tagged Section, so that it lies over the
			// runner wherever it runs.
			GameObject overhead = new GameObject("Overhead");
			overhead.tag = "Section";
			overhead.transform.position = new Vector3(0, 8, 0);
			BoxCollider2D box = overhead.AddComponent<BoxCollider2D>();
			box.size = new Vector2(1000, 2);
			box.isTrigger = true;
			InProcess.Seconds(1.5f);
			Assert.Contains("Overhead", sections);

			// Turning the object off is how a used section leaves, and clearing the list keeps
			// only the reports made after it is gone.
			overhead.SetActive(false);
			sections.Clear();
			InProcess.Seconds(2);
			Assert.NotEmpty(sections);
			Assert.DoesNotContain("Overhead", sections);
		}

		// The vehicle's guns: of two guns of one name, which share one pool, the one left still fires once the other is
		// gone; its shot, flying back to the left, is turned off for reuse once it leaves the view.
		[Fact]
		public void ASharedPoolOutlivesOneOfItsGunsAndAShotLeavingTheViewIsTurnedOff() {
			GameObject shot = Engine.BuildAsset(() => {
				GameObject go = new GameObject("Shot");
				go.AddComponent<Projectile>().direction = new Vector2(-1, 0);
				go.GetComponent<Projectile>().speed = 20;
				go.AddComponent<Rigidbody2D>();
				return go;
			});
			ProjectileGenerator[] guns = new ProjectileGenerator[2];
			for (int i = 0; i < 2; i++) {
				// Both guns are named Gun, so both use the one pool object, Gun_proj_parent, which
				// is looked up below.
				guns[i] = Child(runner, "Gun").AddComponent<ProjectileGenerator>();
				guns[i].source = shot;
				guns[i].initCount = 2;
				guns[i].manualFire = true;
			}
			Engine.Step(DT);
			// With the first gun destroyed, the second must still find the pool it shared.
			UnityEngine.Object.Destroy(guns[0].gameObject);
			Engine.Step(DT);

			guns[1].Fire();
			Engine.Step(DT);
			GameObject pool = GameObject.Find("Gun_proj_parent");
			Assert.NotNull(pool);
			GameObject fired = null;
			foreach (Transform t in pool.transform)
				if (t.gameObject.activeSelf)
					fired = t.gameObject;
			Assert.NotNull(fired);
			// At speed 20, flying left, the shot covers 20 units in this second while the camera
			// tracks the runner to the right. That takes it out of a view 5 units high on each
			// side of centre.
			InProcess.Seconds(1);
			Assert.False(fired.activeSelf);
		}

		// Sprites along the run: a generator whose one sprite has no prefab places nothing and the run goes on (the frames
		// run on a worker, so that a fill that never ends fails instead of hanging); recycled sprites keep their
		// prefab's scale times the scaling range.
		[Fact]
		public void RandomSpritesGoOnPastAMissingPrefabAndKeepTheirScaleWhenReused() {
			GameObject tile = Engine.BuildAsset(() => new GameObject("Tile"));
			GenerateRandomObjects missing = new GameObject("Missing").AddComponent<GenerateRandomObjects>();
			// A default RandomSprite has no prefab.
			missing.sprites = new[] { new GenerateRandomObjects.RandomSprite() };
			GenerateRandomObjects tiles = new GameObject("Tiles").AddComponent<GenerateRandomObjects>();
			tiles.sprites = new[] { new GenerateRandomObjects.RandomSprite { sprite = tile, frequency = 1 } };
			// With a scaling range of 2 to 2, each tile is its prefab's scale of 1 times 2, and
			// the loop below expects 2.
			tiles.scaling = new MinMaxF(2, 2);
			foreach (GenerateRandomObjects g in new[] { missing, tiles }) {
				g.spaces = new GenerateRandomObjects.Spacing[0];
				g.prefTypeDisable = "RunSprites";
			}

			// Six seconds of frames run on a worker; if they do not finish within 60 seconds the
			// assertion fails instead of the test hanging.
			Assert.True(Task.Run(() => InProcess.Seconds(6)).Wait(TimeSpan.FromSeconds(60)));
			Assert.True(tiles.transform.childCount > 10);
			foreach (Transform t in tiles.transform)
				Assert.Equal(2, t.localScale.x, 3);
		}

		// A skin set with an empty part slot, as a scene with a missing reference has: the previous trail's set still
		// hides its other parts, and the worn player skin still shows its own.
		[Fact]
		public void ASkinSetWithAnEmptyPartSlotStillShowsAndHidesItsOtherParts() {
			// Fire is set as the previous trail, so the Fire set's parts are expected to be
			// hidden.
			GameMgr.Instance.GetSkinMgr().PreviousRunnerTrail = "Fire";
			GameObject flame = Child(runner, "Flame"), suit = Child(runner, "Suit");
			suit.SetActive(false);
			SkinController skins = runner.AddComponent<SkinController>();
			// skinSet is a private field, so reflection sets it; each set's first part slot is
			// null.
			typeof(SkinController).GetField("skinSet", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(skins, new[] {
				new DataSkinSet { SetName = "Fire", SkinType = SkinType.Trail, SkinParts = new GameObject[] { null, flame } },
				new DataSkinSet { SetName = "RedDefault", SkinType = SkinType.PlayerSkin, SkinParts = new GameObject[] { null, suit } },
			});
			InProcess.Frames(1);

			Assert.False(flame.activeSelf);
			Assert.True(suit.activeSelf);
		}
	}
}
