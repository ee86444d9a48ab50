/*
 * Turns platoons to one shared rotation. Each platoon has its commands cleared unless the order is
 * additive, then gets a RotateCommand with rotTarget.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    using Platoons;
    public class RotateOrder : AbstractOrder
    {
        /// <summary>
        /// The same world rotation goes to every platoon, with no per-platoon offset.
        /// </summary>
        protected Quaternion rotTarget;

        public RotateOrder(PlatoonCore platoon, Quaternion rotTarget, bool additiveCommand) : base(platoon, additiveCommand)
        {
            this.rotTarget = rotTarget;
        }
        public RotateOrder(System.Collections.Generic.List<PlatoonCore> platoons, Quaternion rotTarget, bool additiveCommand) : base(platoons, additiveCommand)
        {
            this.rotTarget = rotTarget;
        }

        protected override Command IssueToPlatoon(PlatoonCore platoon)
        {
            base.IssueToPlatoon(platoon);
            RotateCommand rotateCommand = new RotateCommand(rotTarget);
            platoon.ai.AddCommand(rotateCommand);
            return rotateCommand;
        }
    }
}
