// Stand-in for the Clipper library's PolyTree: the root of a result tree, filled from the Clipper2
// package's PolyTree64; open result paths are its direct children, marked open. Outlines wind
// positively and holes negatively, as the old library returned them.
using System.Collections.Generic;
using C2 = Clipper2Lib;

namespace ClipperLib
{
  public partial class PolyTree : PolyNode
  {
    public PolyNode GetFirst()
    {
      return m_Childs.Count > 0 ? m_Childs[0] : null;
    }

    internal void Fill(C2.PolyPathBase tree, C2.Paths64 openPaths)
    {
      m_Childs.Clear();
      AddChildren(this, tree);
      if (openPaths == null) return;
      foreach (var path in openPaths)
        AddChild(new PolyNode { m_polygon = IntPoint.FromPath64(path), m_IsOpen = true });
    }

    static void AddChildren(PolyNode node, C2.PolyPathBase source)
    {
      foreach (C2.PolyPath64 child in source)
      {
        var childNode = new PolyNode { m_polygon = IntPoint.FromPath64(child.Polygon) };
        node.AddChild(childNode);
        if (C2.Clipper.IsPositive(child.Polygon) == childNode.IsHole) childNode.m_polygon.Reverse();
        AddChildren(childNode, child);
      }
    }
  }
}
