/*
 * Moves and turns the main camera in Cine mode, each frame in LateUpdate. PositionUpdate follows a
 * platoon unit, an air unit or a focus point, plus followOffset. LookUpdate then aims the camera
 * at its own chosen target, plus lookOffset and lookRotOffset. Both steps are skipped when their
 * mode is None or Free, or when the chosen target is null. CineCameraInput and CineCameraDebugGUI
 * edit the public mode, target and offset fields directly, and CineFocusPoint instances add and
 * remove themselves in focusPoints.
 */
using System.Collections.Generic;
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.Cameras
{
    using UnityEngine;

    public class CineCameraController : CameraControllerBase
    {
        private static SceneSingletonAccessor<CineCameraController> ia =
            new SceneSingletonAccessor<CineCameraController>(false);
        public static CineCameraController active
        {
            get { return ia.instance; }
        }

        /// <summary>
        /// Unscaled by default, so following keeps moving when Time.timeScale changes, including
        /// while the game is paused.
        /// </summary>
        private float deltaT { get { return useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime; } }
        public float followSpeed = 10f;
        public bool useUnscaledTime = true;

        public enum eFollowMode
        {
            None,
            Platoon,
            AirUnit,
            FocusPoint
        }
        /// <summary>
        /// The followPlt/followUnitID, followAir and followFocusPoint fields are read only when
        /// followMode selects them.
        /// </summary>
        public eFollowMode followMode;
        public Vector3 followOffset;
        public PlatoonCore followPlt;
        public int followUnitID;
        public AirUnitCore followAir;
        public CineFocusPoint followFocusPoint;

        public enum eLookAtMode
        {
            Free,
            Platoon,
            AirUnit,
            FocusPoint
        }
        [Space(15f)]
        public eLookAtMode lookMode;
        public Vector3 lookOffset;
        public Quaternion lookRotOffset;
        public PlatoonCore lookPlt;
        public int lookUnitID;
        public AirUnitCore lookAir;
        public CineFocusPoint lookFocusPoint;

        /// <summary>
        /// Filled and emptied by CineFocusPoint as those objects are set up, enabled and disabled.
        /// </summary>
        public List<CineFocusPoint> focusPoints;

        protected override void Awake()
        {
            base.Awake();
            focusPoints = new List<CineFocusPoint>();
        }

        protected override void Start()
        {
            base.Start();
            lookOffset = Vector3.zero;
            // Starts the camera 5 units back on x and z and 8 units up from whatever it follows.
            followOffset = new Vector3(-5f, 8f, -5f);
        }

        public void ClearFollowOffset()
        {
            followOffset = Vector3.zero;
        }

        public void ClearLookOffset()
        {
            lookOffset = Vector3.zero;
            lookRotOffset = Quaternion.identity;
        }

        void LateUpdate()
        {
            if (!_isSetUpDone) return;
            if (CameraControlManager.active.currentMode != eCamControlMode.Cine) return;
            // The planes are computed before this frame's move, so IsInFrustrum reflects where the
            // camera was when LateUpdate started.
            GeometryUtility.CalculateFrustumPlanes(camera, frustrumPlanes);
            PositionUpdate();
            // Look runs after position, so the aim is taken from the camera's updated position.
            LookUpdate();
            CameraControlManager.FrameMovementDone.Invoke();
        }

        protected void PositionUpdate()
        {
            if (followMode == eFollowMode.None) return;
            Vector3 posToFollow = Vector3.zero;
            switch (followMode)
            {
                case eFollowMode.Platoon:
                    if (NullChecks.isNull(followPlt)) return;
                    // The stored unit index is clamped back into the field before it is used, so
                    // the clamped value persists.
                    followUnitID = Mathf.Clamp(followUnitID, 0, followPlt.maxUnitCount);
                    posToFollow = followPlt.units[followUnitID].position;
                    break;
                case eFollowMode.AirUnit:
                    if (NullChecks.isNull(followAir)) return;
                    posToFollow = followAir.position;
                    break;
                case eFollowMode.FocusPoint:
                    if (NullChecks.isNull(followFocusPoint)) return;
                    posToFollow = followFocusPoint.pos;
                    break;
            }
            Vector3 desPos = posToFollow + followOffset;
            // Air units are followed by snapping straight to the target, with no smoothing.
            if (followMode == eFollowMode.AirUnit)
            {
                camTr.position = desPos;
                return;
            }
            // Closes a fraction followSpeed*deltaT of the gap each frame. For example, 10 * 0.016
            // moves 16% of the way; once that product reaches 1, Vector3.Lerp clamps it and the
            // camera snaps.
            camTr.position = Vector3.Lerp(camTr.position, desPos, followSpeed * deltaT);
        }

        protected void LookUpdate()
        {
            if (lookMode == eLookAtMode.Free) return;
            Vector3 posToFollow = Vector3.zero;
            switch (lookMode)
            {
                case eLookAtMode.Platoon:
                    if (NullChecks.isNull(lookPlt)) return;
                    lookUnitID = Mathf.Clamp(lookUnitID, 0, lookPlt.maxUnitCount);
                    posToFollow = lookPlt.units[lookUnitID].position;
                    break;
                case eLookAtMode.AirUnit:
                    if (NullChecks.isNull(lookAir)) return;
                    posToFollow = lookAir.position;
                    break;
                case eLookAtMode.FocusPoint:
                    if (NullChecks.isNull(lookFocusPoint)) return;
                    posToFollow = lookFocusPoint.pos;
                    break;
            }
            // Aims from the camera at the target plus lookOffset. Multiplying lookRotOffset on the
            // right applies it in the camera's own frame after aiming, then the rotation eases
            // toward the result at the same rate as position.
            Quaternion desRot = WPUtils.LookRotation(posToFollow + lookOffset - camTr.position);
            desRot *= lookRotOffset;
            camTr.rotation = Quaternion.Lerp(camTr.rotation, desRot, followSpeed * deltaT);
        }
    }
}
