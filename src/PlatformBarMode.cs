/*
 * Two bar modes; Null, being first, is the enum's default zero value.
 */
namespace LORVINEX {
	public enum PlatformBarMode {
		Null,
		LoggedIn
	}
}
