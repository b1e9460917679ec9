/*
 * Handles Swrve push notifications, whether they arrive while the app runs or open it, by sending
 * both through one payload handler that may open a link. An "external_link" key takes precedence
 * over "store_page", and a payload with neither key does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using LORVINEX;


public class ALTPushEvent : Swrve.ISwrvePushNotificationListener
{
    public ALTPushEvent()
    {
    }

    public void OnNotificationReceived(Dictionary<string, object> notificationJson)
    {
        Util.Log("Push notif tapped while app is open!");
        HandlePayload(notificationJson);
    }

    public void OnOpenedFromPushNotification(Dictionary<string, object> notificationJson)
    {
        Util.Log("Push notif tapped while app was closed!");
        HandlePayload(notificationJson);
    }

    void HandlePayload(Dictionary<string, object> notificationJson)
    {
        if (notificationJson.ContainsKey("external_link")) {
            // A value that is not a string becomes null here, and OpenURL then only logs and
            // returns without opening anything.
            string link = notificationJson["external_link"] as string;
            OpenURL(link);
        }
        else if (notificationJson.ContainsKey("store_page")) {
            string bundleId = "com.example.lorvinex";
            // The bundle id from the PlayerSettings asset replaces the default whenever that asset
            // loads.
            DataPlayerSettings playerSettings = Resources.Load<DataPlayerSettings>("PlayerSettings");
            if (playerSettings != null) {
                bundleId = playerSettings.GetBundleIdentifier();
            }
            OpenURL("market://details?id=" + bundleId);
        }
    }

    void OpenURL(string url)
    {
        Util.Log("opening external link: " + url);
        if (string.IsNullOrEmpty(url)) {
            return;
        }
        Application.OpenURL(url);
    }
}
