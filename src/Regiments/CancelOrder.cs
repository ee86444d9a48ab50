/*
 * Stops platoons outright. It always clears commands, the priority target and attack requests,
 * then stops movement and adds no command, so Issue returns only nulls.
 */
using System.Collections.Generic;

namespace meldefen.Regiments
{
    using Platoons;
    public class CancelOrder : AbstractOrder
    {
        public CancelOrder(PlatoonCore platoon) : base(platoon, false) { }
        public CancelOrder(List<PlatoonCore> platoons) : base(platoons, false) { }

        protected override Command IssueToPlatoon(PlatoonCore platoon)
        {
            // This is called directly instead of through base.IssueToPlatoon; since additive is
            // always false, the effect is the same.
            ClearCommands(platoon);
            platoon.movement.Stop(true);
            return null;
        }
        protected override void ClearCommands(PlatoonCore platoon)
        {
            base.ClearCommands(platoon);
            platoon.ai.SetPriorityTarget(null);
            platoon.attack.AbortRequests();
        }
    }
}
