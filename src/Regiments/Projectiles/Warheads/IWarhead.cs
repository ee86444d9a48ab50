/*
 * Declares a warhead's locID, APValue, heat flag, per-target-type viability check and a
 * target-reached hook that takes the projectile.
 */
namespace meldefen.Regiments.Projectiles.Warheads
{
    public interface IWarhead
    {
        string locID { get; }
        void OnTargetReached(ProjectileCore projectile);
        int APValue { get; }
        bool isHeat { get; }
        bool viableAgainst(eTargetType type);
    }
}
