// Stand-in for the video-ad service: shows no video, says it was shown and reports it watched to the end.
using System;

public static class VideoAd
{
    public static void Show(Action watched)
    {
        Console.WriteLine("video ad shown and watched");
        watched();
    }
}
