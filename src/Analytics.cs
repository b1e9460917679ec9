/*
 * Wraps Swrve analytics in a static single-event builder plus a queue of user properties. Callers
 * open an event with EventDataBegin, set its name and key/value data, and EventDataEnd sends it as
 * a named event; calls out of that order only log a warning. User properties collect until
 * UpdateUserProperties sends them in one update. Purchases go straight to the SDK, and in-app
 * purchases are also reported to AppsFlyer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



namespace LORVINEX
{
	public static class Analytics
	{
		static string eventName;
		static Dictionary<string, string> userPropertyPayload = new Dictionary<string, string>();
		static Dictionary<string, string> payload = new Dictionary<string, string>();
		private enum EventState
		{
			None = 0, 
			Began, 
			Ended,
		}

		/// <summary>
		/// None before the first event, Began while data is being collected, Ended after a send.
		/// </summary>
		static EventState eventState = EventState.None;

		public static void AddUserProperty(string key, string data = "")
		{
			// The first value for a key wins until the queue is flushed; later adds of that key
			// are dropped.
			if (userPropertyPayload.ContainsKey(key)) {
				return;
			}

			userPropertyPayload.Add(key, data);       
		}

		public static void UpdateUserProperties()
		{
			if (userPropertyPayload.Count == 0) {
				return;
			}

            try
            {
                // Any exception from the SDK is swallowed, and the queue is cleared either way, so
                // the properties are not retried.
                SwrveComponent.Instance.SDK.UserUpdate(userPropertyPayload);
            }
            catch (Exception)
            {
            }

            userPropertyPayload.Clear();
        }

        /// <summary>
        /// Reads only properties still queued, so after UpdateUserProperties every key returns an
        /// empty string.
        /// </summary>
        public static string GetUserProperty(string key)
        {
            if (!userPropertyPayload.ContainsKey(key))
            {
                return string.Empty;
            }

            return userPropertyPayload[key];       
        }

        public static void EventDataBegin()
        {
            switch (eventState)
            {
                case EventState.Began:
                    // A second begin keeps the name and data already collected instead of
                    // resetting them.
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

        public static void EventDataEnd() 
        {
            switch (eventState) {
                case EventState.None:
                case EventState.Ended:
                    {
                        Debug.LogWarning("EventDataEnd called without calling EventDataBegin");
                        break;
                    }
                default:
                    {
                        if (SwrveComponent.Instance != null && SwrveComponent.Instance.SDK != null)
                        {
                            SwrveComponent.Instance.SDK.NamedEvent(eventName, payload);
                        }
                        // The state becomes Ended even when the SDK is absent and nothing was
                        // sent, so that event is dropped.
                        eventState = EventState.Ended;
                        break;
                    }
            }
        }

        public static void EventSetName(string theEventName)
        {
            if (eventState != EventState.Began)
            {
                Debug.LogWarning("EventSetName called without calling begin");
                return;
            }

            eventName = theEventName;
        }

        public static void EventAddData(string key, string val)
        {
            if (eventState != EventState.Began)
            {
                Debug.LogWarning("EventAddData called without calling begin");
                return;
            }

            // Repeated keys overwrite, so the last value given for a key is the one sent.
            if (payload.ContainsKey(key))
            {
                payload[key] = val;
            }
            else
            {
                payload.Add(key, val);
            }
        }

        public static void Purchase(string key, string currency, int cost, int quantity)
        {
            SwrveComponent.Instance.SDK.Purchase(key, currency, cost, quantity);
        }

        public static void InAppPurchase(int quantity, string productId, double productPrice, string currency)
        {
			SwrveComponent.Instance.SDK.Iap(quantity, productId, productPrice, currency);
            AppsFlyer.setCurrencyCode(currency);
            // The price reaches AppsFlyer as a string from ToString(), which formats by the
            // current culture.
            AppsFlyer.trackEvent("purchase", productPrice.ToString());            
        }
    }
}
