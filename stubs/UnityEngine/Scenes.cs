// Plain stand-in of the Unity engine, so that the game runs here: scenes of the build settings and the application.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    // A load asked during a frame happens at its end; asked outside a frame, at once.
    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => EngineRuntime.Scenes.Count;

        public static Scene GetActiveScene() => new Scene { buildIndex = EngineRuntime.ActiveSceneIndex };

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= EngineRuntime.Scenes.Count)
            {
                Debug.LogError("Scene with build index: " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
            }
            else
            {
                EngineRuntime.LoadScene(sceneBuildIndex);
            }
        }

        public static void LoadScene(string sceneName)
        {
            int index = EngineRuntime.Scenes.FindIndex(scene => scene.Name == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            }
            else
            {
                EngineRuntime.LoadScene(index);
            }
        }
    }
}

namespace UnityEngine
{
    public static class Application
    {
        public static bool CanStreamedLevelBeLoaded(string levelName) => EngineRuntime.Scenes.Exists(scene => scene.Name == levelName);

        public static void Quit() => EngineRuntime.QuitRequested = true;
    }
}
