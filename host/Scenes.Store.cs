using System.Linq;
using System.Reflection;
using UnityEngine;
using LORVINEX;

namespace Host {
	// The stores (jobs J12, J13): the character store's tabs, item groups and displays before the hero preview
	// camera; the coin store's items; the dialog that a failed purchase shows.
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
			DialogWidgets(ui.transform.Find("UIDialog").GetComponent<UIDialog>());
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
			typeof(SkinController).GetField("skinSet", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(minion.GetComponent<SkinController>(), new DataSkinSet[0]);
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
			d.lblName = StoreLabel("Name", g);
			d.lblDescription = StoreLabel("Description", g);
			d.lblUnlockLevel = StoreLabel("UnlockLevel", g);
			d.buyBtnObj = StoreButton(g, "Buy", "", d, "OnBuy");
			d.lblPriceBuy = d.buyBtnObj.GetComponent<UILabel>();
			d.buyUnlockBtnObj = StoreButton(g, "BuyUnlock", "", d, "OnBuy");
			d.lblPriceBuyUnlock = d.buyUnlockBtnObj.GetComponent<UILabel>();
			d.selectBtnObj = StoreButton(g, "Select", "Select", d, "OnChooseSelectButton");
			d.selectedIndicatorObj = StoreButton(g, "SelectedIndicator", "Selected", d, "OnChooseDeselectButton");
			d.bestValueObj = Obj("BestValue", g);
			d.unlocksAtBurstObj = Obj("UnlocksAtBurst", g);
			d.lblUnlocksAt = StoreLabel("Unlocks at", d.unlocksAtBurstObj);
			d.lblUnlocksAt.text = d.lblUnlocksAt.name;
			d.callToActionObj = Obj("CallToAction", g);
			StoreLabel("Text", d.callToActionObj);
			d.portraitObj = Obj("Portrait", g, "UISprite");
			d.portraitBGObj = Obj("PortraitBG", g, "UISprite");
			return d;
		}

		// Coins and gems held, the gem and coin bundles, the gems-to-coins trade, the coin doubler (sold or owned).
		static void CoinStore(UIStoreCoins store) {
			GameObject s = store.gameObject;
			store.tabs = new UITabbed.TabData[0];
			store.coinsDisplay = Obj("Coins", s, "UILabel", "TotalCoinsUpdater").GetComponent<UILabel>();
			PrefsIntLabel gems = Obj("Gems", s, "UILabel", "PrefsIntLabel").GetComponent<PrefsIntLabel>();
			gems.prefName = PrefsTypes.TotalGems;
			gems.postfix = "(g)";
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
			item.lblName = StoreLabel("Name", item.gameObject);
			item.lblDescription = StoreLabel("Description", item.gameObject);
			item.lblPrice = StoreLabel("Price", item.gameObject);
		}

		// The plainest dialog (the failed purchase's OK dialog): title, body, yes, no, and OK which closes it.
		static void DialogWidgets(UIDialog dialog) {
			GameObject d = dialog.gameObject;
			dialog.title = StoreLabel("Title", d);
			dialog.body = StoreLabel("Body", d);
			dialog.yesBtn = StoreButton(d, "Yes", "Yes", null, null).GetComponent<UIButton>();
			dialog.noBtn = StoreButton(d, "No", "No", null, null).GetComponent<UIButton>();
			dialog.okBtn = StoreButton(d, "OK", "OK", dialog, "OnCancel").GetComponent<UIButton>();
		}

		static UILabel StoreLabel(string name, GameObject parent) {
			return Obj(name, parent, "UILabel").GetComponent<UILabel>();
		}

		// A button with its text; a click runs the handler on the target, as the Inspector wires it.
		static GameObject StoreButton(GameObject parent, string name, string text, MonoBehaviour target, string handler) {
			GameObject b = Obj(name, parent, "UIButton", "UILabel");
			b.GetComponent<UILabel>().text = text;
			if (target != null) b.GetComponent<UIButton>().onClick.Add(new EventDelegate(target, handler));
			return b;
		}
	}
}
