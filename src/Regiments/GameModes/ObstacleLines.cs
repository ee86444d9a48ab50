/*
 * This scene component holds a side, a generation chance and a list of open map paths for that
 * side's obstacle lines. GrabPaths replaces the list with every path found on child objects.
 * AddPath creates a new two-point path under this transform. In the editor, OnDrawGizmos draws
 * each path and its points in a colour for the side.
 */
using meldefen.Mapping.Markup.MapPaths;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Math = System.Math;

namespace meldefen.Regiments.GameModes
{
    public class ObstacleLines : MonoBehaviour
    {
        [Range(0, 1)]
        public float genChance = 1;

        public eSides side;
        
        public List<MapOpenPath> paths;

        public void GrabPaths()
        {
            paths = GetComponentsInChildren<MapOpenPath>().ToList();
        }
        
        public void AddPath()
        {
            var pathMaker = new MapPathMaker(5);
            // The new path has points at zero and (100, 100, 100), uses 5 as the maker's argument,
            // and is parented to this transform.
            pathMaker.TryMakeOpenPath(new List<Vector3>() { Vector3.zero, Vector3.one * 100 }, out var pth, transform);
            paths.Add(pth);
        }

        void OnDrawGizmos()
        {
            if (paths == null)
                return;

            // Removes deleted paths from the list itself, not from a copy, each time gizmos are
            // drawn. Unity's null check also treats destroyed objects as null.
            paths.RemoveAll(p => p == null);

            Color color = SelectColor(side);

            for (int i = 0; i < paths.Count; i++)
            {
                var path = paths[i];

                if (path == null)
                    continue;

                var points = path.GetActualPoints().ToList();

                // Each point is raised 15 units before drawing; the path's own points are not
                // changed.
                for (int j = 0; j < points.Count; j++)
                    points[j] += Vector3.up * 15;

                Visualizer.basics(eVisType.Gizmo).Path(points, color);
                Visualizer.basics(eVisType.Gizmo).Points(points, color, size: 35);
            }
        }

        Color SelectColor(eSides side)
        {
            // Each colour is mixed 75% of the way from white, giving a lighter red or blue. Any
            // side other than Red or Blue draws in white.
            var red_ = Color.Lerp(Color.white, Color.red, .75f);
            var blue_ = Color.Lerp(Color.white, Color.blue, .75f);

            if (side == eSides.Blue)
                return blue_;
            if (side == eSides.Red)
                return red_;

            return Color.white;
        }
    }
}
