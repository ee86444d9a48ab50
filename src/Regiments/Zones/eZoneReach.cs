/*
 * Names zone reach values; Undefined is zero, so it is the default.
 */
namespace meldefen.Regiments.Zones
{
    public enum eZoneReach
    {
        Undefined, Natural, Mid, Far
    }
}
