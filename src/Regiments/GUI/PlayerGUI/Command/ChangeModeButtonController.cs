/*
 * Leaves platoon eligibility for the mode switch to ChangeModeOrder.IsValidPlatoon, and puts the
 * button in context when any selected platoon is in Special mode.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
    public class ChangeModeButtonController : RestrictedButtonController
    {
        protected override bool IsValidPlatoon( PlatoonCore plt )
        {
            return ChangeModeOrder.IsValidPlatoon( plt );
        }

        protected override bool IsInContext()
        {
            return GameQueries.activePlayer.selection.list.Any( p => p.mode.currentMode == ePltMode.Special );
        }
    }
}
