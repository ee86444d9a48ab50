/*
 * Runs ClipperLib boolean, offset and Minkowski operations on Unity geometry. ShapeClip and
 * ShapeOffset share ClipperShapeBase. Callers add paths, shapes or packs, then call Execute, which
 * fills a PolyTree and hands it to ParsePolyTree, and then read the results it stores. Input
 * passes through ClipperLibConversion and is rewound so that outlines are positive and holes
 * negative, which the positive fill rule needs for holes to subtract. ShapeMinkowski stands apart:
 * it converts its pattern and subject lists straight into a Minkowski sum, with no tree and no
 * validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClipperLib;
using UnityEngine;


namespace meldefen {

	public abstract class ClipperShapeBase {

		// members
		public const PolyFillType fillType = PolyFillType.pftPositive;
		public enum PathType { Subject, Clip }

		/// <summary>
		/// Null until Execute has parsed a tree, so result_mShapes and result_mPaths may only be
		/// read after Execute.
		/// </summary>
		public MPack result_mPack;
		public List<MPath> results_ClosedPaths;
		public List<MPath> results_OpenPaths;


		public List<MShape> result_mShapes { get { return result_mPack.shapes; } }
		public List<MPath> result_mPaths { get { return result_mPack.paths; } }


		//----------------------------------------------
		// paths to shapes parsers
		//
		protected virtual void ParsePolyTree(PolyTree polyTree) {
			// The same tree is read three ways: as shapes by MShapeUtil, and as separate closed
			// and open path lists. Closed paths go through Loop before validation; open ones do
			// not.
			MShapeUtil.ParsePolyTree(polyTree, out result_mPack);
			var c_closed = Clipper.ClosedPathsFromPolyTree(polyTree);
			var c_open = Clipper.OpenPathsFromPolyTree(polyTree);

			results_ClosedPaths = ClipperLibConversion.CShapeToUPathsClosed(c_closed);
			results_OpenPaths = ClipperLibConversion.CShapeToUPaths(c_open);
		}
	}



	public class ShapeClip : ClipperShapeBase {

        // members
        protected Clipper clipper;

		public enum CutType { Diff, Intersect, Union, Xor }


		public ShapeClip() {
			clipper = new Clipper();
		}


		public void Execute(CutType cutType) {
			PolyTree polyTree = new PolyTree();
			ClipType ctype;
			switch(cutType) {
				case CutType.Diff: ctype = ClipType.ctDifference; break;
				case CutType.Intersect: ctype = ClipType.ctIntersection; break;
				case CutType.Union: ctype = ClipType.ctUnion; break;
				default: ctype = ClipType.ctXor; break;
			}
			// Positive fill keeps only regions with winding above zero, which is why AddPath
			// forces positive orientation and AddHole negative. Added paths stay in the clipper
			// across Execute calls until Clear.
			clipper.Execute(ctype, polyTree, PolyFillType.pftPositive, PolyFillType.pftPositive);
			ParsePolyTree(polyTree);
		}


		/// <summary>
		/// Only the clipper input is reset; results from the last Execute remain.
		/// </summary>
		public virtual void Clear() {
			clipper.Clear();
		}


		//-----------------------------------------
		// adding packs
		//
		public virtual void AddPack(MPack pack, PathType type) {
			AddShapes(pack.shapes, type);
			AddPaths(pack.paths, type);
		}


		//-----------------------------------------
		// adding paths
		//
		public virtual void AddPath(MPath path, PathType type) {
			AddPath(path.points, type, path.isClosed);
		}


		public virtual void AddPath(IEnumerable<Vector3> path, PathType type, bool isClosed = true) {
			// ClipperLib accepts open paths only as subjects, so this is checked before any
			// conversion.
			if(type == PathType.Clip && !isClosed) {
				throw new System.Exception("Clip paths must be closed in ClipperLib");
			}

			var cPath = ClipperLibConversion.UPathToCPath(path);
			// Reversing negative paths makes every added outline fill under the positive rule.
			if(!Clipper.Orientation(cPath)) cPath.Reverse();
			clipper.AddPath(cPath, type == PathType.Subject ? PolyType.ptSubject : PolyType.ptClip, isClosed);
		}


		public virtual void AddHole(List<Vector3> path, PathType type, bool isClosed = true) {
			if(type == PathType.Clip && !isClosed) {
				throw new System.Exception("Clip paths must be closed in ClipperLib");
			}
			var cPath = ClipperLibConversion.UPathToCPath(path);
			// Holes are forced to negative winding so they subtract from the outline they lie in.
			if(Clipper.Orientation(cPath)) cPath.Reverse();
			clipper.AddPath(cPath, type == PathType.Subject ? PolyType.ptSubject : PolyType.ptClip, isClosed);
		}


		public virtual void AddHole(MPath path, PathType type, bool isClosed = true) {
			AddHole(path.points, type, isClosed);
		}


		public virtual void AddPaths(List<MPath> paths, PathType type) {
			paths.ForEach(path => AddPath(path, type));
		}


		//-----------------------------------------
		// adding shapes
		//
		public virtual void AddShape(MShape shape, PathType type = PathType.Subject) {
			AddPath(shape.boundary, type, true);
			shape.holes.ForEach(h => AddHole(h, type, true));
		}


		public virtual void AddShapes(List<MShape> shapes, PathType type = PathType.Subject) {
			shapes.ForEach(s => AddShape(s, type));
		}
    }


	//-------------------------------------------------
	// minkowski sum
	//
	public class ShapeMinkowski {

		// members
		protected List<Vector3> pattern;
		protected List<List<Vector3>> subjects;

		public List<List<Vector3>> results;
		
		public ShapeMinkowski(List<Vector3> pattern, List<List<Vector3>> subjects) {
			this.pattern = pattern; 
			this.subjects = subjects;
		}

		public void Execute(bool isClosed)  {
			// Each subject path is summed with the pattern, and isClosed tells Clipper whether the
			// subject paths are closed.
			List<List<IntPoint>> c_shape = ClipperLibConversion.UShapeToCShape(subjects);

			var minkowski = Clipper.MinkowskiSum(ClipperLibConversion.UPathToCPath(pattern), c_shape, isClosed);
			// Results are converted back without MPath validation, unlike the other operators.
			results = ClipperLibConversion.CShapeToUShape(minkowski);
		}
	}



	public class ShapeOffset : ClipperShapeBase {

		public enum eAddType { Path, Poly, ClosedPath, OpenPath }

		// members
		protected ClipperOffset clipper;
		public float offset;

		public ShapeOffset(float offset) {
			clipper = new ClipperOffset();
			this.offset = offset;
		}

		public void Execute() {
			PolyTree polyTree = new PolyTree();
			// The offset is scaled like coordinates, and ArcTolerance is a tenth of it. An offset
			// of 0.5 gives a delta of 5000 and a tolerance of 500.
			double dvalue = ClipperLibConversion.floatToCDouble(offset);
			clipper.ArcTolerance = ClipperLibConversion.floatToCDouble(offset / 10);
			clipper.Execute(ref polyTree, dvalue);
			ParsePolyTree(polyTree);
		}


		public void Clear() {
			clipper.Clear();
			// Unlike ShapeClip.Clear, this also resets the stored results to null.
			this.result_mPack = null;
			this.results_ClosedPaths = null;
			this.results_OpenPaths = null;
		}


		//-----------------------------------------
		// adding shapes
		//
		public virtual void AddShape(MShape shape) {
			var cBoundary = ClipperLibConversion.UPathToCPath(shape.boundary);
			// The boundary is forced positive and the holes negative, so a closed-polygon offset
			// with a positive value moves the outline outward and the holes inward.
			if(!Clipper.Orientation(cBoundary)) cBoundary.Reverse();
			clipper.AddPath(cBoundary, JoinType.jtSquare, EndType.etClosedPolygon);
			shape.holes.ForEach(h => AddHole(h));
		}


		public virtual void AddShapes(List<MShape> shapes) {
			shapes.ForEach(s => AddShape(s));
		}

		public virtual void AddPaths(List<MPath> paths, eAddType pathType = eAddType.ClosedPath) {
			paths.ForEach(path => AddPath(path, pathType));
		}


		public virtual void AddPath(IEnumerable<Vector3> path, eAddType pathType = eAddType.ClosedPath) {
			AddPath(new MPath(path.ToList(), false), pathType);
		}


		public virtual void AddPath(MPath path, eAddType pathType = eAddType.ClosedPath) {
			// Poly offsets a filled polygon with its given winding. ClosedPath offsets the edges
			// as a closed band. OpenPath gives round ends. Path chooses between a closed line and
			// round ends from path.isClosed.
			switch(pathType) {
				case eAddType.Poly: 
					clipper.AddPath(ClipperLibConversion.UPathToCPath(path.points), JoinType.jtSquare, EndType.etClosedPolygon);
					break;
				case eAddType.Path: 
					clipper.AddPath(ClipperLibConversion.UPathToCPath(path.points), JoinType.jtSquare, path.isClosed ? EndType.etClosedLine : EndType.etOpenRound);
					break;
				case eAddType.ClosedPath: 
					clipper.AddPath(ClipperLibConversion.UPathToCPath(path.points), JoinType.jtSquare, EndType.etClosedLine);
					break;
				case eAddType.OpenPath: 
					clipper.AddPath(ClipperLibConversion.UPathToCPath(path.points), JoinType.jtSquare, EndType.etOpenRound);
					break;
			}
		}


		public virtual void AddHole(MPath path) {
			AddHole(path.points);
		}


		public virtual void AddHole(List<Vector3> path) {
			var cPath = ClipperLibConversion.UPathToCPath(path);
			if(Clipper.Orientation(cPath)) cPath.Reverse();
			clipper.AddPath(cPath, JoinType.jtSquare, EndType.etClosedPolygon);
		}
	}
}
