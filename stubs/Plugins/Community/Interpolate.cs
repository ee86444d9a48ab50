// Stand-in for the community Interpolate script: easing functions, Bezier curves and Catmull-Rom
// splines sampled into points.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Interpolate
{
    public enum EaseType { EaseInOutQuad, EaseInOutCubic }

    // Value at elapsedTime of a move from start by distance lasting duration.
    public delegate float Function(float start, float distance, float elapsedTime, float duration);

    public static Function Ease(EaseType type)
    {
        switch (type)
        {
            case EaseType.EaseInOutQuad: return EaseInOutQuad;
            default: return EaseInOutCubic;
        }
    }

    static float EaseInOutQuad(float start, float distance, float elapsedTime, float duration)
    {
        float t = Mathf.Clamp(elapsedTime, 0, duration) / (duration / 2);
        if (t < 1) return distance / 2 * t * t + start;
        t--;
        return -distance / 2 * (t * (t - 2) - 1) + start;
    }

    static float EaseInOutCubic(float start, float distance, float elapsedTime, float duration)
    {
        float t = Mathf.Clamp(elapsedTime, 0, duration) / (duration / 2);
        if (t < 1) return distance / 2 * t * t * t + start;
        t -= 2;
        return distance / 2 * (t * t * t + 2) + start;
    }

    /// <summary>
    /// slices + 1 points along the Bezier curve with the given control points, the curve parameter
    /// of each step given by the ease function.
    /// </summary>
    public static IEnumerable<Vector3> NewBezier(Function ease, Vector3[] points, int slices)
    {
        if (points.Length == 0) yield break;
        var work = new Vector3[points.Length];
        for (int step = 0; step <= slices; step++)
        {
            float t = slices > 0 ? ease(0, 1, step, slices) : 1;
            Array.Copy(points, work, points.Length);
            for (int n = points.Length - 1; n > 0; n--)
                for (int i = 0; i < n; i++)
                    work[i] = Vector3.LerpUnclamped(work[i], work[i + 1], t);
            yield return work[0];
        }
    }

    /// <summary>
    /// A Catmull-Rom spline through the nodes: the first node, then slices points per segment, each
    /// segment ending on its node. A loop adds the segment back to the first node without repeating it.
    /// </summary>
    public static IEnumerable<Vector3> NewCatmullRom(IList<Vector3> nodes, int slices, bool loop = false)
    {
        int count = nodes.Count;
        if (count < 2 || slices < 1)
        {
            foreach (var node in nodes) yield return node;
            yield break;
        }
        yield return nodes[0];
        int segments = loop ? count : count - 1;
        for (int s = 0; s < segments; s++)
        {
            Vector3 p0 = Node(nodes, s - 1, loop), p1 = Node(nodes, s, loop), p2 = Node(nodes, s + 1, loop), p3 = Node(nodes, s + 2, loop);
            int last = loop && s == segments - 1 ? slices - 1 : slices;
            for (int i = 1; i <= last; i++)
            {
                float t = (float)i / slices, t2 = t * t, t3 = t2 * t;
                yield return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
            }
        }
    }

    // Open splines repeat their end nodes as the outer control points.
    static Vector3 Node(IList<Vector3> nodes, int index, bool loop)
    {
        int count = nodes.Count;
        if (loop) return nodes[((index % count) + count) % count];
        return nodes[Mathf.Clamp(index, 0, count - 1)];
    }
}
