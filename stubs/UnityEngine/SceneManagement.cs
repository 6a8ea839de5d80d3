// Stand-in for Unity's UnityEngine.SceneManagement: scenes the host registers, built on load, additive and async.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    internal sealed class SceneData
    {
        internal int buildIndex;
        internal string name;
        internal bool building, loaded;
        internal readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
        public bool IsValid() => data != null && SceneManager.scenes.Contains(data);
        public GameObject[] GetRootGameObjects() => data?.roots.ToArray() ?? new GameObject[0];
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, (string name, Action build)> registered = new();
        private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        private static SceneData active, loading;

        public static int sceneCount => scenes.Count;
        /// <summary>
        /// Unlike Unity, which reads scenes from the build, a scene here is whatever the action
        /// registered for its index builds when it loads.
        /// </summary>
        public static void RegisterScene(int buildIndex, string name, Action build) => registered[buildIndex] = (name, build);
        public static Scene GetActiveScene() => new Scene(active);
        public static Scene GetSceneAt(int index) => new Scene(scenes[index]);
        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(scenes.Find(s => s.buildIndex == buildIndex));
        /// <summary>
        /// Loads at once, within the call, where Unity finishes the load on the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneBuildIndex, mode);

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.isLoaded && scene.IsValid())
                active = scene.data;
            return scene.isLoaded && scene.IsValid();
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Registered(sceneBuildIndex))
                return null;
            var operation = new AsyncOperation { sceneIndex = sceneBuildIndex, mode = mode };
            operations.Add(operation);
            return operation;
        }

        private static bool Registered(int buildIndex)
        {
            if (!registered.ContainsKey(buildIndex))
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded: it is not in the build settings");
            return registered.ContainsKey(buildIndex);
        }

        internal static SceneData SceneForNew()
        {
            if (loading == null && active == null)
                scenes.Add(active = new SceneData { buildIndex = -1, name = "Untitled", loaded = true });
            return loading ?? active;
        }

        internal static void Tick()
        {
            foreach (AsyncOperation operation in operations.ToArray())
            {
                // Unity's progress follows real loading, but here it climbs 0.3 per Tick and holds
                // at 0.9 until allowSceneActivation lets the load run. With activation allowed,
                // that is on the third Tick (0.3, 0.6, 0.9).
                operation.progress = Math.Min(0.9f, ++operation.steps * 0.3f);
                if (operation.progress >= 0.9f && operation.allowSceneActivation && operations.Remove(operation))
                {
                    Load(operation.sceneIndex, operation.mode);
                    operation.progress = 1f;
                    operation.isDone = true;
                }
            }
        }

        private static void Load(int buildIndex, LoadSceneMode mode)
        {
            if (!Registered(buildIndex))
                return;
            List<GameObject> kept = mode == LoadSceneMode.Single ? Unload(true) : new List<GameObject>();
            var scene = new SceneData { buildIndex = buildIndex, name = registered[buildIndex].name, building = true };
            scenes.Add(scene);
            if (active == null || active.buildIndex < 0)
                active = scene;
            scene.roots.AddRange(kept);
            kept.ForEach(go => go.SetScene(scene));
            SceneData outer = loading;
            loading = scene;
            try
            {
                registered[buildIndex].build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            loading = outer;
            scene.building = false;
            scene.loaded = true;
            foreach (Component c in EngineLoop.components.ToArray())
            {
                if (c.m_GameObject?.sceneData == scene)
                    EngineLoop.Sync(c);
            }
        }

        internal static List<GameObject> Unload(bool keepPersistent)
        {
            var kept = new List<GameObject>();
            foreach (SceneData scene in scenes.ToArray())
            {
                foreach (GameObject root in scene.roots.ToArray())
                {
                    if (keepPersistent && root.persistent)
                        kept.Add(root);
                    else
                        EngineLoop.DestroyNow(root);
                }
                scene.loaded = false;
            }
            kept.ForEach(go => go.SetScene(null));
            scenes.Clear();
            operations.Clear();
            active = null;
            return kept;
        }
    }
}
