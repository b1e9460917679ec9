using System.Linq;
using UnityEngine;
using LORVINEX;

namespace Host {
	// The stores (jobs J12, J13): the character store's tabs, item groups and displays before the hero preview
	// camera; the coin store's items.
	public static partial class Scenes {
		const string StoreIdPrefix = "com.altitude.lorvinex.";
		// One tab a group, by the group's name, with the items (Store data ids after the prefix) it lists.
		static readonly string[][] charStoreGroups = {
			new[] { "HeroesGroup", "redstar", "bluespade", "pinkheart", "yellowdiamond", "greenclover" },
			new[] { "OutfitsGroup", "minioncowboy" },
			new[] { "SkinsGroup", "redstarcowboy" },
			new[] { "TrailsGroup", "trailrainbow" },
		};
		static readonly string[] coinStoreItems = { "gems50", "gems300", "coins5000", "convert1000" };

		// UIStoreChar and UIStoreCharacter (the name the HQ's items button and the level select show) are the
		// same store.
		static void BuildStores(GameObject ui) {
			Camera heroCam = HeroSpriteCamera();
			GameObject character = Obj("UIStoreCharacter", ui, "UIPanel", "UIStoreChar");
			CharStore(ui.transform.Find("UIStoreChar").GetComponent<UIStoreChar>(), heroCam);
			CharStore(character.GetComponent<UIStoreChar>(), heroCam);
			character.SetActive(false);
			CoinStore(ui.transform.Find("UIStoreCoins").GetComponent<UIStoreCoins>());
		}

		// The previews stand before this camera, as HeroSpriteContainer finds them: each hero's runner (named as
		// the Store data names its prefab) with its PlayerSprite and skins, the minion with its skins, the padlock.
		static Camera HeroSpriteCamera() {
			GameObject cam = Obj("HeroSpriteCamera", null, "Camera");
			Obj("HeroLocked", cam, "UISprite");
			foreach (string hero in new[] { "RedStar", "BlueSpade", "PinkHeart", "YellowDiamond", "GreenClover" })
				Obj("PlayerSprite", Obj("Runner" + hero, cam), "Animator", "AnimatorHelper");
			Obj("RedCowboy", cam.transform.Find("RunnerRedStar").gameObject, "Animator", "AnimatorHelper");
			GameObject minion = Obj("Enemy_Stander", cam, "SkinController");
			Obj("Sprite", minion, "Animator", "AnimatorHelper");
			SetPrivate(minion.GetComponent<SkinController>(), "skinSet", new DataSkinSet[0]);
			cam.SetActive(false);
			return cam.GetComponent<Camera>();
		}

		static void CharStore(UIStoreChar store, Camera heroCam) {
			store.heroSpriteCamera = heroCam;
			store.tabs = new UITabbed.TabData[charStoreGroups.Length];
			store.displays = new UICharStoreItemDisplay[charStoreGroups.Length];
			for (int i = 0; i < charStoreGroups.Length; i++) {
				string name = charStoreGroups[i][0];
				GameObject group = Obj(name, store.gameObject, "UIWidget", "UICharStoreItemGroup", "UICharStoreItemDisplay");
				store.displays[i] = CharStoreDisplay(group.GetComponent<UICharStoreItemDisplay>());
				foreach (string id in charStoreGroups[i].Skip(1)) {
					UICharStoreItem item = Obj(id, group, "UICharStoreItem").GetComponent<UICharStoreItem>();
					item.iapID = StoreIdPrefix + id;
					item.itemDisplay = group;
					Obj("ItemThumbnail", item.gameObject, "UISprite");
					foreach (string c in new[] { "ItemSelectedIndicator", "Locked", "Selected" }) Obj(c, item.gameObject);
				}
				store.displays[i].firstItem = group.transform.Find(charStoreGroups[i][1]).gameObject;
				store.tabs[i] = new UITabbed.TabData {
					button = Obj(name.Replace("Group", "Tab"), store.gameObject, "UIButton").GetComponent<UIButton>(),
					group = group.GetComponent<UIWidget>(),
				};
			}
		}

		// The selected item's name, description, level and price; buy, select and selected (deselect) buttons.
		static UICharStoreItemDisplay CharStoreDisplay(UICharStoreItemDisplay d) {
			GameObject g = d.gameObject;
			d.lblName = TextLabel(g, "Name", "");
			d.lblDescription = TextLabel(g, "Description", "");
			d.lblUnlockLevel = TextLabel(g, "UnlockLevel", "");
			d.buyBtnObj = Button(g, "Buy", "", d, "OnBuy");
			d.lblPriceBuy = d.buyBtnObj.GetComponent<UILabel>();
			d.buyUnlockBtnObj = Button(g, "BuyUnlock", "", d, "OnBuy");
			d.lblPriceBuyUnlock = d.buyUnlockBtnObj.GetComponent<UILabel>();
			d.selectBtnObj = Button(g, "Select", "Select", d, "OnChooseSelectButton");
			d.selectedIndicatorObj = Button(g, "SelectedIndicator", "Selected", d, "OnChooseDeselectButton");
			d.bestValueObj = Obj("BestValue", g);
			d.unlocksAtBurstObj = Obj("UnlocksAtBurst", g);
			d.lblUnlocksAt = TextLabel(d.unlocksAtBurstObj, "Unlocks at", "");
			d.lblUnlocksAt.text = d.lblUnlocksAt.name;
			d.callToActionObj = Obj("CallToAction", g);
			TextLabel(d.callToActionObj, "Text", "");
			d.portraitObj = Obj("Portrait", g, "UISprite");
			d.portraitBGObj = Obj("PortraitBG", g, "UISprite");
			return d;
		}

		// Coins and gems held, the gem and coin bundles, the gems-to-coins trade, the coin doubler (sold or owned).
		static void CoinStore(UIStoreCoins store) {
			GameObject s = store.gameObject;
			store.tabs = new UITabbed.TabData[0];
			store.coinsDisplay = Obj("Coins", s, "UILabel", "TotalCoinsUpdater").GetComponent<UILabel>();
			Label(s, "Gems", PrefsTypes.TotalGems, "(g)");
			foreach (string id in coinStoreItems) IAPItem(id, s, store);
			store.groupCoinDoublerSell = Obj("CoinDoublerSell", s, "UIWidget").GetComponent<UIWidget>();
			IAPItem("coindoubler", store.groupCoinDoublerSell.gameObject, store);
			store.groupCoinDoublerBought = Obj("CoinDoublerBought", s, "UIWidget").GetComponent<UIWidget>();
		}

		// An item is its own buy button.
		static void IAPItem(string id, GameObject parent, UIStoreCoins store) {
			UIIAPItem item = Obj(id, parent, "UIIAPItem", "UIButton").GetComponent<UIIAPItem>();
			item.iapID = StoreIdPrefix + id;
			item.btnBuy = item.GetComponent<UIButton>();
			item.parentUI = store;
			item.lblName = TextLabel(item.gameObject, "Name", "");
			item.lblDescription = TextLabel(item.gameObject, "Description", "");
			item.lblPrice = TextLabel(item.gameObject, "Price", "");
		}
	}
}
