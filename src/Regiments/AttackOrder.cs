/*
 * Orders platoons to attack one target, skipping any platoon that is already attacking it so that
 * its current attack keeps running.
 */
namespace meldefen.Regiments
{
    using Platoons;
    public class AttackOrder : AbstractOrder
    {
        protected ITargetable target;

        public AttackOrder(PlatoonCore platoon, ITargetable target, bool additiveCommand = false) : base(platoon, additiveCommand)
        {
            this.target = target;
        }

        public AttackOrder(System.Collections.Generic.List<PlatoonCore> platoons, ITargetable target, bool additiveCommand) : base(platoons, additiveCommand)
        {
            this.target = target;
        }

        protected override Command IssueToPlatoon(PlatoonCore platoon)
        {
            AttackCommand currCom = platoon.ai.commandStream.activeCommand as AttackCommand;
            // The interface values are compared by reference. On a match nothing is cleared or
            // added, and null goes into Issue's result.
            if(currCom != null && currCom.target == target)
                return null;

            base.IssueToPlatoon(platoon);
            platoon.fireMode.SwitchTo(eFireMode.FireAtWill);
            AttackCommand attackCommand = new AttackCommand(target);
            platoon.ai.AddCommand(attackCommand);
            return attackCommand;
        }

        protected override void ClearCommands(PlatoonCore platoon)
        {
            base.ClearCommands(platoon);
            // Clearing also drops the priority target and aborts attack requests, so no old target
            // survives the new order.
            platoon.ai.SetPriorityTarget(null);
            platoon.attack.AbortRequests();
        }
    }
}
