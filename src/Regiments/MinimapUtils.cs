/*
 * Converts between screen points on a minimap rect and world positions, scaling by the play
 * bounds. Both directions treat the rect's local origin and the world origin as matching. For
 * example, with a 200-wide rect and a 1000-wide map, local x 50 maps to world x 250, and world x
 * 250 maps back to 50.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    public static class MinimapUtils
    {
        public static Vector3 ScreenPointToWorldPos(Vector2 screenPos, Camera camera, RectTransform rectTr)
        {
            Bounds mapBounds = MapInfo.GetPlayBounds();

            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTr, screenPos, camera, out localPoint);

            Vector2 finalPos = new Vector2(
                localPoint.x / rectTr.rect.size.x,
                localPoint.y / rectTr.rect.size.y);

            return Vector3.Scale(mapBounds.size, new Vector3(finalPos.x, 0, finalPos.y));
        }

        public static Vector2 WorldPosToMinimapPos(Vector3 worldPos, RectTransform rectTr)
        {
            Bounds mapBounds = MapInfo.GetPlayBounds();

            Vector2 normalizedPos = new Vector2(
                worldPos.x / mapBounds.extents.x,
                worldPos.z / mapBounds.extents.z);

            return Vector2.Scale(rectTr.rect.size / 2f, normalizedPos);
        }
    }
}
