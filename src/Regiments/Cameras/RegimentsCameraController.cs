/*
 * Runs the standard strategy camera: input and focus code write a desired position and rotation,
 * and Update eases the real transform toward them while the manager is in Standard mode. The
 * desired height becomes a 0–1 factor that drives a pitch curve and a speed slowdown curve. Camera
 * height also sets the field of view and how far past the map edge the target may go. Update
 * refreshes the focus component first, then position, rotation, field of view and focus following,
 * and finally raises the frame-movement event. Setup starts the camera above the player's first
 * spawn zone, facing the world origin.
 */
using System.Linq;

using UnityEngine;

namespace meldefen.Regiments.Cameras
{
    public class RegimentsCameraController : CameraControllerBase
    {
        public static RegimentsCameraController active
        {
            get
            {
                return ia.instance;
            }
        }

        private static SceneSingletonAccessor<RegimentsCameraController> ia = new SceneSingletonAccessor<RegimentsCameraController>();

        public float followSpeed = 10f;

        [Space(5)]
        public float heightLimitUpper = 1000;
        public float heightLimitLower = 25f;

        [Space(5)]
        public float topFOV = 70;
        public float bottomFOV = 60;

        [Space(5)]
        public float topAngle = 55;
        public float bottomAngle = 25;

        [Space(5)]
        public float topPanMax = 15;
        public float topPanMin = 15;

        public float bottomPanMax = 85;
        public float bottomPanMin = 25;

        [Space(5)]
        public AnimationCurve inclineCurve;

        [Space(5)]
        public AnimationCurve heightSlowdownCurve;

        /// <summary>
        /// Targets the transform eases toward; written by setup, ScrollCamera, ZoomCamera,
        /// CenterCameraOnPos, focus following and SettleToCurrentPosition.
        /// </summary>
        public Vector3 desiredPosition { get; protected set; }
        public Quaternion desiredRotation { get; protected set; }

        /// <summary>
        /// Not clamped, so heightT can leave 0–1; with the defaults a desired Y of 512.5 gives
        /// (512.5 − 25) / 975 = 0.5.
        /// </summary>
        public float heightT { get; protected set; }
        public float inclineT { get; protected set; }

        /// <summary>
        /// Sampled each Update and used to scale scroll and zoom speed.
        /// </summary>
        private float heightDependentSlowdown;

        public const float focusFollowOffset = 25f;
        /// <summary>
        /// Height band that CenterCameraOnPos snaps the camera into before measuring its new
        /// target.
        /// </summary>
        public const float centeringHeightMin = 200f;
        public const float centeringHeightMax = 700f;

        /// <summary>
        /// Extra pitch in degrees added to the height-based incline angle and kept in range by
        /// ClampPanAngle.
        /// </summary>
        protected float desiredPan;
        /// <summary>
        /// Ray distance to the focus height plane from the last follow step; zero when the focus is
        /// level with the target.
        /// </summary>
        protected float curFocusOffset;

        private CameraShake shakeController;
        private RegimentsCameraFocus camFocus;

        private float deltaT { get { return Time.unscaledDeltaTime; } }

        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();

            camFocus = GetComponent<RegimentsCameraFocus>();
            shakeController = GetComponent<CameraShake>();

            desiredPosition = camTr.position;
            desiredRotation = camTr.rotation;

            // With no spawn zone for the active player, the camera starts 100 units above the
            // origin; otherwise it starts 500 units above the zone's ground-aligned core.
            var zone = ZoneManager.active.spawnZones.FindAllZonesLinkedToCommander(GameQueries.activePlayer).FirstOrDefault();
            Vector3 initPos = Vector3.up * 100;

            if (zone != null)
                initPos = MapHeightQueries.GetCoarseAlignedPosition(zone.core.position, false) + Vector3.up * 500;

            // Carries the current camera-to-screen-centre offset onto the start point, then faces
            // horizontally from there toward the world origin.
            var offset = camTr.position - GetWorldspaceViewportCenter() + initPos;
            var lookDir = (Vector3.zero._XZ() - offset._XZ()).normalized;

