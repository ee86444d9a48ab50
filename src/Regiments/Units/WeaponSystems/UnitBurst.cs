/*
 * One burst fired from a single UnitProjectileSpawner, with the burst length and in-burst delay
 * taken from the spawner's prefab values. On every timer tick it checks that the next shot is
 * allowed by the base rules and by the platoon's ammo, then shoots, spends ammo, marks the platoon
 * as attacking and raises its noise.
 */
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.Units.WeaponSystems
{
    public class UnitBurst : BurstBase
    {
        protected WeaponSystemBase weaponSys;
        protected UnitProjectileSpawner spawner;

        public UnitBurst(WeaponSystemBase weaponSys, ITargetable target, IIndividualTarget indivTarget, UnitProjectileSpawner spawner)
        {
            currentShots = 0;
            isFinished = false;

            this.target = target;
            this.indivTarget = indivTarget;
            this.weaponSys = weaponSys;
            this.spawner = spawner;

            // The initial delay timer is created with 0, and the in-burst timer is stopped right
            // after creation.
            initDelayTimer = TimerManager.active.GetTimer(0);
            inBurstDelayTimer = TimerManager.active.GetPersistentTimer(spawner.valuesOnPrefab.inBurstDelay, "burst");
            inBurstDelayTimer.Stop();
            maxShots = spawner.valuesOnPrefab.burstLength;
        }

        protected override void BurstTimerElapsedHandler()
        {
            // One failed check ends the whole burst; the shot is not skipped and retried later.
            if (!IsNextShotValid())
            {
                Stop();
                return;
            }

            Shoot();

            PlatoonCore platoon = weaponSys.platoon;
            platoon.ammo.UseAmmo(spawner.valuesOnPrefab);
            platoon.status.attackingStatus.Activate();

            // The modifier is clamped to 0.33–4.0 before scaling. For example, a modifier of 10
            // becomes 4, and with NOISE_MOD 1 and noiseValue 2 the noise activation is 8; a
            // modifier of 0.1 becomes 0.33.
            float shotNoiseMultiplier = UnityEngine.Mathf.Clamp(platoon.modifiers.GetModifierValue(eModifierType.ShotNoise), 0.33f, 4.0f);
            float noiseMultiplier = GLOBALOVERRIDES.NOISE_MOD * shotNoiseMultiplier;
            platoon.status.noiseStatus.Activate(spawner.valuesOnPrefab.noiseValue * noiseMultiplier);
        }

        protected override bool IsNextShotValid()
        {
            if (!base.IsNextShotValid())
            {
                return false;
            }

            // Checks against the same prefab values that UseAmmo spends from on each shot.
            if (!(weaponSys.platoon.ammo.IsAmmoAvailable(spawner.valuesOnPrefab)))
            {
                return false;
            }
            return true;
        }

        protected override ProjectileCore SpawnProjectile(ITargetable target, IIndividualTarget indiv)
        {
            return spawner.SpawnProjectile(target, indiv);
        }
    }
}
