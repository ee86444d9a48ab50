// Stand-in for the Clipper library's Clipper: boolean operations on integer polygons, handed to
// the Clipper2 package's Clipper64, with the old library's static helpers.
using System.Collections.Generic;
using C2 = Clipper2Lib;

namespace ClipperLib
{
  public partial class Clipper
  {
    readonly C2.Clipper64 clipper = new C2.Clipper64();

    // Open paths can only be subjects. Returns false for a path with too few points to matter.
    public bool AddPath(List<IntPoint> pg, PolyType polyType, bool Closed)
    {
      if (!Closed && polyType == PolyType.ptClip)
        throw new ClipperException("AddPath: Open paths must be subject.");
      var path = IntPoint.ToPath64(pg);
      if (!Closed) clipper.AddOpenSubject(path);
      else if (polyType == PolyType.ptSubject) clipper.AddSubject(path);
      else clipper.AddClip(path);
      return path.Count > (Closed ? 2 : 1);
    }

    // The subject's fill rule is used for both path sets.
    public bool Execute(ClipType clipType, PolyTree polytree, PolyFillType subjFillType, PolyFillType clipFillType)
    {
      var tree = new C2.PolyTree64();
      var open = new C2.Paths64();
      bool ok = clipper.Execute(ToClipType(clipType), ToFillRule(subjFillType), tree, open);
      polytree.Fill(tree, open);
      return ok;
    }

    public void Clear()
    {
      clipper.Clear();
    }

    static C2.ClipType ToClipType(ClipType clipType)
    {
      switch (clipType)
      {
        case ClipType.ctIntersection: return C2.ClipType.Intersection;
        case ClipType.ctUnion: return C2.ClipType.Union;
        case ClipType.ctDifference: return C2.ClipType.Difference;
        default: return C2.ClipType.Xor;
      }
    }

    static C2.FillRule ToFillRule(PolyFillType fillType)
    {
      switch (fillType)
      {
        case PolyFillType.pftEvenOdd: return C2.FillRule.EvenOdd;
        case PolyFillType.pftNonZero: return C2.FillRule.NonZero;
        case PolyFillType.pftPositive: return C2.FillRule.Positive;
        default: return C2.FillRule.Negative;
      }
    }

    // True when the signed area is not negative.
    public static bool Orientation(List<IntPoint> poly)
    {
      return Area(poly) >= 0;
    }

    public static double Area(List<IntPoint> poly)
    {
      return C2.Clipper.Area(IntPoint.ToPath64(poly));
    }

    // The union of the pattern swept along each path; a closed path's inside is part of its sum.
    public static List<List<IntPoint>> MinkowskiSum(List<IntPoint> pattern, List<List<IntPoint>> paths, bool pathIsClosed)
    {
      var c = new C2.Clipper64();
      var pat = IntPoint.ToPath64(pattern);
      foreach (var p in paths)
      {
        var path = IntPoint.ToPath64(p);
        c.AddSubject(C2.Minkowski.Sum(pat, path, pathIsClosed));
        if (pathIsClosed && pat.Count > 0)
          c.AddSubject(C2.Clipper.TranslatePath(path, pat[0].X, pat[0].Y));
      }
      var solution = new C2.Paths64();
      c.Execute(C2.ClipType.Union, C2.FillRule.NonZero, solution);
      return IntPoint.FromPaths64(solution);
    }

    public static List<List<IntPoint>> ClosedPathsFromPolyTree(PolyTree polytree)
    {
      var result = new List<List<IntPoint>>();
      for (PolyNode node = polytree.GetFirst(); node != null; node = node.GetNext())
        if (!node.IsOpen) result.Add(node.Contour);
      return result;
    }

    public static List<List<IntPoint>> OpenPathsFromPolyTree(PolyTree polytree)
    {
      var result = new List<List<IntPoint>>();
      foreach (var node in polytree.Childs)
        if (node.IsOpen) result.Add(node.Contour);
      return result;
    }
  }
}
