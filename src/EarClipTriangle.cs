/*
 * Holds a triangle's three corners plus their axis-aligned bounds in the XZ plane, stored in a
 * Rect with world x as x and world z as y.
 */
using UnityEngine;

public class EarClipTriangle
{
    public Vector3 a, b, c;
    public Rect bounds;
    public EarClipTriangle(Vector3 a, Vector3 b, Vector3 c)
    {
        this.a = a;
        this.b = b;
        this.c = c;
        // The rect starts at a with zero size, and each of b and c widens whichever edges it lies
        // beyond.
        bounds = new Rect(a.x, a.z, 0, 0);
        var vertex3s = new Vector3[] { a, b, c };
        for (int i = 1; i < 3; i++)
        {
            if (bounds.xMin > vertex3s[i].x)
            {
                bounds.xMin = vertex3s[i].x;
            }
            if (bounds.xMax < vertex3s[i].x)
            {
                bounds.xMax = vertex3s[i].x;
            }

            if (bounds.yMin > vertex3s[i].z)
            {
                bounds.yMin = vertex3s[i].z;
            }
            if (bounds.yMax < vertex3s[i].z)
            {
                bounds.yMax = vertex3s[i].z;
            }

        }
    }
}
