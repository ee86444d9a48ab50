// Stand-in for the Clipper library's ClipperOffset: grows or shrinks integer polygons and lines,
// handed to the Clipper2 package's ClipperOffset.
using System.Collections.Generic;
using C2 = Clipper2Lib;

namespace ClipperLib
{
  public partial class ClipperOffset
  {
    readonly List<List<IntPoint>> paths = new List<List<IntPoint>>();
    readonly List<JoinType> joinTypes = new List<JoinType>();
    readonly List<EndType> endTypes = new List<EndType>();

    // Zero or less lets the offset pick a tolerance from the delta.
    public double ArcTolerance { get; set; }

    public void AddPath(List<IntPoint> path, JoinType joinType, EndType endType)
    {
      paths.Add(new List<IntPoint>(path));
      joinTypes.Add(joinType);
      endTypes.Add(endType);
    }

    public void Clear()
    {
      paths.Clear();
      joinTypes.Clear();
      endTypes.Clear();
    }

    // Paths sharing a join and end type are offset as one group, so closed polygons decide their
    // outside together (by the winding of the lowest one) and holes shrink as outlines grow.
    public void Execute(ref PolyTree solution, double delta)
    {
      var offset = new C2.ClipperOffset(2.0, ArcTolerance > 0 ? ArcTolerance : 0.0);
      var done = new bool[paths.Count];
      for (int i = 0; i < paths.Count; i++)
      {
        if (done[i]) continue;
        var group = new C2.Paths64();
        for (int j = i; j < paths.Count; j++)
        {
          if (done[j] || joinTypes[j] != joinTypes[i] || endTypes[j] != endTypes[i]) continue;
          group.Add(IntPoint.ToPath64(paths[j]));
          done[j] = true;
        }
        offset.AddPaths(group, ToJoinType(joinTypes[i]), ToEndType(endTypes[i]));
      }
      var tree = new C2.PolyTree64();
      offset.Execute(delta, tree);
      // Clipper2 fills no tree for a delta under half a unit; the closed polygons come back as
      // they were given, as an offset of nothing leaves them.
      if (System.Math.Abs(delta) < 0.5)
      {
        var union = new C2.Clipper64();
        for (int i = 0; i < paths.Count; i++)
          if (endTypes[i] == EndType.etClosedPolygon) union.AddSubject(IntPoint.ToPath64(paths[i]));
        union.Execute(C2.ClipType.Union, C2.FillRule.NonZero, tree);
      }
      if (solution == null) solution = new PolyTree();
      solution.Fill(tree, null);
    }

    static C2.JoinType ToJoinType(JoinType joinType)
    {
      switch (joinType)
      {
        case JoinType.jtRound: return C2.JoinType.Round;
        case JoinType.jtMiter: return C2.JoinType.Miter;
        default: return C2.JoinType.Square;
      }
    }

    static C2.EndType ToEndType(EndType endType)
    {
      switch (endType)
      {
        case EndType.etClosedPolygon: return C2.EndType.Polygon;
        case EndType.etClosedLine: return C2.EndType.Joined;
        case EndType.etOpenButt: return C2.EndType.Butt;
        case EndType.etOpenSquare: return C2.EndType.Square;
        default: return C2.EndType.Round;
      }
    }
  }
}
