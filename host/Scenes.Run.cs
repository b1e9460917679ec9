/*
 * Builds the run's objects and level data in code. RegisterRun makes everything inside one
 * Engine.BuildAsset callback: first the laser, enemy and shield pick-up prefabs, then the RunMode
 * tree. That tree holds ground and sky groups, their section generators and section templates, and
 * one runner and one vehicle for each hero pair, and each runner, each vehicle and RunMode are
 * registered by name. BuildRunUI wires the HUD and revive widgets. BuildRunData reads the enemy
 * and powerUpShield prefabs that the callback stores in static fields, so it needs that callback
 * to have run first, or it stores null prefabs.
 */
using System;
using UnityEngine;
using LORVINEX;

namespace Host {
	// The run (ground and sky): the prefabs Resources.Load finds by name (RunMode, the runners and vehicles of
	// Store/DataSentaiToVehicle), the HUD widgets, and the level data of the _Data scene (DataManager's data, the
	// run levels). Sections are 20 wide; the runner runs at 8 from x 0.
	public static partial class Scenes {
		/// <summary>
		/// Each pair is a hero's name and its vehicle's name, and each becomes a prefab named
		/// Runner plus that name, e.g. RedStar and Jet give RunnerRedStar and RunnerJet.
		/// </summary>
		static readonly string[][] heroes = {
			new[] { "RedStar", "Jet" }, new[] { "BlueSpade", "Bike" }, new[] { "PinkHeart", "Lion" },
			new[] { "YellowDiamond", "Tank" }, new[] { "GreenClover", "Eagle" },
		};
		// What the level data names: the pick-ups and obstacles.
		static GameObject enemy, powerUpShield;

		/// <summary>
		/// Building the prefabs first inside the callback means laser, enemy and powerUpShield
		/// exist before the sections and runners below copy or reference them; the callback returns
		/// the RunMode tree.
		/// </summary>
		static void RegisterRun() {
			Engine.BuildAsset(() => {
				GameObject laser = new GameObject("Laser");
				// The laser is never registered by name; each vehicle's gun holds it directly as
				// its source.
				laser.AddComponent<Projectile>().speed = 20;
				laser.AddComponent<Rigidbody2D>();
				Box(laser, 0.5f, 0.2f, true);

				enemy = new GameObject("Enemy");
				enemy.layer = LayerMask.NameToLayer("Enemy");
				enemy.AddComponent<Enemy>();
				Box(enemy, 1, 1, false).sharedMaterial = Material("Enemy");
				GameObject jump = Obj("JumpTrigger", enemy, "EnemyJumpTrigger");
				// Centred at 1.75 with height 1.5, the jump trigger spans y 1 to 2.5, clear above
				// the enemy's own box at y -0.5 to 0.5.
				jump.transform.localPosition = new Vector3(0, 1.75f, 0);
				Box(jump, 0.5f, 1.5f, true).sharedMaterial = Material("EnemyJumpTrigger");

				powerUpShield = new GameObject("PowerUp_Shield");
				powerUpShield.AddComponent<PowerUpCollect>();
				Box(powerUpShield, 1, 1, true);

				GameObject runMode = new GameObject("RunMode");
				MainCamera(runMode, "Camera", "CameraTracking");
				GameObject ground = Obj("GroupGround", runMode);
				Obj("Camera", ground, "Camera");
				GameObject sky = Obj("GroupSky", runMode);
				GameObject skyCam = Obj("Camera", sky, "Camera");
				// Raised to y 20, the same height as the sky generator and the vehicles, so this
				// camera frames the sky plane rather than the ground at y 0.
				skyCam.transform.localPosition = new Vector3(0, 20, 0);
				skyCam.GetComponent<Camera>().orthographicSize = 8;
				GameObject transition = Obj("RunTransition", runMode, "RunTransition", "Animator");
				transition.GetComponent<Animator>().runtimeAnimatorController = transformation;
				Obj("Camera", transition, "Camera");
				Obj("ThemeCity", runMode);

				GameObject groundGen = Obj("Generator", ground, "GenerateSectionNew");
				// At x 10, half a section's width, a 20-wide section centred on the generator
				// spans x 0 to 20, so the runner placed at x 0 starts on its left edge.
				groundGen.transform.localPosition = new Vector3(10, 0, 0);
				// Each ground section puts its single feature at local x 10, the right edge of a
				// section box that spans -10 to 10.
				Section(groundGen, "SectionCoins", RunnerPlane.Ground, s => RunTutorialTrigger(Coins(s)));
				Section(groundGen, "SectionEnemy", RunnerPlane.Ground, s => Place(enemy, s, 10, 0));
				Section(groundGen, "SectionPowerUp", RunnerPlane.Ground, s => Place(powerUpShield, s, 10, 0));
				Section(groundGen, "SectionHazard", RunnerPlane.Ground, s => Box(Obj("HazardBlock", s, "HazardBlock"), 1, 1, true).transform.localPosition = new Vector3(10, 0, 0));
				Section(groundGen, "SectionPit", RunnerPlane.Ground, s => Box(Obj("RoadPit", s, "RoadPit"), 2, 1, true).transform.localPosition = new Vector3(10, 0, 0));
				// Comes after SectionPit is built, as the mystery box looks that section up by
				// name under the generator.
				BuildMysteryBoxItem(groundGen);
				// Only this section is marked terminal; its trigger is 10 high, the full height of
				// the section's box.
				Section(groundGen, "SectionEnd", RunnerPlane.Ground, s => Box(Obj("EndTrigger", s, "EndTrigger"), 1, 10, true).transform.localPosition = new Vector3(10, 0, 0))
					.GetComponent<DataSection>().terminalSection = true;
				GameObject skyGen = Obj("Generator", sky, "GenerateSectionNew");
				// Only the sky generator's plane is set here; the ground generator's is left as
				// the component has it.
				skyGen.GetComponent<GenerateSectionNew>().plane = RunnerPlane.Sky;
				skyGen.transform.localPosition = new Vector3(0, 20, 0);
				// The sky enemy goes into the coin group, not the section: at group-local (11, -3)
				// with the group at x 4, it lands at section-local x 15, y -3.
				Section(skyGen, "SectionSky", RunnerPlane.Sky, s => Place(enemy, Coins(s), 11, -3));

				foreach (string[] hero in heroes) {
					GameObject runner = Runner("Runner" + hero[0], "RunnerGround");
					runner.GetComponent<RunnerGround>().speedSet.Add(new RunnerController.DistanceSpeed(0, 8));
					runner.AddComponent<PlayerJumpTrigger>();
					GameObject shield = Obj("Shield", runner, "PowerUpController", "PowerUpShield");
					// The shield's collider starts disabled, so a runner carries no shield box
					// until something turns it on.
					Box(shield, 2.5f, 2.5f, true).enabled = false;
					GameObject vehicle = Runner("Runner" + hero[1], "RunnerSky");
					ProjectileGenerator gun = Obj("Laser", vehicle, "ProjectileGenerator").GetComponent<ProjectileGenerator>();
					gun.source = laser;
					gun.initCount = 5;
					// Registered under Runner plus the hero's name, e.g. RunnerRedStar; the copies
					// placed below are separate instances, and the registered prefabs stay
					// unparented.
					Engine.RegisterAsset(runner.name, runner);
					Engine.RegisterAsset(vehicle.name, vehicle);
					// The copies go under the ground group at y 0 and the sky group at y 20, each
					// plane's height.
					Place(runner, ground, 0, 0);
					Place(vehicle, sky, 0, 20);
				}
				BuildLoadoutSentai(runMode);
				Engine.RegisterAsset("RunMode", runMode);
				return runMode;
			});
		}

