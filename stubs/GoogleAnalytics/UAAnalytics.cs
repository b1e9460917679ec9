// Stand-in for UA.Analytics (the purchase-tracking analytics singleton that src/GA/Analytics.cs calls):
// each call is written to the log.
using UnityEngine;

namespace UA {
	public class Analytics {
		static readonly Analytics instance = new Analytics();
		public static Analytics Instance { get { return instance; } }

		public void TrackPurchase(string productId, string currency, int price, int quantity) {
			Debug.Log("UA.Analytics: purchase " + productId + " " + price + " " + currency + " x" + quantity);
		}
	}
}
