/*
 * On Start, configures the Swrve singleton from inspector fields: its game ID and API key come
 * from the Android production pair on every platform, the app store is set to google and push
 * notifications are off.
 */
using UnityEngine;

namespace LORVINEX {
public class GameConfig : MonoBehaviour {

    [Header("Swrve Android Settings")]
    public int androidProdGameID = 0;
    public string androidProdAPIKey = "YOUR_ANDROID_PROD_API_KEY";
    [Space(5)]

    public int androidSandboxGameID = 0;
    public string androidSandboxAPIKey = "YOUR_ANDROID_SANDBOX_API_KEY";


    [Header("Swrve iOS Settings")]
    public int iosProdGameID = 0;
    public string iosProdAPIKey = "YOUR_IOS_PROD_API_KEY";
    [Space(5)]

    public int iosSandboxGameID = 0;
    public string iosSandboxAPIKey = "YOUR_IOS_SANDBOX_API_KEY";

    //The value of these variable should only be read, never assigned
    private readonly int ANDROID_PROD_GAME_ID = 0;
    private readonly string ANDROID_PROD_API_KEY = "YOUR_ANDROID_PROD_API_KEY";

	void Start() {
		Debug.Log ("GameConfig::Start");
        SetupSwrve();
	}

    private void SetupSwrve()
    {
        SwrveComponent swrveComponent = SwrveComponent.Instance;

        if (swrveComponent != null)
        {
			// use PROD account by default
			swrveComponent.GameId = androidProdGameID;
			swrveComponent.ApiKey = androidProdAPIKey;
			swrveComponent.Config.AppStore = "google";
			swrveComponent.Config.PushNotificationEnabled = false;
        }

        if (swrveComponent != null)
        {
            // The device's unique identifier becomes the Swrve user ID; nothing is set when no
            // Swrve instance exists.
            swrveComponent.Config.UserId = SystemInfo.deviceUniqueIdentifier;
        }
    }
}

}
