using System;
using UnityEngine;

/// <summary>
/// Configuration settings for connecting to Altitude.
/// </summary>
public class AltitudePlatformConfig : ScriptableObject
{
    // Keep track of the singleton instance.
    private static AltitudePlatformConfig instance = null;

    /// <summary>
    /// Get the singleton instance for this scriptable object.
    /// </summary>
    public static AltitudePlatformConfig Instance
    {
        get
        {
            if (null == instance)
            {
                instance = Resources.Load<AltitudePlatformConfig>("AltitudePlatformConfig");
            }
            return instance;
        }
    }

    /// <summary>
    /// The server to use: Staging or Production. 
    /// </summary>
    public Server server;

    /// <summary>
    /// The amount of time in seconds to wait before giving up on a network connection.
    /// </summary>
    public float timeoutInSeconds;

    /// <summary>
    /// Server settings for connecting to a Staging environment.
    /// </summary>
    public Details stagingDetails;

    /// <summary>
    /// Server settings for connecting to a Production environment.
    /// </summary>
    public Details productionDetails;

    [Serializable]
    public class Details
    {
        public string altitudeURL;
        public string username;
        public string password;
        public string clientID;
        public string clientSecret;
    }

    /// <summary>
    /// The active server details, based on the value of the server field.
    /// </summary>
    public Details ActiveDetails
    {
        get { return server == Server.Staging ? stagingDetails : productionDetails; }
    }

    /// <summary>
    /// The Altitude URL for the current server.
    /// </summary>
    public string AltitudeURL
    {
        get { return ActiveDetails.altitudeURL; }
    }

    /// <summary>
    /// The username for authenticating with the Altitude server.
    /// </summary>
    public string Username
    {
        get { return ActiveDetails.username; }
    }

    /// <summary>
    /// The password for authenticating with the Altitude server.
    /// </summary>
    public string Password
    {
        get { return ActiveDetails.password; }
    }

    /// <summary>
    /// The client ID for authenticating with the Altitude server.
    /// </summary>
    public string ClientID
    {
        get { return ActiveDetails.clientID; }
    }

    /// <summary>
    /// The client secret for authenticating with the Altitude server.
    /// </summary>
    public string ClientSecret
    {
        get { return ActiveDetails.clientSecret; }
    }

    /// <summary>
    /// An enumeration of the two Altitude servers that the client can communicate with.
    /// </summary>
    public enum Server
    {
        Staging,
        Production
    }

    /// <summary>
    /// Configuration that is specific to the Facebook Android and iOS SDKs.
    /// </summary>
    public FBClientConfig fbClientDetails;

    [Serializable]
    public class FBClientConfig
    {
        public string redirectURLAndroid;
        public string redirectURLiOS;
        public string shareText;

        public string GetRedirectURL()
        {
#if UNITY_IOS
			return redirectURLiOS;
#else
            return redirectURLAndroid;
#endif
        }
    }
}
