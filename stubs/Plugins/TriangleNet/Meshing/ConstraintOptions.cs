// Stand-in for Triangle.NET's ConstraintOptions: the defaults (segments kept, outside removed).
namespace TriangleNet.Meshing
{
    public partial class ConstraintOptions
    {
    }
}
