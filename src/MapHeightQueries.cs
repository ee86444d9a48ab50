/*
 * Places positions on the terrain in two stages: a coarse height from the active MapHeightArray,
 * which is 0 when none is active, then a ground cast from that coarse point through
 * GroundUnitCast. The Vector3, Matrix4x4 and path variants all go through GetCoarseAlignedPosition
 * and then GetRaycastedPosition. onlyPositive clamps negative heights. Path helpers either return
 * a new aligned list or overwrite the given list in place.
 */
using System.Collections.Generic;

using UnityEngine;

using meldefen.Mapping.HeightLayout;
using meldefen.Regiments.Units;

namespace meldefen
{
    public static class MapHeightQueries
    {
        static float mhaStep => 64;
        static float step => 1f;

        public static float GetCoarseHeightAt(Vector3 pos, bool onlyPositive = false)
        {
            var coarseHeight = MapHeightArray.active == null ? 0 : MapHeightArray.active.GetHeight(pos);
            return onlyPositive ? coarseHeight.OnlyPositive() : coarseHeight;
        }

        public static Vector3 GetCoarseAlignedPosition(this Vector3 position, bool onlyPositive = false)
        {
            var height = GetCoarseHeightAt(position, onlyPositive);
            return new Vector3(position.x, height, position.z);
        }

        public static float GetHeightAt(Vector3 position, bool onlyPositive = false)
        {
            var coarsePos = GetCoarseAlignedPosition(position);
            // A coarse height of exactly 0 skips the cast and returns 0. This includes the case
            // with no active height array.
            if (coarsePos.y==0) return coarsePos.y;

            RaycastHit hit;
            return GetRaycastedPosition(coarsePos, out hit, onlyPositive).y;
        }

        public static Matrix4x4 GetAlignedPosition(this Matrix4x4 trs, bool onlyPositive = false)
        {
            return trs.CopySetT(GetAlignedPosition(trs._T(), onlyPositive));
        }

        public static Vector3 GetAlignedPosition(this Vector3 position, bool onlyPositive = false)
        {
            var coarsePos = GetCoarseAlignedPosition(position);
            // As in GetHeightAt, a coarse height of 0 returns the point at height 0 without
            // casting.
            if (coarsePos.y == 0) return coarsePos;

            RaycastHit hit;
            return GetRaycastedPosition(coarsePos, out hit, onlyPositive);
        }

        public static Vector3 GetAlignedPosition(Vector3 position, out RaycastHit hit, bool onlyPositive = false)
        {
            // This overload always casts, even at coarse height 0, so that hit is filled in for
            // the caller.
            return GetRaycastedPosition(GetCoarseAlignedPosition(position), out hit, onlyPositive);
        }

        static Vector3 GetRaycastedPosition(Vector3 coarsePos, out RaycastHit hit, bool onlyPositive = false)
        {
            // If the cast misses, the coarse position is used, clamped when onlyPositive is set.
            if (!coarsePos.GroundUnitCast(out hit)) return onlyPositive ? coarsePos.PositiveY() : coarsePos;
            var height = onlyPositive ? hit.point.y.OnlyPositive() : hit.point.y;
            return new Vector3(coarsePos.x, height, coarsePos.z);
        }

        public static Matrix4x4 GetAlignedTRS(Matrix4x4 trs, float yOffset = 0)
        {
            return Matrix4x4.TRS(
                GetAlignedPosition(trs._T()) + Vector3.up * yOffset,
                trs._R(),
                trs._S()
                );
        }

        public static MPath GetAlignedPath(this MPath path, float yOffset = 0)
        {
            // A new MPath is built from the aligned copy. The source path is not changed.
            return new MPath(GetAlignedPath(path.points, yOffset));
        }

        public static List<Vector3> GetAlignedPath(List<Vector3> points, float yOffset = 0)
        {
            var alignedPoints = new List<Vector3>();
            for (int ii = 0; ii < points.Count; ii++)
            {
                alignedPoints.Add(GetAlignedPosition(points[ii]) + Vector3.up * yOffset);
            }
            return alignedPoints;
        }

        public static void AlignPoints(this List<Vector3> path, float yOffset = 0)
        {
            for (int ii = 0; ii<path.Count;ii++)
            {
                // Each point is overwritten in place, raised by yOffset above the aligned height.
                path[ii] = GetAlignedPosition(path[ii]) + Vector3.up * yOffset;
            }
        }

        public static void AlignPoints(List<Matrix4x4> path, float yOffset = 0)
        {
            for (int ii = 0; ii < path.Count; ii++)
            {
                // Only the translation is realigned. GetAlignedTRS keeps rotation and scale, and
                // yOffset is then added to the translation.
                var newPoint = GetAlignedTRS(path[ii]);
                path[ii] = newPoint.CopySetT(newPoint._T() + Vector3.up * yOffset);
            }
        }
    }
}
