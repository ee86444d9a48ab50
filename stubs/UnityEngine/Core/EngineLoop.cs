// Part of the engine stand-in: the host's frame loop. A program or test builds GameObjects, then
// calls RunFrame() once per frame; Reset() clears the world for a new run.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly SortedDictionary<int, Object> s_objects = new SortedDictionary<int, Object>();
        static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        static readonly List<(Object obj, double time)> s_destroyQueue = new List<(Object, double)>();
        static readonly List<Action> s_nextFrame = new List<Action>();
        static bool s_quitSent;

        /// <summary>Unscaled seconds that each RunFrame advances (the fixed step of a frame).</summary>
        public static float FrameDeltaTime = 0.02f;
        /// <summary>When true, an exception thrown by a script message propagates instead of being logged.</summary>
        public static bool ThrowExceptions;
        /// <summary>Builders run when a scene of that name loads (scenes are not written: without one it loads empty).</summary>
        public static readonly Dictionary<string, Action<Scene>> SceneBuilders = new Dictionary<string, Action<Scene>>();
        /// <summary>Scene names by build index, for SceneManager calls that take an index.</summary>
        public static readonly List<string> BuildScenes = new List<string>();

        /// <summary>True once Application.Quit() was called: the host loop ends.</summary>
        public static bool QuitRequested => Application.s_quitRequested;
        public static bool InFrame { get; private set; }

        internal static void Register(Object o) => s_objects[o.GetInstanceID()] = o;
        internal static void Unregister(Object o) => s_objects.Remove(o.GetInstanceID());
        internal static Object Find(int instanceID) => s_objects.TryGetValue(instanceID, out var o) && !o.m_destroyed ? o : null;
        internal static List<Object> LiveObjects() => s_objects.Values.Where(o => !o.m_destroyed).ToList();

        /// <summary>Clears the world for a new run: every GameObject is destroyed (OnDisable/OnDestroy sent), the
        /// loaded scenes are unloaded (sceneUnloaded raised) and a first empty scene made; coroutines and timers
        /// stop; time and input start over. Assets (materials, ScriptableObjects ...) stay.</summary>
        public static void Reset()
        {
            InFrame = false;
            foreach (var go in LiveObjects().OfType<GameObject>().Where(g => g.transform.parent == null)) go.DestroyNow();
            foreach (var o in s_objects.Values.ToList())
                if (o is GameObject || o is Component) { o.m_destroyed = true; Unregister(o); }
            s_behaviours.Clear();
            s_destroyQueue.Clear();
            s_nextFrame.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            Input.Reset();
            Application.s_quitRequested = false;
            Application.openedURL = null;
            s_quitSent = false;
            SceneManager.Reset();
        }

        /// <summary>Runs one frame: input, Start, FixedUpdate at the fixed step, Update, Invoke,
        /// coroutines, LateUpdate, camera rendering callbacks, OnGUI, scene loads, end of frame, Destroy.</summary>
        public static void RunFrame()
        {
            InFrame = true;
            try
            {
                Time.BeginFrame(FrameDeltaTime);
                Input.BeginFrame();
                var pending = s_nextFrame.ToList();
                s_nextFrame.Clear();
                foreach (var a in pending) a();

                CallStarts();
                while (Time.BeginFixedStep())
                {
                    CallAll("FixedUpdate");
                    Coroutines.Run(Coroutines.Phase.Fixed);
                }
                Time.EndFixedSteps();

                CallStarts();
                CallAll("Update");
                Invokes.Run();
                Coroutines.Run(Coroutines.Phase.Update);
                CallAll("LateUpdate");
                Camera.RenderAll();
                CallAll("OnGUI");
                Coroutines.Run(Coroutines.Phase.EndOfFrame);
                ProcessDestroyQueue();
                if (Application.s_quitRequested && !s_quitSent)
                {
                    s_quitSent = true;
                    foreach (var b in s_behaviours.ToList()) if (!b.m_destroyed) Messages.Call(b, "OnApplicationQuit");
                    Application.RaiseQuitting();
                }
                s_behaviours.RemoveAll(b => b.m_destroyed);
            }
            finally { InFrame = false; }
        }

        /// <summary>A GameObject that stands for a prefab asset: in no scene, never active in the hierarchy (so its
        /// behaviours get no messages and queries don't find it); Instantiate makes live copies of it.</summary>
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            var go = new GameObject(name, components != null && components.Any(t => typeof(RectTransform).IsAssignableFrom(t)));
            go.m_isPrefab = true;
            go.m_scene = default;
            if (components != null)
                foreach (var t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) go.AddComponent(t);
            return go;
        }

        /// <summary>Runs frames until the predicate holds or maxFrames ran; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; RunFrame(); }
            return condition();
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void RunFrames(int count) { for (int i = 0; i < count; i++) RunFrame(); }

        internal static void AtNextFrame(Action a) => s_nextFrame.Add(a);

        static void CallStarts()
        {
            foreach (var b in s_behaviours.ToList())
            {
                if (b.m_started || !b.isActiveAndEnabled || !(b is MonoBehaviour mb)) continue;
                b.m_started = true;
                var m = Messages.Find(b.GetType(), "Start", false);
                if (m == null) continue;
                var r = Messages.Invoke(m, b, null);
                if (r is System.Collections.IEnumerator e && !b.m_destroyed) mb.StartCoroutine(e);
            }
        }

        static void CallAll(string message)
        {
            foreach (var b in s_behaviours.ToList())
                if (b.m_started && b.isActiveAndEnabled && b is MonoBehaviour) Messages.Call(b, message);
        }

        // ---- activation ----
        internal static void ComponentAdded(Component c)
        {
            if (!(c is Behaviour b)) return;
            s_behaviours.Add(b);
            if (c.gameObject.activeInHierarchy) Activate(b);
        }

        static void Activate(Behaviour b)
        {
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Messages.Call(b, "Awake");
            }
            if (b.m_enabled && !b.m_destroyed && b.gameObject.activeInHierarchy) SendEnable(b);
        }

        internal static void SendEnable(Behaviour b)
        {
            if (b.m_enableSent) return;
            b.m_enableSent = true;
            Messages.Call(b, "OnEnable");
        }

        internal static void SendDisable(Behaviour b)
        {
            if (!b.m_enableSent) return;
            b.m_enableSent = false;
            Messages.Call(b, "OnDisable");
        }

        /// <summary>Sends Awake/OnEnable (or OnDisable) to the behaviours whose activeInHierarchy changed with go.</summary>
        internal static void HierarchyActivationChanged(GameObject go, bool active)
        {
            foreach (var c in go.m_components.ToList())
            {
                if (!(c is Behaviour b) || b.m_destroyed) continue;
                if (active) { if (go.activeInHierarchy) Activate(b); }
                else
                {
                    SendDisable(b);
                    if (b is MonoBehaviour mb) Coroutines.StopAll(mb);
                }
            }
            foreach (var child in go.transform.m_children.ToList())
                if (child.gameObject.m_activeSelf && !child.m_destroyed) HierarchyActivationChanged(child.gameObject, active);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_destroyed || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.m_enabled) Activate(b); else SendDisable(b);
        }

        internal static void BehaviourDestroyed(Behaviour b)
        {
            SendDisable(b);
            if (b.m_awoken) Messages.Call(b, "OnDestroy");
            if (b is MonoBehaviour mb) { Coroutines.StopAll(mb); Invokes.Cancel(mb, null); }
        }

        /// <summary>Sends Awake/OnEnable to every behaviour of a hierarchy built without them (Instantiate).</summary>
        internal static void AwakeHierarchy(GameObject root)
        {
            foreach (var c in root.m_components.ToList())
                if (c is Behaviour b && !b.m_destroyed)
                {
                    if (!s_behaviours.Contains(b)) s_behaviours.Add(b);
                    if (root.activeInHierarchy) Activate(b);
                }
            foreach (var child in root.transform.m_children.ToList()) AwakeHierarchy(child.gameObject);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t) => s_destroyQueue.Add((obj, Time.timeAsDouble + t - Time.Tolerance));

        static void ProcessDestroyQueue()
        {
            var due = s_destroyQueue.Where(d => d.time <= Time.timeAsDouble).ToList();
            s_destroyQueue.RemoveAll(d => d.time <= Time.timeAsDouble);
            foreach (var d in due) if (!Object.IsNull(d.obj)) d.obj.DestroyNow();
        }
    }
}
