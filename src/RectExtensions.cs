using UnityEngine;
/// <summary>
/// 2D Rectangle utilities
/// </summary>
public static class RectExtensions
{
    /// <summary>
    /// Get a list of the four corners of the rect (order: bottom-left, bottom-right, top-right, top-left)
    /// </summary>
    public static Vector3[] GetCorners(this Rect rect)
    {
        // The Vector2 values widen to Vector3, so every corner has z = 0.
        return new Vector3[]
        {
            rect.min,
            rect.min + new Vector2(rect.size.x, 0),
            rect.min + rect.size,
            rect.min + new Vector2(0, rect.size.y)
        };
    } 

    /// <summary>
    /// Create a rect from center and size
    /// </summary>
    public static Rect RectByCenter(this Vector2 center, Vector2 size)
    {
        // For example, center (5, 5) with size (2, 4) gives min (4, 3).
        return new Rect(center - size / 2, size);
    }

    /// <summary>
    /// Create a rect from center and size
    /// </summary>
    public static Rect RectByCenter(float centerX, float centerY, float width, float height)
    {
        return new Rect(centerX - width / 2, centerY - height / 2, width, height);
    }

    /// <summary>
    /// Calculates the minimum distance between any point on the rect and the given point. 
    /// </summary>
    /// <remarks>If the point is inside the rect 0 will be returned</remarks>
    public static float DistanceTo(this Rect rect, Vector2 point)
    {
        // The outside is split into nine regions. A point diagonal to the rect measures to the
        // nearest corner, and a point beside an edge measures the straight gap. For a rect from
        // (0, 0) to (10, 10), the point (13, 14) is 5 from corner (10, 10).
        if (point.x < rect.xMin)
        {
            if (point.y < rect.yMin)
                return (point - new Vector2(rect.xMin, rect.yMin)).magnitude;
            else if (point.y > rect.yMax)
                return (point - new Vector2(rect.xMin, rect.yMax)).magnitude;
            else
                return rect.xMin - point.x;
        }
        else if (point.x > rect.xMax)
        {
            if (point.y < rect.yMin)
                return (point - new Vector2(rect.xMax, rect.yMin)).magnitude;
            else if (point.y > rect.yMax)
                return (point - new Vector2(rect.xMax, rect.yMax)).magnitude;
            else
                return point.x - rect.xMax;
        }
        else
        {
            // A point lying exactly on an edge counts as inside and returns 0.
            if (point.y < rect.yMin)
                return rect.yMin - point.y;
            else if (point.y > rect.yMax)
                return point.y - rect.yMax;
            else
                return 0; // Inside the rect
        }
    }
}
