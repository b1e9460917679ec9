using System.Collections.Generic;
using UnityEngine;
using LORVINEX;

namespace Host {
	// J09, the kaiju fight: the RobotMode prefab that PreRobotLoader copies (the robot "Player" and one kaiju for each
	// fight, SwipeOverlay), the animator controllers whose clips the flow waits for (the run's transformation, whose
	// NotifyExit event ends the run; the fighters' Idle, Hurt, Death/Dead, Win and attack clips), the Robot scene's
	// _DataRobot with the attacks, what the fights of _DataFight read, and the fight panels.
	public static partial class Scenes {
		// The run's transformation into the robot: 2 s, then its NotifyExit event.
		static readonly RuntimeAnimatorController transformation =
			new RuntimeAnimatorController().AddState("Transform", new AnimationClip(2f, new AnimationEvent { time = 2f, functionName = "NotifyExit" }), null);

		// The fighters' clips: each goes back to Idle when it ends, Death to the held Dead pose, the bazooka's shot to its
		// Done clip and each sword slash to SwordWait, where the next slash may start.
		static readonly RuntimeAnimatorController fighter = Fighter();

		static RuntimeAnimatorController Fighter() {
			RuntimeAnimatorController c = new RuntimeAnimatorController().AddState("Idle", new AnimationClip(1f), null)
				.AddState("Death", new AnimationClip(1f), "Dead").AddState("Dead", new AnimationClip(1f), null)
				.AddState("BazookaAction", new AnimationClip(0.5f), "BazookaDone");
			foreach (string clip in new[] { "Hurt", "Win", "PunchTell", "PunchForward", "PunchAction", "PunchReturn", "HealAction", "RocketsAction", "BazookaDone", "SwordWait",
				"ShieldAction", "CounterAction", "GrenadeAction" })
				c.AddState(clip, new AnimationClip(0.5f), "Idle");
			foreach (string slash in new[] { "Left", "Right", "Up", "Down", "V" })
				c.AddState("Sword" + slash, new AnimationClip(0.5f), "SwordWait");
			return c;
		}

		static void RegisterFight() {
			Engine.RegisterScene("Robot", BuildRobot);
			Engine.RegisterAsset("RobotMode", Engine.BuildAsset(() => {
				GameObject robotMode = new GameObject("RobotMode");
				MainCamera(robotMode, "Camera");
				GameObject player = Fighter(robotMode, "Player", -3, "RobotPlayer");
				player.GetComponent<RobotPlayer>().robotPlayerStats = new DataRobotPlayer { baseHP = 500, hpRevive = 250 };
				// The rockets start at its shoulders and fly as copies of RocketSource.
				Obj("RocketSpawn1", player).transform.localPosition = new Vector3(0, 1, 0);
				Obj("RocketSpawn2", player).transform.localPosition = new Vector3(0, 0.5f, 0);
				Obj("RocketSource", player, "ProjectileTween").SetActive(false);
				// The grenade starts at its hand and flies as a copy of GrenadeSource along GrenadePath's points onto the kaiju.
				Obj("GrenadeSpawn", player).transform.localPosition = new Vector3(0, 1, 0);
				GameObject path = Obj("GrenadePath", player);
				path.transform.localPosition = new Vector3(0, 1, 0);
				Obj("Top", path).transform.localPosition = new Vector3(3, 3, 0);
				Obj("Kaiju", path).transform.localPosition = new Vector3(6, 0, 0);
				GameObject grenade = Obj("GrenadeSource", player, "GrenadeTween");
				grenade.GetComponent<GrenadeTween>().grenadePath = path;
				grenade.GetComponent<GrenadeTween>().speed = 1.5f;
				grenade.SetActive(false);
				// A kaiju's target circles, where the robot's rockets are aimed.
				foreach (string kaiju in new[] { "Negatron", "Triface" }) {
					GameObject targets = Obj("TargetCircleSet", Fighter(robotMode, kaiju, 3, "RobotKaiju"), "TargetCircleSet");
					targets.transform.localPosition = Vector3.zero;
					for (int i = 0; i < 2; i++)
						Obj("TargetCircle", targets, "SpriteRenderer", "TargetCircle").transform.localPosition = new Vector3(0, i, 0);
				}
				// Where a swipe touches the fight's world.
				GameObject overlay = Obj("SwipeOverlay", robotMode);
				Box(overlay, 100, 100, false);
				overlay.SetActive(false);
				return robotMode;
			}));
		}

		static GameObject Fighter(GameObject robotMode, string name, float x, string script) {
			GameObject f = Obj(name, robotMode, "Animator", "AnimatorHelper", "Hitpoints", script);
			f.GetComponent<Animator>().runtimeAnimatorController = fighter;
			f.transform.localPosition = new Vector3(x, 0, 0);
			Obj("Parts", f, "SpriteRenderer");
			return f;
		}

