using meldefen.Regiments.SceneManagement;
using Sirenix.OdinInspector;
using UnityEngine;

namespace meldefen {
	// Interrupts normal update flow of the MonoBehaviour until it is fully set up.
	// If the user wants to have a MonoBehaviour be updated regardless, this approach will not work.
	// This algorithm is made up to avoid NullReferenceExceptions, OutOfRangeExceptions,
	// and the like.
	public class SceneBehaviour : MonoBehaviour {

		protected bool _isSetUpDone = false;
		public bool isSetUpDone => _isSetUpDone;

		protected bool _isPostSetupDone = false;
		public bool isPostSetUpDone => _isPostSetupDone;

		/// <summary>
		/// Guards against registering twice when Register is called again after Awake.
		/// </summary>
		protected bool _isRegistered = false;
		protected bool isUnloading = false;

		protected bool hadEvent_sceneActivated = false;
		protected bool hadEvent_sceneSetup = false;
		protected bool hadEvent_scenePostSetup = false;
		protected bool hadEvent_sceneUnloading = false;
		protected bool hadEvent_sceneUnloaded = false;

		/// <summary>
		/// Set by the controller at registration and passed back on unregister; not saved with the
		/// object.
		/// </summary>
		[System.NonSerialized]
		public int sceneBehID;

        /// <summary>
        /// Overriding to false registers the object without per-frame OnUpdate calls.
        /// </summary>
        public virtual bool IS_UPDATE_RECEIVER => true;

		// Registers itself with the scene loading controller.
		// If it does come down to it, then the user can always use the 'isSetUp' bool to verify whether or not
		// to manually skip the Update function if they implement it.
		protected virtual void Awake() {
			Register();
		}

		// Use this for initialization
		protected virtual void Start() {
			// Lets an object created after the scene finished setting up receive the setup events
			// it missed.
			MapLoadingController.active.EnsureSetup(this);
		}

		protected virtual void OnDestroy() {
			MapLoadingController.active.Unregister(this, IS_UPDATE_RECEIVER, sceneBehID);
		}

		protected void Register() {
			if(!_isRegistered) {
				MapLoadingController.active.Register(this, IS_UPDATE_RECEIVER, out sceneBehID);
				_isRegistered = true;
			}
		}

		/// <summary>
		/// Called by the controller instead of Unity's Update; SceneUpdate runs only after setup,
		/// before unloading starts and while the object is active and enabled.
		/// </summary>
		public void OnUpdate() {
			if(!_isSetUpDone) {
				// Retries setup each frame until it completes.
				MapLoadingController.active.EnsureSetup(this);
			}

            if(!_isSetUpDone || isUnloading || !this.isActiveAndEnabled) {
				return;
			}

			SceneUpdate();
		}

		protected virtual void SceneUpdate() { }

		// We can think of these like the 'OnEnable', 'OnDisable', and 'OnDestroy' functions of GlobalBehaviour.
		public void InvokeSceneActivated() {
			if(hadEvent_sceneActivated) {
				return;
			}

			hadEvent_sceneActivated = true;
			OnSceneActivated();
		}
		public void InvokeSceneSetUp() {
			if(hadEvent_sceneSetup) {
				return;
			}

			hadEvent_sceneSetup = true;
			OnSceneSetUp();
			// Set after OnSceneSetUp returns, so SceneUpdate never runs before the override
			// finishes.
			_isSetUpDone = true;
		}
		public void InvokeScenePostSetUp() {
			if(hadEvent_scenePostSetup) {
				return;
			}

			hadEvent_scenePostSetup = true;
			OnScenePostSetUp();
			_isPostSetupDone = true;
		}
		public void InvokeSceneUnloading() {
			if(hadEvent_sceneUnloading) {
				return;
			}
			hadEvent_sceneUnloading = true;
			OnSceneUnloading();
			// Set after OnSceneUnloading, which stops any further SceneUpdate calls.
			isUnloading = true;
		}
		public void InvokeSceneUnloaded() {
			if(hadEvent_sceneUnloaded) {
				return;
			}
			hadEvent_sceneUnloaded = true;
			OnSceneUnloaded();
		}

		protected virtual void OnSceneActivated() { }
		protected virtual void OnSceneSetUp() { }
		protected virtual void OnScenePostSetUp() { }
		protected virtual void OnSceneUnloading() { }
		protected virtual void OnSceneUnloaded() { }
	}
}
