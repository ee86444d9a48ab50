/*
 * Lists three road categories, valued 0 to 2 in declaration order.
 */
namespace meldefen.Mapping.OSM
{
    public enum eOSMRoadTypes
    {
        Freeway,
        Main,
        Streets,
    }
}
