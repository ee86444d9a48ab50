/*
 * Accumulating VP module for the tutorial that mirrors each VP update onto the victory bar.
 */
using System.Linq;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Zones;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GameModes {
    public class TutorialVPModule : AccumulatingVPModule {
        /// <summary>
        /// Only stores the start grace period used by the base module.
        /// </summary>
        public void Init(float startGracePeriod) {
            this.startGracePeriod = startGracePeriod;
        }

        protected override void UpdateVPCount() {
            base.UpdateVPCount();
            // After the base update, each side's bar follows its VP bank progress, and its bullet
            // count is the number of objective zones that side holds.
            VictoryBarPanel.active.SetBar(VPBank.active.BlueProgress, eSides.Blue);
            VictoryBarPanel.active.SetBar(VPBank.active.RedProgress, eSides.Red);
            var zones = ZoneManager.active.objZones;
            VictoryBarPanel.active.SetBulletPointCount(zones.Count(z => z.core.allegiance.BelongsTo(eSides.Red)), eSides.Red);
            VictoryBarPanel.active.SetBulletPointCount(zones.Count(z => z.core.allegiance.BelongsTo(eSides.Blue)), eSides.Blue);
        }
    }
}
