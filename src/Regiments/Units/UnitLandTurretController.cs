/*
 * Turns a land unit's turret in yaw through three states: Free, HighReady and SetTarget. Each
 * frame it picks a target rotation for the state, updates the rotation speed, and then rotates
 * toward that rotation using the base class. In Free, the turret may sweep back and forth on a
 * randomized timer. In SetTarget, it tracks the target until the target is lost, then holds
 * HighReady for a while before going back to Free. All of this is skipped while the player cannot
 * see the platoon.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;
namespace meldefen.Regiments.Units
{
    public class UnitLandTurretController : UnitTurretController
    {
        /// <summary>
        /// Worked out once on the first visible frame; it is re-checked every frame only while
        /// debug actions are allowed.
        /// </summary>
        protected bool isScanAllowed;
        protected bool scanCheckDone;

        const float freeScanAngle = 120;
        bool isScanning;
        float scanTimer;
        const float scanLength = 20;
        const float scanPause = 60;

        /// <summary>
        /// Phase of the scan sweep; a random start spreads turrets so they do not sweep in step.
        /// </summary>
        protected float t;
        protected void OnEnable()
        {
            t = Random.Range(0f, freeScanAngle);
            isScanning = Random.value < 0.33f;
            scanTimer = isScanning ? scanPause.Randomize(50) : scanLength.Randomize(50);
        }
        protected void Update()
        {

            // The turret is frozen while unseen; IsTargetInFireSector in the base class returns
            // true in that case, so firing does not wait on the rotation.
            if (!platoon.IsVisibleToPlr()) return;

            if (GLOBALOVERRIDES.AreDebugActionsAllowed || !scanCheckDone)
            {
                UpdateScanAvailability();
                scanCheckDone = true;
            }

            switch (state)
            {
                case eState.Free:
                    // Identity means the turret points straight along its parent's forward.
                    targetRot = isScanAllowed ? GetScanRotation() : Quaternion.identity;

                    UpdateRotSpeed_Scan();
                    UpdateScan();

                    break;
                case eState.HighReady:

                    UpdateRotSpeed_Target();
                    if (NullChecks.IsNotNull(target)) targetRot = GetRotationToTarget();

                    // Artillery runs the HighReady countdown three times as fast, so with the
                    // default 9 s it returns to Free after 3 s.
                    float highReadyMultiplier = platoon.parameters.isArtillery ? 3 : 1;
                    highReadyTime -= Time.deltaTime * highReadyMultiplier;
                    // A platoon still in combat stays HighReady even after the timer runs out.
                    if (highReadyTime <= 0 && !platoon.status.IsInCombat) state = eState.Free;

                    break;
                case eState.SetTarget:

                    UpdateRotSpeed_Target();
                    // Losing sight of the target, or the target becoming null, drops the turret to
                    // HighReady with a fresh countdown.
                    if (NullChecks.IsNotNull(target) && target.isVisibleBy(platoon))
                    {
                        targetRot = GetRotationToTarget();
                    }
                    else
                    {
                        state = eState.HighReady;
                        highReadyTime = HighReadyPeriod;
                    }

                    break;
            }

            UpdateTurretRotation();



        }

        private void UpdateScanAvailability()
        {
            // Scanning is off for artillery, for rigs that do not allow it, and when the global
            // override disables it.
            isScanAllowed = !platoon.parameters.isArtillery && platoon.parameters.unitParameters.visualRig.isTurretScanAllowed && !GLOBALOVERRIDES.DISABLE_TURRET_SCAN;
        }

        private void UpdateScan()
        {
            if (!isScanAllowed) return;

            // Alternates between sweeping and pausing; whenever the timer goes below zero, the
            // mode flips and the timer is reset through Randomize.
            if (isScanning)
            {
                if (scanTimer < 0)
                {
                    isScanning = false;
                    scanTimer = scanPause.Randomize(33);
                }
            }
            else
            {
                if (scanTimer < 0)
                {
                    isScanning = true;
                    scanTimer = scanLength.Randomize(4);
                }
            }

            // Only counts down while Free and scanning is allowed, so the timer keeps its value in
            // the other states.
            scanTimer -= Time.deltaTime;
        }
        protected virtual Quaternion GetScanRotation()
        {
            // While pausing, the turret goes back to the center at the scan speed.
            if (!isScanning) return Quaternion.identity;

            // With the default speed of 60, t advances 12 per second.
            t += Time.deltaTime * turretRotationSpeed / 5;
            // PingPong runs 0–120, so subtracting 60 sweeps the yaw between -60 and +60 degrees.
            float yaw = Mathf.PingPong(t, freeScanAngle) - scanPause;

            return Quaternion.Euler(0, yaw, 0);
        }
    }
}
