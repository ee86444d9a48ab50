// Stand-in for Unity.Mathematics.math: the static functions callers use, with real results.
using System;

namespace Unity.Mathematics
{
    public static partial class math
    {
        public const float PI = (float)Math.PI;
        public const float EPSILON = 1.1920929e-7f;
        public const float INFINITY = float.PositiveInfinity;

        public static float abs(float x) => Math.Abs(x);
        /// <summary>
        /// Math.Abs throws OverflowException for int.MinValue, while Unity's math.abs returns
        /// int.MinValue unchanged.
        /// </summary>
        public static int abs(int x) => Math.Abs(x);
        public static float3 abs(float3 x) => new float3(Math.Abs(x.x), Math.Abs(x.y), Math.Abs(x.z));
        /// <summary>
        /// Math.Min returns NaN when either argument is NaN, so min(NaN, 1) is NaN here, while
        /// Unity's math.min returns the other argument, giving 1.
        /// </summary>
        public static float min(float a, float b) => Math.Min(a, b);
        public static int min(int a, int b) => Math.Min(a, b);
        public static float3 min(float3 a, float3 b) => new float3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        /// <summary>
        /// Math.Max likewise returns NaN when either argument is NaN, while Unity's math.max
        /// returns the argument that is not NaN.
        /// </summary>
        public static float max(float a, float b) => Math.Max(a, b);
        public static int max(int a, int b) => Math.Max(a, b);
        public static float3 max(float3 a, float3 b) => new float3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        public static float clamp(float x, float a, float b) => Math.Max(a, Math.Min(b, x));
        public static int clamp(int x, int a, int b) => Math.Max(a, Math.Min(b, x));
        public static float saturate(float x) => clamp(x, 0f, 1f);
        public static float lerp(float a, float b, float t) => a + t * (b - a);
        public static float2 lerp(float2 a, float2 b, float t) => a + t * (b - a);
        public static float3 lerp(float3 a, float3 b, float t) => a + t * (b - a);
        public static float4 lerp(float4 a, float4 b, float t) => a + t * (b - a);
        public static float unlerp(float a, float b, float x) => (x - a) / (b - a);
        public static float remap(float a, float b, float c, float d, float x) => lerp(c, d, unlerp(a, b, x));
        public static float select(float a, float b, bool c) => c ? b : a;
        public static float3 select(float3 a, float3 b, bool c) => c ? b : a;
        public static float sign(float x) => x > 0f ? 1f : x < 0f ? -1f : 0f;
        public static float floor(float x) => (float)Math.Floor(x);
        public static float ceil(float x) => (float)Math.Ceiling(x);
        public static float round(float x) => (float)Math.Round(x);
        public static float frac(float x) => x - floor(x);
        public static float sqrt(float x) => (float)Math.Sqrt(x);
        public static float rsqrt(float x) => 1f / (float)Math.Sqrt(x);
        public static float pow(float x, float y) => (float)Math.Pow(x, y);
        public static float exp(float x) => (float)Math.Exp(x);
        public static float log(float x) => (float)Math.Log(x);
        public static float sin(float x) => (float)Math.Sin(x);
        public static float cos(float x) => (float)Math.Cos(x);
        public static float tan(float x) => (float)Math.Tan(x);
        public static float asin(float x) => (float)Math.Asin(x);
        public static float acos(float x) => (float)Math.Acos(x);
        public static float atan(float x) => (float)Math.Atan(x);
        public static float atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float radians(float x) => x * (PI / 180f);
        public static float degrees(float x) => x * (180f / PI);

        public static float dot(float2 a, float2 b) => a.x * b.x + a.y * b.y;
        public static float dot(float3 a, float3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float dot(float4 a, float4 b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        public static float dot(quaternion a, quaternion b) => dot(a.value, b.value);
        public static float3 cross(float3 a, float3 b) => new float3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float length(float2 x) => sqrt(dot(x, x));
        public static float length(float3 x) => sqrt(dot(x, x));
        public static float lengthsq(float2 x) => dot(x, x);
        public static float lengthsq(float3 x) => dot(x, x);
        public static float distance(float2 a, float2 b) => length(b - a);
        public static float distance(float3 a, float3 b) => length(b - a);
        public static float distancesq(float2 a, float2 b) => lengthsq(b - a);
        public static float distancesq(float3 a, float3 b) => lengthsq(b - a);
        public static float2 normalize(float2 x) => rsqrt(dot(x, x)) * x;
        public static float3 normalize(float3 x) => rsqrt(dot(x, x)) * x;
        public static float4 normalize(float4 x) => rsqrt(dot(x, x)) * x;
        public static float3 normalizesafe(float3 x, float3 defaultvalue = new float3())
        {
            float len = dot(x, x);
            return len > float.MinValue ? x * rsqrt(len) : defaultvalue;
        }

        public static quaternion normalize(quaternion q) => new quaternion(normalize(q.value));
        public static quaternion conjugate(quaternion q) => new quaternion(-q.value.x, -q.value.y, -q.value.z, q.value.w);
        public static quaternion inverse(quaternion q) => new quaternion(conjugate(q).value / dot(q.value, q.value));
        public static quaternion mul(quaternion a, quaternion b) => (UnityEngine.Quaternion)a * (UnityEngine.Quaternion)b;
        public static float3 mul(quaternion q, float3 v) => (UnityEngine.Quaternion)q * (UnityEngine.Vector3)v;
        public static float3 rotate(quaternion q, float3 v) => mul(q, v);
        public static float3 forward(quaternion q) => mul(q, new float3(0f, 0f, 1f));
        public static float3 up(quaternion q) => mul(q, new float3(0f, 1f, 0f));
        public static quaternion nlerp(quaternion a, quaternion b, float t)
        {
            if (dot(a, b) < 0f) b.value = -b.value;
            return normalize(new quaternion(lerp(a.value, b.value, t)));
        }
        public static quaternion slerp(quaternion a, quaternion b, float t)
        {
            float d = dot(a, b);
            if (d < 0f) { d = -d; b.value = -b.value; }
            if (d >= 0.9995f) return nlerp(a, b, t);
            float angle = acos(d), s = rsqrt(1f - d * d);
            float wa = sin(angle * (1f - t)) * s, wb = sin(angle * t) * s;
            return new quaternion(a.value * wa + b.value * wb);
        }
        public static float4 mul(float4x4 m, float4 v) => (UnityEngine.Matrix4x4)m * (UnityEngine.Vector4)v;
        public static float4x4 mul(float4x4 a, float4x4 b) => (UnityEngine.Matrix4x4)a * (UnityEngine.Matrix4x4)b;
        public static float3 transform(float4x4 m, float3 p) => ((UnityEngine.Matrix4x4)m).MultiplyPoint3x4(p);
    }
}
