// Stand-in for the Umeng analytics SDK, which cannot be had here: each call is printed instead of
// being sent.
using System;

namespace Umeng
{
    public class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Console.WriteLine("Umeng: start, app key " + appKey + ", channel " + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            Console.WriteLine("Umeng: log " + (value ? "on" : "off"));
        }
    }

    public class GA : Analytics
    {
        public static void StartLevel(string level)
        {
            Console.WriteLine("Umeng: start level " + level);
        }

        public static void FinishLevel(string level)
        {
            Console.WriteLine("Umeng: finish level " + level);
        }
    }
}
