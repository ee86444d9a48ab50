/*
 * Converts a world point to screen space with y counted from the top, e.g. y 100 on a 1080-high
 * screen becomes 980.
 */
using UnityEngine;

public static class CameraExtrensions {
    public static Vector3 WorldToScreenPoint_CorrectY(this Camera cam, Vector3 worldPos) {
        Vector3 output = cam.WorldToScreenPoint(worldPos);
        output.y = Screen.height - output.y;
        return output;
    }
}
