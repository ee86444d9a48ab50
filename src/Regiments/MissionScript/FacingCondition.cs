/*
 * Reports met when a platoon's yaw lies within angleDif degrees of the horizontal direction from
 * the platoon to a fixed point; when NullChecks.IsNull reports the platoon, the condition counts
 * as met.
 */
using UnityEngine;

using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.MissionScript
{
    public class FacingCondition : MBCondition, ICondition
    {
        PlatoonCore plt;
        Vector3 pos;
        float angleDif;

        public FacingCondition(PlatoonCore plt, Vector3 pos, float angleDiff = 30)
            : base(null)
        {
            this.plt = plt;
            this.pos = pos;
            this.angleDif = angleDiff;

            conditionCheck = new System.Func<bool>(() => { return IsFacing(); });
        }

        private bool IsFacing()
        {
            if (NullChecks.IsNull(plt))
                return true;

            var forward = WPUtils.LookRotation(Vector3.Normalize(
                (pos - plt.GetPosition())._XZ()));
            // Quaternion.Angle gives 0 to 180 degrees; with the default of 30, a platoon turned 45
            // degrees away is not yet facing.
            var diff = Quaternion.Angle(forward, plt.rotationY);

            return diff <= angleDif;
        }
    }
}
