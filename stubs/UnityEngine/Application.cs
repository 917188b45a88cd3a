// Stand-in for UnityEngine.Application (the engine cannot be had here): OpenURL prints a line and is
// recorded in EngineHost.OpenedUrls; targetFrameRate is kept.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
            EngineHost.OpenedUrls.Add(url);
        }
    }
}
