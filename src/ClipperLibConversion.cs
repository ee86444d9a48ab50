/*
 * Converts geometry between Unity vectors and ClipperLib integer points, so polygons in the
 * horizontal plane can be clipped and offset with integer arithmetic. Each Vector3 maps its x and
 * z to IntPoint X and Y, scaled by CL_INT_CONST; y is dropped on the way in and set to 0 on the
 * way back. The path and shape helpers apply these point conversions element by element. The MPath
 * variants also drop any path that fails MPath.IsValid.
 */
using System.Collections.Generic;
using UnityEngine;
using ClipperLib;


namespace meldefen {
	public class ClipperLibConversion : MonoBehaviour {

		/// <summary>
		/// Scale between world units and Clipper units. With 10000, coordinates keep four decimal
		/// places, and areas computed in Clipper units are divided by it twice.
		/// </summary>
		public static int CL_INT_CONST = 10000;


		public static List<List<IntPoint>> UShapeToCShape(List<List<Vector3>> UShape) {
			List<List<IntPoint>> CShape = new List<List<IntPoint>>();
			UShape.ForEach(p => CShape.Add(UPathToCPath(p)));
			return CShape;
		}


		public static List<IntPoint> UPathToCPath(IEnumerable<Vector3> UPath) {
			List<IntPoint> CPath = new List<IntPoint>();
			UPath.ForEach(v => CPath.Add(Vector3ToIntPoint(v)));
			return CPath;
		}


		public static List<List<Vector3>> CShapeToUShape(List<List<IntPoint>> CShape) {
			List<List<Vector3>> UShape = new List<List<Vector3>>();
			CShape.ForEach(path => UShape.Add(CPathToUVecList(path)));
			return UShape;
		}


		public static List<MPath> CShapeToUPaths(List<List<IntPoint>> CShape) {
			List<MPath> list = new List<MPath>();
			for(int i = 0; i < CShape.Count; i++) {
				// Open paths are converted without Loop. A path that MPath.IsValid rejects is
				// skipped rather than added as null.
				var s = CPathToUPath(CShape[i], false);
				if(s != null) list.Add(s);
			}
			return list;
		}


		public static List<MPath> CShapeToUPathsClosed(List<List<IntPoint>> CShape) {
			List<MPath> list = new List<MPath>();
			foreach(var path in CShape) {
				var s = CPathToUPath(path);
				if(s != null) list.Add(s);
			}
			return list;
		}

			
		public static List<Vector3> CPathToUVecList(List<IntPoint> CPath) {
			List<Vector3> UPath = new List<Vector3>();
			CPath.ForEach(pt => UPath.Add(IntPointToVector3(pt)));
			return UPath;
		}
		

		public static MPath CPathToUPath(List<IntPoint> CPath, bool loop = true) {
			var UPath = new List<Vector3>();
			CPath.ForEach(pt => UPath.Add(IntPointToVector3(pt)));
			if(loop) UPath.Loop();
			return MPath.IsValid(UPath) ? new MPath(UPath, false): null;
		}


		public static IntPoint Vector3ToIntPoint(Vector3 vec) { 
			// y is ignored, so points that differ only in height become the same IntPoint.
			return new IntPoint(floatToCDouble(vec.x), floatToCDouble(vec.z));
		}


		public static Vector3 IntPointToVector3(IntPoint pt) { 
			return new Vector3(CDoubleToFloat(pt.X), 0, CDoubleToFloat(pt.Y));
		}


		public static double floatToCDouble(float val) { 
			return val * CL_INT_CONST;
		}


		/// <summary>
		/// The integer coordinate is cast to float before dividing, so X = 12345 becomes 1.2345.
		/// </summary>
		public static float CDoubleToFloat(double cval) { 
			return (float)cval / CL_INT_CONST;
		}
	}
}
