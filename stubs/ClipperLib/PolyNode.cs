// Stand-in for the Clipper library's PolyNode: one contour of a clipping or offsetting result,
// with its holes (or, for a hole, the outlines inside it) as children.
using System.Collections.Generic;

namespace ClipperLib
{
  public partial class PolyNode
  {
    internal PolyNode m_Parent;
    internal List<IntPoint> m_polygon = new List<IntPoint>();
    internal int m_Index;
    internal bool m_IsOpen;
    internal List<PolyNode> m_Childs = new List<PolyNode>();

    public int ChildCount { get { return m_Childs.Count; } }
    public List<IntPoint> Contour { get { return m_polygon; } }
    public List<PolyNode> Childs { get { return m_Childs; } }
    public PolyNode Parent { get { return m_Parent; } }
    public bool IsOpen { get { return m_IsOpen; } }

    // Outlines sit at odd depths below the tree's root, holes at even depths.
    public bool IsHole
    {
      get
      {
        bool result = true;
        for (PolyNode node = m_Parent; node != null; node = node.m_Parent) result = !result;
        return result;
      }
    }

    internal void AddChild(PolyNode child)
    {
      child.m_Parent = this;
      child.m_Index = m_Childs.Count;
      m_Childs.Add(child);
    }

    // Depth first: the first child, else the next sibling of this node or of its nearest ancestor.
    public PolyNode GetNext()
    {
      if (m_Childs.Count > 0) return m_Childs[0];
      for (PolyNode node = this; node.m_Parent != null; node = node.m_Parent)
      {
        if (node.m_Index < node.m_Parent.m_Childs.Count - 1) return node.m_Parent.m_Childs[node.m_Index + 1];
      }
      return null;
    }
  }
}
