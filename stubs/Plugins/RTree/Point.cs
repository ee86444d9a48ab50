// Stand-in for the RTree library's Point: a 3D position.
namespace RTree
{
    public partial class Point
    {
        internal readonly float[] coordinates;

        public Point(float x, float y, float z)
        {
            coordinates = new[] { x, y, z };
        }
    }
}
