/*
 * Drives the defender's victory points and the victory bar on each scene update until stopped.
 * Init puts 1000 points in the bank for the player's side. Each update then overwrites that with
 * the zone monitor's current VPs, sets the Blue bar from the bank's Blue progress, and shows as
 * bullet points how many objective zones the player's side holds.
 */
using System.Linq;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class StatDefVPModule : GameModeVPModuleBase
    {
        private eSides plrSide;
       
        public void Init(eSides plrSide)
        {
            this.plrSide = plrSide;
            VPBank.active.SetPoints(plrSide, 1000);
        }

        protected override void SceneUpdate()
        {
            if (isStopped) return;
            UpdateVPCount();
        }

        protected virtual void UpdateVPCount()
        {
            var vpLeft = StatDefZoneMonitor.active.currentVPs;
            VPBank.active.SetPoints(plrSide, vpLeft);
            // Counts objectives held by the player's side, but the result is shown on the Blue
            // bar.
            int controlledObj = ZoneManager.active.objZones.Count(z => z.core.allegiance.BelongsTo(plrSide));
            VictoryBarPanel.active.SetBar(VPBank.active.BlueProgress, eSides.Blue);
            VictoryBarPanel.active.SetBulletPointCount(controlledObj, eSides.Blue);
        }
    }
}
