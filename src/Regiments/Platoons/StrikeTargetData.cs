using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/* ------- Strike Targeting system ---------
 * StrikeTargetData besearches platoons for strike TA meta-query system
 * StrikeTargetingManager is dedicated to collecting & ussuing targeting data.
 * StrikeTargetingQuery uses metadata to find optimal positions and other need data
 */
namespace meldefen.Regiments.Platoons
{
    /// <summary>
    /// Holds velocity samples for one platoon so its future position can be extrapolated linearly.
    /// </summary>
    public class StrikeTargetData
    {
        public PlatoonCore platoon;
        private List<VelocityRecord> velocityRecords;

        private float lastMeasurementTime;

        public StrikeTargetData(PlatoonCore platoon)
        {
            this.platoon = platoon;
            velocityRecords = new List<VelocityRecord>();
            this.MeasureVelocity();
        }

        public void MeasureVelocity()
        {
            var vr = new VelocityRecord();
            vr.velocity = this.platoon.movement.mover.velocity;
            vr.measureTime = Time.time;
            velocityRecords.Add(vr);
        }

        public Vector3 GetPredictedPosition(float time)
        {
            return platoon.positionXZ + GetAverageVelocity() * time;
        }

        /// <summary>
        /// Returns the newest sample, not an average; samples 5 or more seconds old are pruned as a
        /// side effect. The newest is read before pruning, so it survives even if stale.
        /// </summary>
        protected Vector3 GetAverageVelocity()
        {
            var current = Time.time;
            var latest = velocityRecords.Last();
            velocityRecords.RemoveAll(vr => current - vr.measureTime >= 5);
            return latest.velocity;
        }

        private struct VelocityRecord
        {
            public Vector3 velocity;
            public float measureTime;
        }
    }
}
