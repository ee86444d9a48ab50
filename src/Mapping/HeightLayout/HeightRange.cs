/*
 * Declares a callback type that takes a position and a height and returns a float.
 */
namespace meldefen.Mapping.HeightLayout
{
    public delegate float MapHeightAdjustCallback(UnityEngine.Vector3 pos, float mhdHeight);
}
