using System.Runtime.CompilerServices;
using UnityEngine;
using LORVINEX;

namespace Host {
	// J10, the robot loadout before a fight that shows it: UIRobotLoadout's big card, the grid of owned cards (copies of
	// the card slot prefab), one slot a colour (named in the HUD's button order), the kaiju's chibi, Play and Back;
	// UIRobotBoosts' boost tile that FillItems copies into its grid, and Fight; the HUD's boost icons; and in the
	// Robot scene's _DataRobot the effects the boosts of DataRobotBoosts add.
	public static partial class Scenes {
		static readonly RobotAttackColor[] slotColors = {
			RobotAttackColor.Red, RobotAttackColor.Pink, RobotAttackColor.Blue, RobotAttackColor.Green, RobotAttackColor.Yellow };

		static void BuildRobotLoadout(GameObject ui) {
			UIRobotLoadout loadout = ui.transform.Find("UIRobotLoadout").GetComponent<UIRobotLoadout>();
			GameObject card = Obj("Card", loadout.gameObject);
			UICardDisplay display = loadout.cardDisplay;
			display.displayLabel = TextLabel(card, "Name", "");
			display.displayCooldown = TextLabel(card, "Cooldown", "");
			display.displayDesc = TextLabel(card, "Desc", "");
			display.displayLevel = TextLabel(card, "Level", "");
			display.displayIcon = Obj("Icon", card, "UISprite").GetComponent<UISprite>();
			display.displayColor = Colors(Obj("Color", card, "UIWidget")).GetComponent<UIWidget>();
			loadout.cardScroll = Obj("Scroll", loadout.gameObject, "UIScrollView").GetComponent<UIScrollView>();
			loadout.cardGrid = Obj("Grid", loadout.cardScroll.gameObject, "UIGrid");
			loadout.cardSlotPrefab = Engine.BuildAsset(() => {
				GameObject slot = new GameObject("CardSlot");
				slot.AddComponent("AttackDragDropItem");
				Obj("CardSlotIcon", slot, "UISprite");
				Colors(Obj("CardSlotColor", slot));
				return slot;
			});
			GameObject slots = Obj("Slots", loadout.gameObject);
			for (int i = 0; i < slotColors.Length; i++) {
				AttackDragDropContainer slot = Obj("Slot" + (i + 1), slots, "UISprite", "AttackDragDropContainer").GetComponent<AttackDragDropContainer>();
				slot.color = slotColors[i];
				slot.icon = Obj("Icon", slot.gameObject, "UISprite").GetComponent<UISprite>();
			}
			loadout.chibiKaiju = Obj("Chibi", loadout.gameObject, "UISprite").GetComponent<UISprite>();
			// Named as _DataRobotLoadoutTutorial waits for it.
			loadout.playBtn = LabelledButton(loadout.gameObject, "PlayBtn", "Play", loadout, "OnPlayBtn");
			LabelledButton(loadout.gameObject, "BackButton", "Back", loadout, "OnCancel");

			UIRobotBoosts boosts = ui.transform.Find("UIRobotBoosts").GetComponent<UIRobotBoosts>();
			boosts.scrollView = Obj("Scroll", boosts.gameObject, "UIScrollView").GetComponent<UIScrollView>();
			boosts.grid = Obj("Grid", boosts.scrollView.gameObject, "UIGrid").GetComponent<UIGrid>();
			boosts.boostItemSource = BoostTile<UIRobotBoostItem>(boosts.gameObject);
			LabelledButton(boosts.gameObject, "FightButton", "Fight!", boosts, "OnFightBtn");

			GameObject hud = ui.transform.Find("UIHUDRobot").gameObject;
			hud.GetComponent<UIHUDRobot>().boostSprites = new[] {
				Obj("Boost1", hud, "UISprite").GetComponent<UISprite>(), Obj("Boost2", hud, "UISprite").GetComponent<UISprite>() };
		}

		// One child a colour, named as InfoRobotAttack.GetColorString names it; the card's colour is the one left on.
		static GameObject Colors(GameObject parent) {
			foreach (RobotAttackColor c in slotColors) Obj(c.ToString(), parent, "UISprite");
			return parent;
		}

		// The boosts' effects, for the whole fight: more hitpoints, more damage.
		static void BuildRobotBoostEffects(GameObject data) {
			Effect(data, "BoostHealth", 0.2f, 0f);
			Effect(data, "BoostDamage", 0f, 0.25f);
		}

		static InfoEffectOverTime Effect(GameObject data, string name, float multHealth, float multDamageAttack) {
			// Saved with all its values, as the editor saves a class without a parameterless constructor.
			InfoEffectOverTime info = (InfoEffectOverTime)RuntimeHelpers.GetUninitializedObject(typeof(InfoEffectOverTime));
			info.name = name;
			info.gameObjectName = "";
			info.duration = 9999f;
			info.multHealth = multHealth;
			info.multDamageAttack = multDamageAttack;
			info.multDamage = 1f;
			info.multCDSpeed = 1f;
			Obj(name, data, "DataEffectOverTime").GetComponent<DataEffectOverTime>().info = info;
			return info;
		}
	}
}
