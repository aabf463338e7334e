// Stand-in for UnityEngine.SceneManagement (Unity engine): the active scene, and scene loads, which the
// frame loop carries out through the start's scene builder (Headless/Engine.cs).
using System;
using UnityEngine.Headless;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unity's Scene also has path, isLoaded, IsValid, GetRootGameObjects and an == operator. This
    /// one holds only a handle, a name and a build index.
    /// </summary>
    public struct Scene
    {
        readonly int m_handle;

        internal Scene(int handle, string name, int buildIndex)
        {
            m_handle = handle;
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }

        public int buildIndex { get; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static event Action<Scene, Scene> activeSceneChanged;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset()
        {
            activeSceneChanged = null;
            sceneLoaded = null;
        }

        public static Scene GetActiveScene()
        {
            return Engine.ActiveScene;
        }

        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(sceneName, null);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.SceneNames.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            LoadScene(Engine.SceneNames[sceneBuildIndex]);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(sceneName, op);
            return op;
        }

        internal static void RaiseLoaded(Scene previous, Scene loaded)
        {
            sceneLoaded?.Invoke(loaded, LoadSceneMode.Single);
            activeSceneChanged?.Invoke(previous, loaded);
        }
    }
}
