// Stand-in for Unity.Mathematics.quaternion: a rotation stored as a float4 (x, y, z, w), with the
// conversions to and from UnityEngine.Quaternion. Angles are in radians, as in Unity.Mathematics.
using System;
using UnityEngine;

namespace Unity.Mathematics
{
    [Serializable]
    public partial struct quaternion : IEquatable<quaternion>
    {
        public float4 value;

        public static readonly quaternion identity = new quaternion(0f, 0f, 0f, 1f);

        public quaternion(float x, float y, float z, float w) { value = new float4(x, y, z, w); }
        public quaternion(float4 value) { this.value = value; }
        public quaternion(float3x3 m)
        {
            Quaternion q = Quaternion.FromBasis(m.c0, m.c1, m.c2);
            value = new float4(q.x, q.y, q.z, q.w);
        }

        public static implicit operator Quaternion(quaternion q) => new Quaternion(q.value.x, q.value.y, q.value.z, q.value.w);
        public static implicit operator quaternion(Quaternion q) => new quaternion(q.x, q.y, q.z, q.w);

        public static quaternion AxisAngle(float3 axis, float angle)
        {
            float s = (float)Math.Sin(angle * 0.5f), c = (float)Math.Cos(angle * 0.5f);
            return new quaternion(new float4(axis * s, c));
        }
        // forward and up are expected to be normalized and not parallel.
        public static quaternion LookRotation(float3 forward, float3 up)
        {
            float3 t = math.normalize(math.cross(up, forward));
            return new quaternion(new float3x3(t, math.cross(forward, t), forward));
        }
        /// <summary>
        /// Unity.Mathematics checks LookRotationSafe's input and returns identity when forward or
        /// up is zero-length or the two are parallel; this stub does no such check and hands both
        /// vectors straight to Quaternion.LookRotation.
        /// </summary>
        public static quaternion LookRotationSafe(float3 forward, float3 up) => Quaternion.LookRotation(forward, up);
        public static quaternion Euler(float3 xyz) => EulerZXY(xyz);
        public static quaternion Euler(float x, float y, float z) => EulerZXY(new float3(x, y, z));
        public static quaternion EulerZXY(float3 xyz) => Quaternion.Euler(xyz * Mathf.Rad2Deg);
        public static quaternion RotateX(float angle) => AxisAngle(new float3(1f, 0f, 0f), angle);
        public static quaternion RotateY(float angle) => AxisAngle(new float3(0f, 1f, 0f), angle);
        public static quaternion RotateZ(float angle) => AxisAngle(new float3(0f, 0f, 1f), angle);

        public bool Equals(quaternion x) => value.Equals(x.value);
        public override bool Equals(object o) => o is quaternion q && Equals(q);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => "quaternion(" + value.x + "f, " + value.y + "f, " + value.z + "f, " + value.w + "f)";
    }

    [Serializable]
    public partial struct float3x3
    {
        public float3 c0, c1, c2;

        public static readonly float3x3 identity = new float3x3(new float3(1f, 0f, 0f), new float3(0f, 1f, 0f), new float3(0f, 0f, 1f));

        public float3x3(float3 c0, float3 c1, float3 c2) { this.c0 = c0; this.c1 = c1; this.c2 = c2; }
        public float3x3(quaternion q)
        {
            Matrix4x4 m = Matrix4x4.Rotate(q);
            c0 = (Vector3)m.GetColumn(0); c1 = (Vector3)m.GetColumn(1); c2 = (Vector3)m.GetColumn(2);
        }
    }

    [Serializable]
    public partial struct float4x4
    {
        public float4 c0, c1, c2, c3;

        public static readonly float4x4 identity = new float4x4(new float4(1f, 0f, 0f, 0f), new float4(0f, 1f, 0f, 0f), new float4(0f, 0f, 1f, 0f), new float4(0f, 0f, 0f, 1f));

        public float4x4(float4 c0, float4 c1, float4 c2, float4 c3) { this.c0 = c0; this.c1 = c1; this.c2 = c2; this.c3 = c3; }
        public float4x4(quaternion rotation, float3 translation) : this(Matrix4x4.TRS(translation, rotation, Vector3.one)) { }
        float4x4(Matrix4x4 m) { c0 = m.GetColumn(0); c1 = m.GetColumn(1); c2 = m.GetColumn(2); c3 = m.GetColumn(3); }

        public static float4x4 TRS(float3 translation, quaternion rotation, float3 scale) => Matrix4x4.TRS(translation, rotation, scale);
        public static implicit operator Matrix4x4(float4x4 m) => new Matrix4x4(m.c0, m.c1, m.c2, m.c3);
        public static implicit operator float4x4(Matrix4x4 m) => new float4x4(m);
    }
}