            desiredRotation = WPUtils.LookRotation(lookDir);
            desiredPosition = initPos;
        }

        protected void Update()
        {
            // Both checks return before any camera work, so targets set meanwhile are applied once
            // the mode is Standard again.
            if (!isPostSetUpDone)
                return;

            if (CameraControlManager.active.currentMode != eCamControlMode.Standard)
                return;

            GeometryUtility.CalculateFrustumPlanes(camera, frustrumPlanes);

            heightT = (desiredPosition.y - heightLimitLower) / (heightLimitUpper - heightLimitLower);
            inclineT = inclineCurve.Evaluate(heightT);
            heightDependentSlowdown = heightSlowdownCurve.Evaluate(heightT);

            // The focus must refresh first, because focus following compares this frame's focus
            // position with the previous one.
            camFocus.ManualUpdate();
            UpdateCameraPosition();
            UpdateCameraRotation();
            UpdateCameraFOV();
            UpdateFocusFollow();

            CameraControlManager.FrameMovementDone.Invoke();
        }

        /// <summary>
        /// Makes the current transform the new target so easing stops where the camera is; does
        /// nothing if the transform is missing.
        /// </summary>
        public void SettleToCurrentPosition()
        {
            if (camTr != null)
            {
                desiredPosition = camTr.position;
                desiredRotation = camTr.rotation;
            }
        }

        /// <summary>
        /// Drops any followed unit and snaps the camera height into 200–700; e.g. a camera at Y
        /// 1000 jumps to 700. It then shifts the target by the gap between the terrain point at
        /// screen centre and the requested position, so that position ends up centred.
        /// </summary>
        public void CenterCameraOnPos(Vector3 position)
        {
            camFocus.ClearFollowing();
            var desiredHeight = Mathf.Clamp(camTr.position.y, centeringHeightMin, centeringHeightMax);
            camTr.position = camTr.position.CopySetY(desiredHeight);
            var offset = camTr.position - GetWorldspaceViewportCenter() + position;
            desiredPosition = new Vector3(offset.x, camTr.position.y, offset.z);
        }

        /// <summary>
        /// Moves the target along direction by value × frame time × height slowdown, without
        /// touching its height. X and Z stay within the map half-size plus a height-based
        /// allowance.
        /// </summary>
        public void ScrollCamera(Vector3 direction, float value)
        {
            var moveVal = direction * deltaT * value * heightDependentSlowdown;
            desiredPosition += moveVal;

            GetMapBorderAllowance(out float newXBorders, out float newZBorders);

            desiredPosition = new Vector3(
                Mathf.Clamp(desiredPosition.x,  -newXBorders, newXBorders),
                desiredPosition.y,
                Mathf.Clamp(desiredPosition.z, -newZBorders, newZBorders)
            );
        }

        /// <summary>
        /// valueY turns yaw and valueX changes pan, both scaled by 60 × frame time.
        /// UpdateCameraRotation rebuilds pitch and roll each frame, so only the yaw change is kept
        /// in desiredRotation.
        /// </summary>
        public void RotateCamera(float valueY, float valueX)
        {
            valueX *= deltaT * 60f;
            valueY *= deltaT * 60f;

            desiredPan = ClampPanAngle(desiredPan + valueX);

            desiredRotation = Quaternion.Euler(
                desiredRotation.eulerAngles.x,
                 desiredRotation.eulerAngles.y + valueY,
                  desiredRotation.eulerAngles.z
            );
        }

