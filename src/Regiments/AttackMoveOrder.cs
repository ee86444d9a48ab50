/*
 * An attack-move variant of the move order: each platoon switches to fire at will and gets an
 * AttackMoveCommand to its own point, found by its index in platoons.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    using Platoons;
    public class AttackMoveOrder : AbstractMoveOrder
    {
        protected override Command IssueToPlatoon(PlatoonCore platoon)
        {
            base.IssueToPlatoon(platoon);
            int myIndex = platoons.IndexOf(platoon);
            platoon.fireMode.SwitchTo(eFireMode.FireAtWill);
            AttackMoveCommand moveCommand = new AttackMoveCommand(movePoints[myIndex], mcp);
            platoon.ai.AddCommand(moveCommand);
            return moveCommand;
        }
    }
}
