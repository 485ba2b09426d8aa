// Stand-in for UnityEngine.SceneManagement: scenes are loaded by build index at the end of the
// frame, from the builders the host registers.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadSceneAsync(int sceneBuildIndex) => Engine.pendingLoad = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
