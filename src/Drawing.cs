/*
 * Draws a GUI line, meant for OnGUI, by scaling and rotating a lazily created 1×1 texture through
 * GUI.matrix. Every overload ends in the Vector2 version, defaulting to GUI.contentColor and width
 * 1, and the Rect forms draw from (x, y) to (x + width, y + height).
 */
using UnityEngine;

public class Drawing
{
    public static Texture2D lineTex = null;
    public static void DrawLine(Rect rect) { DrawLine(rect, GUI.contentColor, 1.0f); }
    public static void DrawLine(Rect rect, Color color) { DrawLine(rect, color, 1.0f); }
    public static void DrawLine(Rect rect, float width) { DrawLine(rect, GUI.contentColor, width); }
    public static void DrawLine(Rect rect, Color color, float width) { DrawLine(new Vector2(rect.x, rect.y), new Vector2(rect.x + rect.width, rect.y + rect.height), color, width); }
    public static void DrawLine(Vector2 pointA, Vector2 pointB) { DrawLine(pointA, pointB, GUI.contentColor, 1.0f); }
    public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color) { DrawLine(pointA, pointB, color, 1.0f); }
    public static void DrawLine(Vector2 pointA, Vector2 pointB, float width) { DrawLine(pointA, pointB, GUI.contentColor, width); }
    public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color, float width)
    {
        Matrix4x4 savedMatrix = GUI.matrix;
        if (!lineTex)
            lineTex = new Texture2D(1, 1);
        Color savedColor = GUI.color;
        GUI.color = color;

        // Vector3.Angle is unsigned, so the sign comes from the y order: from (0,10) to (10,0) the
        // angle is 45 and becomes -45.
        float angle = Vector3.Angle(pointB - pointA, Vector2.right);
        if (pointA.y > pointB.y) angle = -angle;

        // The pivot is half a pixel below pointA, the middle of the 1-pixel texture, so the width
        // spreads evenly on either side of the line.
        GUIUtility.ScaleAroundPivot(new Vector2((pointB - pointA).magnitude, width), new Vector2(pointA.x, pointA.y + 0.5f));
        GUIUtility.RotateAroundPivot(angle, pointA);

        GUI.DrawTexture(new Rect(pointA.x, pointA.y, 1, 1), lineTex);
        GUI.matrix = savedMatrix;
        GUI.color = savedColor;
    }
}
