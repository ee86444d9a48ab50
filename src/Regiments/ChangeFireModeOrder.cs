/*
 * Sets one fire mode on every platoon at once, either a given mode or the opposite of the first
 * platoon's current mode. No command is queued and existing commands stay, but the priority target
 * and attack requests are dropped.
 */
using System.Collections.Generic;

namespace meldefen.Regiments
{
    using Platoons;
    public class ChangeFireModeOrder : AbstractOrder
    {
        eFireMode targetMode;
        public ChangeFireModeOrder(PlatoonCore platoon) : base(platoon, false)
        {
            targetMode = GetOppositeMode(platoons);
        }

        public ChangeFireModeOrder(List<PlatoonCore> platoons) : base(platoons, false)
        {
            targetMode = GetOppositeMode(this.platoons);
        }

        public ChangeFireModeOrder(PlatoonCore platoon, eFireMode targetMode) : base(platoon, false)
        {
            this.targetMode = targetMode;
        }

        public ChangeFireModeOrder(List<PlatoonCore> platoons, eFireMode targetMode) : base(platoons, false)
        {
            this.targetMode = targetMode;
        }

        protected override Command IssueToPlatoon(PlatoonCore platoon)
        {
            platoon.fireMode.SwitchTo(targetMode);
            platoon.ai.SetPriorityTarget(null);
            platoon.attack.AbortRequests();
            return null;
        }

        private eFireMode GetOppositeMode(List<PlatoonCore> group)
        {
            // Reads only group[0], so the list needs at least one platoon. FireAtWill gives
            // HoldFire, and any other mode gives FireAtWill.
            return group[0].fireMode.currentMode == eFireMode.FireAtWill ? eFireMode.HoldFire : eFireMode.FireAtWill;
        }
    }
}
