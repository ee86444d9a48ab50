/*
 * Turns player input into calls on the standard camera controller and focus component on the same
 * object: panning, screen-edge scrolling, zoom and rotation. SceneUpdate stops when the controller
 * is disabled, before post-setup, or while input is locked without overrideInputLock. Otherwise it
 * recomputes flat right and forward vectors from the target yaw, so panning stays horizontal at
 * any pitch. It then runs scroll, edge scroll, zoom and rotation in that order. User settings
 * scale each inspector speed.
 */
using UnityEngine;

using meldefen.Regiments.Settings;

namespace meldefen.Regiments.Cameras
{
    public class RegimentsCameraControllerInput : SceneBehaviour
    {
        public static RegimentsCameraControllerInput active
        {
            get
            {
                return ia.instance;
            }
        }

        private static SceneSingletonAccessor<RegimentsCameraControllerInput> ia = new SceneSingletonAccessor<RegimentsCameraControllerInput>();

        public int keyScrollSpeed = 850;
        public int mouseScrollSpeed = 2500;
        public int raiseSpeed = 2500;
        public int rotateSpeed = 9;
        public float edgeScrollSpeed = 1000;
        public float ctrlRotationDelay = 0.8f;

        /// <summary>
        /// Lets camera input and focus updates go on while the global input lock is on; the focus
        /// component reads it too.
        /// </summary>
        [HideInInspector]
        public bool overrideInputLock;

        private RegimentsCameraController camCon;
        private RegimentsCameraFocus camFocus;

        private SettingsManager setMan;
        private ControlsSettings controls { get { return setMan.controlsSettings; } }

        private Vector3 right;
        private Vector3 forward;
        private Vector3 desiredPosition { get { return camCon.desiredPosition; } }
        private Quaternion desiredRotation { get { return camCon.desiredRotation; } }

        private const string mouseX = "Mouse X";
        private const string mouseY = "Mouse Y";
        private const string mouseWheel = "Mouse ScrollWheel";

        /// <summary>
        /// Seconds a rotation binding has been held while Left Control is bound to rotation; reset
        /// to zero otherwise.
        /// </summary>
        private float buttonRotationDelay;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            camCon = GetComponent<RegimentsCameraController>();
            camFocus = GetComponent<RegimentsCameraFocus>();

            setMan = SettingsManager.active;
        }

        protected override void SceneUpdate()
        {
            if (!camCon.enabled)
                return;

            if (!isPostSetUpDone)
                return;

            if (InputStateController.active.isInputDisabled && !overrideInputLock)
                return;

            right = Quaternion.Euler(0f, desiredRotation.eulerAngles.y, 0f) * Vector3.right;
            forward = Quaternion.Euler(0f, desiredRotation.eulerAngles.y, 0f) * Vector3.forward;

            UpdateScroll();
            UpdateScreenEdgeScroll();
            UpdateZoom();
            UpdateRotation();
        }

        private void UpdateScroll()
        {
            // Right beats left and forward beats backward when both keys of a pair are held.
            var keyboardScrollVal = controls.KeyScrollSpeed * keyScrollSpeed;

            var dif_z = 0f;
            var dif_x = 0f;

            if (controls.Hotkey_CamRight.IsHeld())
                dif_x += keyboardScrollVal;
            else if (controls.Hotkey_CamLeft.IsHeld())
                dif_x -= keyboardScrollVal;

            if (controls.Hotkey_CamForward.IsHeld())
                dif_z += keyboardScrollVal;
            else if (controls.Hotkey_CamBackward.IsHeld())
                dif_z -= keyboardScrollVal;

            var mouseVal = controls.MouseScrollSpeed * mouseScrollSpeed;

            // Dragging with the move binding adds mouse motion on top of key scrolling.
            if (controls.Hotkey_CamMove.IsHeld())
            {
                dif_z += Input.GetAxis(mouseY) * mouseVal;
                dif_x += Input.GetAxis(mouseX) * mouseVal;
            }

            // Any scroll ends unit following; forward and right go through separate calls, each
            // clamped to the borders.
            if (dif_x != 0 || dif_z != 0)
            {
                camCon.ScrollCamera(forward, dif_z);
                camCon.ScrollCamera(right, dif_x);
                camFocus.ClearFollowing();
            }
        }

