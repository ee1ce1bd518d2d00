// Stand-in for Unity's UnityEngine.SceneManagement: scenes are builders registered with EngineLoop.RegisterScene;
// LoadScene takes effect at the end of the frame. For Application (h1b): SceneManager.IsLoading backs isLoadingLevel,
// SceneManager.GetActiveScene().name backs loadedLevelName.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string sceneName;

        internal Scene(string name) { sceneName = name; }

        public string name { get { return sceneName; } }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static bool IsLoading { get { return EngineLoop.IsLoading; } }

        public static Scene GetActiveScene() { return EngineLoop.activeScene; }

        public static void LoadScene(string sceneName) { EngineLoop.RequestLoad(sceneName); }

        internal static void RaiseLoaded(Scene scene)
        {
            var handler = sceneLoaded;
            if (handler == null) return;
            try
            {
                handler(scene, LoadSceneMode.Single);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
