/*
 * Sets the point count before the points so the renderer draws exactly the array's positions.
 */
using UnityEngine;

public static class LineRendererExtensions {
    public static void SetPositionsAndCount(this LineRenderer lineR, Vector3[] positions) {
        lineR.positionCount = positions.Length;
        lineR.SetPositions(positions);
    }
}
