using UnityEngine;
using RRCore;

namespace LORVINEX {
public class UIRatingPrompt2 : UIBase
{
	/// <summary>
	/// Neither field here is read by OnRateBtn.
	/// </summary>
	public string URLiOS = "itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID";
    public string appID = "YOUR_APP_STORE_ID";

	/// <summary>
	/// Builds a store details address from the bundle identifier in the loaded player settings,
	/// falling back to the default identifier, then opens it, records the rating and hides the
	/// prompt.
	/// </summary>
	public void OnRateBtn()
	{
		string url = null;

		string bundleId = "com.example.lorvinex";
		DataPlayerSettings playerSettings = Resources.Load<DataPlayerSettings>("PlayerSettings");
		if (playerSettings != null) {
			bundleId = playerSettings.GetBundleIdentifier();
		}
		url = "market://details?id=" + bundleId;
		Util.Log ("Android " + url);

		Application.OpenURL (url);

        UserDataMgr.RateRated();

		Hide();
	}
} }
