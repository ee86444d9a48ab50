/*
 * Spawner used by a Commander. It takes projectiles for the weapon's prefab from the shared
 * projectile pool and ties each one to the calling commander through its ProjectileAssignment.
 * ProjectileSpawnerBase cycles through the given transforms in order as spawn points.
 */
using UnityEngine;

using meldefen.Regiments.Commanders;
using meldefen.Regiments.Projectiles;

namespace meldefen.Regiments {
	public class ProjectileSpawner : ProjectileSpawnerBase {

		public WeaponData weaponData {get; protected set;}

		protected Commander caller;

		public ProjectileSpawner(Commander caller, WeaponData weaponData, params Transform[] transforms) {
			this.caller=caller;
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
			return new ProjectileAssignment(caller, projectile, target, indivTarget);
		}
	}
}
