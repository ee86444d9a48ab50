/*
 * One platoon's influence contribution with a lifetime. It adds up elapsed time and reports itself
 * too old once that reaches fadeOutPeriod. Its side is read from the platoon each time, so it
 * follows the platoon's current side.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.InfluenceMap {
	public class InfluenceRecord {
		private float fadeOutPeriod;

		private float timePassed;
		
		public eSides side => platoon.side;
		
		public PlatoonCore platoon { get; protected set; }
		public InfluenceData data { get; protected set; }
		
		/// <summary>
		/// For example, with fadeOutPeriod 5, frames of 2, 2 and 1 seconds make it too old after
		/// the third frame. A period of 0 is too old from the start.
		/// </summary>
		public bool isTooOld => timePassed >= fadeOutPeriod;
		
		public InfluenceRecord(float fadeOutPeriod, PlatoonCore platoon, float presence, float control, float controlIndirect, float controlAA) {
			this.fadeOutPeriod = fadeOutPeriod;
			this.platoon = platoon;
			data = new InfluenceData(presence, control, controlIndirect, controlAA);
		}		

		public void UpdateTime(float deltaTime) {
			timePassed += deltaTime;
			var t = Mathf.Clamp01(timePassed / fadeOutPeriod);
		}
	}
}