        private void UpdateScreenEdgeScroll()
        {
            if (!controls.CameraEdgeScrolling)
                return;

            // Integer division: width 1920 gives 1920 / 1024 = 1, so a 3-pixel margin; width 2560
            // gives 6 pixels.
            int borderMargin = Mathf.Max(Screen.width / 1024 * 3, 3);

            float heightscrollSensitivity = controls.MouseScrollSpeed * edgeScrollSpeed;

            Vector2 mousePos = Input.mousePosition;

            // A cursor outside the window does not edge-scroll.
            if (mousePos.x < 0
                || mousePos.y < 0
                || mousePos.x >= Screen.width
                || mousePos.y >= Screen.height)
            {
                return;
            }

            // Each edge ramps from 0 at the margin's inner side to 1 at the last pixel; at height
            // 1080 with margin 3, y 1077.5 scrolls at half speed and y 1079 at full speed.
            float percentageScrollUp = Mathf.InverseLerp(Screen.height - 1 - borderMargin, Screen.height - 1, mousePos.y);
            camCon.ScrollCamera(forward, heightscrollSensitivity * percentageScrollUp);

            // Reversed bounds give 1 at pixel 0 and 0 at the margin.
            float percentageScrollDown = Mathf.InverseLerp(borderMargin, 0, mousePos.y);
            camCon.ScrollCamera(-forward, heightscrollSensitivity * percentageScrollDown);

            float percentageScrollRight = Mathf.InverseLerp(Screen.width - 1 - borderMargin, Screen.width - 1, mousePos.x);
            camCon.ScrollCamera(right, heightscrollSensitivity * percentageScrollRight);

            float percentageScrollLeft = Mathf.InverseLerp(borderMargin, 0, mousePos.x);
            camCon.ScrollCamera(-right, heightscrollSensitivity * percentageScrollLeft);

            if (percentageScrollUp > 0 || percentageScrollDown > 0 || percentageScrollRight > 0 || percentageScrollLeft > 0)
                camFocus.ClearFollowing();
        }

        private void UpdateZoom()
        {
            // The wheel counts 15 times over. CamUp subtracts and CamDown adds a third of the
            // sensitivity each frame; positive values zoom toward the focus.
            var heightscrollSensitivity = controls.ZoomSpeed * raiseSpeed;

            var mouseWheelVal = CursorData.active.isOverUI ? 0f : Input.GetAxis(mouseWheel);
            var heightscrollValue = mouseWheelVal * heightscrollSensitivity * 15f;

            if (controls.Hotkey_CamUp.IsHeld())
                heightscrollValue -= heightscrollSensitivity * 0.33f;
            else if (controls.Hotkey_CamDown.IsHeld())
                heightscrollValue += heightscrollSensitivity * 0.33f;

            // main zoom
            camFocus.UpdateFocus(mouseWheelVal);
            // Focus is updated first, so a wheel-in over a unit can lock on and this frame's zoom
            // already heads toward it.
            camCon.ZoomCamera(heightscrollValue);
        }

        /// <summary>
        /// Rotation keys turn yaw by half the sensitivity and skip mouse rotation. Mouse bindings
        /// turn yaw by mouse X and pan by mouse Y at half rate, with Y inverted unless the invert
        /// setting is on. When Left Control is bound to either binding, mouse rotation waits until
        /// one has been held ctrlRotationDelay seconds, 0.8 by default.
        /// </summary>
        private void UpdateRotation()
        {
            var rotationSensitivity = controls.RotationSpeed * rotateSpeed;

            if (controls.Hotkey_CamRotLeft.IsHeld())
            {
                camCon.RotateCamera(-rotationSensitivity / 2, 0f);
                return;
            }

            if (controls.Hotkey_CamRotRight.IsHeld())
            {
                camCon.RotateCamera(rotationSensitivity / 2, 0f);
                return;
            }

            var isAlt1CtrlRotation = controls.Hotkey_CamRotation == KeyCode.LeftControl || controls.Hotkey_CamRotation2 == KeyCode.LeftControl;
            var isRotationHeld = controls.Hotkey_CamRotation.IsHeld() || controls.Hotkey_CamRotation2.IsHeld();

            if (isAlt1CtrlRotation && isRotationHeld)
                buttonRotationDelay += Time.unscaledDeltaTime;
            else
                buttonRotationDelay = 0f;

            if (isRotationHeld)
            {
                if (!isAlt1CtrlRotation || buttonRotationDelay >= ctrlRotationDelay)
                {
                    float pan = controls.CameraInvertY ? Input.GetAxis(mouseY) : -Input.GetAxis(mouseY);
                    camCon.RotateCamera(Input.GetAxis(mouseX) * rotationSensitivity, pan * rotationSensitivity / 2);
                }
            }
        }
    }
}
