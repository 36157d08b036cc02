// Stand-in for the AppsFlyer SDK: records its set-up to the log.
using UnityEngine;

/// <summary>
/// Each method only logs; the SDK calls native code instead.
/// </summary>
public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("AppsFlyer: key set");
    }

    public static void setIsDebug(bool shouldEnable)
    {
        Debug.Log($"AppsFlyer: debug {shouldEnable}");
    }

    public static void setAppID(string appleAppId)
    {
        Debug.Log($"AppsFlyer: app id {appleAppId}");
    }

    public static void init(string key, string callbackObject)
    {
        Debug.Log($"AppsFlyer: started, callbacks to {callbackObject}");
    }
}
