namespace Host {
	// J26, J27: the service objects of _Main: the Swrve message listener and the Google Analytics plugin's object.
	public static partial class Scenes {
		static void BuildServices() {
			Obj("SwrveListener", null, "SwrveListener");
			Obj("GAv3", null, "GoogleAnalyticsV3");
		}
	}
}
