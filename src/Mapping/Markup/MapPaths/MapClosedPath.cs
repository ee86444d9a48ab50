/*
 * A closed map path that refuses control point lists shorter than three and owns holes as MapHole
 * components on child objects. New holes are built by MapPathMaker with this path's own
 * simplification and interpolation, so they are simplified and eased with the same settings as the
 * outline.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.Markup.MapPaths
{
    public class MapClosedPath : MapPath
    {



        /// <summary>
        /// Queries the list of holes ;
        /// </summary>
        /// <returns></returns>
        public List<MapHole> GetHoles()
        {
            // Inactive hole objects are left out, since GetComponentsInChildren skips them by
            // default.
            return GetComponentsInChildren<MapHole>().ToList();
        }

        public override MPath GetActualPath(bool inWorldspace = true)
        {
            return new MPath(GetActualPoints(inWorldspace));
        }

        public MapHole AddHole()
        {
            //Create default rectangle
            float holeSize = MapInfo.length / 20;
            // The default hole is a square with side MapInfo.length / 20, centred on the centre of
            // mass of the world-space actual points.
            var centerOfMass = GetActualPoints().GetCenterOfMass();
            var defaultRect = Construct.MakeRectangle(centerOfMass, holeSize, holeSize);
            return AddHole(defaultRect);
        }
        public MapHole AddHole(List<Vector3> hole)
        {
            var pathMaker = new MapPathMaker(simplification,interpolation);
            pathMaker.TryMakeHole(hole, out var mapHole,this);
            // Null when the simplified points fail MPath.IsValid, because TryMakeHole clears its
            // out value before that check.
            return mapHole;
        }

        public override void SetControlPoints(List<Vector3> newPoints, bool arePointsLocal = false)
        {
            if (newPoints.Count < 3)
                throw new UnityException("MapClosedPath Exception: Less than 3 points in a path.");
            
            base.SetControlPoints(newPoints, arePointsLocal);
        }
    }
}
