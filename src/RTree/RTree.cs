using System.Collections.Generic;

namespace RTree
{
    /// <summary>
    /// Spatial index of items by their boxes. Entries are kept in one list and every query scans
    /// it, so the node sizes given to the constructor are not needed.
    /// </summary>
    public class RTree<T>
    {
        readonly List<Rectangle> rectangles = new List<Rectangle>();
        readonly List<T> items = new List<T>();

        public int Count { get { return items.Count; } }

        public RTree(int maxNodeEntries, int minNodeEntries)
        {
        }

        public void Add(Rectangle r, T item)
        {
            rectangles.Add(r);
            items.Add(item);
        }

        /// <summary>
        /// Every item whose box touches r, in the order added.
        /// </summary>
        public List<T> Intersects(Rectangle r)
        {
            var result = new List<T>();
            for (int i = 0; i < items.Count; i++)
            {
                if (rectangles[i].Intersects(r)) result.Add(items[i]);
            }
            return result;
        }

        /// <summary>
        /// The items whose boxes lie nearest to p, no farther than furthestDistance; all of them
        /// when several are equally near.
        /// </summary>
        public List<T> Nearest(Point p, float furthestDistance)
        {
            var result = new List<T>();
            float best = furthestDistance;
            for (int i = 0; i < items.Count; i++)
            {
                float d = rectangles[i].Distance(p);
                if (d > best) continue;
                if (d < best) { result.Clear(); best = d; }
                result.Add(items[i]);
            }
            return result;
        }
    }
}
