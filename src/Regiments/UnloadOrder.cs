/*
 * Orders carrier platoons to unload. Each platoon has its commands cleared unless the order is
 * additive, then gets an UnloadCommand; Issue does not check IsValidPlatoon itself.
 */
using UnityEngine;
using System.Collections.Generic;

namespace meldefen.Regiments
{
    using Platoons;
    using Platoons.Modules;
    public class UnloadOrder : AbstractOrder
    {
        public UnloadOrder(PlatoonCore platoon, bool additiveCommand) : base(platoon, additiveCommand) { }
        public UnloadOrder(List<PlatoonCore> platoons, bool additiveCommand) : base(platoons, additiveCommand) { }

        protected override Command IssueToPlatoon(PlatoonCore platoon)
        {
            base.IssueToPlatoon(platoon);
            UnloadCommand unloadCommand = new UnloadCommand();
            platoon.ai.AddCommand(unloadCommand);
            return unloadCommand;
        }

        public static bool IsValidPlatoon(PlatoonCore plt)
        {
            // Because of the && order, GetComponent runs only for a carrier with carryPlt set, and
            // such a platoon is valid only if its PlatoonCarryModule is Idle.
            bool hasCarryModule = plt.parameters.isCarrier && plt.parameters.carryPlt != null;
            if (hasCarryModule && plt.GetComponent<PlatoonCarryModule>().state == PlatoonCarryModule.eState.Idle)
                return true;
            return false;
        }
    }
}
