/*
 * Value type bundling the data of one direct hit: AP, the isHeat flag, damage, bufBypassFrac and
 * the hit direction as a rotation.
 */
using UnityEngine;
using meldefen.Regiments.Projectiles;


namespace meldefen.Regiments {
	public struct DirectHitData {
		public int AP;
		public bool isHeat;
		public float damage;
		public Quaternion direction;
		public float bufBypassFrac;

		/// <summary>
		/// The parameter order puts bufBypassFrac before direction, unlike the field order.
		/// </summary>
		public DirectHitData(int AP, bool isHeat, float damage, float bufBypassFrac, Quaternion direction) {
			this.AP=AP;
			this.isHeat=isHeat;
			this.damage=damage;
			this.direction=direction;
			this.bufBypassFrac=bufBypassFrac;
		}

	}
}
