/*
 * Starts the analytics session with debug logging on when the object starts, and draws two
 * immediate-mode buttons that report the start and finish of a named level.
 */
using Umeng;
using UnityEngine;

public class Example : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Analytics.StartWithAppKeyAndChannelId("app key", "App Store");

        //打开debug开关
        Analytics.SetLogEnabled(true);
    }

    private void OnGUI()
    {
        // OnGUI runs for each GUI event, and a press returns true once per click.
        if (GUI.Button(new Rect(150, 100, 500, 100), "StartLevel"))
        {
            GA.StartLevel("your level name");
        }

        if (GUI.Button(new Rect(150, 300, 500, 100), "FinishLevel"))
        {
            GA.FinishLevel("your level name");
        }
    }
}
