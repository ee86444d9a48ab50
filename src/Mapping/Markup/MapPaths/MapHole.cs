using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.Markup.MapPaths
{
    /// <summary>
    /// A hole inside a closed path; its points are returned in reverse so its winding runs opposite
    /// to the boundary.
    /// </summary>
    public class MapHole : MapPath
    {

        public override List<Vector3> GetActualPoints(bool inWorldspace = true)
        {
            var points = new List<Vector3>(base.GetActualPoints(inWorldspace));
            // Reversal acts on a copy of the list returned by the base, so the cached list
            // keeps its order.
            points.Reverse();
            return points;
        }
        public override MPath GetActualPath(bool inWorldspace = true)
        {
            return new MPath(GetActualPoints(inWorldspace));
        }
        protected override void OnDrawGizmos()
        {
            //Call to reload shape when parent changes
            if (localPoints == null) return;
            
            // Drawn dimmer than the boundary so holes read as cut-outs.
            Visualizer.basics(eVisType.Gizmo).Path(GetActualPoints(), shapeColor*0.33f,true);
        }
    }
}
