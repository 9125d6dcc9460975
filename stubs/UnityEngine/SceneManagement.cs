// Stand-in for Unity's scene management (headless, nothing drawn): one scene, rebuilt by Engine.SceneBuilder
// at the end of the frame in which LoadScene is called.
using System;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingLoad = true;

        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(int sceneBuildIndex) { Unload(); return true; }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { Unload(); return new AsyncOperation(); }

        static void Unload() { foreach (var go in Engine.Roots()) Object.Destroy(go); }
    }
}
