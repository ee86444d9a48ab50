/*
 * Fixed-position target that hands out point sub-targets at its position. Unless told otherwise,
 * it snaps the position to the ground for every target type except Helo and Aircraft. It is
 * visible to every shooter, but only projectiles whose warheads are viable against ArtyTarget may
 * target it, whatever its own targetType.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Projectiles;

namespace meldefen.Regiments {
	public class PointTarget : ITargetable {
		public Vector3 position;
		public bool alignToGround;

		public eTargetType targetType {get; protected set;}

		public PointTarget(Vector3 position, eTargetType targetType) : this(position, targetType, 
			targetType != eTargetType.Helo && targetType != eTargetType.Aircraft) {
		}

		public PointTarget(Vector3 position, eTargetType targetType, bool alignToGround) {
			this.alignToGround = alignToGround;
			// Alignment happens only here; assigning position later skips it.
			this.position = alignToGround ? MapHeightQueries.GetAlignedPosition(position) : position;
			this.targetType = targetType;
		}

		public virtual IIndividualTarget ClaimIndividualTarget(ProjectileValues projValues = null) {
			return new IndividualPointTarget(position, alignToGround);
		}

		public Vector3 GetPosition() {
			return position;
		}

		public bool isTargetableBy(PlatoonCore shooter, ProjectileCore projectile) {
			if (!projectile.warheads.viableAgainst(eTargetType.ArtyTarget)) return false;
			return true;
		}

		public virtual bool isVisibleBy(PlatoonCore shooter) {
			return true;
		}

		public virtual bool isVisibleBy(PlatoonCore shooter, ProjectileCore projectile) {
			return true;
		}

	}
}
