// Stand-in for UnityEngine.Screen (the engine cannot be had here): a 1080 x 1920 portrait screen
// (settable, reset by EngineHost.Reset).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }
}
