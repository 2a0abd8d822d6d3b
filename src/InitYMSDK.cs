/*
 * Starts the analytics session with an app key and channel when this component's Start runs.
 */
using Umeng;
using UnityEngine;

public class InitYMSDK : MonoBehaviour
{

    public static InitYMSDK _instance;

    // Use this for initialization
    void Start()
    {
        Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "App Store");
    }

}
