/*
 * Keyboard and mouse control of the cine camera, active only while the manager is in Cine mode.
 * Each SceneUpdate builds a movement offset from WASD/QE using unscaled time. Depending on the
 * follow state, that offset moves the camera, the follow offset or the look offset. Mouse buttons
 * and C/V build a rotation offset, which either drives a smoothed free-look rotation or
 * accumulates into the controller's lookRotOffset. The scroll wheel and the minus/equals keys
 * change the field of view. Other keys toggle input blocking, toggle which offset WASD edits, and
 * reset offsets.
 */
using UnityEngine;

namespace meldefen.Regiments.Cameras
{
    public class CineCameraInput : SceneBehaviour
    {
        private static SceneSingletonAccessor<CineCameraInput> ia =
            new SceneSingletonAccessor<CineCameraInput>(false);
        public static CineCameraInput active
        {
            get { return ia.instance; }
        }

        public float speed = 100f;
        public float mouseSensitivity = 10f;
        [Range(0.01f, 1f)]
        public float speedMult = 1f;

        float adjSpeed;

        const string mouseX = "Mouse X";
        const string mouseY = "Mouse Y";
        const string mouseWheel = "Mouse ScrollWheel";

        /// <summary>
        /// Target rotation for free look. It is reseeded from the camera when free look starts, so
        /// entering free look causes no jump.
        /// </summary>
        Quaternion desiredRotation;
        bool wasFreeLook;
        /// <summary>
        /// When following, true means WASD/QE shift followOffset and false means they shift
        /// lookOffset; LeftControl release flips it.
        /// </summary>
        bool adjustFollowOffset = true;

        public float rotFollowMult = 1f;

        protected override void Start()
        {
            base.Start();
            adjSpeed = speed;
        }