		// The Robot scene: the attacks (DataRobotMode), each a DataRobotAttack with its steps as children.
		static void BuildRobot() {
			GameObject data = Obj("_DataRobot", null, "DataRobotMode");
			Attack(data, new InfoRobotAttack { name = "_AttackSPunch1", nameLocalized = "Punch", behaviour = RobotAttackType.Punch, color = RobotAttackColor.Red,
				icon = "Punch", animName = "Punch", baseCooldown = 1, baseDamage = 100, tellDelay = 0.3f }, true);
			Attack(data, new InfoRobotAttack { name = "_AttackSHeal1", nameLocalized = "Repair", behaviour = RobotAttackType.Heal, color = RobotAttackColor.Pink,
				icon = "Heal", animName = "Heal", baseCooldown = 3, baseHeal = 150, targetSelf = true }, false);
			Attack(data, new InfoRobotAttack { name = "_AttackSRockets1", nameLocalized = "Rockets", behaviour = RobotAttackType.Rocket, color = RobotAttackColor.Blue,
				icon = "Rockets", animName = "Rockets", baseCooldown = 2, baseDamage = 60 }, false);
			Attack(data, new InfoRobotAttack { name = "_AttackSSword1", nameLocalized = "Sword", behaviour = RobotAttackType.Sword, color = RobotAttackColor.Green,
				icon = "Sword", animName = "Sword", count = 3, baseCooldown = 3, baseDamage = 40 }, false);
			Attack(data, new InfoRobotAttack { name = "_AttackSBazooka1", nameLocalized = "Bazooka", behaviour = RobotAttackType.Bazooka, color = RobotAttackColor.Yellow,
				icon = "Bazooka", animName = "Bazooka", baseCooldown = 3, baseDamage = 50,
				infoDamageRange = new List<InfoDamageRange> { new InfoDamageRange { min = 0.5f, max = 1, damage = 150 } } }, false);
			// A shield that halves the next hit taken, a counter shot that stops the kaiju's attack, a grenade.
			Attack(data, new InfoRobotAttack { name = "_AttackSShield1", nameLocalized = "Shield", behaviour = RobotAttackType.Shield, color = RobotAttackColor.Green,
				icon = "Shield", animName = "Shield", baseCooldown = 3, targetSelf = true, addEffect = "EffectShield1" }, false);
			Attack(data, new InfoRobotAttack { name = "_AttackSCounter1", nameLocalized = "Counter", behaviour = RobotAttackType.Counter, color = RobotAttackColor.Blue,
				icon = "Counter", animName = "Counter", baseCooldown = 3, baseDamage = 40, interrupt = true }, false);
			Attack(data, new InfoRobotAttack { name = "_AttackSGrenade1", nameLocalized = "Grenade", behaviour = RobotAttackType.Grenade, color = RobotAttackColor.Yellow,
				icon = "Grenade", animName = "Grenade", baseCooldown = 3, baseDamage = 80 }, false);
			Attack(data, new InfoRobotAttack { name = "_AttackKPunch1", nameLocalized = "Claw", behaviour = RobotAttackType.Punch,
				animName = "Punch", baseCooldown = 2, baseDamage = 50, tellDelay = 0.5f }, true);
			BuildRobotBoostEffects(data);
			// The shield's effect, until a hit; after a revive, a few seconds unhurt.
			InfoEffectOverTime shield = Effect(data, "EffectShield1", 0f, 0f);
			shield.multDamage = 0.5f;
			shield.disableOnHit = true;
			InfoEffectOverTime invincible = Effect(data, "EffectInvincibility1", 0f, 0f);
			invincible.multDamage = 0f;
			invincible.duration = 5f;
		}

		// A punch waits for the attack lock, tells, dashes in, hits and dashes back; others wait, act and end. The player
		// first aims the rockets (target circles), swipes the sword's slashes (UIRobotSwipe) and charges the bazooka (charge bar).
		static void Attack(GameObject data, InfoRobotAttack info, bool dash) {
			GameObject attack = Obj(info.name, data, "DataRobotAttack");
			attack.GetComponent<DataRobotAttack>().info = info;
			bool aimed = info.behaviour == RobotAttackType.Rocket || info.behaviour == RobotAttackType.Sword || info.behaviour == RobotAttackType.Bazooka;
			if (aimed) Step(attack, "Input", "ASInput");
			Step(attack, "Wait", "ASWait");
			if (dash) {
				Step(attack, "Tell", "ASTell");
				Step(attack, "Forward", "ASDash");
			}
			bool projectile = info.behaviour == RobotAttackType.Rocket || info.behaviour == RobotAttackType.Counter;
			Step(attack, "Action", projectile ? "ASAttackProjectile" : info.behaviour == RobotAttackType.Sword ? "ASAttackSword"
				: info.behaviour == RobotAttackType.Grenade ? "ASAttackGrenade" : "ASAttack");
			if (dash) Step(attack, "Return", "ASDash").GetComponent<ASDash>().dashForward = false;
			Step(attack, "End", "ASEnd");
		}

