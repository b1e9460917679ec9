/*
 * Lazily creates one shared object that reads string attributes of a single game config resource
 * through the Swrve SDK resource manager, and returns a default value when a lookup throws. The
 * first access to Instance stores the SDK's resource manager in a static field, and both getters
 * read through that field, so callers should go through Instance.
 */
using System;
using Swrve.ResourceManager;
using UnityEngine;

public class LiveOpsUtil
{
    /// <summary>
    /// Resource ID that both getters read; the key constants below name attributes inside it.
    /// </summary>
    public const string GameConfigID = "[LORVINEX].GameConfig";

    public const string ConfigVersion = "ConfigVersion";
    public const string MysteryBoxFrequency = "MysteryBoxFrequency";
    public const string levelUpCoeffA = "levelUpCoeffA";
    public const string levelUpCoeffB = "levelUpCoeffB";
    public const string levelUpCoeffC = "levelUpCoeffC";
    public const string XPperMeterRun = "XPperMeterRun";
    public const string GoldPerCoin = "GoldPerCoin";

    private static SwrveResourceManager resourceManager;
    
    private static LiveOpsUtil instance;
    
    
    public static LiveOpsUtil Instance { 
        get 
        { 
            if (instance == null) {
                instance = new LiveOpsUtil();
                // Runs only on the first access, so later accesses reuse the stored resource
                // manager.
                loadSwrveResources();
            }  return instance; 
        } 
    }
    
    private static void loadSwrveResources()
    {
        resourceManager = SwrveComponent.Instance.SDK.ResourceManager;
    }

    public string GetSwrveConfigVersion() {
        string retVal = "00";
        try {
            // "00" is both the preset value and the default passed in, so a missing attribute and
            // a thrown lookup both yield "00".
            retVal = resourceManager.GetResourceAttribute<string>(GameConfigID, ConfigVersion, "00");
        } catch(Exception) {
            Debug.LogError("unable to retrieve GameConfig version");
        }
        return retVal;
    }

    public string GetSwrveGameConfigAttribute(string attrib, string defValue) {
        string retVal = defValue;
        try {
            // When the lookup throws, the error is logged and defValue is returned instead.
            retVal = resourceManager.GetResourceAttribute<string>(GameConfigID, attrib, defValue);
        } catch(Exception) {
            Debug.LogError("unable to retrieve " + attrib + " : setting to " + defValue);
        }
        return retVal;
    }
    
}
