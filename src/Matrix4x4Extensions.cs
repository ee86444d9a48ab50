/*
 * Splits a transform matrix into translation, rotation and scale and rebuilds it with TRS,
 * changing one part at a time.
 */
using UnityEngine;

public static class Matrix4x4Extensions {
    public static Vector3 _T(this Matrix4x4 m) {
        return m.GetColumn(3);
    }
    
    public static Quaternion _R(this Matrix4x4 m) {
        // Rotation is rebuilt from the z and y basis columns as forward and up; LookRotation
        // normalizes them, so scale does not affect it.
        return Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
    }

    public static Vector3 _S(this Matrix4x4 m) {
        // Scale is the length of each basis column, so a mirrored axis of -1 comes back as 1.
        return new Vector3(
            m.GetColumn(0).magnitude,
            m.GetColumn(1).magnitude,
            m.GetColumn(2).magnitude
        );
    }

    public static Matrix4x4 CopySetT(this Matrix4x4 m, Vector3 pos) {
        return Matrix4x4.TRS(pos, m._R(), m._S());
    }
    
    public static Matrix4x4 CopySetR(this Matrix4x4 m, Quaternion rot) {
        return Matrix4x4.TRS(m._T(), rot, m._S());
    }
    
    public static Matrix4x4 CopySetS(this Matrix4x4 m, Vector3 scale) {
        return Matrix4x4.TRS(m._T(), m._R(), scale);
    }

    public static Matrix4x4 RotationOnly(this Matrix4x4 m) {
        return Matrix4x4.TRS(Vector3.zero, m._R(), Vector3.one);
    }
}
