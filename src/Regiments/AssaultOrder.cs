/*
 * Orders platoons to assault one shared target. After the base step clears non-additive commands,
 * each platoon is set to fire at will and given an AssaultCommand.
 */
namespace meldefen.Regiments
{
    using Platoons;
    public class AssaultOrder : AbstractOrder
    {
        protected ITargetable target;
        /// <summary>
        /// Passed unchanged to every AssaultCommand; the order itself does no math with it.
        /// </summary>
        protected float assaultRangeDiv;

        /// <summary>
        /// The single-platoon form defaults to non-additive, while the list form needs the flag
        /// given.
        /// </summary>
        public AssaultOrder(PlatoonCore platoon, ITargetable target, float assaultRangeDiv, bool additiveCommand = false) : base(platoon, additiveCommand)
        {
            this.target = target;
            this.assaultRangeDiv = assaultRangeDiv;
        }

        public AssaultOrder(System.Collections.Generic.List<PlatoonCore> platoons, ITargetable target, float assaultRangeDiv, bool additiveCommand) : base(platoons, additiveCommand)
        {
            this.target = target;
            this.assaultRangeDiv = assaultRangeDiv;
        }

        protected override Command IssueToPlatoon(PlatoonCore platoon)
        {
            base.IssueToPlatoon(platoon);
            platoon.fireMode.SwitchTo(eFireMode.FireAtWill);
            AssaultCommand aCommand = new AssaultCommand(target, assaultRangeDiv);
            platoon.ai.AddCommand(aCommand);
            return aCommand;
        }
    }
}
