/*
 * Switches mechanized and supply platoons between Standard and Special mode, choosing one target
 * mode for the whole group at construction. Non-additive orders switch valid platoons at once,
 * while additive ones queue a ChangeModeCommand instead. Other platoons are left alone, and no
 * commands are cleared.
 */
using System.Collections.Generic;

namespace meldefen.Regiments
{
    using Platoons;
    public class ChangeModeOrder : AbstractOrder
    {
        ePltMode targetMode;
        public ChangeModeOrder(List<PlatoonCore> platoons, bool isAdditive) : base(platoons, isAdditive)
        {
            targetMode = GetTargetMode(this.platoons);
        }

        protected override Command IssueToPlatoon(PlatoonCore platoon)
        {
            if (additiveCommand && IsValidPlatoon(platoon))
            {
                // If a mode-change command is already queued, the new command gets no target mode.
                if (platoon.ai.HasCommand<ChangeModeCommand>())
                    platoon.ai.AddCommand(new ChangeModeCommand());
                else
                    platoon.ai.AddCommand(new ChangeModeCommand(targetMode));
            }
            else if (IsValidPlatoon(platoon))
                platoon.mode.SwitchTo(targetMode);

            return null;
        }

        public static ePltMode GetTargetMode(List<PlatoonCore> group)
        {
            // Any valid, non-retreating platoon in Standard makes the target Special. For example,
            // valid platoons in Special and Standard give Special, all in Special give Standard,
            // and no valid platoon gives Standard.
            for (int i = 0; i < group.Count; i++)
            {
                PlatoonCore item = group[i];
                if (!IsValidPlatoon(item)) continue;
                if (item.mode.currentMode == ePltMode.Retreat) continue;
                if (item.mode.currentMode == ePltMode.Standard)
                    return ePltMode.Special;
            }

            return ePltMode.Standard;
        }

        public static bool IsValidPlatoon(PlatoonCore plt)
        {
            if (plt.parameters.isMechanized || plt.parameters.isSupply)
                return true;

            if (plt.parameters.isOnlyDismounts)
                return false;    //Just a safeguard , doesn't do nothing atm
            return false;
        }
    }
}
