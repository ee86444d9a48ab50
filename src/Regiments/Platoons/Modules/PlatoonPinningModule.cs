/*
 * Slows a platoon that moves against the facing of nearby enemy platoons that are spotted or
 * attacking. The work is spread over 12 frames: each instance takes a slot from a shared static
 * counter and scans all enemy platoons only on the frame where its rolling counter matches that
 * slot, keeping the strongest pin value. The other frames reuse the last value. PinSpeedMod is
 * active while that value is positive and ranges from 1 down to 0.35. Helicopters are never
 * pinned.
 */
using UnityEngine;

namespace meldefen.Regiments.Platoons.Modules
{
    public class PlatoonPinningModule : PlatoonBaseClass
    {
        static int scheduleCounter;
        int scheduleId;
        int curId;
        const int scheduleMax = 12;

        eSides side;
        float pinVal;
        float[] pinningCircle;

        bool validAndActive;

        const float pinningConsiderDistance = 450f;
        const float fullSpeedDebuff = 0.35f;

        float dot;
        Vector3 moveDir;
        Vector3 obstDir;


        void Start()
        {
            validAndActive = !platoon.parameters.isHelicopter;
            side = platoon.side;

            // Instances cycle through slots 0 to 11, so the 13th instance created shares slot 0
            // with the first.
            scheduleId = scheduleCounter++ % scheduleMax;
            curId = 0;
            pinVal = 0f;

            pinningCircle = new float[scheduleMax];
        }


        void Update()
        {
            if (!validAndActive)
                return;

            // Schedule selector.
            if (curId == scheduleId)
            {
                // The value is reset on each scan frame, so a retreating platoon ends up unpinned.
                pinVal = 0f;

                if (!platoon.isRetreating)
                {
                    foreach (var otherPlt in GameQueries.allPlatoons)
                    {
                        if (otherPlt.side != side)
                        {
                            IsInside(otherPlt, out float otherPinVal);
                            pinVal = Mathf.Max(pinVal, otherPinVal);
                        }
                    }
                }
            }

            platoon.movement.PinSpeedMod.active = pinVal > 0f;
            // A pin value of 0.5 gives a speed modifier of 0.675.
            platoon.movement.PinSpeedMod.value = Mathf.Lerp(1f, fullSpeedDebuff, pinVal);

            // With scheduleId 5, scans happen on this instance's frames 5, 17, 29 and so on.
            curId = (curId + 1) % scheduleMax;
        }


        bool IsInside(PlatoonCore otherPlt, out float affectVal)
        {
            affectVal = 0f;

            var dist = Vector3Extensions.XZDistTo(platoon.position, otherPlt.position);
            // The consider distance is 450 units scaled by the global range modifier.
            float consDist = pinningConsiderDistance * GLOBALOVERRIDES.RANGE_MOD;

            // Enemies that are neither spotted nor attacking are ignored.
            if (!otherPlt.IsSpotted() && !otherPlt.status.attackingStatus.isActive)
                return false;

            if (dist <= consDist)
            {
                // A stationary platoon normalizes to a zero vector, which gives a dot of 0 and
                // therefore no pin.
                moveDir = Vector3.Normalize(platoon.moveDirection);
                obstDir = Vector3.Normalize(otherPlt.forward);
                dot = Vector3.Dot(moveDir, obstDir);
                // A dot of -0.5 or less, meaning movement roughly against the enemy's facing,
                // gives 1. A dot of 0 or more gives 0, and a dot of -0.25 gives 0.5.
                float mod = Mathf.Lerp(1f, 0f, Mathf.InverseLerp(-0.5f, 0f, dot));
                // Scales linearly with distance: 1 at contact, 0 at the consider distance.
                float dmod = Mathf.Lerp(1f, 0f, dist / consDist);

                // For example, a dot of -0.5 at 225 units out of 450 gives 1 × 0.5 = 0.5.
                affectVal = Mathf.Max(affectVal, mod * dmod);
            }

            return affectVal != 0f;
        }


        void OnDrawGizmos()
        {
            if (!validAndActive)
                return;

            GizmoText.DrawText($"PinVal: {pinVal:0.00}", position, Color.green, scheduleMax, 128f);
            GizmoText.DrawText($"Dot: {dot:0.00}", position, Color.green, scheduleMax, 72f);
            Visualizer.primitives(eVisType.Gizmo).Ray(position, moveDir * 25f, Color.red);
            Visualizer.primitives(eVisType.Gizmo).Ray(position, obstDir * 25f, Color.yellow);
        }
    }
}
