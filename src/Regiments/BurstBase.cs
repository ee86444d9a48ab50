/*
 * Base for a burst of shots driven by two timers: an initial delay that triggers the first shot
 * and an in-burst delay that triggers each later one. Shoot spawns a projectile and then either
 * waits for its TargetReached, when it needs active guidance, or counts the shot at once.
 * ShotDoneHandler then restarts the in-burst timer. Stop tears down both timers and the projectile
 * subscription, raises BurstFinished and marks the burst finished.
 */
using System;
using UnityEngine;

using meldefen.Regiments.Projectiles;

namespace meldefen.Regiments {
	public abstract class BurstBase {

		protected ITargetable target;
		protected IIndividualTarget indivTarget;

		protected MBTimer initDelayTimer;
		protected MBTimer inBurstDelayTimer;

		public delegate void BurstFinishedHandler();
		public event BurstFinishedHandler BurstFinished;

		public bool isFinished {get; protected set;}

		protected int currentShots;
		protected int maxShots;

		protected ProjectileCore lastProj;

		public virtual void Start() {
			initDelayTimer.TimerElapsed+=InitTimerElapsedHandler;
			inBurstDelayTimer.TimerElapsed+=BurstTimerElapsedHandler;
			inBurstDelayTimer.paused=true;
		}

		protected virtual void InitTimerElapsedHandler() {
			BurstTimerElapsedHandler();
		}

		protected abstract void BurstTimerElapsedHandler();

		public void Stop() {
			// The guard makes repeated Stop calls do nothing, so BurstFinished fires at most once.
			if(isFinished) return;
			if(inBurstDelayTimer!=null) {
				inBurstDelayTimer.Stop();
				inBurstDelayTimer.ClearEvents();
				// Only the persistent in-burst timer is removed from TimerManager; the init timer
				// is just stopped and cleared.
				TimerManager.active.RemovePersistentTimer(inBurstDelayTimer);
			}
			if(initDelayTimer!=null) {
				initDelayTimer.Stop();
				initDelayTimer.ClearEvents();
			}
			ClearProjEvents();
			// Setting the count to the maximum makes any later IsNextShotValid return false.
			currentShots=maxShots;
			if(BurstFinished!=null) BurstFinished();
			isFinished=true;
		}

		protected virtual bool IsNextShotValid() {
			if(currentShots>=maxShots || target.IsNull()) return false;
			if(indivTarget.IsNull() || !indivTarget.isValidAsIndividual) return false;
			return true;
		}

		protected abstract ProjectileCore SpawnProjectile(ITargetable target, IIndividualTarget indiv);

		protected void Shoot() {
			// Spawn and shoot
			lastProj=SpawnProjectile(target, indivTarget);

			// Burst start is announced through the first proj to account for variation (e.g. salvos)
			if(currentShots==0) lastProj.OnBurstStart();

			if(lastProj.needsActiveGuidance) {
				// A guided projectile counts as done only when it reports reaching the target.
				// ClearProjEvents removes this subscription.
				lastProj.TargetReached+=ShotDoneHandler;
			} else {
				ShotDoneHandler();
			}
		}

		void ShotDoneHandler() {
			ClearProjEvents();
			currentShots++;
			inBurstDelayTimer.Start();
			// The timer scale is set to a random value between 0.95 and 1.05, so the gaps between
			// shots vary by about five percent.
			inBurstDelayTimer.scale=UnityEngine.Random.Range(0.95f, 1.05f);
		}

		void ClearProjEvents() {
			// Only projectiles that need guidance were subscribed in Shoot, so only they are
			// unsubscribed here.
			if(lastProj.isNotNull() && lastProj.needsActiveGuidance) {
				lastProj.TargetReached-=ShotDoneHandler;
			}
			lastProj=null;
		}
	}
}
