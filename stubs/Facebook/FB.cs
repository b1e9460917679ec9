// Stand-in for the Facebook SDK for Unity (static FB): a sign-in service where nobody is logged in,
// every login attempt fails and every Graph API call is refused; as on a device, the answer comes later
// (next frame), not within the call.
using UnityEngine;

namespace Facebook {
	public enum HttpMethod { GET, POST, DELETE }
}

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

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, WWWForm formData = null) {
		Debug.Log("FB: " + method + " " + query + " refused: not logged in");
		if (callback != null) {
			Answer a = new GameObject("FB API").AddComponent<Answer>();
			a.callback = callback;
			a.error = "Not logged in";
		}
	}

	class Answer : MonoBehaviour {
		internal FacebookDelegate callback;
		internal string error = "Login failed";

		void Update() {
			Destroy(gameObject);
			callback(new FBResult { Error = error });
		}
	}
}
