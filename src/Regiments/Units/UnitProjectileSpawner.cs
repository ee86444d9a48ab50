/*
 * Plain spawner object created for one weapon system. It gives the base spawner its prefab, spawns
 * projectiles from the shared projectile pool, and builds assignments that link each projectile to
 * the weapon system and its targets.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Units.WeaponSystems;

namespace meldefen.Regiments.Units
{
    public class UnitProjectileSpawner : ProjectileSpawnerBase
    {
        protected GameObject projectilePrefab;
        protected WeaponSystemBase weaponSys;
        protected PlatoonCore platoon;

        public UnitProjectileSpawner(GameObject projectilePrefab, WeaponSystemBase weaponSys, params Transform[] transforms)
        {
            this.weaponSys = weaponSys;
            // The platoon is read from the weapon system once, at construction.
            this.platoon = weaponSys.platoon;

            this.projectilePrefab = projectilePrefab;
            // These components are read from the prefab asset, not from a spawned instance, and
            // cached for the base class.
            this.coreOnPrefab = projectilePrefab.GetComponent<ProjectileCore>();
            this.valuesOnPrefab = projectilePrefab.GetComponent<ProjectileValues>();

            this.transforms = transforms;
        }

        protected override GameObject GetProjPrefab()
        {
            return projectilePrefab;
        }

        protected override ProjectileCore SpawnProjectile(Vector3 startPos, Quaternion rot)
        {
            // A null parent leaves the pooled projectile unparented at the given position and
            // rotation.
            return PoolsManager.active.projectilesPool.Instantiate(projectilePrefab, startPos, rot, null);
        }

        protected override ProjectileAssignment MakeAssignment(ProjectileCore projectile, ITargetable target, IIndividualTarget indivTarget)
        {
            return new ProjectileAssignment(weaponSys, projectile, target, indivTarget);
        }
    }
}
