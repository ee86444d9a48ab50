/*
 * Ties an attack to an optional turret. The turret gets the target when aiming starts and is
 * cleared on abort, and IsAimed also requires the target to be inside the turret's fire sector.
 * With a null turret, the base behaviour is unchanged.
 */
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.Units.WeaponSystems
{
    /// <summary>
    /// Adds turret aiming, so the attack only fires once the linked turret, if any, covers the target.
    /// </summary>
    public class UnitWeaponAttack : WeaponAttackBase
    {
        protected UnitTurretController turret;

        public UnitWeaponAttack(WeaponSystemBase weaponSys, AttackRequest request, UnitProjectileSpawner spawner, UnitTurretController turret)
        {
            this.weaponSys = weaponSys;
            this.request = request;
            this.spawner = spawner;
            this.turret = turret;
            // Starting in Ready makes the first OnUpdate run Init and OnReady.
            state = eStates.Ready;
        }

        public override void OnAbort()
        {
            base.OnAbort();
            turret?.ClearTarget();
        }
        public override void OnReady()
        {
            base.OnReady();
            turret?.SetTarget(request.target, request.indivTarget);
        }
        protected override bool IsAimed()
        {
            return base.IsAimed() && (turret == null || turret.IsTargetInFireSector(request));
        }
    }
}
