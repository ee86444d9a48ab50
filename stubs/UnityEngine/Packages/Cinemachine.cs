// Stand-in for Cinemachine's paths (CinemachinePathBase, CinemachineSmoothPath): the path is a
// smooth (Catmull-Rom) curve through its waypoints in the object's space, open or looped, and is
// evaluated for real in path units, distance or normalised distance.
using System;
using UnityEngine;

namespace Cinemachine
{
    public abstract partial class CinemachinePathBase : MonoBehaviour
    {
        public enum PositionUnits { PathUnits, Distance, Normalized }

        [Tooltip("Samples per segment used to measure distance along the path.")]
        public int m_Resolution = 20;

        public abstract float MinPos { get; }
        public abstract float MaxPos { get; }
        public abstract bool Looped { get; }
        // Local-space point at a position in path units.
        protected abstract Vector3 EvaluateLocalPosition(float pos);

        protected Vector3 EvaluatePosition(float pos) => transform.TransformPoint(EvaluateLocalPosition(StandardizePos(pos)));
        public Vector3 EvaluatePositionAtUnit(float pos, PositionUnits units) => EvaluatePosition(ToNativePathUnits(pos, units));

        protected float StandardizePos(float pos)
        {
            float len = MaxPos - MinPos;
            if (Looped && len > 0f)
            {
                pos = (pos - MinPos) % len;
                if (pos < 0f) pos += len;
                return pos + MinPos;
            }
            return Mathf.Clamp(pos, MinPos, MaxPos);
        }

        // Cumulative world distance at each sample, m_Resolution samples per path unit.
        float[] Distances()
        {
            int steps = Math.Max(1, Mathf.RoundToInt((MaxPos - MinPos) * Math.Max(1, m_Resolution)));
            var d = new float[steps + 1];
            Vector3 prev = EvaluatePosition(MinPos);
            for (int i = 1; i <= steps; i++)
            {
                var p = EvaluatePosition(MinPos + (MaxPos - MinPos) * i / steps);
                d[i] = d[i - 1] + Vector3.Distance(prev, p);
                prev = p;
            }
            return d;
        }

        float ToNativePathUnits(float pos, PositionUnits units)
        {
            if (units == PositionUnits.PathUnits) return pos;
            // The distance table is rebuilt by sampling the whole path on every conversion, where
            // Cinemachine caches it until InvalidateDistanceCache.
            var d = Distances();
            float length = d[d.Length - 1];
            if (length <= 0f) return MinPos;
            float dist = units == PositionUnits.Normalized ? pos * length : pos;
            if (Looped) { dist %= length; if (dist < 0f) dist += length; }
            else dist = Mathf.Clamp(dist, 0f, length);
            int i = 1;
            while (i < d.Length - 1 && d[i] < dist) i++;
            float seg = d[i] - d[i - 1];
            float t = i - 1 + (seg > 0f ? (dist - d[i - 1]) / seg : 0f);
            return MinPos + (MaxPos - MinPos) * t / (d.Length - 1);
        }
    }

    public partial class CinemachineSmoothPath : CinemachinePathBase
    {
        [Serializable]
        public struct Waypoint
        {
            public Vector3 position;
            public float roll;
        }

        public bool m_Looped;
        public Waypoint[] m_Waypoints = new Waypoint[0];

        public override float MinPos => 0f;
        public override float MaxPos => m_Waypoints.Length == 0 ? 0f : m_Looped ? m_Waypoints.Length : m_Waypoints.Length - 1;
        public override bool Looped => m_Looped;

        Vector3 Point(int i)
        {
            int n = m_Waypoints.Length;
            i = m_Looped ? ((i % n) + n) % n : Mathf.Clamp(i, 0, n - 1);
            return m_Waypoints[i].position;
        }

        protected override Vector3 EvaluateLocalPosition(float pos)
        {
            if (m_Waypoints.Length == 0) return Vector3.zero;
            int i = Mathf.Min((int)Mathf.Floor(pos), (int)MaxPos - (m_Looped ? 0 : 1));
            if (i < 0) i = 0;
            float t = pos - i;
            Vector3 p0 = Point(i - 1), p1 = Point(i), p2 = Point(i + 1), p3 = Point(i + 2);
            float t2 = t * t, t3 = t2 * t;
            // This is a Catmull-Rom segment through p1 and p2. Cinemachine's smooth path instead
            // uses Bezier control points solved for second-order continuity, so points between
            // waypoints differ slightly.
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }
    }
}
