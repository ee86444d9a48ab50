/*
 * Lists four interpolation choices: none, quadratic Bézier, cubic Bézier and Catmull-Rom.
 */
namespace meldefen.Mapping.Markup.MapPaths
{
    public enum eInterpolation
    {
        None,

        BezierQuadratic,
        BezierCubic,

        CatmullRom,
    }
}
