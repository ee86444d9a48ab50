// Stand-in for Triangle.NET's QualityOptions. MaximumArea is honoured by splitting large
// triangles; the angle limits are kept but not enforced.
namespace TriangleNet.Meshing
{
    public partial class QualityOptions
    {
        public double MaximumArea { get; set; }
        public double MaximumAngle { get; set; }
        public double MinimumAngle { get; set; }
    }
}
