/*
 * Collects key/value event data between EventDataBegin and EventDataEnd and sends it to Google
 * Analytics, and forwards purchases to UA.Analytics.Instance.TrackPurchase. The begin and end
 * calls form a small state machine over static fields; naming or adding data outside a begun event
 * only logs a warning.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LORVINEX.GA {
    public static class Analytics {

		enum EventState {
			None,
			Began,
			Ended
		}
		private static string eventName;
		private static Dictionary<string, string> userPropertyPayload = new Dictionary<string, string>();
		private static Dictionary<string, string> payload = new Dictionary<string, string>();
		private static EventState eventState = EventState.None;

        public static void EventSetName(string theEventName) {
            if (eventState != EventState.Began) {
                Debug.LogWarning("EventSetName called without calling begin");
                return;
            }

            eventName = theEventName;
        }
		
		public static void EventAddData(string key, string val) {
			if (eventState != EventState.Began) {
				Debug.LogWarning("EventAddData called without calling begin");
				return;
			}
			if (payload.ContainsKey(key)) {
				payload[key] = val;
			} else {
				payload.Add(key, val);
			}
		}
		
		/// <summary>
		/// Begin clears the earlier payload and sets the name to default_event; a second Begin
		/// before End is ignored with a warning.
		/// </summary>
		public static void EventDataBegin() {
			switch(eventState) {
			    case EventState.Began:
				    Debug.LogWarning("EventDataBegin called more than once without ending");
				    break;
			    case EventState.None:
			    case EventState.Ended:
				    eventState = EventState.Began;
                    eventName = "default_event";
				    payload.Clear();
				    break;
			}
		}
		
		public static void EventDataEnd() {
			switch(eventState) {
			    case EventState.None:
			    case EventState.Ended:
				    Debug.LogWarning("EventDataEnd called without calling EventDataBegin");
				    break;
			    default:
				    // Each pair becomes its own event: the event name, key, value and 0 go to
				    // LogEvent. The payload is kept until the next Begin.
				    foreach(KeyValuePair<string, string> kv in payload) {
					    GoogleAnalyticsV3.getInstance().LogEvent(eventName, kv.Key, kv.Value, 0);
				    }
				    eventState = EventState.Ended;
				    break;
			}
		}
		
		public static void InAppPurchase(int quantity, string productId, double productPrice, string currency) {
			
			// The price is cast to int, so 4.99 is sent as 4.
			UA.Analytics.Instance.TrackPurchase(productId, currency, (int)productPrice, quantity);
		}

        public static void Purchase(string key, string currency, int cost, int quantity) {
            // Coin purchases are sent with an empty currency.
            if (currency == "coin") {
                UA.Analytics.Instance.TrackPurchase(key, string.Empty, cost, quantity);
            } else {
                UA.Analytics.Instance.TrackPurchase(key, currency, cost, quantity);
            }
        }
	}

}
