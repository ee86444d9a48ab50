/*
 * Gizmo-drawing helpers for game-mode components that hold lists of map points of type T. Each
 * renaming or drawing helper first strips null entries from the caller's list in place, then walks
 * the remaining points by index. Points are drawn as circles, dots or indexed labels at their
 * world positions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Mapping.GPPoints;

namespace meldefen.Regiments.GameModes
{
	public abstract class PABase<T> : MonoBehaviour where T : GPMapPoint
	{
        /// <summary>
        /// With hint "Spawn", three points become Spawn0, Spawn1 and Spawn2, matching the labels
        /// DrawHints draws for the same list.
        /// </summary>
        protected void RenamePoints(List<T> points, string hint)
        {
            RemoveNulls(points);

            for (int i = 0; i < points.Count; i++)
                points[i].name = hint + i;
        }

        protected void DrawObjectives(List<T> points, Color color)
        {
            RemoveNulls(points);

            for (int i = 0; i < points.Count; i++)
                Visualizer.primitives(eVisType.Gizmo).Circle(points[i].worldPos, color, points[i].radius);
        }

        protected void DrawSpawns(List<T> points, Color color)
        {
            RemoveNulls(points);

            for (int i = 0; i < points.Count; i++)
                Visualizer.primitives(eVisType.Gizmo).Point(points[i].worldPos, color, points[i].radius);
        }

        /// <summary>
        /// The label size is also passed, times four, as the last argument, so the default 12
        /// passes 48.
        /// </summary>
        protected void DrawHints(List<T> points, string hint, Color color, int size = 12)
        {
            RemoveNulls(points);

            for (int i = 0; i < points.Count; i++)
                GizmoText.DrawText(hint + i, points[i].worldPos, color, size, size * 4);
        }

		protected void DrawClosestDistances(List<T> from, List<T> to, Color color)
        {
            for (int i = 0; i < from.Count; i++)
                DrawClosestDistance(from[i], to, color);
        }

        /// <summary>
        /// Labels the point with its smallest XZDistTo gap to any point in to, measured from each
        /// target's radius edge, so a target 100 away with radius 30 counts as 70. The list to must
        /// not be empty, since Enumerable.Min throws on an empty sequence.
        /// </summary>
        protected void DrawClosestDistance(T from, List<T> to, Color color)
        {
            float minD = to.Min(p => p.worldPos.XZDistTo(from.worldPos) - p.radius);
            GizmoText.DrawText("minD: " + minD.ToString("0m"), from.worldPos, color, 10, 15);
        }

        protected void RemoveNulls(List<T> points)
        {
            points.RemoveAll(p => NullChecks.isNull(p));
        }
    }
}
