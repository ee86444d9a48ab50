// Stand-in for the Clipper library's IntPoint: a point on Clipper's integer grid, converted to and
// from the Clipper2 package's Point64 for the real work.
using System;
using System.Collections.Generic;
using C2 = Clipper2Lib;

namespace ClipperLib
{
  public partial struct IntPoint
  {
    public long X;
    public long Y;

    public IntPoint(long X, long Y)
    {
      this.X = X; this.Y = Y;
    }

    // Doubles are rounded to the nearest grid point.
    public IntPoint(double x, double y)
    {
      X = (long)Math.Round(x); Y = (long)Math.Round(y);
    }

    internal static C2.Path64 ToPath64(List<IntPoint> path)
    {
      var result = new C2.Path64(path.Count);
      foreach (var pt in path) result.Add(new C2.Point64(pt.X, pt.Y));
      return result;
    }

    internal static List<IntPoint> FromPath64(C2.Path64 path)
    {
      var result = new List<IntPoint>(path.Count);
      foreach (var pt in path) result.Add(new IntPoint(pt.X, pt.Y));
      return result;
    }

    internal static List<List<IntPoint>> FromPaths64(C2.Paths64 paths)
    {
      var result = new List<List<IntPoint>>(paths.Count);
      foreach (var path in paths) result.Add(FromPath64(path));
      return result;
    }
  }
}
