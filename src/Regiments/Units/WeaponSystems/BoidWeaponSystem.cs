/*
 * Weapon system for BoidWeapon entries: MakeAttack builds a BoidWeaponAttack, activates the
 * request and resets its link timer, and every projectile a weapon spawns is re-raised as
 * WeaponShot.
 */
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.Units.WeaponSystems
{
    public class BoidWeaponSystem : WeaponSystemBase
    {
        protected override WeaponAttackBase MakeAttack(AttackRequest request, UnitWeapon viableWeapon)
        {
            var attack = new BoidWeaponAttack(this, request, (viableWeapon as BoidWeapon));
            attack.request.Activate();
            attack.request.pLink.ResetTimer(request);
            return attack;
        }

        public void AddWeapon(BoidWeapon weapon)
        {
            unitWeapons.Add(weapon);
            weapon.spawner.ProjectileSpawned += ProjectileSpawnedHandler;
        }
    }
}
