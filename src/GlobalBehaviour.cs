/*
 * Forwards the static scene-lifecycle events of MapLoadingController to overridable hooks on a
 * component. Awake subscribes one fixed private handler per event, and OnDestroy removes those
 * same handlers. Subclasses that override either method must call the base version to keep the
 * subscriptions balanced.
 */
using meldefen.Regiments.SceneManagement;
using Sirenix.OdinInspector;
using UnityEngine;

namespace meldefen {
    public class GlobalBehaviour : SerializedMonoBehaviour {
        
        public virtual bool isSetUp {
            get {
                // Reads a global flag rather than per-instance state, and subclasses may override
                // it.
                return Regiments.GameQueries.isSceneSetupDone;
            }
        }

        protected virtual void Awake() {
            MapLoadingController.SceneLoading += SceneLoading_Internal;
            MapLoadingController.SceneActivated += SceneActivated_Internal;
            MapLoadingController.SceneSetUp += SceneSetUp_Internal;
            MapLoadingController.SceneUnloading += SceneUnloading_Internal;
            MapLoadingController.SceneUnloaded += SceneUnloaded_Internal;
        }
        protected virtual void OnDestroy() {
            MapLoadingController.SceneLoading -= SceneLoading_Internal;
            MapLoadingController.SceneActivated -= SceneActivated_Internal;
            MapLoadingController.SceneSetUp -= SceneSetUp_Internal;
            MapLoadingController.SceneUnloading -= SceneUnloading_Internal;
            MapLoadingController.SceneUnloaded -= SceneUnloaded_Internal;
        }

        /// <summary>
        /// The private wrappers stay the same delegates whatever a subclass overrides, so each -=
        /// in OnDestroy matches the += in Awake.
        /// </summary>
        private void SceneLoading_Internal() { OnSceneLoading(); }
        private void SceneActivated_Internal() { OnSceneActivated(); }
        private void SceneSetUp_Internal() { OnSceneSetUp(); }
        private void SceneUnloading_Internal() { OnSceneUnloading(); }
        private void SceneUnloaded_Internal() { OnSceneUnloaded(); }

        protected virtual void OnSceneLoading() { }
        protected virtual void OnSceneActivated() { }
        protected virtual void OnSceneSetUp() { }
        protected virtual void OnSceneUnloading() { }
        protected virtual void OnSceneUnloaded() { }

    }
}