		static GameObject Step(GameObject attack, string state, string step) {
			GameObject go = Obj(state, attack, step);
			go.GetComponent<AttackStep>().stateName = state;
			return go;
		}

		// What the fights read: the level, the kaiju's hitpoints and attack; the tutorial fight's player attacks (which it
		// gives the player), the later fights' loadout.
		static void BuildFightData() {
			for (int level = 0; level < 2; level++) {
				DataRobotFight f = GSRobot.GetFightDataObject(level).GetComponent<DataRobotFight>();
				f.fightLevel = level;
				f.kaijuTitleCard = f.kaijuName;
				f.info.descLocalized = f.kaijuName + " attacks the city!";
				f.info.baseHP = 300;
				if (level == 0)
					f.fixedPlayerAttacksName = new[] { "_AttackSPunch1", "_AttackSHeal1", "_AttackSRockets1", "_AttackSSword1", "_AttackSBazooka1" };
				f.showLoadout = level > 0;
				Obj("Attack", f.gameObject, "DataKaijuAttack").GetComponent<DataKaijuAttack>().info = new InfoKaijuAttack { attackName = "_AttackKPunch1", mult = new InfoRobotMultiplier() };
			}
		}

		// The fight panels: the title card's labels; the HUD's names, attack names, hitpoint bars, floating damage texts,
		// attack buttons with their cooldowns and charge bar; the swipe prompts.
		static void BuildFightUI(GameObject ui) {
			UIRobotTitleCard card = ui.transform.Find("UIRobotTitleCard").GetComponent<UIRobotTitleCard>();
			card.kaijuName = TextLabel(card.gameObject, "KaijuName", "");
			card.kaijuDesc = TextLabel(card.gameObject, "KaijuDesc", "");
			card.kaijuPortrait = Obj("Portrait", card.gameObject);

			GameObject hudPanel = ui.transform.Find("UIHUDRobot").gameObject;
			UIHUDRobot hud = hudPanel.GetComponent<UIHUDRobot>();
			hud.goNamePlayer = TextLabel(hudPanel, "NamePlayer", "").gameObject;
			hud.goNameKaiju = TextLabel(hudPanel, "NameKaiju", "").gameObject;
			hud.goMovePlayer = TextLabel(hudPanel, "MovePlayer", "").gameObject;
			hud.goMoveKaiju = TextLabel(hudPanel, "MoveKaiju", "").gameObject;
			foreach (string side in new[] { "Player", "Kaiju" }) {
				Obj("HP" + side, hudPanel, "UISlider", "HitpointsProgress").GetComponent<HitpointsProgress>().targetName = side;
				Obj("FloatingText" + side, hudPanel, "HUDText");
			}
			for (int i = 1; i <= 5; i++) {
				CooldownProgress cp = Obj("Attack" + i, hudPanel, "UIButton", "CooldownProgress").GetComponent<CooldownProgress>();
				cp.id = i;
				cp.fillSprite = Obj("Fill", cp.gameObject, "UISprite");
				cp.uiIcon = Obj("Icon", cp.gameObject, "UISprite").GetComponent<UISprite>();
				cp.GetComponent<UIButton>().onClick.Add(new EventDelegate(hud, "OnPlayer" + i + "Attack"));
			}
			Obj("ChargeBar", hudPanel, "UISlider", "ChargeBar").SetActive(false);

			// The swipes, each a prompt with its shape (in world units, along the SwipeOverlay).
			GameObject swipe = ui.transform.Find("UIRobotSwipe").gameObject;
			TextLabel(swipe, "Title", "Slash!");
			foreach (var shape in new[] {
				("Left", new[] { Vector3.zero, new Vector3(-4, 0, 0) }), ("Right", new[] { Vector3.zero, new Vector3(4, 0, 0) }),
				("Up", new[] { Vector3.zero, new Vector3(0, 4, 0) }), ("Down", new[] { Vector3.zero, new Vector3(0, -4, 0) }),
				("V", new[] { new Vector3(-2, 2, 0), new Vector3(0, -2, 0), new Vector3(2, 2, 0) }),
			}) {
				GameObject prompt = Obj(shape.Item1, swipe, "UILabel", "FollowShapeOld");
				prompt.GetComponent<UILabel>().text = "Swipe " + shape.Item1;
				prompt.GetComponent<FollowShapeOld>().points = shape.Item2;
				prompt.SetActive(false);
			}
		}
	}
}
