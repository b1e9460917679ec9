// Stand-in for the Facebook SDK for Unity (static FB): a sign-in service where nobody is logged in
// and every login attempt fails; as on a device, the answer comes later (next frame), not within the call.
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
			new GameObject("FB login").AddComponent<Answer>().callback = callback;
	}

	public static void Logout() {
		Debug.Log("FB: logout");
	}

	class Answer : MonoBehaviour {
		internal FacebookDelegate callback;

		void Update() {
			Destroy(gameObject);
			callback(new FBResult { Error = "Login failed" });
		}
	}
}
