/*
 * Victory-point module that takes its grace period and accumulation multiplier from the game mode.
 * After each base update it pushes both sides' progress, and the number of objective zones each
 * side holds, to the victory bar panel.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Zones;
using System.Linq;

namespace meldefen.Regiments.GameModes
{
    public class MeetEngVPModule : AccumulatingVPModule
    {
        /// <summary>
        /// The factory passes parameters.gracePeriod as startGracePeriod and
        /// parameters.vpPerObjective as accumMult.
        /// </summary>
        public void Init(float startGracePeriod, float accumMult)
        {
            this.startGracePeriod = startGracePeriod;
            this.accumMult = accumMult;
        }

        protected override void UpdateVPCount()
        {
            base.UpdateVPCount();
            VictoryBarPanel.active.SetBar(VPBank.active.BlueProgress, eSides.Blue);
            VictoryBarPanel.active.SetBar(VPBank.active.RedProgress, eSides.Red);

            var objs = ZoneManager.active.objZones;
            VictoryBarPanel.active.SetBulletPointCount(objs.Count(z => z.core.allegiance.BelongsTo(eSides.Red)), eSides.Red);
            VictoryBarPanel.active.SetBulletPointCount(objs.Count(z => z.core.allegiance.BelongsTo(eSides.Blue)), eSides.Blue);
        }
    }
}
