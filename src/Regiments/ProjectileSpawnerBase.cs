/*
 * Shared spawning step for projectile spawners. It picks the next spawn transform in rotation,
 * aims from it at the target, lets the subclass create the projectile and its assignment, sets the
 * projectile up and announces it. Subclasses choose the prefab, the instantiation and the owner of
 * the assignment.
 */
using System;
using UnityEngine;

using meldefen.Regiments.Projectiles;

namespace meldefen.Regiments {
	public abstract class ProjectileSpawnerBase {

		public event System.Action<ProjectileCore> ProjectileSpawned;

		public ProjectileCore coreOnPrefab;
		public ProjectileValues valuesOnPrefab;

		protected Transform[] transforms;
		/// <summary>
		/// Index of the next spawn transform. It wraps modulo the count, so with 3 transforms the
		/// shots use 0, 1, 2, 0.
		/// </summary>
		protected int sequenceCnt=0;

		public ProjectileCore SpawnProjectile(ITargetable target, IIndividualTarget indivTarget) {
			// Set projectile spawn transform and shot counter
			// Instantiate projectile & assignment
			var spawnerTransform=transforms[sequenceCnt];
			var startPos=spawnerTransform.position;
			var rot=WPUtils.LookRotation(target.GetPosition()-startPos);
			var projectile=SpawnProjectile(startPos, rot);

			var assignment=MakeAssignment(projectile, target, indivTarget);

			// Setup runs before ProjectileSpawned fires, so listeners get a projectile that is
			// already placed and hit-rolled.
			projectile.SetupProjectile(assignment, spawnerTransform, GetProjPrefab());

			//Broadcast that the projectile was spawned
			if(ProjectileSpawned!=null) ProjectileSpawned(projectile);
			sequenceCnt=(sequenceCnt+1) %transforms.Length;

			return projectile;
		}

		protected abstract GameObject GetProjPrefab();
		protected abstract ProjectileCore SpawnProjectile(Vector3 startPos, Quaternion rot);
		protected abstract ProjectileAssignment MakeAssignment(ProjectileCore projectile, ITargetable target, IIndividualTarget indivTarget);
	}
}
