// Stand-in for UnityEngine.SceneManagement: the game runs in the one scene the host builds.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
