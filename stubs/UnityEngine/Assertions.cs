// Stand-in for UnityEngine.Assertions (the engine cannot be had here): the game only imports the
// namespace and calls no assertion.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
