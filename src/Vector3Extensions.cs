using meldefen.Math3d;
using UnityEngine;

public static class Vector3Extensions
{
    /// <summary>
    /// Coarse check per axis with inclusive bounds, so the region is a cube, not a sphere. An
    /// offset of (dist, dist, dist) passes even though its length is about 1.73 × dist.
    /// </summary>
    public static bool           CheckDistTo_Coarse(this Vector3 pos, Vector3 other, float dist)
    {
        if (!pos.CheckDistToXZ_Coarse(other, dist))
        {
            return false;
        }

        var disY = pos.y - other.y;

        if (disY > dist || disY < -dist)
        {
            return false;
        }

        return true;
    }
    public static bool           CheckDistToXZ_Coarse(this Vector3 pos, Vector3 other, float dist)
    {
        var disX = pos.x - other.x;

        if (disX > dist || disX < -dist)
        {
            return false;
        }

        var disZ = pos.z - other.z;

        if (disZ > dist || disZ < -dist)
        {
            return false;
        }

        return true;
    }

    public static Vector3        ScaleBy(this Vector3 vecA, Vector3 vecB)
    {
        // Vector3 is a struct, so Scale changes only the local copy and the caller's vector is
        // unaffected.
        vecA.Scale(vecB);
        return vecA;
    }
    public static Vector3        ScaleBy(this Vector3 vecA, float value)
    {
        vecA.Scale(new Vector3(value, value, value));
        return vecA;
    }
    public static Vector3        DivBy(this Vector3 vecA, Vector3 vecB)
    { 
        // Follows float division rules: a zero component in vecB gives infinity or NaN in that
        // axis.
        return new Vector3(vecA.x / vecB.x, vecA.y / vecB.y, vecA.z / vecB.z);
    }

    public static Vector2        CopySetX(this Vector2 vector, float val)
        => new Vector2(val, vector.y); 
    public static Vector2        CopySetY(this Vector2 vector, float val)
        => new Vector2(vector.x, val);  
    public static Vector3        CopySetX(this Vector3 vector, float val)
        => new Vector3(val, vector.y, vector.z); 
    public static Vector3        CopySetY(this Vector3 vector, float val)
        => new Vector3(vector.x, val, vector.z); 
    public static Vector3        CopySetZ(this Vector3 vector, float val)
        => new Vector3(vector.x, vector.y, val); 

    /// <summary>
    /// Negative Y is clamped to 0. X and Z are unchanged.
    /// </summary>
    public static Vector3        PositiveY(this Vector3 vector)
        => new Vector3(vector.x, vector.y >= 0 ? vector.y : 0, vector.z);
     
    /// <summary>
    /// Outputs only the X and Z components of the vector3 as a vector3
    /// </summary>
    public static Vector3        _XZ(this Vector3 vector3)
        => new Vector3(vector3.x, 0, vector3.z);
     
    /// <summary>
    /// Outputs only the X and Y components of the vector3 as a vector3
    /// </summary>
    public static Vector3        _XY(this Vector3 vector3)
        => new Vector3(vector3.x, vector3.y, 0);

    /// <summary>
    /// Turns a 2D vector to a 3D by mapping the 2D's Y to the 3D's Z while setting the Y to 0
    /// </summary>
    public static Vector3        _To3D_XZ(this Vector2 vector2)
        => new Vector3(vector2.x, 0, vector2.y);

    /// <summary>
    /// Outputs only the X and Y components of the vector3 as a vector2
    /// </summary>
    public static Vector2        _XY2D(this Vector3 vector3)
        => new Vector2(vector3.x, vector3.y);
    /// <summary>
    /// Outputs only the X and Z components of the vector3 as a vector2
    /// </summary>
    public static Vector2        _XZ2D(this Vector3 vector3)
        => new Vector2(vector3.x, vector3.z);

    /// <summary>
    /// Outputs only the X component of the vector3 as a vector3
    /// </summary>
    public static Vector3        _X(this Vector3 vector3)
        => new Vector3(vector3.x, 0, 0);
     
    /// <summary>
    /// Outputs only the Y component of the vector3 as a vector3
    /// <para>
    /// The same can be achieved by (v.y * Vector3.up)
    /// </para> 
    /// </summary>
    public static Vector3        _Y(this Vector3 vector3)
        => new Vector3(0, vector3.y, 0);
     
    /// <summary>
    /// Outputs only the Z component of the vector3 as a vector3
    /// </summary>
    public static Vector3        _Z(this Vector3 vector3)
        => new Vector3(0, 0, vector3.z);
    
    /// <summary>
    /// Returns the smallest component of the vector3 (x, y, or z)
    /// </summary>
    public static float          _Min(this Vector3 vector3)
        => Mathf.Min(vector3.x, vector3.y, vector3.z);
     
    /// <summary>
    /// Returns the highest component of the vector3 (x, y, or z)
    /// </summary>
    public static float          _Max(this Vector3 vector3)
        => Mathf.Max(vector3.x, vector3.y, vector3.z); 

    /// <summary>
    /// Returns the normalized vector located on the left relative to the given vector
    /// </summary>
    public static Vector3        NormOrtoLeft(this Vector3 forward)
        => Queries.GetNormOrtoLeft(forward);
     
