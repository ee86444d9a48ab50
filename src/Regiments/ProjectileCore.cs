/*
 * Holds the runtime state and lifecycle of a pooled projectile. A spawner calls SetupProjectile,
 * which records positions and sets the state to Active or TargetLost. It then raises EarlyPlaced
 * and Placed and rolls the hit, letting each HitRolledForCMs handler change it before HitRolled
 * fires. While Active, Update either raises target loss or tracks the last target position.
 * OnTargetReached marks the projectile Pooled, raises TargetReached and, after destroyTimeout,
 * returns the object to the projectile pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Projectiles;

namespace meldefen.Regiments {
	
	public class ProjectileCore : ProjectileBaseClass {

		[Range(0f, 25f)]
		public float destroyTimeout=1f;

		[HideInInspector]
		public ProjectileAssignment assignment;

		[HideInInspector]
		public Transform spawnTransform;

		[HideInInspector]
		public bool isHit;

		[HideInInspector]
		public float hitMoS;

		[HideInInspector]
		public GameObject sourcePrefab;

		[HideInInspector]
		public Vector3 spawnPosition;

		[HideInInspector]
		public Vector3 initialTargetPosition;

		[HideInInspector]
		public Vector3 lastTargetPosition;

		// A post-creation event
		public delegate void HitRollHandlerCM(ProjectileCore projectile, ref bool isHit, ref float mos);
		/// <summary>
		/// This list is static, so its handlers see every projectile's hit roll, and each handler
		/// can overwrite hit and mos by ref.
		/// </summary>
		public static SimpleEventList<HitRollHandlerCM> HitRolledForCMs=new SimpleEventList<HitRollHandlerCM>();

		[HideInInspector]
		public eState state;
		/// <summary>
		/// Pooled is set on reaching the target, not on release, and the object stays Pooled during
		/// the destroyTimeout wait.
		/// </summary>
		public enum eState {
			Active,
			Pooled,
			TargetLost
		}

		[HideInInspector]
		public EventList<Action<bool>> Placed; //Target valid?
		[HideInInspector]
		public EventList<Action> EarlyPlaced;
		[HideInInspector]
		public EventList<Action> BurstStarted;
		[HideInInspector]
		public EventList<Action> TargetLost;
		[HideInInspector]
		public EventList<Action> TargetReached;
		[HideInInspector]
		public EventList<Action<bool, float>> HitRolled;

		/// <summary>
		/// These distances are horizontal only and ignore height. The spawn-to-initial distance is
		/// fixed after setup, while the other two change as the projectile moves.
		/// </summary>
		public float distFromSpawnToInitPos {
			get {
				return WPUtils.HorizontalDistance(spawnPosition, initialTargetPosition);
			}
		}

		public float distToInitPos {
			get {
				return WPUtils.HorizontalDistance(position, initialTargetPosition);
			}
		}

		public float distToLastPos {
			get {
				return WPUtils.HorizontalDistance(position, lastTargetPosition);
			}
		}

		public bool needsActiveGuidance {get; protected set;}

		protected override void Awake() {
			base.Awake();
			EarlyPlaced=new EventList<Action>();
			Placed=new EventList<Action<bool>>();
			BurstStarted=new EventList<Action>();
			TargetLost=new EventList<Action>();
			TargetReached=new EventList<Action>();
			HitRolled=new EventList<Action<bool, float>>();
			var guide=GetComponent<ProjectileMover_Guided>();
			// Fire-and-forget guided projectiles are treated like unguided ones, so a burst counts
			// them as done as soon as they are fired.
			needsActiveGuidance=guide!=null && !guide.fireAndForget;
		}

		protected virtual void OnPlaced(bool isTargetValid) {
			// EarlyPlaced listeners run before Placed listeners, and the hit roll follows both.
			EarlyPlaced.Invoke();
			Placed.Invoke(isTargetValid);
			RollHit(isTargetValid);
		}

		protected virtual void RollHit(bool isTargetValid) {
			// Perform initial hit roll
			float mos;
			bool hit;
			values.RollHit(assignment, isTargetValid, out hit, out mos);

			// CMs can influence hit roll using events
			for(int i=HitRolledForCMs.Count-1; i>=0; i--) { // Use downwards loop, so element can safely unregister itself from the event
				HitRolledForCMs[i](this, ref hit, ref mos);
			}

			// Results are stored only after every handler has run, so isHit holds the final value.
			isHit=hit;
			hitMoS=mos;

			HitRolled.Invoke(hit, mos);
		}

		public virtual void OnBurstStart() {
			BurstStarted.Invoke();
		}

		protected virtual void OnTargetLost() {
			// Losing the target cancels an earlier hit result.
			isHit=false;
			TargetLost.Invoke();
		}

		public virtual void OnTargetReached() {
			state=eState.Pooled;
			TargetReached.Invoke();
			StartCoroutine(EndCurrentLifetime());
		}

		protected void Update() {
			// Only Active projectiles are checked. Once a projectile is TargetLost or Pooled,
			// Update does nothing, so loss is raised at most once per setup.
			if(state==eState.Active && IsTargetLost()) {
				state=eState.TargetLost;
				OnTargetLost();
			} else if(state==eState.Active) {
				// Keeps the individual target's latest position while the projectile is active, so
				// distToLastPos measures to where the target was last seen.
				lastTargetPosition=assignment.individualTarget.position;
			}
		}

		protected virtual bool IsTargetLost() {
			// Any of these counts as lost: a missing target, a missing or invalid individual
			// target, or a mover that reports loss.
			return assignment.target.IsNull() || assignment.individualTarget.IsNull() || !assignment.individualTarget.isValidAsIndividual || movement.IsTargetLost();
		}

		protected virtual IEnumerator EndCurrentLifetime() {
			yield return new WaitForSeconds(destroyTimeout);
			// The assignment is cleared so that a reused instance holds none until SetupProjectile
			// runs again.
			assignment=null;
			StopAllCoroutines();
			PoolsManager.active.projectilesPool.ReleaseInstance(sourcePrefab, this.gameObject);
		}

		public virtual void SetupProjectile(ProjectileAssignment assignment, Transform spawnTransform, GameObject sourcePrefab) {
			this.sourcePrefab=sourcePrefab;
			this.assignment=assignment;
			this.spawnTransform=spawnTransform;
			// The spawn position is read before any movement, from where the pool placed the
			// instance.
			spawnPosition=position;
			initialTargetPosition=assignment.initialTargetPosition;
			lastTargetPosition=assignment.initialTargetPosition;

			// A target already lost at setup still goes through OnPlaced with false, so a hit roll
			// happens anyway.
			if(IsTargetLost()) {
				state=eState.TargetLost;
			} else {
				state=eState.Active;
			}
			OnPlaced(state==eState.Active);
		}

		void OnDrawGizmos() {
			Visualizer.primitives(eVisType.Gizmo).Point(transform.position, new Color(1, 0.5f, 0.3f), 2);
		}
	}
}
