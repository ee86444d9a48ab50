using UnityEngine;

namespace meldefen.Regiments
{
    public static class ObstacleUtils
    {
        public static float GetMobReductionValue(Vector3 obstaclePos, Vector3 otherPos, Vector3 otherMoveDir)
        {
            // should be 1 if other unit is oriented towards obstacle and 0 otherwise
            var otherDirN = otherMoveDir.normalized;
            // If either vector is zero, normalized returns zero, the dot is 0 and the result is 1.
            var obstacleDirN = (obstaclePos - otherPos).normalized;

            // A dot of -0.5 or below gives 0, a dot of 0 or above gives 1, and values in between
            // ramp linearly, e.g. -0.25 gives 0.5.
            var vecsDot = Vector3.Dot(otherDirN, obstacleDirN);
            return Mathf.Lerp(0, 1, Mathf.InverseLerp(-.5f, 0, vecsDot));
        }
    }
}
