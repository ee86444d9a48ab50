/*
 * Produces a wandering 3D offset. Each randomized period it picks a random point within maxOffset,
 * heads toward it, and heads back to zero in the last third of the period. Velocity eases toward
 * followSpeed along the direction to the goal at accelRate per second, so motion is smooth rather
 * than snapping.
 */
using UnityEngine;

namespace meldefen.Regiments {
	public class HeloSphericalOffset {

		public Vector3 offset {get; protected set;}

		Vector3 perturbVector;

		Vector3 velocity;

		public float maxOffset;
		public float followSpeed;
		public float avgPeriod;
		float periodTimeRemaining;

		public float accelRate=2f;
	
		public HeloSphericalOffset(float maxOffset, float followSpeed, float avgPeriod=4f) {
			this.maxOffset=maxOffset;
			this.followSpeed=followSpeed;
			this.avgPeriod=avgPeriod;
			// Starting at zero makes the first Update pick a goal immediately.
			this.periodTimeRemaining=0f;
		}

		public void Update(float deltaTime) {
			periodTimeRemaining-=deltaTime;
			if(periodTimeRemaining<=0f) {
				periodTimeRemaining=avgPeriod.Randomize(33);
				perturbVector=Random.insideUnitSphere*maxOffset;
			}
			// With avgPeriod 4, the goal is zero whenever less than 1.32 s of the current period
			// remain.
			var targetOffset=periodTimeRemaining<avgPeriod*0.33f ? Vector3.zero : perturbVector;
			
			velocity=Vector3.MoveTowards(velocity, (targetOffset-offset).normalized*followSpeed, deltaTime * accelRate);
			offset+=velocity * deltaTime;
		}

		public void Reset() {
			offset=Vector3.zero;
			velocity=Vector3.zero;
			// After Reset the existing perturbVector is kept for a full period instead of a new
			// one being drawn.
			periodTimeRemaining=avgPeriod;
		}
	}
}
