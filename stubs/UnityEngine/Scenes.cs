// Plain stand-in of the Unity engine, so that the game runs here: scenes of the build settings and the application.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    // A load asked during a frame happens at its end; asked outside a frame, at once.
    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Rt.scenes.Count;

        public static Scene GetActiveScene() => new Scene { buildIndex = Rt.active, name = Rt.active >= 0 ? Rt.scenes[Rt.active].name : "" };

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Rt.scenes.Count)
                Debug.LogError("Scene with build index: " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
            else Rt.Load(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            int i = Rt.scenes.FindIndex(s => s.name == sceneName);
            if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            else Rt.Load(i);
        }
    }
}

namespace UnityEngine
{
    public static class Application
    {
        public static bool CanStreamedLevelBeLoaded(string levelName) => Rt.scenes.Exists(s => s.name == levelName);
        public static void Quit() => Rt.quit = true;
    }
}
