/*
 * Each frame until the session ends, this module gives the side holding more objective zones
 * vpPerDiff points for each zone of its lead.
 */
using System.Linq;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public abstract class DifferenceVPModule : GameModeVPModuleBase
    {
        protected float vpPerDiff = 25;

        protected override void SceneUpdate()
        {
            if (isStopped) return;

            UpdateVPCount();
        }
        
        protected virtual void UpdateVPCount()
        {
            var redOwnedObjZones = ZoneManager.active.objZones.Count(z => z.core.allegiance.BelongsTo(eSides.Red));
            // Despite its name, this value is Blue's count minus Red's. With Red holding 3 and
            // Blue 5 it is 2, so Blue gets 50 this frame. The award is not scaled by frame time,
            // and a tie credits Red with 0.
            var blueOwnedObjZones = ZoneManager.active.objZones.Count(z => z.core.allegiance.BelongsTo(eSides.Blue)) - redOwnedObjZones;

            VPBank.active.AddPoints(blueOwnedObjZones > 0 ? eSides.Blue : eSides.Red, Mathf.Abs(blueOwnedObjZones) * vpPerDiff);
        }
    }
}