        protected override void SceneUpdate()
        {
            if (CameraControlManager.active.currentMode != eCamControlMode.Cine)
            {
                // Cleared whenever Cine mode is left, so the next free look reseeds
                // desiredRotation.
                wasFreeLook = false;
                return;
            }

            if (Input.GetKeyDown(KeyCode.B))
            {
                if (InputStateController.active.isInputDisabled)
                {
                    InputStateController.active.AllowInput();
                }
                else
                {
                    InputStateController.active.BlockInput();
                }
            }

            if (Input.GetKeyUp(KeyCode.LeftControl))
            {
                adjustFollowOffset = !adjustFollowOffset;
            }

            if (Input.GetKey(KeyCode.LeftShift))
            {
                // Shift divides speed by 5; N or Alt multiply it by 5. For example, speed 100 with
                // Shift and speedMult 0.5 gives 100/5*0.5 = 10 before the global camera speed
                // modifier is applied.
                adjSpeed = speed/5f;
            }
            else if (Input.GetKey(KeyCode.N) || Input.GetKey(KeyCode.LeftAlt))
            {
                adjSpeed = speed *5f;
            }
            else
            {
                adjSpeed = speed;
            }
            adjSpeed *= speedMult;
            adjSpeed *= GLOBALOVERRIDES.CAM_SPEED_MOD;

            var cc = CineCameraController.active;
            Transform camTr = cc.camTr;
            Vector3 posOffset = Vector3.zero;
            //shade the classic WASD motions
            if (Input.GetKey(KeyCode.W))
            {
                // The movement offsets use unscaled time, so the camera still moves while the game
                // is paused.
                posOffset += camTr.forward * adjSpeed * Time.unscaledDeltaTime;
            }
            if (Input.GetKey(KeyCode.S))
            {
                posOffset -= camTr.forward * adjSpeed * Time.unscaledDeltaTime;
            }
            if (Input.GetKey(KeyCode.A))
            {
                posOffset -= camTr.right * adjSpeed * Time.unscaledDeltaTime;
            }
            if (Input.GetKey(KeyCode.D))
            {
                posOffset += camTr.right * adjSpeed * Time.unscaledDeltaTime;
            }
            //height motions
            if (Input.GetKey(KeyCode.Q))
            {
                posOffset += Vector3.up * adjSpeed * Time.unscaledDeltaTime;
            }
            if (Input.GetKey(KeyCode.E))
            {
                posOffset += Vector3.down * adjSpeed * Time.unscaledDeltaTime;
            }
            if (Input.GetKeyDown(KeyCode.Z))
            {
                cc.followOffset = Vector3.up * 5f;
            }
            if (Input.GetKeyDown(KeyCode.X))
            {
                cc.lookOffset = Vector3.zero;
            }
            // With no follow target, the offset moves the camera directly; otherwise the
            // controller would keep pulling the camera back, so the offset goes into one of its
            // offsets instead.
            if (cc.followMode == CineCameraController.eFollowMode.None)
            {
                camTr.transform.position += posOffset;
            }
            else if (adjustFollowOffset)
            {
                cc.followOffset += posOffset;
            }
            else
            {
                cc.lookOffset += posOffset;
            }
            bool freeLook = cc.lookMode == CineCameraController.eLookAtMode.Free;
            if (freeLook && !wasFreeLook)
            {
                desiredRotation = camTr.rotation;
            }
            wasFreeLook = freeLook;
            Vector3 rotOffset;
            UpdateRot(out rotOffset);
            if (cc.lookMode == CineCameraController.eLookAtMode.Free)
            {
                // Eases toward desiredRotation by rotFollowMult*unscaledDeltaTime of the way each
                // frame.
                camTr.localRotation = Quaternion.Lerp(camTr.rotation, desiredRotation, rotFollowMult * Time.unscaledDeltaTime);
            }
            else
            {
                // Outside free look, the mouse rotation accumulates into the controller's look
                // rotation offset as Euler angles.
                cc.lookRotOffset.eulerAngles += rotOffset;
            }
            // The scroll wheel is ignored while the cursor is over UI; a wheel reading of 0.1
            // gives axis 8, and the minus/equals keys add -1 or +1.
            float axis = CursorData.active.isOverUI ? 0f : Input.GetAxis(mouseWheel) * 80f;
            if (Input.GetKey(KeyCode.Minus))
            {
                axis--;
            }
            else if (Input.GetKey(KeyCode.Equals))
            {
                axis++;
            }
            // Field of view changes at 10 times axis per second, or 20 with Shift held.
            cc.camera.fieldOfView += (Input.GetKey(KeyCode.LeftShift) ? 20 : 10) * axis * Time.unscaledDeltaTime;
        }

        /// <summary>
        /// Right mouse turns at sensitivity/14 and middle mouse at the faster sensitivity/6, and
        /// holding both adds the two. C and V add ±3 degrees of roll on key release. The result
        /// always updates desiredRotation and is also returned for non-free look.
        /// </summary>
        private void UpdateRot(out Vector3 rotOffset)
        {
            rotOffset = Vector3.zero;
            float sensitivity = GLOBALOVERRIDES.CAM_SPEED_MOD * mouseSensitivity;
            float mouseXAxis = Input.GetAxis("Mouse X");
            float mouseYAxis = Input.GetAxis("Mouse Y");

            if (Input.GetMouseButton(1))
            {
                rotOffset += new Vector3(-mouseYAxis, 0.0f, 0.0f) * sensitivity / 14f;
                rotOffset += new Vector3(0.0f, mouseXAxis, 0.0f) * sensitivity / 14f;
            }
            if (Input.GetMouseButton(2))
            {
                rotOffset += new Vector3(-mouseYAxis, 0.0f, 0.0f) * sensitivity / 6f;
                rotOffset += new Vector3(0.0f, mouseXAxis, 0.0f) * sensitivity / 6f;
            }

            if (Input.GetKeyUp(KeyCode.C))
            {
                rotOffset += new Vector3(0f, 0f, 3f);
            }
            if (Input.GetKeyUp(KeyCode.V))
            {
                rotOffset += new Vector3(0f, 0f, -3f);
            }
            desiredRotation = Quaternion.Euler(desiredRotation.eulerAngles.x + rotOffset.x, 
                desiredRotation.eulerAngles.y + rotOffset.y, desiredRotation.eulerAngles.z + rotOffset.z);
        }
    }
}
