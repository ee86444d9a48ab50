/*
 * An open map path: easing runs with isClosed false, the actual path is an open MPath and the
 * gizmo line is drawn unclosed. After each control point change the base rebuilds the cached
 * points, and then the path is offset by the holder's open path width into MShapes, which the
 * gizmo draws as the path's area.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Mapping.Markup.MapPaths
{
    public class MapOpenPath : MapPath
    {
        /// <summary>
        /// Not serialized, so after a script reload it is null until a control point change or the
        /// gizmo rebuilds it.
        /// </summary>
        private List<MShape> offsetShapes; 
        
        
        protected override void OnControlPointsChanged()
        {
            // The base call must come first, because RecalculateOffsetShapes reads GetActualPath,
            // which returns the world points the base has just rebuilt.
            base.OnControlPointsChanged();
            RecalculateOffsetShapes();
        }
        protected virtual void RecalculateOffsetShapes()
        {
            //Calculate offsets
            if (area!=null)
            {
                var pathShaper=new ShapeOffset(area.GetOpenPathWidth());
                pathShaper.AddPath(GetActualPath(),ShapeOffset.eAddType.OpenPath);
                pathShaper.Execute();
                offsetShapes=pathShaper.result_mShapes;
            }
            else{
                // Without a MapPathHolder above this object there is no width, so the offset
                // result is an empty list.
                offsetShapes=new List<MShape>();
            }
        }
        
        protected override List<Vector3> RecalculateActualPoints()
        {
            // Copying keeps localPoints from sharing the serialized list when ApplyEase returns
            // its input unchanged.
            var points=new List<Vector3>(_controlPoints);
            //Interpolate & Simplify  
            points=ApplyEase(points,false);
            if (simplification!=0) 
            { 
                // The tolerance is clamped to 0..HACK_SimplificationClamp, so an inspector value
                // of 5 simplifies with 1.
                var simplePoints=PolylineSimplify.SimplifyPoints(points,Mathf.Clamp(simplification,0,HACK_SimplificationClamp),true);
                //replace points only if the simplification does not destroy it
                if(MPath.IsValid(simplePoints)) points=simplePoints;
            } 
            return points;
        }

        public override MPath GetActualPath(bool inWorldspace = true)
        {
            return new MPath(GetActualPoints(inWorldspace).ToList(),false);
        }
        
        protected override void OnDrawGizmos()
        {
            //Call to reload shape when parent changes
            if (localPoints == null) return;
            Visualizer.basics(eVisType.Gizmo).Path(GetActualPoints(), shapeColor*0.75f,false);
            
            
            //Null inspection hack
            if(offsetShapes==null) RecalculateOffsetShapes();
            //Path area visualization
            Visualizer.basics(eVisType.Gizmo).MShapes(offsetShapes,shapeColor*0.37f);
        }
        
    }
}
