using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    /// <summary>
    /// Artillery scatter: the aimed roll adds a circular offset sized by accuracy (through
    /// GetMissError below), and the result is snapped to the ground.
    /// </summary>
    public class ProjectileMover_Ballistic_Arty : ProjectileMover_Ballistic
    {
        protected override float arcSpeedCoeff => 0.66f;

        public override void OnHitRoll(bool isHit, float mos)
        {
            base.OnHitRoll(isHit, mos);

            // Aligned even on hits, unlike the aimed mover, so shells always land on terrain.
            core.initialTargetPosition = MapHeightQueries.GetAlignedPosition(core.initialTargetPosition);
        }

        protected override Vector3 GetMissError()
        {
            return GetRadialError() + GetOverflyError();
        }

        protected override Vector3 GetRadialError()
        {
            float offset = values.accuracyToArtyOffset;

            return Vector3.zero.RandomizeCircular(offset);
        }

        protected override Vector3 GetOverflyError()
        {
            return Vector3.zero;
        }
    }
}
