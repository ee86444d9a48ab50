/*
 * Moves a float3 point towards a target by at most maxDistanceDelta, like Vector3.MoveTowards but
 * with Unity.Mathematics types.
 */
using Unity.Mathematics;

namespace meldefen.Regiments
{
    public static class JobUtils
    {
        public static float3 MoveTowards(float3 current, float3 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x;
            float dy = target.y - current.y;
            float dz = target.z - current.z;
            float sqrDist = dx * dx + dy * dy + dz * dz;

            // The zero check also avoids dividing by zero below. If one step reaches the target,
            // the target itself is returned.
            if (sqrDist == 0 || sqrDist <= maxDistanceDelta * maxDistanceDelta)
                return target;

            // Example: from (0,0,0) to (3,4,0) with a delta of 2, the distance is 5 and the result
            // is (1.2, 1.6, 0).
            float dist = math.sqrt(sqrDist);
            return new float3(current.x + dx / dist * maxDistanceDelta, current.y + dy / dist * maxDistanceDelta, current.z + dz / dist * maxDistanceDelta);
        }
    }
}
