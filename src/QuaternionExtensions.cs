using UnityEngine;

public static class QuaternionExtensions
{
    /// <summary>
    /// Keeps only the quaternion's Euler Y-component, zeroing its X and Z rotation.
    /// </summary>
    /// <param name="quaternion"></param>
    /// <returns></returns>
    public static Quaternion _Y(this Quaternion quaternion)
    {
        // The rotation is rebuilt from its Euler decomposition, so any pitch and roll are dropped
        // and only the heading remains.
        return Quaternion.Euler(0, quaternion.eulerAngles.y, 0);
    }

    /// <summary>
    /// Rotates a Quaternion 180 degrees around its Y axis
    /// </summary>
    /// <param name="quaternion"></param>
    /// <returns></returns>
    public static Quaternion FlipAcrossY(this Quaternion quaternion)
    {
        // Multiplying on the right turns about the rotation's own local Y axis, not the world Y
        // axis.
        return quaternion * Quaternion.Euler(0, 180, 0);
    }

    /// <summary>
    /// Normalize a Quaternion.
    /// </summary>
    /// <param name="q">Quaternion to normalize</param>
    /// <returns></returns>
    public static Quaternion GetNormalized(this Quaternion q)
    {
        // Expects a non-zero quaternion. All four components are scaled by the reciprocal length,
        // so (0, 0, 0, 2) becomes (0, 0, 0, 1).
        var invLength = (1.0f / Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w));
        return new Quaternion(q.x * invLength, q.y * invLength, q.z * invLength, q.w * invLength);
    }

    /// <summary>
    /// Keeps only the Y rotation, wrapped into the [0, 180) range
    /// </summary>
    /// <returns>normalized rotation</returns>
    public static Quaternion LimitYRotation(this Quaternion quaternion)
    {
        var result = quaternion.eulerAngles.y;
        // Headings 180 degrees apart map to the same result. For example, 270 becomes 90 and 180
        // becomes 0.
        result = Mathf.Repeat(result, 180);

        return Quaternion.Euler(0, result, 0);
    }


    public static Quaternion SnapBy90_Y(this Quaternion quaternion)
    {
        var result = quaternion.eulerAngles.y;
        // Rounds to the nearest multiple of 90, so 134 gives 90 and 136 gives 180. 315 gives 360,
        // which is the same rotation as 0.
        result = Mathf.Round(result / 90) * 90;

        return Quaternion.Euler(0, result, 0);
    }

    public static Quaternion GetRandomFixedRotation(int fixedSteps)
    {
        // fixedSteps should be positive. The integer Random.Range excludes its maximum, so 4 steps
        // yields only 0, 90, 180 or 270 and never 360.
        var stepMeasure = 360f / fixedSteps;
        return Quaternion.Euler(0, Random.Range(0, fixedSteps) * stepMeasure, 0);
    }
}
