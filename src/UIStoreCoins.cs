/*
 * Runs the store screen's purchase flow. OnBuy finds the requested ID in the "Store" resource:
 * Convert entries spend gems for coins locally, and other entries start a billing purchase, with a
 * blocker UI shown for gem and item purchases. Billing events, subscribed while the component is
 * enabled, carry it on: a completed purchase keeps its receipt and starts VerifyPurchase, which
 * waits for server validation before crediting coins, gems or the doubler item. Credits are
 * applied by iTween value tweens whose per-frame callbacks write the running total into user data.
 * The gem tween's completion then logs a transaction record built from fields set during
 * verification.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace LORVINEX
{

	public class UIStoreCoins : UITabbed
	{
		public UIWidget coinsDisplay;
		public InfoClip coinsCountUp;
		public float coinsCountUpTime = 0.5f;
		public UIWidget groupCoinDoublerSell;
		public UIWidget groupCoinDoublerBought;
		/// <summary>
		/// Counts tween callbacks that changed the value; the count-up sound plays on every third
		/// one, and coin and gem tweens share it.
		/// </summary>
		int coinTweenCounter;
		/// <summary>
		/// Set by VerifyPurchase for a gem purchase, then read and cleared by TweenGemsComplete.
		/// </summary>
		string gemsIAPID = string.Empty;
		/// <summary>
		/// Last integer total written by a tween, used to skip callbacks whose integer part has not
		/// moved; each tween resets it to its start value.
		/// </summary>
		int coinPrev;

		/// <summary>
		/// Nonzero only between crediting a verified gem purchase and the end of its tween.
		/// </summary>
		int gemsBought;
		/// <summary>
		/// Receipt of the latest completed purchase, sent for verification and later attached to
		/// the gem transaction record.
		/// </summary>
		string receipt = string.Empty;
		string localizedCurrency = string.Empty;
		string transactionCurrency = string.Empty;
		double transactionPrice;
		/// <summary>
		/// Set by OnRestore and cleared when the restore finishes; while it is set, verified
		/// purchases are still credited but not reported as revenue.
		/// </summary>
		bool restoreInProgress;

		/// <summary>
		/// Subscriptions here are matched one for one in OnDisable, so a disabled store ignores
		/// billing events.
		/// </summary>
		void OnEnable() {
			Unibiller.onPurchaseCancelled += OnPurchaseCancelled;
			Unibiller.onPurchaseCompleteEvent += OnPurchaseComplete;
			Unibiller.onPurchaseFailed += OnPurchaseFailed;
			Unibiller.onTransactionsRestored += OnTransactionsRestored;

			if (GameMgr.GetUDM().GetInt("HasVisitedStore", 0) == 0) {
				int r = GameMgr.GetUDM().GetInt("PlayCountRun", 0);
				int p = GameMgr.GetUDM().GetInt("PlayCountRobot", 0) - GameMgr.GetUDM().GetInt("RobotPlayerWin", 0);
				int e = GameMgr.GetUDM().GetInt("PlayerLevel", 0);

				float playingTime = 0.0f;
				if (GameMgr.Instance.GetGameStateMgr() != null)
					playingTime = GameMgr.Instance.GetGameStateMgr().GetTotalPlayingTime();
			}
			UpdateCoinDoublerDisplay();
		}

		void OnDisable() {
			Unibiller.onPurchaseCancelled -= OnPurchaseCancelled;
			Unibiller.onPurchaseCompleteEvent -= OnPurchaseComplete;
			Unibiller.onPurchaseFailed -= OnPurchaseFailed;
			Unibiller.onTransactionsRestored -= OnTransactionsRestored;
		}

		/// <summary>
		/// Shows exactly one of the sell and bought groups, depending on whether the doubler is
		/// owned; if the inventory manager is missing, nothing changes.
		/// </summary>
		void UpdateCoinDoublerDisplay() {
			InventoryMgr im = GameMgr.Instance.GetInventoryMgr();
			if(im != null) {
				bool hasItem = im.HaveCoinDoubler(); 

				if(groupCoinDoublerSell != null)
					NGUITools.SetActive(groupCoinDoublerSell.gameObject, !hasItem);
				if(groupCoinDoublerBought != null)
					NGUITools.SetActive(groupCoinDoublerBought.gameObject, hasItem);
			}
		}

		public void OnRestore() {
			restoreInProgress = true;
			Unibiller.restoreTransactions();
		}

		/// <summary>
		/// Matches the ID with a linear search through the store infos; a missing resource or an
		/// unknown ID returns before any analytics or purchase.
		/// </summary>
		public void OnBuy(string iapID) {
			Util.Log("Initiate Purchase");
			ResourcesStore store = Resources.Load<ResourcesStore>("Store");
			if(store == null)
				return;
			ResourcesStore.Info info = null;
			foreach(ResourcesStore.Info i in store.infos) {
				if(Util.StringCompare(i.idIAP, iapID) == 0) {
					info = i;
					break;
				}
			}
			if(info == null)
				return;

			Analytics.AddUserProperty("StoreLastViewed", info.idIAP);
			Analytics.UpdateUserProperties();

			// Only gem and item purchases block input; coin purchases and conversions do not.
			// Cancel, failure, restore end, failed verification, doubler crediting and the end of
			// the gem tween each hide the blocker.
			if(info.type == ResourcesStore.Type.IAP_Gems || info.type == ResourcesStore.Type.IAP_Item) {
				Util.Log("Gems or doubler request purchase -- blocking input");
				GameMgr.Instance.GetUIMgr().ShowUI("UIStoreBlocker");
			}

			if(info.type == ResourcesStore.Type.Convert)
				ConvertGems(info.numGems, info.numCoins, info.idIAP);
			else {
				// Non-conversion IDs must be known both to the Store resource and to the billing
				// library.
				PurchasableItem purchasableItem = Unibiller.GetPurchasableItemById(iapID);
				if(purchasableItem == null)
					return;

				Unibiller.initiatePurchase(purchasableItem);
			}
		}

		/// <summary>
		/// Credits nothing unless UseGems succeeds. Example: converting for 1000 coins with a
		/// balance of 300 tweens TotalCoins from 300 to 1300.
		/// </summary>
		void ConvertGems(int gems, int coins, string id) {
			if(GameMgr.GetUDM().UseGems(gems, id, "convert")) {
				int start = GameMgr.GetUDM().GetInt("TotalCoins", 0);
				int end = start + coins;
				TweenCoins(start, end, coinsCountUpTime);

				if(GetNotifyMgr() != null)
					GetNotifyMgr().PostNotify(NotifyType.StoreBuySuccess, this);

				Analytics.Purchase(id, "gems", gems, 1);
			}
		}

		void OnPurchaseCancelled(PurchasableItem item) {
			Util.Log("OnPurchaseCancelled");

			Analytics.EventDataBegin();
			Analytics.EventSetName("store.purchase.cancel");
			Analytics.EventAddData("item", item.name);
			Analytics.EventDataEnd();

			GameMgr.GetUDM().SetString("LastCancelledItem", item.Id);

			GameMgr.Instance.GetUIMgr().HideUI("UIStoreBlocker");
		}

		/// <summary>
		/// The receipt goes into a field before the coroutine starts, because VerifyPurchase reads
		/// it from there.
		/// </summary>
		void OnPurchaseComplete(PurchaseEvent e) {
			if(e == null) {
				Util.LogWarning("OnPurchaseComplete event is null");
				return;
			}
			PurchasableItem item = e.PurchasedItem;

			if(item == null) {
				Util.LogWarning("OnPurchaseComplete item is null");
				return;
			}

			receipt = e.Receipt;
			Util.LogDebug("OnPurchaseComplete");

			StartCoroutine(VerifyPurchase(item));
		}

		IEnumerator VerifyPurchase(PurchasableItem item) {
			bool validTransaction = false;

			ResourcesStore dataIAP = Resources.Load<ResourcesStore>("Store");
			UserDataMgr udm = GetUserDataMgr();
			if(dataIAP == null || udm == null)
				yield break;

			if(!string.IsNullOrEmpty(receipt)) {
				AltitudePlatformMgr apm = AltitudePlatformMgr.Instance;

				// A true result means the request was sent; the loop then polls once a second
				// until no requests are pending before it reads the result.
				if(apm.apiVerifyReceipt(receipt)) {
					while(apm.hasPendingRequests()) {
						yield return new WaitForSeconds(1.0f);
					}

					validTransaction = apm.IAPTransactionWasValid();

				}
			}

			// With no receipt or a failed check, nothing is credited and no analytics are sent.
			if(!validTransaction) {
				Util.LogWarning("Purchase receipt could not be verified");
				GameMgr.Instance.GetUIMgr().HideUI("UIStoreBlocker");
				yield break;
			}
			
			bool found = false;
			// Only the first info with a matching ID is used. Coin and gem types start a count-up
			// tween, and gem purchases also record the amount and ID for TweenGemsComplete.
			foreach(ResourcesStore.Info info in dataIAP.infos) {
				if(Util.StringCompare(info.idIAP, item.Id) == 0) {
					if(info.type == ResourcesStore.Type.IAP_Coins) {
						int start = udm.GetInt("TotalCoins", 0);
						int end = start + info.numCoins;
						TweenCoins(start, end, coinsCountUpTime);
						found = true;
					}
					else if(info.type == ResourcesStore.Type.IAP_Gems) {
						int start = udm.GetInt("TotalGems", 0);
						int end = start + info.numGems;
						TweenGems(start, end, coinsCountUpTime);
						found = true;
						gemsBought = info.numGems;
						gemsIAPID = info.idIAP;
					}

					// The doubler is matched by its exact ID, whatever its type, and goes to the
					// inventory rather than a balance.
					if(info.idIAP == "com.altitude.lorvinex.coindoubler") {
						GameMgr.Instance.GetInventoryMgr().AddItem(info.idIAP);
						UpdateCoinDoublerDisplay();
						GameMgr.Instance.GetUIMgr().HideUI("UIStoreBlocker");
					}
					break;
				}
			}

			// Success notifications go out only when coins or gems were credited.
			if(found  && GetNotifyMgr() != null) {
				GetNotifyMgr().PostNotify(NotifyType.PurchaseSuccess, this);
				GetNotifyMgr().PostNotify(NotifyType.StoreBuySuccess, this);
			}

			// Revenue analytics are skipped during a restore, so restored purchases are not
			// counted as new spending.
			if(!restoreInProgress && (validTransaction)) {
				string currency = item.isoCurrencySymbol;
				double price = Convert.ToDouble(item.priceInLocalCurrency);
				localizedCurrency = item.localizedPriceString;
				Util.Log("currency = " + currency + ", price = " + price);
				Util.Log("localized = " + item.localizedPriceString);

				transactionCurrency = currency;
				transactionPrice = price;

				Analytics.InAppPurchase(1, item.Id, price, currency);
				Analytics.EventDataBegin();
				if(item.Id == "com.altitude.lorvinex.coindoubler")
					Analytics.EventSetName("store.purchase.coindoubler");
				else
					Analytics.EventSetName("success.purchase");
				Analytics.EventAddData("item", item.Id);
				Analytics.EventAddData("level", udm.GetPlayerLevel().ToString());
				Analytics.EventAddData("coin_balance", udm.GetInt("TotalCoins", 0).ToString());
				Analytics.EventAddData("gem_balance", udm.GetInt("TotalGems", 0).ToString());
				Analytics.EventDataEnd();


				//Check if its the first purchase
				if (!udm.HasKey("FirstPurchaseItem") && GetGameStateMgr ()!= null) {
					float playingTime = GetGameStateMgr ().GetTotalPlayingTime ();

					udm.SetString ("FirstPurchaseItem", item.Id);
					udm.SetFloat ("FirstPurchaseItem", playingTime);
				}

			}

		}

		void OnPurchaseFailed(PurchasableItem item) {
			Util.Log("OnPurchaseFailed");
			if(GetNotifyMgr() != null)
				GetNotifyMgr().PostNotify(NotifyType.PurchaseFail, this);

			Analytics.EventDataBegin();
			Analytics.EventSetName("store.purchase.fail");
			Analytics.EventAddData("item", item.name);
			Analytics.EventDataEnd();

			GameMgr.Instance.GetUIMgr().HideUI("UIStoreBlocker");
			ShowDialog(Util.GetLoc("UICharacter/TransactionFailed", "Transaction Failed"), Util.GetLoc("UICharacter/Transaction_Desc", "Please check your Internet connection."));
		}

		/// <summary>
		/// Clears the restore flag and the blocker whether or not the restore succeeded.
		/// </summary>
		void OnTransactionsRestored(bool success) {
			restoreInProgress = false;
			GameMgr.Instance.GetUIMgr().HideUI("UIStoreBlocker");
		}

		/// <summary>
		/// iTween ValueTo animates a float from start to end over the given time with cubic
		/// ease-out, and each frame calls TweenCoinsCB by name on this GameObject. Example: 300 to
		/// 1300 over 0.5 seconds.
		/// </summary>
		void TweenCoins(int start, int end, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("from", (float)start);
			ht.Add("to", (float)end);
			ht.Add("time", time);
			ht.Add("onupdate", "TweenCoinsCB");
			ht.Add("easetype", iTween.EaseType.easeOutCubic);
			iTween.ValueTo(gameObject, ht);

			coinPrev = start;
		}

		/// <summary>
		/// Writes the truncated value straight into TotalCoins, so the stored balance climbs in
		/// steps and reaches the end value as the tween finishes. The sound plays on changed
		/// callbacks 1, 4, 7 and so on, because the counter goes 0, 1, 2, 3 and then resets to 0.
		/// </summary>
		public void TweenCoinsCB(float val) {
			if(coinPrev == (int)val)
				return;
			coinPrev = (int)val;
			GameMgr.GetUDM().SetInt("TotalCoins", (int)val);

			if(coinTweenCounter % 3 == 0) {
				if(GetAudioMgr() != null)
					GetAudioMgr().PlaySFX(coinsCountUp);

				coinTweenCounter = 0;
			}
			coinTweenCounter++;
		}

		/// <summary>
		/// Same as TweenCoins, but it writes TotalGems and also calls TweenGemsComplete once the
		/// tween ends.
		/// </summary>
		void TweenGems(int start, int end, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("from", (float)start);
			ht.Add("to", (float)end);
			ht.Add("time", time);
			ht.Add("onupdate", "TweenGemsCB");
			ht.Add("oncomplete", "TweenGemsComplete");
			ht.Add("easetype", iTween.EaseType.easeOutCubic);
			iTween.ValueTo(gameObject, ht);

			coinPrev = start;
		}

		public void TweenGemsCB(float val) {
			if(coinPrev == (int)val)
				return;
			coinPrev = (int)val;
			GameMgr.GetUDM().SetInt("TotalGems", (int)val);

			if(coinTweenCounter % 3 == 0) {
				if(GetAudioMgr() != null)
					GetAudioMgr().PlaySFX(coinsCountUp);

				coinTweenCounter = 0;
			}
			coinTweenCounter++;
		}

		/// <summary>
		/// Runs only when a verified gem purchase is pending. It copies the shared
		/// Transactions.extras, adds the receipt and logs an entry whose balance is the gem total
		/// after the tween.
		/// </summary>
		public void TweenGemsComplete() {
			if(gemsBought <= 0)
				return;
			if(string.IsNullOrEmpty(gemsIAPID))
				return;

			Dictionary<string, object> originalExtra = Transactions.extras;
			Dictionary<string, object> extra = new Dictionary<string, object>(originalExtra);
			extra.Add("Receipt", receipt);

			// The price is formatted with two decimals, for example 4.99.
			Transactions.Add(new Transactions.Entry { eventCode = "iap", description = gemsIAPID, delta = gemsBought, balance= GameMgr.GetUDM().GetInt("TotalGems", 0), itemCode = "gem", realMoney = localizedCurrency, extras = ALTMiniJSON.Json.Serialize(extra),realMoneyCurrency = transactionCurrency, realMoneyAmount = transactionPrice.ToString("F2")});
			// Clearing these keeps a later gem tween from logging the same purchase again.
			gemsBought = 0;
			gemsIAPID = string.Empty;

			GameMgr.Instance.GetUIMgr().HideUI("UIStoreBlocker");
		}

		void ShowDialog(string title, string body) {
			GameMgr.Instance.GetUIMgr().ShowOKDialog(title, body, null);
		}

	}
}
