/*
 * Mutable record of one target's visibility to a sensor, defaulting to no line of sight and no
 * cast result; UpdateReport overwrites its fields.
 */
using meldefen.Regiments.Vision;

namespace meldefen.Regiments.Vision {
	public class VisibilityReport {
		public eVisibility visibility;
		public LOSCastResult losCast;

		public VisibleEntity visEnt;

		public VisibilityReport(VisibleEntity target, eVisibility visibility = eVisibility.NoLOS, LOSCastResult losCast = null) {

			this.visEnt = target;
			this.visibility = visibility;
			this.losCast = losCast;
		}
	}
}
