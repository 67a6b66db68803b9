// Stand-in for UnityEngine.SceneManagement, written for this project: headless, not Unity.
// The host registers each scene by name, in build order, with the code that builds it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }

        /// <summary>The scene's root objects, inactive ones too; those kept by DontDestroyOnLoad are in no scene.</summary>
        public GameObject[] GetRootGameObjects() =>
            Engine.SceneObjects.Where(go => go.transform.parent == null && !go.dontDestroyOnLoad).ToArray();
    }

    public static class SceneManager
    {
        private static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();
        /// <summary>
        /// Before the first load the active scene has build index -1, whereas Unity always has a
        /// loaded scene active.
        /// </summary>
        private static Scene _active = new Scene { name = "", buildIndex = -1 };
        private static int _pending = -1;

        /// <summary>Host-side: adds a scene at the next build index; build creates its objects and sets their inspector values.</summary>
        public static void AddScene(string name, Action build) => Scenes.Add((name, build));

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string sceneName)
        {
            int index = Scenes.FindIndex(s => s.name == sceneName);
            if (index < 0)
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            LoadScene(index);
        }

        /// <summary>The load takes effect at the end of the frame, as in Unity.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Scenes.Count)
            {
                Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded.");
                return;
            }
            _pending = sceneBuildIndex;
        }

        internal static void ClearPending() => _pending = -1;

        internal static void LoadPending()
        {
            if (_pending < 0) return;
            int index = _pending;
            _pending = -1;

            Engine.DestroyAll(keepPersistent: true);
            _active = new Scene { name = Scenes[index].name, buildIndex = index };

            var before = new HashSet<GameObject>(Engine.SceneObjects);
            Engine.Loading = true;
            try
            {
                Scenes[index].build();
            }
            finally
            {
                Engine.Loading = false;
            }
            Engine.WakeAll(Engine.SceneObjects.Where(go => !before.Contains(go)));
        }
    }
}
