// Stand-in for the Facebook SDK for Unity (static FB): a sign-in service where nobody is logged in
// and every login attempt fails.
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);

public class FBResult {
	public string Error;
}

public sealed class FB {
	public static string UserId { get { return string.Empty; } }
	public static bool IsLoggedIn { get { return false; } }

	public static void Login(string scope, FacebookDelegate callback = null) {
		Debug.Log("FB: login failed (" + scope + ")");
		if (callback != null)
			callback(new FBResult { Error = "Login failed" });
	}

	public static void Logout() {
		Debug.Log("FB: logout");
	}
}
