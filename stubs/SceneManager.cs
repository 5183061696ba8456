// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement): the scenes are the ones that
// the host registers with PlayerLoop, by build index.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => PlayerLoop.LoadAsync(sceneBuildIndex);
    }
}
