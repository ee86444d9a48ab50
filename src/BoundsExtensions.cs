/*
 * Helpers for Unity Bounds: copies with a changed center, size or scale, an overlap test on the XZ
 * plane, and corner points on that plane, alone or as point lists or MPath objects. The path
 * methods build on the four corner helpers, so changing a corner changes every path.
 */
using System.Collections.Generic;
using UnityEngine;

using meldefen;

public static class BoundsExtensions {
    public static Bounds CopySetCenter(this Bounds bounds, Vector3 center) {
        return new Bounds(center, bounds.size);
    }

    public static Bounds CopySetSize(this Bounds bounds, Vector3 size) {
        return new Bounds(bounds.center, size);
    }

    public static Bounds Scale(this Bounds bounds, float scale) {
        return new Bounds(bounds.center, bounds.size*scale);
    }
    
    public static Bounds TransformBounds(this Bounds bounds, Matrix4x4 trs) {
        // Only the center is moved by the matrix; size stays the same, so rotation and scale in
        // trs are ignored.
        return new Bounds(trs.MultiplyPoint3x4(bounds.center), bounds.size);
    }
    
    /// <summary>
    /// Tests overlap on x and z only, ignoring y; touching edges count as intersecting because the
    /// comparisons are strict.
    /// </summary>
    public static bool IntersectsXZ(this Bounds A, Bounds B) {
        bool aRightOfB = A.min.x > B.max.x;
        bool aLeftOfB = A.max.x < B.min.x;
        bool aAboveB = A.min.z > B.max.z;
        bool aBelowB = A.max.z < B.min.z;

        return !(aRightOfB || aLeftOfB || aAboveB || aBelowB);
    }

    public static float avgExtent(this Bounds bounds) {
        return (bounds.extents.x+bounds.extents.z) / 2;
    }

    public static float avgSize(this Bounds bounds) {
        return (bounds.size.x+bounds.size.z) / 2;
    }

    public static Vector3 leftBottomXZ(this Bounds bounds) {
        return bounds.min._XZ();
    }

    public static Vector3 rightTopXZ(this Bounds bounds) {
        return bounds.max._XZ();
    }

    public static Vector3 rightBottomXZ(this Bounds bounds) {
        return new Vector3(bounds.max.x, 0, bounds.min.z);
    }

    public static Vector3 leftTopXZ(this Bounds bounds) {
        return new Vector3(bounds.min.x, 0, bounds.max.z);
    }
    
    /// <summary>
    /// Five points going min-min, min-max, max-max, max-min on x/z and back to the start, so the
    /// loop is explicitly closed.
    /// </summary>
    public static List<Vector3> asPathXZ(this Bounds bounds) {
        return new List<Vector3> {
            bounds.leftBottomXZ(),
            bounds.leftTopXZ(),
            bounds.rightTopXZ(),
            bounds.rightBottomXZ(),
            bounds.leftBottomXZ()
        };
    }

    public static MPath asMPathXZ(this Bounds bounds) {
        return new MPath(bounds.asPathXZ(), false);
    }
    
    /// <summary>
    /// Same four corners as asPathXZ, without repeating the first one.
    /// </summary>
    public static List<Vector3> asOpenPathXZ(this Bounds bounds) {
        return new List<Vector3> {
            bounds.leftBottomXZ(),
            bounds.leftTopXZ(),
            bounds.rightTopXZ(),
            bounds.rightBottomXZ()
        };
    }
    
    public static MPath asOpenMPathXZ(this Bounds bounds) {
        return new MPath(bounds.asOpenPathXZ(), false);
    }
}
