/*
 * Tracks the point the standard camera centres on: the terrain point under the cursor when idle,
 * or a platoon or air unit picked by zooming in over it. The controller calls ManualUpdate each
 * frame before moving. That call drops an invalid target and records previous and current focus
 * positions for height following. UpdateFocus, called by the input component, picks or releases a
 * unit from wheel direction and height. A half-second persistent timer blocks another switch too
 * soon, and following ends when a session finishes.
 */
using System.Linq;

using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Settings;

using UnityEngine;

namespace meldefen.Regiments.Cameras
{
    public class RegimentsCameraFocus : SceneBehaviour
    {
        public static RegimentsCameraFocus active
        {
            get
            {
                return ia.instance;
            }
        }

        private static SceneSingletonAccessor<RegimentsCameraFocus> ia = new SceneSingletonAccessor<RegimentsCameraFocus>();

        public enum eFocusType
        {
            None,
            Platoon,
            AirUnit
        }

        public eFocusType focusType { get; protected set; }

        /// <summary>
        /// With nothing followed, both hold the cursor's terrain point, so their height difference
        /// is zero.
        /// </summary>
        public Vector3 focusPos { get; protected set; }
        public Vector3 prevFocusPos { get; protected set; }

        protected PlatoonCore focusPlt;
        protected AirUnitCore focusAir;

        private RegimentsCameraController camCon;
        private ControlsSettings controls;

        #region Conts

        private const string mouseX = "Mouse X";
        private const string mouseY = "Mouse Y";
        private const string mouseWheel = "Mouse ScrollWheel";

        #endregion

        private RTTimer focusLockTimer;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            camCon = GetComponent<RegimentsCameraController>();
            controls = SettingsManager.active.controlsSettings;

            // Forced finished so the first pick is not blocked; the timer is removed again on
            // scene unload.
            focusLockTimer = TimerManager.active.GetRTPersistentTimer(.5f, "focuslock");
            focusLockTimer.ForceFinish();

            // Paired with the unsubscribe in OnSceneUnloading.
            GameController.active.SessionFinished += SessionFinishedHandler;
        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();

            if (focusLockTimer != null)
                TimerManager.active.RemovePersistentTimer(focusLockTimer);

            GameController.active.SessionFinished -= SessionFinishedHandler;
        }

        /// <summary>
        /// Returns early before setup, when the controller is disabled, or while input is locked
        /// without override, leaving the last focus positions in place.
        /// </summary>
        public void ManualUpdate()
        {
            if (!_isSetUpDone)
                return;

            if (!camCon.enabled)
                return;

            if (InputStateController.active.isInputDisabled && !RegimentsCameraControllerInput.active.overrideInputLock)
                return;

            // A unit that is gone or no longer visible to the player ends following before
            // positions are updated.
            if (focusType == eFocusType.Platoon && !IsPlatoonFocusValid(focusPlt))
                ClearFollowing();

            if (focusType == eFocusType.AirUnit && !IsAirUnitFocusValid(focusAir))
                ClearFollowing();

            if (focusType == eFocusType.None)
            {
                prevFocusPos = focusPos = CursorData.active.terrainPosition;
                return;
            }

            if (focusType == eFocusType.Platoon)
            {
                prevFocusPos = focusPos;
                focusPos = GetPltFocusPos();
            }
            else if (focusType == eFocusType.AirUnit)
            {
                prevFocusPos = focusPos;
                focusPos = GetAirFocusPos();
            }
        }

        private void SessionFinishedHandler(eSessionEndType endType)
        {
            ClearFollowing();
        }

        public void ClearFollowing()
        {
            focusPlt = null;
            focusAir = null;
            focusType = eFocusType.None;
            // Finishing the timer lets a new unit be picked right after following ends.
            focusLockTimer.ForceFinish();
        }

        public void UpdateFocus(float zoomVal)
        {
            // Zooming out releases the focus only at or above 500 units, or 1500 while following
            // an air unit, and only once the unit is no longer under the cursor.
            var desiredHeight = focusType == eFocusType.AirUnit ? 1500 : 500;

            if (zoomVal < 0 && camCon.desiredPosition.y >= desiredHeight)
            {
                // keep the focus while it is still under the cursor
                if ((focusType == eFocusType.Platoon && CursorData.active.platoons.Contains(focusPlt))
                    || (focusType == eFocusType.AirUnit && CursorData.active.airUnits.Contains(focusAir)))
                {
                    return;
                }

                ClearFollowing();
            }
            else if (zoomVal > 0)
            {
                // Any wheel-in looks for a new unit; a zero value changes nothing.
                eFocusType foundFocusType;

                if (TryFindValidFocus(out foundFocusType))
                    focusType = foundFocusType;
            }
        }

        /// <summary>
        /// Platoons under the cursor are checked before air units, and the one already followed is
        /// skipped, so a repeat pick finds a different unit. A successful pick restarts the timer,
        /// blocking the next switch for 0.5 s. It also resets both focus positions to the new unit,
        /// so the first follow frame sees no height change.
        /// </summary>
        private bool TryFindValidFocus(out eFocusType focusType)
        {
            focusType = eFocusType.None;

            if (!focusLockTimer.isDone)
                return false;

            for (int i = 0; i < CursorData.active.platoons.Count; i++)
            {
                var plt = CursorData.active.platoons[i];

                if (plt == focusPlt)
                    continue;

                if (IsPlatoonFocusValid(plt))
                {
                    focusPlt = plt;
                    focusLockTimer.Start();
                    focusType = eFocusType.Platoon;

                    prevFocusPos = focusPos = GetPltFocusPos();

                    return true;
                }
            }

            for (int i = 0; i < CursorData.active.airUnits.Count; i++)
            {
                var air = CursorData.active.airUnits[i];

                if (air == focusAir)
                    continue;

                if (IsAirUnitFocusValid(air))
                {
                    focusAir = air;
                    focusLockTimer.Start();
                    focusType = eFocusType.AirUnit;

                    prevFocusPos = focusPos = GetAirFocusPos();

                    return true;
                }
            }

            return false;
        }

        private Vector3 GetPltFocusPos()
        {
            // Helicopters are raised by treetop flying level plus 5.
            return focusPlt.GetPosition() + (Vector3.up * (focusPlt.parameters.isHelicopter ? GLOBALS.TREETOP_FLY_LEVEL + 5 : 0));
        }

        private Vector3 GetAirFocusPos()
        {
            // Focused 25 units above the unit and 25 units behind it along its horizontal heading.
            var lookAhead = focusAir.cachedForward._XZ() * 25;
            return focusAir.GetPosition() + Vector3.up * 25 - lookAhead;
        }

        private bool IsPlatoonFocusValid(PlatoonCore plt)
        {
            // Valid only when present and visible to the player.
            return NullChecks.isNotNull(plt) && plt.IsVisibleToPlr();
        }

        private bool IsAirUnitFocusValid(AirUnitCore air)
        {
            return NullChecks.isNotNull(air) && air.IsVisibleToPlr();
        }
    }
}
