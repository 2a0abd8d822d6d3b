// Stand-in for the video-ad SDK, which cannot be had here: no ad network is asked; each video is
// printed as shown, and a rewarded one is reported as watched to the end.
using System;

public static class VideoAd
{
    public static void Show()
    {
        Console.WriteLine("VideoAd: plain video shown");
    }

    public static void ShowRewarded(Action onWatched)
    {
        Console.WriteLine("VideoAd: rewarded video shown, watched to the end");
        onWatched();
    }
}
