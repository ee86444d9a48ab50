// Stand-in for Triangle.NET's RegionPointer: a seed point whose area (up to the segments around
// it) gets the region's id as triangle label.
namespace TriangleNet.Geometry
{
    public partial class RegionPointer
    {
        internal Point point;
        internal int id;

        public RegionPointer(double x, double y, int id)
        {
            point = new Point(x, y);
            this.id = id;
        }
    }
}
