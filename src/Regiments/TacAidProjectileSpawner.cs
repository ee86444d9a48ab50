/*
 * Spawns the same way as ProjectileSpawner, except that each ProjectileAssignment is owned by the
 * parent AbstractTacAidController instead of a Commander. Projectiles come from the shared
 * projectile pool for the weapon's prefab, and the spawn points rotate through the given
 * transforms.
 */
using UnityEngine;

using meldefen.Regiments.TacAids;
using meldefen.Regiments.Projectiles;

namespace meldefen.Regiments {
	public class TacAidProjectileSpawner : ProjectileSpawnerBase {

		public WeaponData weaponData {get; protected set;}

		protected AbstractTacAidController parentTacAid;

		public TacAidProjectileSpawner(AbstractTacAidController parentTacAid, WeaponData weaponData, params Transform[] transforms) {
			this.parentTacAid=parentTacAid;
			this.weaponData=weaponData;
			this.transforms=transforms;

			// Show values from prefab
			coreOnPrefab=weaponData.projectilePrefab.GetComponent<ProjectileCore>();
			valuesOnPrefab=weaponData.projectilePrefab.GetComponent<ProjectileValues>();
		}

		protected override GameObject GetProjPrefab() {
			return weaponData.projectilePrefab;
		}

		protected override ProjectileCore SpawnProjectile(Vector3 startPos, Quaternion rot) {
			return PoolsManager.active.projectilesPool.Instantiate(weaponData.projectilePrefab, startPos, rot, null);
		}

		protected override ProjectileAssignment MakeAssignment(ProjectileCore projectile, ITargetable target, IIndividualTarget indivTarget) {
			return new ProjectileAssignment(parentTacAid, projectile, target, indivTarget);
		}
	}
}
