// Stand-in for the RTree library's RTree<T>: a spatial index of 3D boxes. Entries are kept in a
// list and searched in full; the node sizes are accepted and unused.
using System.Collections.Generic;

namespace RTree
{
    public partial class RTree<T>
    {
        readonly List<Rectangle> rects = new List<Rectangle>();
        readonly List<T> items = new List<T>();

        public RTree(int maxNodeEntries, int minNodeEntries)
        {
        }

        public int Count => items.Count;

        public void Add(Rectangle r, T item)
        {
            rects.Add(r);
            items.Add(item);
        }

        // Boxes that touch count as intersecting.
        public List<T> Intersects(Rectangle r)
        {
            var result = new List<T>();
            for (int i = 0; i < rects.Count; i++)
                if (rects[i].Intersects(r)) result.Add(items[i]);
            return result;
        }

        // The entries nearest to the point (all of them on a tie), if no further than furthestDistance.
        public List<T> Nearest(Point p, float furthestDistance)
        {
            var result = new List<T>();
            float best = furthestDistance;
            for (int i = 0; i < rects.Count; i++)
            {
                float d = rects[i].Distance(p);
                if (d > best) continue;
                if (d < best) { result.Clear(); best = d; }
                result.Add(items[i]);
            }
            return result;
        }
    }
}
