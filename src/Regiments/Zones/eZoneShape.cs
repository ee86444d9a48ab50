/*
 * Names three zone shapes, Rect, RectRot and Circular; Rect is the default.
 */
namespace meldefen.Regiments.Zones
{
    public enum eZoneShape
    {
        Rect, RectRot, Circular
    }
}
