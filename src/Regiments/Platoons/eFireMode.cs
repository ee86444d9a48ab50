/*
 * Names the two fire modes, FireAtWill and HoldFire; FireAtWill is the default.
 */
namespace meldefen.Regiments.Platoons
{
    public enum eFireMode
    {
        FireAtWill, HoldFire
    }
}