        /// <summary>
        /// Steps along the zoom ray, never farther than the distance to the focus point; the
        /// slowdown factor is tripled and capped at 1. For example, value 3000, slowdown 0.2 and a
        /// 0.016 s frame give 3000 × 0.6 × 0.016 = 28.8 units. Negative values give a negative
        /// step, moving the target backward along the ray, and the end height is clamped to the
        /// limits.
        /// </summary>
        public void ZoomCamera(float value)
        {
            Ray desiredRay = GetZoomRay(value);
            var maxDist = Mathf.Max(0, Vector3.Distance(camFocus.focusPos, desiredPosition));
            var heightSpeedFactor = Mathf.Clamp(heightDependentSlowdown * 3, 0, 1);
            var delta = Mathf.Min(maxDist, value * heightSpeedFactor * deltaT);
            var endPoint = desiredRay.GetPoint(delta);

            float clampedY = Mathf.Clamp(endPoint.y, heightLimitLower, heightLimitUpper);
            desiredPosition = endPoint.CopySetY(clampedY);
        }

        /// <summary>
        /// The range narrows with height: with the defaults, pan may span -85 to 25 at the lower
        /// limit and -15 to 15 at the upper. It uses the transform's height, and InverseLerp keeps
        /// the factor in 0–1.
        /// </summary>
        private float ClampPanAngle(float pan)
        {
            float heightT = Mathf.InverseLerp(heightLimitLower, heightLimitUpper, camTr.position.y);

            var maxPan = Mathf.Lerp(bottomPanMax, topPanMax, heightT);
            var minPan = Mathf.Lerp(bottomPanMin, topPanMin, heightT);

            pan = Mathf.Clamp(pan, -maxPan, minPan);

            return pan;
        }

        /// <summary>
        /// Positive values aim at the focus point; zero or negative values use the camera's yaw
        /// with pitch held to 45–80 degrees.
        /// </summary>
        private Ray GetZoomRay(float value)
        {
            if (value > 0)
            {
                return new Ray(desiredPosition, camFocus.focusPos - desiredPosition);
            }

            var pitch = Mathf.Clamp(camTr.rotation.eulerAngles.x, 45f, 80f);
            var direction = Quaternion.Euler(camTr.rotation.eulerAngles.CopySetX(pitch)) * Vector3.forward;
            return new Ray(desiredPosition, direction);
        }

        /// <summary>
        /// While a unit is followed, moves the target up or down by the unit's height change since
        /// last frame. It then shifts the target sideways so the unit sits where a 45-degree line
        /// from the target meets the unit's height plane, and finishes with the same border clamp
        /// as scrolling.
        /// </summary>
        private void UpdateFocusFollow()
        {
            if (camFocus.focusType == RegimentsCameraFocus.eFocusType.None)
                return;

            var dif = camFocus.focusPos.y - camFocus.prevFocusPos.y;
            desiredPosition += Vector3.up * dif;
            camTr.position.CopySetY(camFocus.focusPos.y);

            var heightenedFocusPos = camFocus.focusPos;

            // Level with the focus, the target moves onto the focus point itself.
            if (heightenedFocusPos.y == desiredPosition.y)
            {
                curFocusOffset = 0;
                var desOffset = heightenedFocusPos - desiredPosition;
                desiredPosition += desOffset;
            }
            else
            {
                Plane areaPlane = new Plane(Vector3.up, heightenedFocusPos);
                // Pitches 45 degrees down when above the focus and 45 up when below, so the ray
                // heads toward the horizontal plane through the focus.
                float lookRotXAngle = (heightenedFocusPos.y > desiredPosition.y) ? -45f : 45f;
                Quaternion lookRot = Quaternion.Euler(camTr.rotation.eulerAngles.CopySetX(lookRotXAngle));
                Vector3 lookDir = lookRot * Vector3.forward;
                Ray focusRay = new Ray(desiredPosition, lookDir);

                // The target shifts only when the ray hits the plane; on a miss it stays put and
                // curFocusOffset keeps whatever Raycast reported.
                if (areaPlane.Raycast(focusRay, out curFocusOffset))
                {
                    var focusOnPlanePos = focusRay.GetPoint(Mathf.Abs(curFocusOffset));
                    var desOffset = heightenedFocusPos - focusOnPlanePos;
                    desiredPosition += desOffset;
                }
            }

            GetMapBorderAllowance(out float newXBorders, out float newZBorders);

            desiredPosition = new Vector3(
                Mathf.Clamp(desiredPosition.x, -newXBorders, newXBorders),
                desiredPosition.y,
                Mathf.Clamp(desiredPosition.z, -newZBorders, newZBorders)
            );
        }

