/*
 * Lists two options, None and UV4y, valued 0 and 1.
 */
namespace meldefen.Meshing
{
    public enum eLayerFracIDType
    {
        None,
        UV4y,
    }
}
