/*
 * Maps a RectTransform's four world corners into screen coordinates and builds a screen rect from
 * them. GetScreenSpaceRect and GetScreenSpaceCorners allocate a new array, while the NonAlloc
 * variants fill a caller-provided array of at least four elements; every path ends in
 * GetScreenSpaceCornersNonAlloc.
 */
using UnityEngine;
using UnityEngine.UI;

public static class RectTransformExtensions 
{
    public static Rect GetScreenSpaceRect(this RectTransform rectTr, Canvas parentCanvas)
    {
        Vector3[] cornersBuffer = GetScreenSpaceCorners(rectTr, parentCanvas);
        return GetScreenSpaceRectNonAlloc(rectTr, ref cornersBuffer, parentCanvas);
    }

    public static Rect GetScreenSpaceRectNonAlloc(this RectTransform rectTr, ref Vector3[] corners, Canvas parentCanvas)
    {
        GetScreenSpaceCornersNonAlloc(rectTr, ref corners, parentCanvas);

        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners 0 and 2
        // are opposite corners and their difference gives the size.
        Vector2 min = corners[0];
        Vector3 size = corners[2] - corners[0];
        return new Rect(min, size);
    }

    public static Vector3[] GetScreenSpaceCorners(this RectTransform rectTr, Canvas canvas)
    {
        Vector3[] corners = new Vector3[4];
        return GetScreenSpaceCornersNonAlloc(rectTr, ref corners, canvas);
    }

    public static Vector3[] GetScreenSpaceCornersNonAlloc(this RectTransform rectTr, ref Vector3[] corners, Canvas canvas)
    {
        rectTr.GetWorldCorners(corners);

        // If we have a rootCanvas for resolving ScreenPoint use it
        if (canvas.rootCanvas.isActiveAndEnabled && canvas.rootCanvas.renderMode != RenderMode.ScreenSpaceOverlay)
        {  
            // Only camera-rendered root canvases are projected; an overlay or inactive root canvas
            // returns the world corners unchanged.
            Camera camera = canvas.rootCanvas.worldCamera;
            for (int i = 0; i < 4; i++)
            {
                corners[i] = camera.WorldToScreenPoint(corners[i]);
                if (canvas.rootCanvas.renderMode == RenderMode.WorldSpace) corners[i].y = Screen.height - corners[i].y; // Convert to a top-left screen origin
            }
        }

        return corners;
    }
}
