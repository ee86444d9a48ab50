/*
 * Wraps Unity physics queries used across the game: casts straight down from above a position,
 * which back the terrain position and normal lookups, and casts from the main camera through the
 * mouse cursor or the screen center. Each method returns the physics call's own result, whether a
 * hit flag, a hit array or a hit count.
 */
using UnityEngine;
using meldefen;

public static class CustomRaycast
{
    public static bool RaycastFromSky(Vector3 pos, out RaycastHit info, LayerMask layer, float height = 250)
    {
        // pos is a copied struct, so setting y leaves the caller's vector unchanged; the ray then
        // runs from y = height for 2 × height, covering 250 down to -250 with the default.
        pos.y = height;
        return Physics.Raycast(pos, Vector3.down, out info, 2 * height, layer);
    }
    public static bool RaycastFromSky(Vector3 pos, LayerMask layer, float height = 250)
    {
        RaycastHit info;
        return RaycastFromSky(pos, out info, layer, height);
    }

    public static Vector3 GetPosOnTerrain(Vector3 pos)
    {
        // The terrain layer (9) is the only layer this terrain lookup tests.
        if (SpherecastFromSky(pos, 1, out var hit, GLOBALS.LAYER_TERRAIN_BIT_MASK))
        {
            return hit.point;
        }
        // A miss still returns a position, the zero vector, after logging a warning.
        Debug.LogWarning("GetPosOnTerrain() found no terrain at raycast point " + pos + ", returning zero vector3");
        return Vector3.zero;
    }

    public static Vector3 GetNormalOnTerrain(Vector3 pos)
    {
        if (SpherecastFromSky(pos, 1, out var hit, GLOBALS.LAYER_TERRAIN_BIT_MASK))
        {
            return hit.normal;
        }
        // A miss returns straight up, the normal of flat ground, with no warning.
        return Vector3.up;
    }

    public static bool SpherecastFromSky(Vector3 pos, float radius, out RaycastHit info, LayerMask layer, float height = 250)
    {
        // Unlike RaycastFromSky, the origin is lifted from the position
        // MapHeightQueries.GetAlignedPosition returns rather than placed at a fixed y.
        Vector3 raycastOrigin = MapHeightQueries.GetAlignedPosition(pos, true) + Vector3.up * height;
        // With the default height and radius 1 the cast length is 2 × 250 + 1 = 501.
        return Physics.SphereCast(raycastOrigin, radius, Vector3.down, out info, 2 * height + radius, layer);
    }
    public static bool SpherecastFromSky(Vector3 pos, float radius, LayerMask layer, float height = 250)
    {
        RaycastHit info;
        return SpherecastFromSky(pos, radius, out info, layer, height);
    }
    public static int SpherecastAllFromSky(RaycastHit[] results, Vector3 pos, float radius, LayerMask layer, float height = 250)
    {
        Vector3 raycastOrigin = MapHeightQueries.GetAlignedPosition(pos, true) + Vector3.up * height;
        // Hits are written into the caller's array, at most its length, and the number written is
        // returned.
        return Physics.SphereCastNonAlloc(raycastOrigin, radius, Vector3.down, results, 2 * height + radius, layer);
    }

    public static bool RaycastCamToCursor(out RaycastHit hit, LayerMask layer)
    {
        // Every cursor-based cast builds its ray from the main camera through Input.mousePosition
        // and stops at 10000 units; the screen-center cast below uses viewport (0.5, 0.5) and no
        // distance limit.
        Ray ray = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false).ScreenPointToRay(Input.mousePosition);
        return Physics.Raycast(ray, out hit, 10000f, layer);
    }
    public static bool RaycastCamToCenterOfTheScreen(out RaycastHit hit, LayerMask layer)
    {
        Ray ray = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false).ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        return Physics.Raycast(ray, out hit, Mathf.Infinity, layer);
    }

    public static bool SphereLinecast(Vector3 from, Vector3 to, float radius, out RaycastHit info, LayerMask layer)
    {
        Vector3 dir = to - from;
        float dist = Vector3.Distance(from, to);
        // Limiting the cast to the segment length ignores anything beyond 'to'.
        return Physics.SphereCast(from, radius, dir, out info, dist, layer);
    }

    public static bool SpherecastCamToCursor(out RaycastHit hit, LayerMask layer, float radius)
    {
        Ray ray = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false).ScreenPointToRay(Input.mousePosition);
        return Physics.SphereCast(ray, radius, out hit, 10000f, layer);
    }
    public static RaycastHit[] RaycastAllCamToCursor(LayerMask layer)
    {
        Ray ray = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false).ScreenPointToRay(Input.mousePosition);
        return Physics.RaycastAll(ray, 10000f, layer);
    }
    public static RaycastHit[] SpherecastAllCamToCursor(LayerMask layer, float radius)
    {
        Ray ray = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false).ScreenPointToRay(Input.mousePosition);
        return Physics.SphereCastAll(ray, radius, 10000f, layer);
    }
    public static int RaycastAllCamToCursorNonAlloc(LayerMask layer, RaycastHit[] hits)
    {
        Ray ray = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false).ScreenPointToRay(Input.mousePosition);
        return Physics.RaycastNonAlloc(ray, hits, 10000f, layer);
    }
    public static int SpherecastAllCamToCursorNonAlloc(LayerMask layer, RaycastHit[] hits, float radius)
    {
        Ray ray = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false).ScreenPointToRay(Input.mousePosition);
        return Physics.SphereCastNonAlloc(ray, radius, hits, 10000f, layer);
    }


}
