// Stand-in for UnityEngine.SceneManagement: named scenes that hold root GameObjects. Scenes are not
// written, so a scene loads empty unless EngineLoop.SceneBuilders has a builder for its name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public partial struct Scene : IEquatable<Scene>
    {
        internal readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }

        internal SceneManager.Data data => SceneManager.DataOf(m_Handle);
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.loaded;
        public bool IsValid() => data != null;

        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return !IsValid() ? new GameObject[0] : GameObject.RootObjects().Where(g => g.m_scene.m_Handle == h).ToArray();
        }

        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
    }

    public partial class SceneManager
    {
        internal sealed class Data { public int handle; public string name; public int buildIndex; public bool loaded; }

        static readonly List<Data> s_scenes = new List<Data>();
        static Data s_dontDestroy;
        static int s_active, s_nextHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>The name of the scene that is loaded first after EngineLoop.Reset().</summary>
        public static string firstSceneName = "Main";

        internal static Data DataOf(int handle) =>
            handle == 0 ? null : s_dontDestroy != null && s_dontDestroy.handle == handle ? s_dontDestroy : s_scenes.FirstOrDefault(d => d.handle == handle);

        internal static void Reset()
        {
            var old = s_scenes.ToList();
            s_scenes.Clear();
            foreach (var d in old) { d.loaded = false; sceneUnloaded?.Invoke(new Scene(d.handle)); }
            s_dontDestroy = null;
            s_active = Create(firstSceneName).handle;
        }

        static Data Create(string name)
        {
            var d = new Data { handle = ++s_nextHandle, name = name, buildIndex = EngineLoop.BuildScenes.IndexOf(name), loaded = true };
            s_scenes.Add(d);
            return d;
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            if (s_dontDestroy == null) s_dontDestroy = new Data { handle = ++s_nextHandle, name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
            go.m_scene = new Scene(s_dontDestroy.handle);
        }

        public static int sceneCount => s_scenes.Count;

        public static Scene GetActiveScene()
        {
            if (s_active == 0) s_active = Create(firstSceneName).handle;
            return new Scene(s_active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.m_Handle == s_dontDestroy?.handle) return false;
            var old = new Scene(s_active);
            s_active = scene.m_Handle;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene GetSceneAt(int index) => new Scene(s_scenes[index].handle);
        public static Scene GetSceneByName(string name) => new Scene(s_scenes.FirstOrDefault(d => d.name == name || d.name == System.IO.Path.GetFileNameWithoutExtension(name))?.handle ?? 0);

        /// <summary>
        /// An index outside the build list gives a made-up name such as "Scene7", which then loads
        /// as an empty scene, whereas Unity logs an invalid scene index and loads nothing.
        /// </summary>
        static string NameOf(int buildIndex) => buildIndex >= 0 && buildIndex < EngineLoop.BuildScenes.Count ? EngineLoop.BuildScenes[buildIndex] : "Scene" + buildIndex;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);

        /// <summary>Loads on the next frame: in Single mode the loaded scenes are unloaded first.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => new AsyncOperation(() =>
        {
            if (mode == LoadSceneMode.Single)
                foreach (var d in s_scenes.ToList()) Unload(d);
            // Any name loads here, including one that is not in EngineLoop.BuildScenes, whereas
            // Unity logs an error and loads nothing for a scene missing from the build settings.
            var data = Create(System.IO.Path.GetFileNameWithoutExtension(sceneName));
            var scene = new Scene(data.handle);
            if (mode == LoadSceneMode.Single || s_scenes.Count == 1)
            {
                var old = new Scene(s_active);
                s_active = data.handle;
                Time.LevelLoaded();
                activeSceneChanged?.Invoke(old, scene);
            }
            if (EngineLoop.SceneBuilders.TryGetValue(data.name, out var build)) build(scene);
            sceneLoaded?.Invoke(scene, mode);
        });

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var d = scene.data;
            // Unity refuses to unload the last loaded scene, but this stub unloads it too, and
            // Unload then leaves s_active on the removed handle, so GetActiveScene returns an
            // invalid scene.
            if (d == null || !d.loaded || d == s_dontDestroy) return null;
            return new AsyncOperation(() => Unload(d));
        }

        static void Unload(Data d)
        {
            if (!d.loaded) return;
            var scene = new Scene(d.handle);
            foreach (var go in scene.GetRootGameObjects()) go.DestroyNow();
            d.loaded = false;
            s_scenes.Remove(d);
            if (s_active == d.handle && s_scenes.Count > 0)
            {
                s_active = s_scenes[0].handle;
                activeSceneChanged?.Invoke(scene, new Scene(s_active));
            }
            sceneUnloaded?.Invoke(scene);
        }

        /// <summary>Moves a root GameObject, with its children, into another loaded scene.</summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || !scene.isLoaded || go.transform.parent != null)
                throw new ArgumentException("A root GameObject and a loaded scene are needed");
            go.m_scene = scene;
        }

        public static Scene CreateScene(string sceneName)
        {
            // Any name is accepted, including a duplicate, whereas Unity throws an
            // ArgumentException when a scene of that name already exists.
            var d = Create(sceneName);
            return new Scene(d.handle);
        }
    }
}
