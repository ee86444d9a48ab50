namespace Simplifynet {
    /// <summary>
    /// A point of a polyline to simplify.
    /// </summary>
    public class Point {
        public double X;
        public double Y;

        public Point(double x, double y) {
            X = x;
            Y = y;
        }
    }
}
