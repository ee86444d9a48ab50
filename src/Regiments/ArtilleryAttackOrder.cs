/*
 * Sends platoons to fire on a ground position. Each platoon has its commands cleared unless the
 * order is additive, is set to fire at will and gets an ArtilleryAttackCommand aimed at the shared
 * position.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    using Platoons;
    public class ArtilleryAttackOrder : AbstractOrder
    {
        protected Vector3 position;

        public ArtilleryAttackOrder(PlatoonCore platoon, Vector3 position, bool additiveCommand) : base(platoon, additiveCommand)
        {
            this.position = position;
        }

        public ArtilleryAttackOrder(System.Collections.Generic.List<PlatoonCore> platoons, Vector3 position, bool additiveCommand) : base(platoons, additiveCommand)
        {
            this.position = position;
        }

        protected override Command IssueToPlatoon(PlatoonCore platoon)
        {
            base.IssueToPlatoon(platoon);
            platoon.fireMode.SwitchTo(eFireMode.FireAtWill);
            // The ArtyTarget is built per platoon so that it carries that platoon's side.
            ArtilleryAttackCommand aaCommand = new ArtilleryAttackCommand(new ArtyTarget(position, platoon.side, eTargetType.ArtyTarget));
            platoon.ai.AddCommand(aaCommand);
            return aaCommand;
        }

        protected override void ClearCommands(PlatoonCore platoon)
        {
            base.ClearCommands(platoon);
            // Clearing also aborts the platoon's pending attack requests, not just its queued
            // commands.
            platoon.attack.AbortRequests();
        }
    }
}
