using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// The app's player settings, loaded from Resources "PlayerSettings".
	/// </summary>
	public class DataPlayerSettings : ScriptableObject {
		public string bundleIdentifier;

		public string GetBundleIdentifier() {
			return bundleIdentifier;
		}
	}
}
