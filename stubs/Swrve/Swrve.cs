// Stand-in for the Swrve Unity SDK (analytics and live tuning, old v3/v4 layout: SwrveComponent, SwrveSDK,
// SwrveConfig, SwrveLog in the global namespace). Events, user updates and purchases go to the log; the
// resources that the app configures on the service are served from Swrve/SwrveResources.json beside it
// (resource -> attribute -> value), any other resource is absent, so the game's own defaults apply; no
// message or push arrives unless a caller hands one to the listeners.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Swrve;
using Swrve.ResourceManager;

public class SwrveComponent : MonoBehaviour {
	static SwrveComponent instance;
	public static SwrveComponent Instance { get { return instance; } }

	public int GameId;
	/// <summary>
	/// ApiKey is never read here, while the real SDK needs it to reach the service.
	/// </summary>
	public string ApiKey;
	public SwrveConfig Config = new SwrveConfig();
	public SwrveSDK SDK = new SwrveSDK();

	void Awake() {
		if (!instance)
			instance = this;
	}

	void Start() {
		SDK.Initialised = true;
		SDK.ResourceManager.Load(Path.Combine(AppContext.BaseDirectory, "Swrve", "SwrveResources.json"));
		Debug.Log("Swrve: initialised game " + GameId + " user " + Config.UserId);
	}
}

public class SwrveConfig {
	public string AppStore;
	public bool PushNotificationEnabled;
	public string UserId;
}

public static class SwrveLog {
	public static bool Verbose;
}

public class SwrveSDK {
	public ISwrvePushNotificationListener PushNotificationListener;
	public Swrve.Messaging.ISwrveMessageListener GlobalMessageListener;
	public Swrve.Messaging.ISwrveCustomButtonListener GlobalCustomButtonListener;
	public SwrveResourceManager ResourceManager = new SwrveResourceManager();
	public bool Initialised { get; internal set; }

	public void NamedEvent(string name, Dictionary<string, string> payload) {
		Debug.Log("Swrve: event " + name + " " + Join(payload));
	}

	public void UserUpdate(Dictionary<string, string> attributes) {
		Debug.Log("Swrve: user update " + Join(attributes));
	}

	public void Purchase(string item, string currency, int cost, int quantity) {
		Debug.Log("Swrve: purchase " + item + " " + currency + " " + cost + " x" + quantity);
	}

	public void Iap(int quantity, string productId, double productPrice, string currency) {
		Debug.Log("Swrve: iap " + productId + " " + productPrice + " " + currency + " x" + quantity);
	}

	static string Join(Dictionary<string, string> d) {
		return d == null ? "{}" : "{" + string.Join(", ", d) + "}";
	}
}

namespace Swrve {
	public interface ISwrvePushNotificationListener {
		void OnNotificationReceived(Dictionary<string, object> notificationJson);
		void OnOpenedFromPushNotification(Dictionary<string, object> notificationJson);
	}
}

namespace Swrve.Messaging {
	public class SwrveMessageFormat {
	}

	public interface ISwrveMessageListener {
		void OnShow(SwrveMessageFormat format);
		void OnShowing(SwrveMessageFormat format);
		void OnDismiss(SwrveMessageFormat format);
	}

	public interface ISwrveCustomButtonListener {
		void OnAction(string customAction);
	}
}

namespace Swrve.ResourceManager {
	public class SwrveResource {
		public Dictionary<string, string> Attributes = new Dictionary<string, string>();
	}

	public class SwrveResourceManager {
		public Dictionary<string, SwrveResource> UserResources = new Dictionary<string, SwrveResource>();

		internal void Load(string path) {
			if (!File.Exists(path)) return;
			foreach (KeyValuePair<string, Dictionary<string, string>> r in JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path)))
				UserResources[r.Key] = new SwrveResource { Attributes = r.Value };
		}

		public SwrveResource GetResource(string resourceId) {
			SwrveResource r;
			return UserResources.TryGetValue(resourceId, out r) ? r : null;
		}

		public T GetResourceAttribute<T>(string resourceId, string attributeName, T defaultValue) {
			SwrveResource r = GetResource(resourceId);
			string v;
			if (r == null || !r.Attributes.TryGetValue(attributeName, out v))
				return defaultValue;
			return (T)System.Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
