using UnityEngine;

/// <summary>
/// Float helpers that Mathf lacks.
/// </summary>
public static class MathfExtra {
    /// <summary>
    /// True when a and b differ by no more than epsilon.
    /// </summary>
    public static bool Approximately(float a, float b, float epsilon) {
        return Mathf.Abs(a - b) <= epsilon;
    }
}
