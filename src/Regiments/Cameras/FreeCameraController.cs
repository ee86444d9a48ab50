/*
 * Drives the scene camera directly from keyboard and mouse while the camera control manager is in
 * Free mode, moving the transform itself each frame instead of easing it toward a target.
 * SceneUpdate picks a speed from the modifier keys and moves the camera along its own axes. It
 * then clamps the position to the play area and above the terrain, and applies roll, mouse-look
 * and field-of-view changes. Controls are read through the settings manager captured in
 * OnSceneSetUp, so that setup must run before SceneUpdate. Timing uses unscaled delta time, so
 * movement keeps its rate when game time is slowed or paused.
 */
using meldefen.Regiments.Settings;
using UnityEngine;

namespace meldefen.Regiments.Cameras
{
    public class FreeCameraController : CameraControllerBase
    {
        public static FreeCameraController active
        {
            get
            {
                return ia.instance;
            }
        }

        private static SceneSingletonAccessor<FreeCameraController> ia = new SceneSingletonAccessor<FreeCameraController>();

        public float speed = 100f;
        public float mouseSensitivity = 10f;
        public float heightLimitMin = 1f;
        public float heightLimitMax = 1500f;

        /// <summary>
        /// Per-frame movement speed; SceneUpdate recomputes it from speed every frame before any
        /// movement uses it.
        /// </summary>
        private float adjSpeed;

        private const string mouseX = "Mouse X";
        private const string mouseY = "Mouse Y";
        private const string mouseWheel = "Mouse ScrollWheel";

        private SettingsManager setMan;

        private ControlsSettings controls { get { return setMan.controlsSettings; } }

        protected override void Start()
        {
            base.Start();

            adjSpeed = speed;
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            setMan = SettingsManager.active;
        }

        protected override void SceneUpdate()
        {
            if (CameraControlManager.active.currentMode != eCamControlMode.Free)
                return;

            // Fills the inherited frustum plane array from the camera as it stands before this
            // frame's movement.
            GeometryUtility.CalculateFrustumPlanes(camera, frustrumPlanes);

            // B toggles the global input lock on and off.
            if (Input.GetKeyDown(KeyCode.B))
            {
                if (InputStateController.active.isInputDisabled)
                    InputStateController.active.AllowInput();
                else
                    InputStateController.active.BlockInput();
            }

            // Control or Alt win over Shift: with speed 100, Ctrl gives 20, Shift alone gives 500,
            // and Ctrl plus Shift still gives 20.
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftAlt))
            {
                adjSpeed = speed / 5;
            }
            else if (Input.GetKey(KeyCode.LeftShift))
            {
                adjSpeed = speed * 5;
            }
            else
            {
                adjSpeed = speed;
            }

            // The global camera modifier scales the chosen speed after the key choice; e.g. Shift
            // with modifier 2 gives 500 × 2 = 1000 units per second.
            adjSpeed *= GLOBALOVERRIDES.CAM_SPEED_MOD;

            if (controls.Hotkey_FreeCamForward.IsHeld())
                camTr.position += camTr.forward * adjSpeed * Time.unscaledDeltaTime;
            if (controls.Hotkey_FreeCamBackward.IsHeld())
                camTr.position -= camTr.forward * adjSpeed * Time.unscaledDeltaTime;
            if (controls.Hotkey_FreeCamLeft.IsHeld())
                camTr.position -= camTr.right * adjSpeed * Time.unscaledDeltaTime;
            if (controls.Hotkey_FreeCamRight.IsHeld())
                camTr.position += camTr.right * adjSpeed * Time.unscaledDeltaTime;

            // Clamping after all four moves bounds diagonal movement the same way as single-axis
            // movement.
            camTr.position = ClampPosition(camTr.position);

            // Roll changes by a fixed one degree per frame, so unlike movement its rate depends on
            // frame rate.
            if (controls.Hotkey_FreeCamRotLeft.IsHeld())
                camTr.localEulerAngles += new Vector3(0, 0, 1);
            if (controls.Hotkey_FreeCamRotRight.IsHeld())
                camTr.localEulerAngles += new Vector3(0, 0, -1);

            float mouseSens = GLOBALOVERRIDES.CAM_SPEED_MOD * mouseSensitivity;

            // Left drag divides by 24, middle by 16 and right by 4, and held buttons add together;
            // with sensitivity 10 and modifier 1, a right drag with axis value 1 turns 2.5
            // degrees.
            if (Input.GetMouseButton(0))
            {
                camTr.localEulerAngles += new Vector3(-Input.GetAxis(mouseY) * mouseSens / 24, 0, 0);
                camTr.localEulerAngles += new Vector3(0, Input.GetAxis(mouseX) * mouseSens / 24, 0);
            }
            if (Input.GetMouseButton(2))
            {
                camTr.localEulerAngles += new Vector3(-Input.GetAxis(mouseY) * mouseSens / 16, 0, 0);
                camTr.localEulerAngles += new Vector3(0, Input.GetAxis(mouseX) * mouseSens / 16, 0);
            }
            if (Input.GetMouseButton(1))
            {
                camTr.localEulerAngles += new Vector3(-Input.GetAxis(mouseY) * mouseSens / 4, 0, 0);
                camTr.localEulerAngles += new Vector3(0, Input.GetAxis(mouseX) * mouseSens / 4, 0);
            }

            // Wheel input is ignored over UI and scaled by 80; Minus and Equals add -1 or +1 on
            // top, and a positive value widens the field of view.
            float scrollVal = CursorData.active.isOverUI ? 0f : Input.GetAxis(mouseWheel) * 80f;

            if (Input.GetKey(KeyCode.Minus))
                scrollVal = scrollVal - 1f;
            else if (Input.GetKey(KeyCode.Equals))
                scrollVal = scrollVal + 1f;

            // Alt doubles the rate from 10 to 20 degrees per second per unit of scroll value; e.g.
            // holding Equals alone for 0.1 s adds 1 degree.
            camera.fieldOfView = camera.fieldOfView + ((Input.GetKey(KeyCode.LeftAlt) ? 20 : 10) * scrollVal * Time.unscaledDeltaTime);
            // Outside debug mode the field of view is held to 5–90 degrees; in debug mode it is
            // left unbounded.
            if (!GLOBALOVERRIDES.AreDebugActionsAllowed)
                camera.fieldOfView = Mathf.Clamp(camera.fieldOfView, 5, 90);

            CameraControlManager.FrameMovementDone.Invoke();
        }

        /// <summary>
        /// Keeps the camera at least heightLimitMin above the terrain under it and no higher than
        /// heightLimitMax. X and Z stay within half the play width and length of the origin; e.g. a
        /// play width of 2000 limits X to -1000..1000. Debug mode returns the position unchanged.
        /// </summary>
        private Vector3 ClampPosition(Vector3 position)
        {
            if (GLOBALOVERRIDES.AreDebugActionsAllowed)
                return position;

            float terrainHeight = MapHeightQueries.GetHeightAt(position, true);
            float clampedY = Mathf.Clamp(position.y, terrainHeight + heightLimitMin, heightLimitMax);
            float clampedX = Mathf.Clamp(position.x, -MapInfo.playWidth / 2, MapInfo.playWidth / 2);
            float clampedZ = Mathf.Clamp(position.z, -MapInfo.playLength / 2, MapInfo.playLength / 2);
            return new Vector3(clampedX, clampedY, clampedZ);
        }
    }
}
