using System;

namespace RTree
{
    /// <summary>
    /// An axis-aligned box, one dimension per axis (x, y, z); edges count as inside.
    /// </summary>
    public class Rectangle
    {
        public dimension[] dimensions = new dimension[3];

        public Rectangle(float x1, float y1, float x2, float y2, float z1, float z2)
        {
            Set(0, x1, x2);
            Set(1, y1, y2);
            Set(2, z1, z2);
        }

        void Set(int axis, float a, float b)
        {
            dimensions[axis].min = Math.Min(a, b);
            dimensions[axis].max = Math.Max(a, b);
        }

        public bool Intersects(Rectangle other)
        {
            for (int i = 0; i < 3; i++)
            {
                if (dimensions[i].min > other.dimensions[i].max || other.dimensions[i].min > dimensions[i].max) return false;
            }
            return true;
        }

        /// <summary>
        /// Distance from the point to the nearest point of the box; 0 inside it.
        /// </summary>
        public float Distance(Point p)
        {
            float sum = 0;
            for (int i = 0; i < 3; i++)
            {
                float c = p.coordinates[i];
                float d = Math.Max(0, Math.Max(dimensions[i].min - c, c - dimensions[i].max));
                sum += d * d;
            }
            return (float)Math.Sqrt(sum);
        }
    }
}
