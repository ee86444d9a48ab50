// Stand-in for UnityEngine.GameObject: holds its components (a Transform first), its active state,
// layer, tag and scene; activation sends OnEnable/OnDisable through the hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isPrefab;
        internal Scene m_scene;
        int m_layer;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_scene = SceneManager.GetActiveScene();
            bool rect = components != null && components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            Transform tr = rect ? new RectTransform() : new Transform();
            tr.Attach(this);
            m_components.Add(tr);
            if (components != null)
                foreach (var t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_scene = SceneManager.GetActiveScene();
            Transform tr = rect ? new RectTransform() : new Transform();
            tr.Attach(this);
            m_components.Add(tr);
        }

        public Transform transform => m_components.Count > 0 ? (Transform)m_components[0] : null;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for any
        /// other value.
        /// </summary>
        public int layer { get => m_layer; set => m_layer = value; }
        /// <summary>
        /// Any string is stored here; Unity throws for a tag that is not defined in the tag list.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = value; }
        public bool isStatic { get; set; }
        public Scene scene => transform.root.gameObject.m_scene;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => !m_destroyed && m_activeSelf && (transform.parent == null ? !m_isPrefab : transform.parent.gameObject.activeInHierarchy);
        internal bool isPrefab => transform.root.gameObject.m_isPrefab;
        /// <summary>activeInHierarchy, except that a prefab's own objects count as active for component queries.</summary>
        bool activeForQueries => !m_destroyed && m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeForQueries);
        public bool CompareTag(string tag) => m_tag == tag;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed) return;
            bool before = activeInHierarchy;
            m_activeSelf = value;
            bool after = activeInHierarchy;
            if (before != after) EngineLoop.HierarchyActivationChanged(this, after);
        }

        internal override bool IsFindable(bool includeInactive) => includeInactive ? !isPrefab : activeInHierarchy;

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (m_destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform)) return ReplaceTransform();
                return null;
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType)) return null;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null && !t.IsAbstract) AddComponent(t);
            // [DisallowMultipleComponent] is not checked, so a second instance of such a type is
            // still added; Unity refuses it and logs an error.
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.Attach(this);
            m_components.Add(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        RectTransform ReplaceTransform()
        {
            var old = transform;
            var rt = new RectTransform();
            rt.Attach(this);
            rt.TakeOver(old);
            m_components[0] = rt;
            old.m_destroyed = true;
            EngineLoop.Unregister(old);
            return rt;
        }

        internal void RemoveComponent(Component c) => m_components.Remove(c);

        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (!IsNull(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public bool TryGetComponent(Type type, out Component component) { component = GetComponent(type); return component != null; }

        public Component[] GetComponents(Type type) => OwnComponents(type).ToArray();
        public T[] GetComponents<T>() => OwnComponents(typeof(T)).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(OwnComponents(typeof(T)).Cast<T>()); }
        public void GetComponents(Type type, List<Component> results) { results.Clear(); results.AddRange(OwnComponents(type)); }

        internal IEnumerable<Component> OwnComponents(Type type) => m_components.Where(c => !IsNull(c) && type.IsInstanceOfType(c)).ToList();

        /// <summary>
        /// The object and its children. Rooted (as GetComponent(s)InChildren search), the object is
        /// searched though inactive, and below it each child by its own active state.
        /// </summary>
        IEnumerable<GameObject> SelfAndDescendants(bool includeInactive, bool rooted = false)
        {
            if (!includeInactive && !(rooted ? !m_destroyed : activeForQueries)) yield break;
            yield return this;
            foreach (var child in transform.m_children.ToList())
                if (!rooted || includeInactive || child.gameObject.m_activeSelf)
                    foreach (var g in child.gameObject.SelfAndDescendants(includeInactive, rooted)) yield return g;
        }

        IEnumerable<GameObject> SelfAndAncestors(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeForQueries) yield return t.gameObject;
        }

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) =>
            SelfAndDescendants(includeInactive, true).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => SelfAndDescendants(includeInactive, true).SelectMany(g => g.OwnComponents(type)).ToArray();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }

        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);
        public Component GetComponentInParent(Type type, bool includeInactive) => SelfAndAncestors(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T), false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component[] GetComponentsInParent(Type type) => GetComponentsInParent(type, false);
        public Component[] GetComponentsInParent(Type type, bool includeInactive) => SelfAndAncestors(includeInactive).SelectMany(g => g.OwnComponents(type)).ToArray();
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInParent<T>(includeInactive)); }

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in m_components.ToList())
                if (c is MonoBehaviour mb && !IsNull(mb)) any |= Messages.Send(mb, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            // The options argument is never used and each object is sent DontRequireReceiver, so
            // no error is logged when nothing receives; under RequireReceiver, Unity logs one.
            foreach (var g in SelfAndDescendants(false).ToList()) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        // ---- statics ----
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in RootObjects().Where(g => g.name == parts[0] && g.activeInHierarchy))
                {
                    var t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineLoop.LiveObjects().OfType<GameObject>().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        internal static IEnumerable<GameObject> RootObjects() => EngineLoop.LiveObjects().OfType<GameObject>().Where(g => g.transform.parent == null);


        internal override void OnDestroyInternal()
        {
            foreach (var child in transform.m_children.ToList()) child.gameObject.DestroyNow();
            if (activeInHierarchy)
                foreach (var c in m_components.ToList()) if (c is Behaviour b && !IsNull(b)) EngineLoop.SendDisable(b);
            foreach (var c in m_components.ToList()) if (!IsNull(c)) c.DestroyNow();
            transform?.DetachFromParent();
        }
    }
}
