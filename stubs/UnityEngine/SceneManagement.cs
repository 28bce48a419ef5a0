// A plain stand-in for the Unity engine's SceneManager: the host registers a builder for each scene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Destroys the current scene's objects, then builds and loads the scene of that index.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.LoadScene(sceneBuildIndex);
    }
}
