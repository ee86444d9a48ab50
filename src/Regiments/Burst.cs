/*
 * Fires a burst of up to the prefab's burst length through a ProjectileSpawnerBase, waiting the
 * prefab's in-burst delay between shots. Built without an individual target, it claims a fresh one
 * from the target before each shot; given one, it keeps that one for the whole burst. Both timers
 * are taken from TimerManager here, but their handlers are attached only by BurstBase.Start.
 */
using UnityEngine;

using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments {
	public class Burst : BurstBase {

		protected bool fixedIndivTarget;

		protected ProjectileSpawnerBase spawner;

		public Burst(ITargetable target, ProjectileSpawnerBase spawner, float initDelay=0) : this(target, null, spawner, initDelay) {}
		
		public Burst(ITargetable target, IIndividualTarget indivTarget, ProjectileSpawnerBase spawner, float initDelay=0) {
			this.currentShots=0;
			this.isFinished=false;
			this.target=target;
			this.indivTarget=indivTarget;
			// This is decided once. The single-target constructor passes null, so that path claims
			// a new individual target on every shot.
			this.fixedIndivTarget=indivTarget.IsNotNull();

			this.spawner=spawner;
			this.initDelayTimer=TimerManager.active.GetTimer(initDelay);
			this.inBurstDelayTimer=TimerManager.active.GetPersistentTimer(spawner.valuesOnPrefab.inBurstDelay, "burst");
			// The in-burst timer is stopped at once; ShotDoneHandler restarts it after each
			// finished shot.
			this.inBurstDelayTimer.Stop();

			this.maxShots=spawner.valuesOnPrefab.burstLength;
		}

		protected override void BurstTimerElapsedHandler() {
			if(!fixedIndivTarget) {
				this.indivTarget=target.ClaimIndividualTarget(spawner.valuesOnPrefab);
			}
			// A failed check, including a claim that returned no valid individual target, ends the
			// whole burst rather than skipping one shot.
			if(!IsNextShotValid()) {
				Stop();
			} else {
				Shoot();
			}
		}

		protected override bool IsNextShotValid() {
			// Check target & individual target
			if(!base.IsNextShotValid()) return false;
			// Check spawner
			if(spawner.isNull()) return false;
			return true;
		}

		protected override ProjectileCore SpawnProjectile(ITargetable target, IIndividualTarget indiv) {
			return spawner.SpawnProjectile(target, indiv);
		}
	}
}
