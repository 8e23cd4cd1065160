// Stand-in for Unity's SceneManager: loads scenes from the build list that the host registers.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestScene(sceneBuildIndex);
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.ActiveScene };
    }
}
