/*
 * Awards victory points to the attacking side on each scene update for every objective zone it
 * holds, and mirrors the totals on the victory bar. Init must set the side and rate before updates
 * count correctly.
 */
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Zones;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public class AtkVPModule : GameModeVPModuleBase {

        #region Fields
        float accumMult;

		eSides atkSide;
		#endregion



		public void Init(eSides atkSide, float accumMult) {
			this.atkSide = atkSide;
			this.accumMult = accumMult;
		}

		protected override void SceneUpdate() {
			if (isStopped) {
				return;
			}

			UpdateVPCount();
		}

		protected virtual void UpdateVPCount() {
			// With three held zones and an accumMult of 2, the side gains 6 points per second,
			// spread over frames by deltaTime.
			int count = ZoneManager.active.objZones.Count(z => z.core.allegiance.BelongsTo(atkSide));
			VPBank.active.AddPoints(atkSide, count * accumMult * Time.deltaTime);

			// The bar and bullet count are written to the Blue slot whatever atkSide is.
			VictoryBarPanel.active.SetBar(VPBank.active.BlueProgress, eSides.Blue);
			VictoryBarPanel.active.SetBulletPointCount(count, eSides.Blue);
		}
	}
}
