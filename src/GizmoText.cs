using UnityEngine;

public static class GizmoText
{
    public static void DrawText(string text, Vector3 position, Color? color = null, int fontSize = 0, float order = 0)
    {
        DrawText(GUI.skin, text, position, color, fontSize, order);
    }

    public static void DrawText(GUISkin guiSkin, string text, Vector3 position, Color? color = null, int fontSize = 0, float order = 0)
    {
#if UNITY_EDITOR
        GUIStyle labelStyle = new GUIStyle(GUI.skin.label);

        labelStyle.normal.textColor = color ?? Color.white;
        labelStyle.fontStyle = FontStyle.Bold;
        labelStyle.fontSize = fontSize;
        labelStyle.alignment = TextAnchor.MiddleCenter;

        var savedSkin = GUI.skin;
        GUI.skin = guiSkin;

        UnityEditor.Handles.Label(new Vector3(position.x, position.y + order, position.z), text, labelStyle);

        GUI.skin = savedSkin;
#endif
    }
}
