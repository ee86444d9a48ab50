/*
 * A land target that moves to the cursor's terrain position every frame and accepts every shooter
 * and projectile. Each claimed individual target is a new point at its position at that moment,
 * with the alignment flag set.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Projectiles;

namespace meldefen.Regiments {
	public class FakeTargetController : MonoBehaviour, ITargetable {

		eTargetType ITargetable.targetType => eTargetType.Land;

		void Update() {
			this.transform.position=CursorData.active.terrainPosition;
		}

		public IIndividualTarget ClaimIndividualTarget(ProjectileValues projValues = null) {
			// The point copies the current position, so a claim made earlier does not follow later
			// cursor movement.
			return new IndividualPointTarget(this.transform.position, true);
		}

		public Vector3 GetPosition() {
			return this.transform.position;
		}

		public bool isTargetableBy(PlatoonCore shooter, ProjectileCore projectile) {
			return true;
		}

		public bool isVisibleBy(PlatoonCore shooter) {
			return true;
		}

		public bool isVisibleBy(PlatoonCore shooter, ProjectileCore projectile) {
			return true;
		}
	}
}
