/*
 * Lists three urban area categories, valued 0 to 2 in declaration order.
 */
namespace meldefen.Mapping.OSM
{
    public enum eOSMUrbanTypes
    {
        Residential,
        Industrial,
        Farm,
    }
}
