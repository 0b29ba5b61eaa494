// Stand-in for UnityEngine.SceneManagement (Unity engine): scene loads. There are no scene files:
// loading a scene destroys every object not kept with DontDestroyOnLoad, makes the scene active and
// raises sceneLoaded, whose listeners (the game's own code) build what the scene holds.
using System;

namespace UnityEngine.SceneManagement
{
    /// <summary>A loaded scene.</summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single = 0
    }

    /// <summary>Loads scenes at the start of a following frame (Engine.RunFrames).</summary>
    public static class SceneManager
    {
        private static Scene _active;
        private static string _pendingName;
        private static AsyncOperation _pending;

        /// <summary>Raised once a loaded scene is active.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Starts a load: the next frame brings progress to 0.9 and, while allowSceneActivation is
        /// true, activates the scene (isDone, progress 1).
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            _pendingName = sceneName;
            _pending = new AsyncOperation();
            return _pending;
        }

        internal static void Advance()
        {
            AsyncOperation op = _pending;
            if (op == null) return;
            op.progress = 0.9f;
            if (!op.allowSceneActivation) return;
            _pending = null;
            foreach (GameObject go in GameObject.AllLive)
                if (!go._destroyed && (object)go._transform._parent == null && !go._dontDestroyOnLoad) go.DestroyTree();
            _active = new Scene { name = _pendingName };
            Time._levelLoadTime = Time.time;
            op.progress = 1f;
            op.isDone = true;
            try { if (sceneLoaded != null) sceneLoaded(_active, LoadSceneMode.Single); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Reset()
        {
            _active = new Scene();
            _pending = null;
            sceneLoaded = null;
        }
    }
}
