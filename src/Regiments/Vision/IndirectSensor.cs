/*
 * Platoon sensor with no line of sight of its own: an entity counts as IndirectLOS only when its
 * spottable exists and is already spotted, otherwise NoLOS, with losCast cleared either way.
 */
using UnityEngine;

namespace meldefen.Regiments.Vision
{
    public class IndirectSensor : PlatoonSensor, ISensor
    {
        protected override void UpdateReport(VisibilityReport report)
        {
            var spottable = report.visEnt.spottable;

            if (NullChecks.IsNotNull(spottable) && spottable.IsSpotted())
            {
                report.visibility = eVisibility.IndirectLOS;
                report.losCast = null;
            }
            else
            {
                report.visibility = eVisibility.NoLOS;
                report.losCast = null;
            }
        }
    }
}
