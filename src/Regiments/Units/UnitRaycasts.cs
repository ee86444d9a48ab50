/*
 * Sphere-casts straight down to find the ground under a position. The start point is lifted 5
 * units so ground slightly above the point is still found.
 */
using UnityEngine;
namespace meldefen.Regiments.Units
{
    public static class UnitRaycasts
    {
        const float safetyOffset = 5;
        public static bool GroundUnitCast(this Vector3 pos, out RaycastHit info)
        {
            pos = pos.CopySetY(pos.y + safetyOffset);
            // Radius 0.1, length 10, layer mask 512, triggers ignored; together with the lift,
            // this covers from 5 above to 5 below the given height.
            return Physics.SphereCast(pos, 0.1f, Vector3.down, out info, 10, 512, QueryTriggerInteraction.Ignore);
        }
    }
}
