// Stand-in for UnityEngine.SceneManagement (the engine cannot be had here): the game only imports the
// namespace; there is one scene, built by the host.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
