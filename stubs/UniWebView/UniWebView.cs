// Stand-in for UniWebView (onevcat), a device web view: it holds the url it is given and logs Load/Hide.
using UnityEngine;

public class UniWebView : MonoBehaviour {
	public string url;

	public void Load() {
		Debug.Log("UniWebView: load " + url);
	}

	public void Hide() {
		Debug.Log("UniWebView: hide");
	}
}
