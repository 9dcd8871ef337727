// Stands in for UnityEngine.SceneManagement: scenes are built by the builders registered with the host.
using StubEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Runtime.LoadScene(sceneName, mode == LoadSceneMode.Additive, null);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Runtime.LoadScene(sceneName, false, op);
            return op;
        }
    }
}
