/*
 * Pairs one projectile spawner with at most one current attack; the weapon is ready when it has no
 * attack or its attack has reached Complete.
 */
namespace meldefen.Regiments.Units.WeaponSystems
{
    public class UnitWeapon
    {
        public WeaponAttackBase currentAttack;
        public UnitProjectileSpawner spawner;

        public UnitWeapon(UnitProjectileSpawner spawner)
        {
            this.spawner = spawner;
        }

        public virtual bool isReady
        {
            get { return currentAttack == null || currentAttack.state == WeaponAttackBase.eStates.Complete; }
        }
        public void StartAttack(WeaponAttackBase attack)
        {
            ClearAttack();
            currentAttack = attack;
        }
        /// <summary>
        /// OnAbort is called but currentAttack stays set, so isReady then depends on that attack's
        /// own state.
        /// </summary>
        public void ClearAttack()
        {
            if (currentAttack == null) return;
            currentAttack.OnAbort();
        }
    }
}
