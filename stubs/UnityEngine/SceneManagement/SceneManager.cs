// Stand-in for UnityEngine.SceneManagement: scenes by build index and name, loaded from the start's scene table.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public enum UnloadSceneOptions
    {
        None,
        UnloadAllEmbeddedSceneObjects
    }

    public struct Scene : IEquatable<Scene>
    {
        internal Scene(int handle)
        {
            this.handle = handle;
        }

        public int handle { get; }

        private SceneManager.SceneData Data
        {
            get { return SceneManager.Data(handle); }
        }

        public string name { get { return Data?.Name; } }
        /// <summary>
        /// The path is always built from the name under Assets/Scenes, whatever folder a Unity
        /// scene actually sits in.
        /// </summary>
        public string path { get { return Data == null ? null : "Assets/Scenes/" + Data.Name + ".unity"; } }
        public int buildIndex { get { return Data?.BuildIndex ?? -1; } }
        public bool isLoaded { get { return Data != null && Data.Loaded; } }
        public int rootCount { get { return Data?.Roots.Count ?? 0; } }

        public bool IsValid()
        {
            return Data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            return Data?.Roots.Where(g => g).ToArray() ?? new GameObject[0];
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            rootGameObjects.AddRange(GetRootGameObjects());
        }

        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public bool Equals(Scene other) { return handle == other.handle; }
        public override bool Equals(object other) { return other is Scene s && Equals(s); }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int Handle;
            public string Name;
            public int BuildIndex;
            public bool Loaded;
            public readonly List<GameObject> Roots = new List<GameObject>();
        }

        private sealed class Pending
        {
            public AsyncOperation Operation;
            public Action Run;
        }

        private static readonly Dictionary<int, (string Name, Action Build)> Table = new Dictionary<int, (string, Action)>();
        private static readonly Dictionary<string, Action> Unlisted = new Dictionary<string, Action>();
        private static readonly Dictionary<int, SceneData> Scenes = new Dictionary<int, SceneData>();
        private static readonly List<Pending> Queue = new List<Pending>();
        private static int _nextHandle;
        private static int _active;
        private static int _ddol;
        private static int _loading;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            ResetAll();
        }

        /// <summary>The start's scene table: what scene buildIndex holds, built when it loads. Not a Unity member.</summary>
        public static void Register(int buildIndex, string name, Action build)
        {
            Table[buildIndex] = (name, build);
        }

        /// <summary>A scene that is loaded by name only (not in the build settings list). Not a Unity member.</summary>
        public static void Register(string name, Action build)
        {
            Unlisted[name] = build;
        }

        internal static void ResetAll()
        {
            foreach (SceneData d in Scenes.Values.ToArray())
            {
                foreach (GameObject go in d.Roots.ToArray()) Forget(go);
            }
            Scenes.Clear();
            Queue.Clear();
            Table.Clear();
            Unlisted.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            _nextHandle = 1;
            _loading = 0;
            _ddol = NewScene("DontDestroyOnLoad", -1).Handle;
            _active = NewScene("Untitled", -1).Handle;
            Engine.FrameStarting -= RunQueue;
            Engine.FrameStarting += RunQueue;
        }

        /// <summary>An object of a world that is reset, with its children and components: null from now on, without messages.</summary>
        private static void Forget(GameObject go)
        {
            foreach (Transform child in go.transform) Forget(child.gameObject);
            foreach (Component c in go.ComponentList) c.OnDestroyedInternal();
            go.OnDestroyedInternal();
        }

        private static SceneData NewScene(string name, int buildIndex)
        {
            var d = new SceneData { Handle = _nextHandle++, Name = name, BuildIndex = buildIndex, Loaded = true };
            Scenes[d.Handle] = d;
            return d;
        }

        internal static SceneData Data(int handle)
        {
            Scenes.TryGetValue(handle, out SceneData d);
            return d;
        }

        /// <summary>The scene DontDestroyOnLoad moves objects to. Not a Unity member.</summary>
        public static Scene DontDestroyOnLoadScene
        {
            get { return new Scene(_ddol); }
        }

        internal static bool IsLive(int handle)
        {
            return handle != _loading && Scenes.TryGetValue(handle, out SceneData d) && d.Loaded;
        }

        internal static Scene FromHandle(int handle)
        {
            return new Scene(handle);
        }

        /// <summary>Where a new GameObject goes: the scene being built, else the active one.</summary>
        internal static Scene TargetScene()
        {
            return new Scene(_loading != 0 ? _loading : _active);
        }

        internal static void AddRoot(GameObject go)
        {
            SceneData d = Data(go.SceneHandle);
            if (d != null && !d.Roots.Contains(go)) d.Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            Data(go.SceneHandle)?.Roots.Remove(go);
        }

        internal static IEnumerable<GameObject> LiveRoots()
        {
            return Scenes.Values.Where(d => IsLive(d.Handle)).SelectMany(d => d.Roots).Where(g => g).ToArray();
        }

        public static int sceneCount
        {
            get { return LoadedScenes().Count(); }
        }

        public static int sceneCountInBuildSettings
        {
            get { return Table.Count; }
        }

        private static IEnumerable<SceneData> LoadedScenes()
        {
            return Scenes.Values.Where(d => d.Loaded && d.Handle != _ddol && d.Handle != _loading).OrderBy(d => d.Handle);
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(LoadedScenes().ElementAt(index).Handle);
        }

        public static Scene GetActiveScene()
        {
            return TargetScene();
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene old = new Scene(_active);
            _active = scene.handle;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            SceneData d = LoadedScenes().FirstOrDefault(s => s.Name == name);
            return new Scene(d?.Handle ?? 0);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            SceneData d = LoadedScenes().FirstOrDefault(s => s.BuildIndex == buildIndex);
            return new Scene(d?.Handle ?? 0);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneBuildIndex, mode);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Table.TryGetValue(sceneBuildIndex, out var entry))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            return Enqueue(() => Load(entry.Name, sceneBuildIndex, entry.Build, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            foreach (var pair in Table)
            {
                if (pair.Value.Name == sceneName) return LoadSceneAsync(pair.Key, mode);
            }
            if (!Unlisted.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            return Enqueue(() => Load(sceneName, -1, build, mode));
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options = UnloadSceneOptions.None)
        {
            if (!scene.isLoaded) throw new ArgumentException("Scene to unload is invalid");
            // The options argument is ignored here; in Unity, UnloadAllEmbeddedSceneObjects also
            // unloads the objects embedded in the scene.
            int handle = scene.handle;
            return Enqueue(() => Unload(handle));
        }

        private static AsyncOperation Enqueue(Action run)
        {
            var op = new AsyncOperation();
            Queue.Add(new Pending { Operation = op, Run = run });
            return op;
        }

        private static void RunQueue()
        {
            foreach (Pending p in Queue.ToArray())
            {
                if (!p.Operation.allowSceneActivation)
                {
                    p.Operation.progress = 0.9f;
                    continue;
                }
                Queue.Remove(p);
                // The whole load runs within a single frame start, whereas Unity spreads an async
                // load over several frames.
                p.Run();
                p.Operation.Complete();
            }
        }

        private static void Load(string name, int buildIndex, Action build, LoadSceneMode mode)
        {
            SceneData d = NewScene(name, buildIndex);
            _loading = d.Handle;
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in LoadedScenes().ToArray()) Unload(old.Handle);
            }
            try
            {
                build?.Invoke();
            }
            finally
            {
                _loading = 0;
            }
            if (mode == LoadSceneMode.Single || !IsLive(_active))
            {
                _active = d.Handle;
                Time.LevelLoaded();
            }
            foreach (GameObject root in d.Roots.ToArray()) root.Activate();
            sceneLoaded?.Invoke(new Scene(d.Handle), mode);
        }

        private static void Unload(int handle)
        {
            SceneData d = Data(handle);
            if (d == null || !d.Loaded) return;
            foreach (GameObject root in d.Roots.ToArray()) Engine.DestroyNow(root);
            d.Loaded = false;
            if (_active == handle)
            {
                SceneData next = LoadedScenes().FirstOrDefault();
                // When the last scene goes and none is being built, a fresh empty scene becomes
                // active; Unity instead refuses to unload the last loaded scene.
                _active = next?.Handle ?? (_loading != 0 ? _loading : NewScene("Untitled", -1).Handle);
            }
            sceneUnloaded?.Invoke(new Scene(handle));
            Scenes.Remove(handle);
        }
    }
}
