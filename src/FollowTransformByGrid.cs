/*
 * Follows a transform like its base, but outside No mode it rounds the resulting position onto an
 * XZ grid with gridStep spacing.
 */
using UnityEngine;

namespace meldefen
{
    public class FollowTransformByGrid : FollowTransform
    {
        public int gridStep = 1;

        protected override Vector3 AdjustPosition()
        {
            if (followPosition == ePosFollowMode.No)
                return transform.position;

            return Vector3Extensions.SnapToXZGrid(base.AdjustPosition(), gridStep, gridStep, FloatExtensions.eSnapType.Round);
        }


    }
}
