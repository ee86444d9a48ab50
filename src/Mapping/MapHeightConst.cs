/*
 * Holds three compile-time constants: two float step sizes and an integer id of -1.
 */
namespace meldefen.Mapping
{
    public static class MapHeightConst
    {
        public const float step = 1f;
        public const float mhaStep = 64;
        public const int farMHAid = -1;
    }
}
