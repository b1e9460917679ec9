using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

namespace LORVINEX.Tests {
	// J12 and J13: the character store and the coin store, opened as a scene button opens them.
	public class StoreTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		// The user data the game saved: int values by key.
		void SaveInts(params (string key, int value)[] values) {
			using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(data, "userdata.dat")))) {
				w.Write(values.Length);
				foreach (var v in values) { w.Write(v.key); w.Write((byte)0); w.Write(v.value); }
			}
		}

		[Fact]
		public void AHeroBoughtWithCoinsIsOwnedAndSelectedAfterARestartWhileLockedAndUnaffordableItemsAreNotBought() {
			SaveInts(("PlayerLevel", 2), ("TotalCoins", 6000), ("TotalGems", 10));

			string[] buy = HostRun.Lines(data, "wait 4", "click UIStoreChar.Show", "wait 1",
				"click bluespade", "click UI Root/UIStoreChar/HeroesGroup/BuyUnlock",
				"click yellowdiamond", "click UI Root/UIStoreChar/HeroesGroup/BuyUnlock",
				"click SkinsTab", "click UI Root/UIStoreChar/SkinsGroup/BuyUnlock", "state");
			string[] after = HostRun.Lines(data, "wait 4", "labels UI Root/UIMainMenu/Coins", "click UIStoreChar.Show", "wait 1",
				"click bluespade", "labels UI Root/UIStoreChar/HeroesGroup/SelectedIndicator",
				"click SkinsTab", "labels UI Root/UIStoreChar/SkinsGroup/BuyUnlock");

			// Yellow Diamond is above level 2: no buy button. The skin's 20 gems are more than 10: the coin store opens.
			Assert.Single(buy, "? click UI Root/UIStoreChar/HeroesGroup/BuyUnlock");
			Assert.Contains(buy, l => l.StartsWith("state ") && l.Contains("UIStoreCoins"));
			Assert.Contains("1000(c)", after);
			Assert.Contains("Selected", after);
			Assert.Contains("20(g)", after);
		}

		[Fact]
		public void ARefusedPurchaseGrantsNothingAndConvertTradesGemsForCoinsWhileTheyLast() {
			SaveInts(("TotalGems", 15));

			string[] lines = HostRun.Lines(data, "wait 4", "click UIStoreCoins.Show", "wait 1",
				"click gems50", "wait 1", "state", "labels UI Root/UIDialog", "click UI Root/UIDialog/OK",
				"click convert1000", "wait 2", "labels UI Root/UIStoreCoins/Gems",
				"click convert1000", "wait 2", "labels UI Root/UIStoreCoins/Coins");

			Assert.Contains(lines, l => l.StartsWith("state ") && l.EndsWith("UIStoreCoins UIDialog"));
			Assert.Contains("Transaction Failed", lines);
			Assert.Contains("5(g)", lines);
			Assert.Contains("1000(c)", lines);
			// With 5 gems left the trade's button is disabled: the second click asks for nothing.
			Assert.Equal(2, Array.FindAll(lines, l => l == "Initiate Purchase").Length);
		}
	}

	// J13: a purchase that the billing service completes (the test's own call) is granted only on a receipt the
	// platform server accepts; here none answers.
	[Collection("Core engine")]
	public class StoreReceiptTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();

		public void Dispose() {
			Engine.Reset();
			Directory.Delete(data, true);
		}

		[Fact]
		public void ACompletedPurchaseWhoseReceiptIsNotVerifiedGrantsNothing() {
			InProcess.BootMain();
			GameMgr.Instance.GetUIMgr().ShowUI("UIStoreCoins");
			InProcess.Seconds(1);

			foreach (string id in new[] { "com.altitude.lorvinex.gems50", "com.altitude.lorvinex.coindoubler" })
				Unibiller.TestCompletePurchase(Unibiller.GetPurchasableItemById(id), "receipt");
			for (int i = 0; i < 200 && AltitudePlatformMgr.Instance.hasPendingRequests(); i++) {
				Thread.Sleep(50);
				InProcess.Frames(1);
			}
			InProcess.Seconds(3);

			Assert.Equal(0, GameMgr.GetUDM().GetInt("TotalGems"));
			Assert.False(GameMgr.Instance.GetInventoryMgr().HaveCoinDoubler());
		}
	}

	// J12: the store's rules in-process: the tutorial's notice with a focus group that no tab holds; the unlocked
	// defaults, granted when the inventory loads first (here after the save data's reset), of two heroes one selected.
	[Collection("Core engine")]
	public class StoreRuleTests : IDisposable {
		readonly string data = HostRun.UseNewDataDir();

		public void Dispose() {
			Engine.Reset();
			Directory.Delete(data, true);
		}

		[Fact]
		public void ATutorialFocusGroupInNoTabLeavesTheShownTab() {
			InProcess.BootMain();
			UIMgr ui = GameMgr.Instance.GetUIMgr();
			ui.ShowUI("UIStoreChar");
			InProcess.Seconds(1);
			UIStoreChar store = (UIStoreChar)ui.GetUIBase("UIStoreChar");
			store.storeItemTutorialFocus = GameObject.Find("UI Root/UIStoreChar/HeroesGroup/bluespade").GetComponent<UICharStoreItem>();
			store.tutorialGroupFocus = new GameObject("OtherGroup").AddComponent<UIWidget>();

			GameMgr.Instance.GetNotifyMgr().PostNotify(NotifyType.TutorialStoreOpen, null);
			InProcess.Frames(1);

			Assert.NotNull(GameObject.Find("UI Root/UIStoreChar/HeroesGroup"));
		}

		[Fact]
		public void OfTwoUnlockedDefaultHeroesOneIsSelected() {
			InProcess.BootMain();
			Resources.Load<ResourcesStore>("Store").infos.Find(i => i.idIAP == "com.altitude.lorvinex.bluespade").isUnlocked = true;
			GameMgr.GetUDM().ResetSaveData();

			var heroes = GameMgr.Instance.GetInventoryMgr().GetInventoryList(ResourcesStore.Type.IAP_Char);
			Assert.Equal(2, heroes.Count);
			Assert.Single(heroes, h => h.IsCurrentlySelected());
		}
	}
}
