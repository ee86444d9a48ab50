/*
 * Editing helpers for MapPath control points. Most work on the world-space control points and
 * finish with SetControlPoints, so the caches rebuild once per call; ReplaceMapShape instead
 * builds new map paths from shapes beside the original and hides the original.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using MoreLinq;
using UnityEngine;

namespace meldefen.Mapping.Markup.MapPaths
{
	public static class MapPathExtensions
	{




		public static void AddPoint(this MapPath mapShape)
		{
			var points=mapShape.GetControlPoints();
			// Needs at least one control point, as Last throws on an empty list; the new point
			// sits 20 units along world +X from the last.
			mapShape.AddPoint(points.Last() + Vector3.right*20);
		}
		
		public static void AddPointAtStart(this MapPath mapShape)
		{
			var points=mapShape.GetControlPoints();
			// Needs at least one control point; the new point sits 20 units along world -X before
			// the first.
			mapShape.AddPointAtStart(points.First() + Vector3.left*20);
		}
        
        public static void InsertPoint(this MapPath mapPath, Vector3 point, bool alignToPath = false) 
        { 
            //Can ever a there be case where a point is closest to a segment but not to a path due to rounding?
            var walker=new MPathWalker(new MPath(mapPath.GetControlPoints(), false)); 
            var aligned=walker.Align(point); 
            // Inserts right after the point at the segment index, e.g. index 1 gives insert index
            // 2, between points 1 and 2 of the list.
            var insertIndex=walker.GetSegData(aligned).index+1; 
            walker.mPath.Insert(insertIndex,alignToPath?aligned:point); 
             
            mapPath.SetControlPoints(walker.mPath.points);
        }

        public static void RemoveClosest(this MapPath mapPath, Vector3 point)
        {
	        var points = mapPath.GetControlPoints();
	        // Returns without change at two or fewer points, so a removal never leaves fewer than
	        // two.
	        if (points.Count <= 2) return;
	        
	        var closest = points.MinBy(p=>p.DistTo(point));
            // This removes from the cached world list itself, and SetControlPoints then rebuilds
            // everything from it; with duplicate positions List.Remove drops the first match.
            points.Remove(closest);
            
            //Recalculate
            mapPath.SetControlPoints(points);
        }

        public static void InsertPointsOnEdges(this MapPath mapShape, int pointsPerEdge) 
        { 
	        // Works on local control points and passes them back as local, so no space conversion
	        // happens.
	        var newPoints=meldefen.Math3d.Modify.InsertPointsAlongPath(mapShape.GetControlPoints(false),pointsPerEdge,true); 
            mapShape.SetControlPoints(newPoints, true);
        }

        public static void ReplaceMapShape(this MapPath mapShape, string folderName,List<MShape> shapes)
        {

            // The new sibling folder is named from folderName followed by the original object's
            // name.
            GameObject parentObj = new GameObject(folderName + mapShape.gameObject.name);
            parentObj.transform.parent=mapShape.transform.parent;

            MapPathMaker mapPathMaker = new MapPathMaker(mapShape.simplification,mapShape.interpolation);

            mapPathMaker.ParsePack(new MPack(shapes), out var closedPaths, out var openPaths, parentObj.transform);

            // Offset by parent position so that parented paths appear in the right place
            closedPaths.ForEach(p=>p.transform.position=mapShape.transform.position);
            closedPaths.ForEach(p=>p.transform.parent=parentObj.transform);
            
            openPaths.ForEach(p=>p.transform.position=mapShape.transform.position);
            openPaths.ForEach(p=>p.transform.parent=parentObj.transform);
            
            // The original is only deactivated, not destroyed.
            mapShape.gameObject.SetActive(false);
        }
        
        public static void MovePivotToCenterOfMass(this MapPath mapShape)
        {
            var points=mapShape.GetControlPoints();
            var com = Queries.GetCenterOfMass(points);
            
            // Shifting every world point by position minus centre of mass, converting with the old
            // transform and then moving the transform keeps the shape in place: with the object at
            // (0,0,0) and the centre at (10,0,0), the point (12,0,0) becomes (2,0,0), is stored as
            // local (2,0,0), and is back at (12,0,0) once the object sits at (10,0,0).
            var corDiff = mapShape.transform.position - com;
            for (int i = 0; i < points.Count; i++)
            {
                points[i] += corDiff;
            }

            mapShape.SetControlPoints(points);
            mapShape.transform.position = com;
        }



    }
	
	
	
	
}