        /// <summary>
        /// Air units ease four times faster, with no shake or terrain lift. Otherwise shake is
        /// added, and a target below terrain plus heightLimitLower is lifted for easing without
        /// changing the stored target. For example, terrain 40, limit 25 and target Y 50 give a
        /// lift of 15.
        /// </summary>
        private void UpdateCameraPosition()
        {
            if (camFocus.focusType == RegimentsCameraFocus.eFocusType.AirUnit)
            {
                camTr.position = Vector3.Lerp(camTr.position, desiredPosition, followSpeed * 4 * deltaT);
            }
            else
            {
                Vector3 shakePos = shakeController.posOffset + desiredPosition;

                var terrainDif = MapHeightQueries.GetHeightAt(desiredPosition, true) + heightLimitLower - desiredPosition.y;
                if (terrainDif > 0)
                    shakePos += Vector3.up * terrainDif;

                camTr.position = Vector3.Lerp(camTr.position, shakePos, followSpeed * deltaT);
            }
        }

        /// <summary>
        /// Pitch is rebuilt as the incline angle plus pan, keeping yaw and dropping roll; e.g.
        /// inclineT 0.5 gives 40 degrees with the defaults. Shake is applied on top, and the
        /// transform eases at 8 × frame time.
        /// </summary>
        private void UpdateCameraRotation()
        {
            desiredPan = ClampPanAngle(desiredPan);

            float lerpedAngle = Mathf.Lerp(bottomAngle, topAngle, inclineT);
            desiredRotation = Quaternion.Euler(lerpedAngle + desiredPan, desiredRotation.eulerAngles.y, 0f);

            Quaternion shakeRotation = desiredRotation * shakeController.rotOffset;
            camTr.rotation = Quaternion.Lerp(camTr.rotation, shakeRotation, 8f * deltaT);
        }

        /// <summary>
        /// Uses the transform's height without clamping, so past the limits the FOV leaves 60–70.
        /// The CamFOV setting maps through an unclamped lerp: 0.4 gives ×0.7 and 1.4 gives ×1.15,
        /// so at mid-height with setting 0.4 the FOV is 65 × 0.7 = 45.5.
        /// </summary>
        private void UpdateCameraFOV()
        {
            var fovT = (camTr.position.y - heightLimitLower) / (heightLimitUpper - heightLimitLower);
            var desiredFOV = Mathf.Lerp(bottomFOV, topFOV, fovT);
            var fovMod = Mathf.LerpUnclamped(0.7f, 1.15f, SettingsManager.active.controlsSettings.CamFOV - 0.4f);

            camera.fieldOfView = desiredFOV * fovMod;
        }

        private Vector3 GetWorldspaceViewportCenter()
        {
            // Only the terrain layer is hit; without a hit the result point is the default zero
            // vector.
            CustomRaycast.RaycastCamToCenterOfTheScreen(out RaycastHit result, GLOBALS.LAYER_TERRAIN_BIT_MASK);
            return result.point;
        }

        /// <summary>
        /// Half the map size plus 0–100 units growing with camera height; e.g. map width 4000 at
        /// the upper limit allows X within ±2100.
        /// </summary>
        private void GetMapBorderAllowance(out float xOffset, out float zOffset)
        {
            xOffset = MapInfo.width / 2;
            zOffset = MapInfo.length / 2;

            var heightT = Mathf.InverseLerp(heightLimitLower, heightLimitUpper, camTr.position.y);
            var addedOffset = Mathf.Lerp(0f, 100f, heightT);
            xOffset += addedOffset;
            zOffset += addedOffset;
        }
    }
}
