// Stand-in for the RTree library's Rectangle: an axis-aligned 3D box.
using System;

namespace RTree
{
    public partial class Rectangle
    {
        readonly float[] min, max;

        public Rectangle(float x1, float y1, float x2, float y2, float z1, float z2)
        {
            min = new[] { Math.Min(x1, x2), Math.Min(y1, y2), Math.Min(z1, z2) };
            max = new[] { Math.Max(x1, x2), Math.Max(y1, y2), Math.Max(z1, z2) };
        }

        internal bool Intersects(Rectangle r)
        {
            for (int i = 0; i < 3; i++)
                if (max[i] < r.min[i] || min[i] > r.max[i]) return false;
            return true;
        }

        // Distance from the point to the nearest point of the box; zero inside it.
        internal float Distance(Point p)
        {
            double sum = 0;
            for (int i = 0; i < 3; i++)
            {
                float d = Math.Max(Math.Max(min[i] - p.coordinates[i], p.coordinates[i] - max[i]), 0);
                sum += d * d;
            }
            return (float)Math.Sqrt(sum);
        }
    }
}