		// The run's widgets of the HUD (distance, coins, power-up, kaiju bar, vehicle timer) and of the revive screen.
		static void BuildRunUI(GameObject ui) {
			GameObject hudPanel = ui.transform.Find("UIHUD").gameObject;
			UIHUD hud = hudPanel.GetComponent<UIHUD>();
			// Each label shows an int pref followed by its postfix, e.g. the distance followed by
			// m.
			Label(hudPanel, "Distance", PrefsTypes.RunPlayerDistance, "m");
			Label(hudPanel, "Coins", PrefsTypes.CurrentCoins, "(c)");
			hud.powerUpParent = Obj("PowerUp", hudPanel, "UIWidget").GetComponent<UIWidget>();
			Obj("Shield", hud.powerUpParent.gameObject, "UISprite");
			hud.powerUpBar = Obj("PowerUpBar", hudPanel, "UIProgressBar").GetComponent<UIProgressBar>();

			GameObject bar = Obj("UIKaijuBar", hudPanel, "UISlider");
			UIKaijuBar kaijuBar = bar.AddComponent<UIKaijuBar>();
			kaijuBar.campaignParentObj = Obj("Campaign", bar);
			kaijuBar.kaijuSprite = Obj("KaijuSprite", kaijuBar.campaignParentObj, "UISprite").GetComponent<UISprite>();
			kaijuBar.kaijuSpriteShadow = Obj("KaijuShadow", kaijuBar.campaignParentObj, "UISprite").GetComponent<UISprite>();
			kaijuBar.kaijuSpriteAtlas = Engine.BuildAsset(() => new GameObject("KaijuAtlas")).AddComponent<UIAtlas>();
			kaijuBar.defaultSpriteName = "KaijuDefault";
			kaijuBar.endlessParentObj = Obj("Endless", bar);
			kaijuBar.portraitParentObj = Obj("Portrait", kaijuBar.endlessParentObj);
			kaijuBar.endlessPortrait = Obj("Sprite", kaijuBar.portraitParentObj, "UISprite").GetComponent<UISprite>();
			kaijuBar.endlessNameLabel = Obj("Name", kaijuBar.portraitParentObj, "UILabel").GetComponent<UILabel>();
			kaijuBar.newHighScoreBurstObj = Obj("NewHighScore", kaijuBar.endlessParentObj);
			kaijuBar.newHighScoreBurstObj.SetActive(false);

			GameObject timer = Obj("UIVehicleTimer", hudPanel, "UISlider", "UIVehicleTimer");
			Obj("Time", timer, "UILabel", "PrefsTimerLabel").GetComponent<PrefsTimerLabel>().prefName = PrefsTypes.RunVehicleCurrDuration;

			GameObject progress = Obj("ReviveProgressBar", ui.transform.Find("UIRevive").gameObject, "UIReviveProgress");
			progress.GetComponent<UIReviveProgress>().countLabel = Obj("Count", progress, "UILabel").GetComponent<UILabel>();
		}