    /// <summary>
    /// Returns the normalized vector located on the right relative to the given vector
    /// </summary>
    public static Vector3        NormOrtoRight(this Vector3 forward)
        => Queries.GetNormOrtoRight(forward);
      
    /// <summary>
    /// Returns a normalized vector that is orthogonal to forward by a random chance (50% for each direction).
    /// </summary>
    public static Vector3        NormOrtoRandom(this Vector3 forward)
        => Random.value >= .5f ? forward.NormOrtoLeft() : forward.NormOrtoRight();


    /// <summary>
    /// Returns a non-normalized vector that is directly 90˚ CCW to forward.
    /// </summary>
    public static Vector3        OrtoLeft(this Vector3 forward)
        => Queries.GetOrtoLeft(forward);

    /// <summary>
    /// Returns a non-normalized vector that is directly 90˚ CW to forward.
    /// </summary>
    public static Vector3        OrtoRight(this Vector3 forward)
        => Queries.GetOrtoRight(forward);



    /// <summary>
    /// Compares exactly with 1, so only dot products that evaluate to exactly 1 count. A zero
    /// vector normalizes to zero and gives false.
    /// </summary>
    public static bool           IsParallelTo(this Vector3 vecA, Vector3 vecB)
        => Mathf.Abs(Vector3.Dot(vecA.normalized, vecB.normalized)) == 1;

    public static bool           IsUniform(this Vector3 vec)
        => vec.x == vec.y && vec.x == vec.z && vec.y == vec.z;

    /// <summary>
    /// Returns true if the vector is close to zero. This checks if vector's magnitude is less than 0.00001f
    /// </summary>
    public static bool           IsZero(this Vector3 v)
        => v.magnitude < 0.00001f;

    /// <summary>
    /// Plain Euclidean distance, equal in value to Vector3.Distance.
    /// </summary>
    public static float          DistTo(this Vector3 posA, Vector3 posB)
        => Mathf.Sqrt(Mathf.Pow(posB.x - posA.x, 2) + Mathf.Pow(posB.y - posA.y, 2) + Mathf.Pow(posB.z - posA.z, 2));
    public static float          DistTo(this Vector3 posA, Matrix4x4 trs)
        => posA.DistTo(trs._T());
    /// <summary>
    /// Collider.ClosestPoint returns the point itself when it is inside the collider, giving 0.
    /// </summary>
    public static float          DistTo(this Vector3 posA, Collider collider)
        => posA.DistTo(collider.ClosestPoint(posA));
     
    public static float          XZDistTo(this Vector3 posA, Vector3 posB)
        => Mathf.Sqrt(Mathf.Pow(posB.x - posA.x, 2) + Mathf.Pow(posB.z - posA.z, 2));
    public static float          XZDistTo(this Vector3 posA, Matrix4x4 trs)
        => posA.XZDistTo(trs._T());
      
    /// <summary>
    /// The square root of a square equals the absolute Y difference.
    /// </summary>
    public static float          YDistTo(this Vector3 posA, Vector3 posB)
        => Mathf.Sqrt(Mathf.Pow(posB.y - posA.y, 2));

    public static Vector3        Randomize(this Vector3 position, float rangeX, float rangeZ)
        => position.Randomize(rangeX, 0, rangeZ);
     
    public static Vector3        Randomize(this Vector3 position, float rangeX, float rangeY, float rangeZ)
    {
        // The float Random.Range includes both ends, so each offset lies in [-range, range].
        var x = Random.Range(-rangeX, rangeX);
        var y = Random.Range(-rangeY, rangeY);
        var z = Random.Range(-rangeZ, rangeZ);

        return new Vector3(position.x + x, position.y + y, position.z + z);
    }

    public static Vector3        RandomizeCircular(this Vector3 position, float radius)
        => position.RandomizeCircular(0, radius);

    public static Vector3        RandomizeCircular(this Vector3 position, float minRadius, float radius)
    {
        // The radius is uniform in [minRadius, radius]. The direction is a random heading in the
        // XZ plane, so Y is never changed.
        var finalRadius = Random.Range(minRadius, radius);
        var dir = Random.rotation._Y() * Vector3.forward;
        return position + dir * finalRadius;
    }

    /// <summary>
    /// Each component is snapped independently through the float SnapTo, rounding by default.
    /// </summary>
    public static Vector3        SnapTo(this Vector3 position, int gridStep, FloatExtensions.eSnapType snapType = FloatExtensions.eSnapType.Round)
    {
        var x = position.x.SnapTo(gridStep, snapType);
        var y = position.y.SnapTo(gridStep, snapType);
        var z = position.z.SnapTo(gridStep, snapType);

        return new Vector3(x, y, z);
    }
    public static Vector3        SnapToXZGrid(this Vector3 position, int gridStepX, int gridStepZ, FloatExtensions.eSnapType snapType = FloatExtensions.eSnapType.Round)
    {
        var x = position.x.SnapTo(gridStepX, snapType);
        var z = position.z.SnapTo(gridStepZ, snapType);

        return new Vector3(x, position.y, z);
    }
}
