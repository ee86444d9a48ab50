/*
 * Coordinates which camera controller drives the main camera in each mode (Standard, Free, Cine)
 * and refreshes per-frame camera state that other scene code reads. OnSceneSetUp caches the
 * scene's controller instances and the main camera transform, then enters Standard mode.
 * SwitchMode enables or disables the regular and free controllers, sets the global prop fade and
 * cull shader flags, and adjusts GUI, cursor, selection and particle z-testing to fit the mode.
 * SceneUpdate rebuilds the static cameraPlane each frame, and in Standard mode it also turns
 * particle z-testing off when the camera is low over the terrain. CheckFrustrum and
 * GetCurrentCamController route visibility queries to whichever controller matches currentMode.
 */
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace meldefen.Regiments.Cameras
{
    public class CameraControlManager : SceneBehaviour
    {
        /// <summary>
        /// Resolves the scene's instance on demand; `active` is how the other camera classes reach
        /// this manager and read currentMode.
        /// </summary>
        private static SceneSingletonAccessor<CameraControlManager> ia =
            new SceneSingletonAccessor<CameraControlManager>(false);
        public static CameraControlManager active
        {
            get { return ia.instance; }
        }

        private RegimentsCameraController regCam;
        private FreeCameraController freeCam;
        private CineCameraController cineCam;
        private RegimentsCameraControllerInput regCamInput;

        /// <summary>
        /// Set only through SwitchMode. The cine controller, its input and its debug GUI all
        /// compare against this value and do nothing unless it is Cine.
        /// </summary>
        public eCamControlMode currentMode { get; protected set; }

        /// <summary>
        /// Static and rebuilt every SceneUpdate from the main camera's forward direction and
        /// position, so readers get a plane through the camera facing the way it looks, as of this
        /// frame.
        /// </summary>
        public static Plane cameraPlane;
        private Transform mainCamTr;

        /// <summary>
        /// Recreated on every Awake, so listeners must subscribe after this manager has woken.
        /// CineCameraController invokes it at the end of each LateUpdate in which it moves the
        /// camera.
        /// </summary>
        public static EventList<System.Action> FrameMovementDone;

        protected override void Awake()
        {
            base.Awake();
            FrameMovementDone = new EventList<System.Action>();
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            regCam = RegimentsCameraController.active;
            freeCam = FreeCameraController.active;
            cineCam = CineCameraController.active;
            regCamInput = RegimentsCameraControllerInput.active;
            mainCamTr = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false).transform;
            // This must run after the four controller fields are assigned, because SwitchMode uses
            // them. Passing firstTime true skips forcing GUI and cursor modes on this initial
            // entry.
            SwitchMode(eCamControlMode.Standard, true);
        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();
            cameraPlane = new Plane(mainCamTr.forward.normalized, mainCamTr.position);
            switch (currentMode)
            {
                case eCamControlMode.Standard:
                    // Height of the camera above the coarse terrain under it. For example, a
                    // camera 20 units above the ground gives 20 < 25, so particle z-testing is
                    // overridden off; at 30 units it is left on.
                    float camHeight = mainCamTr.position.y -
                                      MapHeightQueries.GetCoarseHeightAt(mainCamTr.position, false);
                    const float ZTEST_THRESHHOLD = 25f;
                    bool overrideZTestAsOff = camHeight < ZTEST_THRESHHOLD;
                    ParticleZTestManager.active.SetZTest(overrideZTestAsOff, false);
                    break;
            }
        }

        /// <summary>
        /// Ignored outside Standard mode, and also while ToggleStaticCam has disabled the regular
        /// controller.
        /// </summary>
        public void LookAtPositionFromMinimap(Vector3 worldPosition)
        {
            if (currentMode != eCamControlMode.Standard)
            {
                return;
            }
            if (regCam.enabled)
            {
                regCam.CenterCameraOnPos(worldPosition);
            }
        }

        /// <summary>
        /// Turns the regular controller and its input on or off together. When enabling, the
        /// controller is settled at its current position so it continues from where the camera
        /// already is.
        /// </summary>
        private void SetStandardCameraState(bool val)
        {
            regCam.enabled = val;
            regCamInput.enabled = val;
            if (regCam.enabled)
            {
                regCam.SettleToCurrentPosition();
            }
        }

        public void ApplyCameraControlInputLock(bool val)
        {
            regCamInput.overrideInputLock = val;
        }

        bool isStatic;

        /// <summary>
        /// Static mode disables both the regular and free controllers but leaves currentMode
        /// unchanged, so the camera stays where it is. Toggling back always goes through SwitchMode
        /// into Standard, whatever mode was active before.
        /// </summary>
        public void ToggleStaticCam()
        {
            isStatic = !isStatic;
            if (isStatic)
            {
                SetStandardCameraState(false);
                freeCam.enabled = false;
                return;
            }
            SwitchMode(eCamControlMode.Standard, false);
        }

        /// <summary>
        /// Each case sets the controller enable states, the two shader globals (0 in Standard, 1 in
        /// Free and Cine) and the UI state. Cine mode does not enable cineCam, because that
        /// controller checks currentMode on its own each frame.
        /// </summary>
        public void SwitchMode(eCamControlMode mode, bool firstTime = false)
        {
            currentMode = mode;
            switch (mode)
            {
                case eCamControlMode.Standard:
                    SetStandardCameraState(true);
                    freeCam.enabled = false;
                    Shader.SetGlobalFloat("_OverridePropFade", 0);
                    Shader.SetGlobalFloat("_OverridePropCull", 0);
                    // On the very first switch made during setup, GUI and cursor modes are left as
                    // they are.
                    if (!firstTime)
                    {
                        ToggleGUIUserAction.active.ApplyMode(ToggleGUIUserAction.eGUIToggleModes.All);
                        ToggleCursorUserAction.active.ApplyMode(ToggleCursorUserAction.eCursorToggleModes.Visible);
                    }
                    SelectionUserAction.instance.isBlocked = false;
                    break;
                case eCamControlMode.Free:
                    SetStandardCameraState(false);
                    freeCam.enabled = true;
                    Shader.SetGlobalFloat("_OverridePropFade", 1);
                    Shader.SetGlobalFloat("_OverridePropCull", 1);
                    // Free and Cine force particle z-testing the same way; only Standard mode
                    // recomputes it from height in SceneUpdate.
                    ParticleZTestManager.active.SetZTest(true, false);
                    GameQueries.activePlayer.selection.Clear();
                    // Selection is blocked in Free mode unless debug actions are allowed.
                    if (!GLOBALOVERRIDES.AreDebugActionsAllowed)
                    {
                        SelectionUserAction.instance.isBlocked = true;
                    }
                    break;
                case eCamControlMode.Cine:
                    ToggleGUIUserAction.active.ApplyMode(ToggleGUIUserAction.eGUIToggleModes.None);
                    ToggleCursorUserAction.active.ApplyMode(ToggleCursorUserAction.eCursorToggleModes.Hidden);
                    GLOBALOVERRIDES.active.SeeAllPresentations = true;
                    SetStandardCameraState(false);
                    freeCam.enabled = false;
                    Shader.SetGlobalFloat("_OverridePropFade", 1);
                    Shader.SetGlobalFloat("_OverridePropCull", 1);
                    ParticleZTestManager.active.SetZTest(true, false);
                    break;
            }
        }

        public bool CheckFrustrum(Bounds bounds)
        {
            // Before scene setup, every bounds counts as visible, so callers never cull anything
            // during that time.
            if (!isSetUpDone) return true;
            return GetCurrentCamController().IsInFrustrum(bounds);
        }

        public CameraControllerBase GetCurrentCamController()
        {
            switch (currentMode)
            {
                case eCamControlMode.Standard:
                    return regCam;
                case eCamControlMode.Cine:
                    return cineCam;
                case eCamControlMode.Free:
                    return freeCam;
                // Any value outside the three handled modes throws.
                default:
                    throw new UnityException();
            }
        }
    }
}
