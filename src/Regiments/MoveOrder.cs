/*
 * Plain move order: each platoon gets a MoveCommand to the point at its index in platoons,
 * optionally followed by a mode change.
 */
namespace meldefen.Regiments
{
    using Platoons;
    public class MoveOrder : AbstractMoveOrder
    {
        /// <summary>
        /// Set this between Init and Issue. The flipped mode is taken from the platoon's mode at
        /// issue time, not on arrival.
        /// </summary>
        public bool addModeSwitch = false;

        protected override Command IssueToPlatoon(PlatoonCore platoon)
        {
            base.IssueToPlatoon(platoon);

            int myIndex = platoons.IndexOf(platoon);
            MoveCommand moveCommand = new MoveCommand(movePoints[myIndex], mcp);

            platoon.ai.AddCommand(moveCommand);

            if (addModeSwitch)
            {
                //Add mode switch i.e. special -> standard and vice versa
                platoon.ai.AddCommand(new ChangeModeCommand(platoon.mode.currentMode != ePltMode.Standard ? ePltMode.Standard : ePltMode.Special));
            }

            return moveCommand;
        }
    }
}
