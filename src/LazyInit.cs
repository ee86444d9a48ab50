using UnityEngine;

namespace meldefen {
    /// <summary>
    /// Lazy lookups of components and of the scene's folder objects: a folder missing by name is
    /// created on first use.
    /// </summary>
    public static class LazyInit {
        private const string GAMEPLAY_FOLDER = "_Gameplay";

        /// <summary>
        /// Fills the link from the object's components while it is null and returns it.
        /// </summary>
        public static T GetControllerLink<T>(ref T link, GameObject obj) {
            if (NullChecks.isNull(link)) link = obj.GetComponent<T>();
            return link;
        }

        public static GameObject FindOrInitObjectByName(string name) {
            GameObject obj = GameObject.Find(name);
            if (NullChecks.isNull(obj)) obj = new GameObject(name);
            return obj;
        }

        public static GameObject FindOrInitObjectInGameplayFolder(string name) {
            return FindOrInitObjectInHierarchy(name, FindOrInitObjectByName(GAMEPLAY_FOLDER));
        }

        /// <summary>
        /// Finds the direct child of parent by name, or creates it under parent.
        /// </summary>
        public static GameObject FindOrInitObjectInHierarchy(string name, GameObject parent) {
            Transform child = parent.transform.Find(name);
            if (NullChecks.isNotNull(child)) return child.gameObject;

            GameObject obj = new GameObject(name);
            obj.transform.SetParent(parent.transform, false);
            return obj;
        }

        /// <summary>
        /// Destroys any object of that name and returns a new empty one in its place.
        /// </summary>
        public static GameObject OverwriteAndGetObjectByName(string name) {
            GameObject old = GameObject.Find(name);
            if (NullChecks.isNotNull(old)) Object.DestroyImmediate(old);
            return new GameObject(name);
        }
    }
}