		// The level data: the enemy and power-up of the sections and the run levels (the kaiju fights that the runs
		// lead to, _DataFightNN, are the menus').
		static void BuildRunData() {
			// The obj fields must be the prefabs RegisterRun stored; the enemy's prize is 10 at
			// player level 0, and the shield lasts 4.
			GameMgr.Instance.GetDataEnemy().infos = new[] { new InfoEnemy { obj = enemy, playerLevel = 0, prize = new PrizeData { amount = 10 } } };
			GameMgr.Instance.GetDataPowerUp().infos = new[] { new InfoPowerUp { obj = powerUpShield, duration = 4 } };

			GameObject city = Obj("_DataCity00", Obj("_DataRuns", null));
			DataProcSections groundData = Obj("Ground", city, "DataProcSections").GetComponent<DataProcSections>();
			// The space-separated names must match the template names given to Section under the
			// ground generator.
			groundData.parts = new[] { new InfoProcPart { obstacleNames = "SectionCoins SectionEnemy SectionPowerUp SectionHazard SectionPit", random = false } };
			DataProcSections skyData = Obj("Sky", city, "DataProcSections").GetComponent<DataProcSections>();
			skyData.plane = RunnerPlane.Sky;
			skyData.parts = new[] { new InfoProcPart { obstacleNames = "SectionSky", random = false, diffMinMax = new MinMaxF(0, 2) } };
			DataProcHolder holder = city.AddComponent<DataProcHolder>();
			holder.dataSet = new[] { groundData.gameObject, skyData.gameObject };
			holder.theme = "ThemeCity";
			holder.city = WorldCity.SilverCity;
		}

		static GameObject Runner(string name, string controller) {
			GameObject go = new GameObject(name);
			go.tag = "Player";
			go.AddComponent<Rigidbody2D>();
			Box(go, 1, 1, false).sharedMaterial = Material("Player");
			go.AddComponent(controller);
			Obj("PlayerSprite", go);
			return go;
		}

		// A section template of the generator (inactive, as the generator copies it): 20 wide, holding what build puts in.
		static GameObject Section(GameObject generator, string name, RunnerPlane plane, Action<GameObject> build) {
			GameObject s = Obj(name, generator, "DataSection", "DeleteSection");
			s.tag = "Section";
			s.GetComponent<DataSection>().plane = plane;
			// The trigger box spans local x -10 to 10 and y -5 to 5, covering the whole section.
			Box(s, 20, 10, true);
			build(s);
			// Deactivated after build has run, so the template and everything build put into it
			// start inactive.
			s.SetActive(false);
			return s;
		}

		// Three coins in a group, at the runner's height.
		static GameObject Coins(GameObject section) {
			GameObject group = Obj("CoinGroup", section, "CoinGroup");
			// With the group at x 4 and the coins 2 apart, the coins land at section-local x 4, 6
			// and 8, before the x 10 where sections put their feature.
			group.transform.localPosition = new Vector3(4, 0, 0);
			for (int i = 0; i < 3; i++)
				Box(Obj("Coin", group, "CoinCollect"), 1, 1, true).transform.localPosition = new Vector3(2 * i, 0, 0);
			return group;
		}

		static void Place(GameObject prefab, GameObject parent, float x, float y) {
			GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
			// Instantiate adds a (Clone) suffix to the copy's name; restoring the prefab's name
			// lets lookups by name find the copy.
			go.name = prefab.name;
			// The parent is set before localPosition, so x and y count from the parent.
			go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(x, y, 0);
		}

		/// <summary>
		/// Returns the collider so callers can chain its material, enabled flag or position onto
		/// the call.
		/// </summary>
		static BoxCollider2D Box(GameObject go, float w, float h, bool trigger) {
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(w, h);
			box.isTrigger = trigger;
			return box;
		}

		static PhysicsMaterial2D Material(string name) {
			// A new material on each call, so no two colliders share one; only its name is set.
			return new PhysicsMaterial2D { name = name };
		}

		static void Label(GameObject parent, string name, string pref, string postfix) {
			PrefsIntLabel label = Obj(name, parent, "UILabel", "PrefsIntLabel").GetComponent<PrefsIntLabel>();
			label.prefName = pref;
			label.postfix = postfix;
		}
	}
}
