// Stand-in for Triangle.NET's Point: a 2D position.
namespace TriangleNet.Geometry
{
    public partial class Point
    {
        public double X { get; protected set; }
        public double Y { get; protected set; }

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
