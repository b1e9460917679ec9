// Stand-in for Unibill (Outlinegames in-app billing). The catalogue is the game's Store data
// (Resources/Store.json, a serialised ResourcesStore: {"infos":[{"idIAP","productName",
// "productDescription","numCurrency",...}]}). Every purchase is refused (onPurchaseFailed) and a
// restore restores nothing; only a test's own call of Unibiller.TestCompletePurchase makes one succeed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Unibill {
	// src names this namespace in a using only; a namespace needs a type to be seen from another assembly.
	internal static class NamespaceMarker { }
}

public enum UnibillState {
	SUCCESS
}

public class PurchasableItem {
	public string Id { get; internal set; }
	public string name { get; internal set; }
	public string description { get; internal set; }
	public string localizedDescription { get { return description; } }
	public string localizedPriceString { get { return "$" + priceInLocalCurrency.ToString("0.00", CultureInfo.InvariantCulture); } }
	public string isoCurrencySymbol { get { return "USD"; } }
	public decimal priceInLocalCurrency { get; internal set; }
}

public class PurchaseEvent {
	public PurchasableItem PurchasedItem { get; internal set; }
	public string Receipt { get; internal set; }
}

public static class Unibiller {
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<bool> onTransactionsRestored;

	static List<PurchasableItem> items;

	public static void Initialise() {
		items = new List<PurchasableItem>();
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Store.json");
		if (File.Exists(path)) {
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path))) {
				foreach (JsonElement e in doc.RootElement.GetProperty("infos").EnumerateArray())
					items.Add(new PurchasableItem {
						Id = Text(e, "idIAP"), name = Text(e, "productName"), description = Text(e, "productDescription"),
						priceInLocalCurrency = e.TryGetProperty("numCurrency", out JsonElement p) ? p.GetDecimal() : 0m
					});
			}
		}
		Debug.Log("Unibill: ready with " + items.Count + " items");
		if (onBillerReady != null)
			onBillerReady(UnibillState.SUCCESS);
	}

	static string Text(JsonElement e, string key) {
		return e.TryGetProperty(key, out JsonElement v) ? v.GetString() : null;
	}

	public static PurchasableItem GetPurchasableItemById(string unibillPurchasableId) {
		return items == null ? null : items.Find(i => i.Id == unibillPurchasableId);
	}

	public static void initiatePurchase(PurchasableItem purchasable) {
		Debug.Log("Unibill: purchase of " + purchasable.Id + " refused");
		if (onPurchaseFailed != null)
			onPurchaseFailed(purchasable);
	}

	public static void restoreTransactions() {
		Debug.Log("Unibill: restore, nothing to restore");
		if (onTransactionsRestored != null)
			onTransactionsRestored(true);
	}

	// Test hook only: no game code calls it. A test calls it to have the store report a completed purchase.
	public static void TestCompletePurchase(PurchasableItem item, string receipt) {
		if (onPurchaseCompleteEvent != null)
			onPurchaseCompleteEvent(new PurchaseEvent { PurchasedItem = item, Receipt = receipt });
	}
}
